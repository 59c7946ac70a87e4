/*
 * Asks the scene model to exit the app, passing an empty JSON payload.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysExitSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            // App exit
            scene.model.Exit(new JObject());
        }
    }
}
