using Newtonsoft.Json.Linq;
using Render.Utils;
using System;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.PackJob;

using Models;

public class GePackJob : GeJob
{
    // A failure of the pack's jobs is raised on the main thread.
    public override async void Execute(GeScene scene)
    {
        await ExecuteAsync(scene);
    }

    public override async Task ExecuteAsync(GeScene scene)
    {
        var key = (string) jsonConfig.GetValue("key");
        // A missing or empty key is a no-op.
        if (string.IsNullOrEmpty(key)) return;
        
        var packs = JSON.JArrayGet(Game.staticGameJson, "app.packs");
        JObject pack = null;
        
        // If several packs share the _cid, the last match wins.
        foreach(JObject packObj in packs)
        {
            if(key.Equals((string)packObj.GetValue("_cid")))
            {
                pack = packObj;
            }
        }
        
        if(pack == null) return;
        
        // The pack's jobs are awaited, so the jobs after the pack wait for them.
        await GeJobFactory.RunJobsAsync(scene, JSON.JArrayGet(pack, "jobs"));
    }
}
