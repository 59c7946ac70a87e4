using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Models {
  /// <summary>
  /// The game's one JSON store, addressed by dotted paths. "sys" holds the settings
  /// (sys.env.*), the save records (sys.saves.*) and sys.cg; the other stores are game progress.
  /// </summary>
  public static class Db {
    static JObject data = new JObject();

    // A db job: {to: path, from: {from: value}}.
    public static void RunJob (JObject job) {
      Set((string)job.GetValue("to"), JSON.Get(job, "from.from")?.DeepClone());
    }
    public static void Set (string path, JToken value) {
      JSON.Set(data, path, value);
    }
    public static JToken Get (string path) {
      return JSON.Get(data, path);
    }
    // The save record under key, or null.
    public static JToken HasSaveKey (string key) {
      return Get("sys.saves." + key);
    }
    // Restores the stores saved under key and returns the record.
    public static JObject Load (string key) {
      JObject record = JSON.JObjectGet(data, "sys.saves." + key);
      foreach (var store in JSON.JObjectGet(record, "data")) {
        data[store.Key] = store.Value.DeepClone();
      }
      return record;
    }
    // Records the current scene and every store but sys, with extra, under key.
    public static void Save (string key, JObject extra) {
      JObject stores = (JObject)data.DeepClone();
      stores.Remove("sys");
      Set("sys.saves." + key, JSON.Merge(new JObject {
        ["currentSceneUuid"] = App.scene?.uuid,
        ["data"] = stores,
      }, extra));
    }
    // force installs db in place of the whole store; otherwise only the stores missing are added.
    public static void Install (JObject db, bool force) {
      if (force) {
        data = (JObject)db.DeepClone();
        return;
      }
      foreach (var store in db) {
        if (data[store.Key] == null) {
          data[store.Key] = store.Value.DeepClone();
        }
      }
    }
  }
}
