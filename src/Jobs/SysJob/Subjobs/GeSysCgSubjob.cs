/*
 * Sets the scene's stopAllEvents flag, then asks the scene model to play the cg named by the
 * resolved key argument. The key is empty when the args have none.
 */
using Newtonsoft.Json.Linq;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysCgSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            string key = GetKey(scene, this.jsonConfig);

            // Start to break all mark
            scene.stopAllEvents = true;

            // Invoke cg
            scene.model.Cg(new JObject()
            {
                ["payload"] = new JObject()
                {
                    ["key"] = key,
                }
            });
        }
    }
}
