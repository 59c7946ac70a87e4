/*
 * Restores a saved record. It resolves the key argument and stops if no record exists. Otherwise
 * it halts music, sound and voice, loads the record and asks the scene to move to the saved scene
 * uuid. The payload carries the saved sounds and flags that mark the move as a record load that
 * skips the db job and stops all plugins.
 */
using Newtonsoft.Json.Linq;
using Render.Database.Sys;
using Render.Models;
using Render.Scenes.Helpers;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysLoadSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject jArgs = GetArgs(scene, this.jsonConfig);
            JObject nextArgs = NewNextParams();
            string key = GetKey(jArgs);
            // A missing key argument resolves to an empty string and is still looked up.
            if (Db.HasSaveKey(key) == null)
            {
                LogLog.Debug(scene.uuid + " have no load record, not found key=" + key);
                return;
            }

            // Stop all audio sources
            GeSceneHelper.RunAudioJob(scene, new JObject()
            {
                ["job"] = new JObject()
                {
                    ["action"] = "stopTypeList",
                    ["payload"] = new JObject()
                    {
                        ["stopTypeList"] = new JArray() { "music", "sound", "voice" }
                    }
                }
            });

            JObject load = Db.Load(key);
            nextArgs["payload"]["to"] = (string)JSON.Get(load, "currentSceneUuid");
            nextArgs["payload"]["stopAllPlugin"] = true;
            nextArgs["payload"]["skipDbJob"] = true;
            // These are the audio configs that the save subjob recorded for sources that were
            // playing.
            nextArgs["payload"]["sounds"] = load.GetValue("sounds");
            nextArgs["payload"]["isLoadByRecord"] = true;

            scene.NextScene(new JObject(), nextArgs);
        }
    }
}
