/*
 * Wraps a plugin config as a scene identified by its id.
 */
using Newtonsoft.Json.Linq;

namespace Render.Models {
  public class Plugin : AbstractBaseScene {
    public override string Uuid { get { return (string)data.GetValue("id"); } }
    public Plugin (JObject config) {
      Init(config);
    }
  }
}
