/*
 * Holds a global locale and server translation list and resolves keys for that locale, trying the
 * server list, then a local list, then a default value.
 */
namespace Render.Models {

  public static class I18n {

    public static Newtonsoft.Json.Linq.JArray config;

    public static Newtonsoft.Json.Linq.JArray SetConfig (Newtonsoft.Json.Linq.JArray conf) {
      config = conf;
      return config;
    }
    public static string locale = "";
    public static string SetLocale (string langCode) {
      locale = langCode;
      return locale;
    }
    public static string Trans (string key, Newtonsoft.Json.Linq.JArray localConfig, string defaultValue) {
      // Without a locale or key nothing is searched and the default comes back.
      if (string.IsNullOrEmpty(locale) || string.IsNullOrEmpty(key)) {
        return defaultValue;
      }
      localConfig = localConfig ?? new Newtonsoft.Json.Linq.JArray();
      string value = "";
      // A failure reading the server config, such as config never set, leaves the local config
      // to try.
      try {
        // find value from server config
        foreach (Newtonsoft.Json.Linq.JObject item in config) {
          string lang = (string)item.GetValue("lang");
          string txtKey = (string)item.GetValue("key");
          // The first entry matching both locale and key wins.
          if (locale.Equals(lang) && key.Equals(txtKey)) {
            value = (string)item.GetValue("value");
            break;
          }
        }
      }catch {
      }
      // An empty server value counts as missing, so the local list is tried.
      if (string.IsNullOrEmpty(value)) {
        // find value from ingame config
        foreach (Newtonsoft.Json.Linq.JObject item in localConfig) {
          string lang = (string)item.GetValue("lang");
          string txtKey = (string)item.GetValue("key");
          if (locale.Equals(lang) && key.Equals(txtKey)) {
            value = (string)item.GetValue("value");
            break;
          }
        }
      }
      
      if (string.IsNullOrEmpty(value)) {
        value = defaultValue;
      }
      return value;
    }
  }
}
