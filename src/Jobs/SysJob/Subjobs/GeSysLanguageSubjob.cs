/*
 * Changes the language to the resolved code argument and notifies watchers of sys.env.language.1.
 * When the current scene's id is language, it also sends the scene a forced init.
 */
using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysLanguageSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject jArgs = GetArgs(scene, this.jsonConfig);
            // A missing code becomes an empty string and is still sent as a change.
            string code = jArgs.GetValue("code")?.ToString() ?? "";
            scene.model.Language(new JObject()
            {
                ["action"] = "change",
                ["payload"] = new JObject()
                {
                    ["code"] = code,
                },
            });

            // Notify the watchers
            JObject watchJson = new JObject()
            {
                ["to"] = "sys.env.language.1"
            };
            scene.WatchHandler(watchJson);

            // Init the scene again
            if ("language".Equals(scene.GetId()))
            {
                JObject nextArgs = NewNextParams();
                nextArgs["action"] = "init";
                // This is the same init request with force that the reload subjob sends; payload
                // exists because NewNextParams creates it.
                nextArgs["payload"]["force"] = true;
                scene.NextScene(new JObject(), nextArgs);
            }
        }
    }
}
