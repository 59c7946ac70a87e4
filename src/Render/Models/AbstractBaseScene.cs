using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Models {
  /// <summary>
  /// A scene or plugin of the game: its data, the job that opened it, and the actions its jobs ask
  /// of the app.
  /// </summary>
  public abstract class AbstractBaseScene {
    protected JObject data;
    protected void Init (JObject config) {
      // A copy, so patches made while playing do not change the game data.
      data = (JObject)config.DeepClone();
    }
    public virtual string Uuid { get { return (string)data.GetValue("uuid"); } }
    public JObject Job { get; set; }
    public JObject Props { get { return JSON.JObjectGet(data, "props"); } }
    public JObject Parameters { get { return JSON.JObjectGet(Job, "params"); } }
    public JArray Elements { get { return JSON.JArrayGet(data, "elements"); } }
    public JArray Watch { get { return JSON.JArrayGet(data, "watch"); } }
    public JArray BeforeCreate { get { return JSON.JArrayGet(data, "before_create"); } }
    public JArray Created { get { return JSON.JArrayGet(data, "created"); } }
    public JArray CreatedBind { get { return JSON.JArrayGet(data, "created_bind"); } }
    public JArray BeforeMount { get { return JSON.JArrayGet(data, "before_mount"); } }
    public JArray Mounted { get { return JSON.JArrayGet(data, "mounted"); } }
    public JArray BeforeDestroy { get { return JSON.JArrayGet(data, "before_destroy"); } }
    public JArray Destroyed { get { return JSON.JArrayGet(data, "destroyed"); } }

    public void RunPluginJob (string to, JObject job) {
      App.RunPluginJob(to, job);
    }
    // Goes to the scene named by payload.key, closing the plugins.
    public void Cg (JObject job) {
      App.NextScene(null, new JObject(), new JObject {
        ["payload"] = new JObject {
          ["to"] = JSON.Get(job, "payload.key"),
          ["stopAllPlugin"] = true,
        },
      });
    }
    public void Exit (JObject job) {
      UnityEngine.Application.Quit();
    }
    public void Language (JObject job) {
      Db.Set("sys.env.language.1", I18n.SetLocale((string)JSON.Get(job, "payload.code") ?? ""));
    }
    // Applies the resolution stored by the resolution command; a type other than 1 is fullscreen.
    public void Screen (JObject job) {
      JToken env = Db.Get("sys.env");
      UnityEngine.Screen.SetResolution(JSON.IntGet(env, "resolutionWidth.1"), JSON.IntGet(env, "resolutionHeight.1"), JSON.IntGet(env, "resolutionType.1") != 1);
    }
  }
}
