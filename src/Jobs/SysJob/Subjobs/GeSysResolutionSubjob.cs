/*
 * Records the resolution type in the db, plus the width and height when the type is 1. It then
 * notifies watchers of the type key and passes a copy of the args to the scene model's Screen.
 */
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysResolutionSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject jArgs = GetArgs(scene, this.jsonConfig);
            // Missing args default to type 1 at 1920 by 1080, but the Screen payload gets only the
            // args actually given.
            int type = jArgs.ContainsKey("type") ? JSON.IntGet(jArgs, "type") : 1;
            int width = jArgs.ContainsKey("width") ? JSON.IntGet(jArgs, "width") : 1920;
            int height = jArgs.ContainsKey("height") ? JSON.IntGet(jArgs, "height") : 1080;

            // Set resolution
            Db.Set("sys.env.resolutionType.1", type);
            // For other types, the sizes already stored are left unchanged.
            if (type == 1)
            {
                Db.Set("sys.env.resolutionWidth.1", width);
                Db.Set("sys.env.resolutionHeight.1", height);
            }

            // Notify the watchers
            JObject watchJson = new JObject()
            {
                ["to"] = "sys.env.resolutionType.1"
            };
            scene.WatchHandler(watchJson);

            scene.model.Screen(new JObject()
            {
                ["payload"] = jArgs.DeepClone()
            });
        }
    }
}
