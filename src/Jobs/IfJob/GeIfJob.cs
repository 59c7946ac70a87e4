using System;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.IfJob;

using Newtonsoft.Json.Linq;
using Component = Components.Component;
using Models;

// if.and[]/or[]:then{jobs}:else{jobs}
public class GeIfJob : GeJob
{
    public override async void Execute(GeScene scene)
    {
        // The job is wrapped in an array so the shared if evaluator can return the jobs of the
        // matching branch; null means none.
        var ifJobs = Scene.RunIfJobs(new JArray(jsonConfig), scene.GetProps()) ?? new JArray();
        // Execute returns to its caller at the branch's first wait, and a failure of the branch is
        // raised on the main thread; ExecuteAsync below awaits it.
        if (ifJobs.Count > 0) await GeJobFactory.RunJobsAsync(scene, ifJobs);
    }

    public override async Task ExecuteAsync(GeScene scene)
    {
        var ifJobs = Scene.RunIfJobs(new JArray(jsonConfig), scene.GetProps()) ?? new JArray();
        if (ifJobs.Count > 0) await GeJobFactory.RunJobsAsync(scene, ifJobs);
    }
}
