/*
 * Stops all music, sound and voice audio, then asks the scene to run the init action with force
 * set. This is the same request the language subjob sends.
 */
using Newtonsoft.Json.Linq;
using Render.Scenes.Helpers;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysReloadSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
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

            JObject nextArgs = NewNextParams();
            nextArgs["action"] = "init";
            nextArgs["payload"]["force"] = true;
            scene.NextScene(new JObject(), nextArgs);
        }
    }
}
