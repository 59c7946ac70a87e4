using Newtonsoft.Json.Linq;
using Render.Utils;
using System;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.PackJob;

using Models;

public class GePackJob : GeJob
{
    public override void Execute(GeScene scene)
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
        
        // The pack's jobs start without being awaited.
        GeJobFactory.RunJobsAsync(scene, JSON.JArrayGet(pack, "jobs"));
    }
}
