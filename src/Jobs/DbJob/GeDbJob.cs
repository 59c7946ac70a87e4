/*
 * Runs a database job, notifies scene watchers and flags a full re-render, unless the scene skips
 * DB jobs.
 */
using Newtonsoft.Json.Linq;

namespace Render.Scenes.Jobs.DbJob;

using Models;
using static Utils.JSON;

public class GeDbJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        if(scene.SkipDBJob) return;
            
        Db.RunJob(jsonConfig);
        scene.WatchHandler(jsonConfig);

        scene.needRenderAll = true;
    }
}
