using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Models {
  public static class TypeString {
    /// <summary>
    /// Example: "Hi ${name}" with {name: "Ann"} gives "Hi Ann"; "=count" gives the count itself,
    /// keeping its JSON type. A path missing from parameters is looked up in extra, then gives "".
    /// </summary>
    public static JToken Stringlize (string str, JObject parameters, JObject extra = null) {
      str = str ?? "";
      if (str.StartsWith("=")) {
        return Lookup(str.Substring(1), parameters, extra) ?? "";
      }
      return Regex.Replace(str, @"\$\{([^}]*)\}", m => Text(Lookup(m.Groups[1].Value, parameters, extra)) ?? "");
    }

    // A value as text, numbers in the invariant culture; null stays null.
    public static string Text (JToken token) {
      return token is JValue v ? System.Convert.ToString(v.Value, CultureInfo.InvariantCulture) : token?.ToString();
    }

    static JToken Lookup (string path, JObject parameters, JObject extra) {
      JToken value = JSON.Get(parameters, path);
      if (value == null || value.Type == JTokenType.Null) {
        value = JSON.Get(extra, path);
      }
      return value == null || value.Type == JTokenType.Null ? null : value;
    }
  }
}
