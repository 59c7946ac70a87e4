/*
 * A job that has an event and whose type is not "scene" runs as a bind job on the same config;
 * otherwise nothing happens.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Render.Scenes.Jobs.DefaultJob;

using BindJob;

public class GeDefaultJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        if (((string) jsonConfig["type"]) != "scene" && !string.IsNullOrEmpty((string) jsonConfig["event"]))
        {
            var job = new GeBindJob();
            job.SetConfig(jsonConfig);
            job.Execute(scene);
        }
    }
}
