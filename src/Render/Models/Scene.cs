using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Models {
  public class Scene : AbstractBaseScene {
    public Scene (JObject config, JObject job) {
      Init(config);
      Job = job;
    }

    /// <summary>
    /// The jobs of the branch that holds: "then" when the first job's "if" holds, else its "else";
    /// null when that branch is not given.
    /// </summary>
    public static JArray RunIfJobs (JArray ifJobs, JObject props) {
      foreach (JObject ifJob in ifJobs) {
        string branch = Holds(JSON.JObjectGet(ifJob, "if"), props) ? "then" : "else";
        if (ifJob[branch] != null) {
          return JSON.JArrayGet(ifJob, branch + ".jobs");
        }
      }
      return null;
    }

    /// <summary>
    /// {and: [cond], or: [cond]} holds when every "and" holds and, where "or" is given, one "or"
    /// holds. cond is {prop, op, value}; numbers compare as numbers.
    /// </summary>
    public static bool Holds (JObject ifConfig, JObject props) {
      JArray or = JSON.JArrayGet(ifConfig, "or");
      return JSON.JArrayGet(ifConfig, "and").All(c => Compare(c, props)) && (or.Count == 0 || or.Any(c => Compare(c, props)));
    }

    static bool Compare (JToken condition, JObject props) {
      string a = TypeString.Text(JSON.Get(props, (string)condition["prop"]));
      string b = TypeString.Text(condition["value"]);
      int order = double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                  double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out double y)
        ? x.CompareTo(y) : string.CompareOrdinal(a, b);
      switch ((string)condition["op"]) {
        case "==": return order == 0;
        case "!=": return order != 0;
        case ">": return order > 0;
        case ">=": return order >= 0;
        case "<": return order < 0;
        case "<=": return order <= 0;
        default: return false;
      }
    }
  }
}
