/*
 * Stores the resolved open argument as an integer under sys.env.cg.1, then tells the scene's
 * watchers that this key changed.
 */
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysCgOpenSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject jArgs = GetArgs(scene, this.jsonConfig);
            Db.Set("sys.env.cg.1", JSON.IntGet(jArgs, "open"));

            // Notify the watchers
            JObject watchJson = new JObject()
            {
                ["to"] = "sys.env.cg.1"
            };
            scene.WatchHandler(watchJson);
        }
    }
}
