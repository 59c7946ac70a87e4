/*
 * Passes this job's config, wrapped under "job", to the shared runner that stops audio.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.AudioJob;

using Components;
using Helpers;
using static Utils.JSON;

public class GeAudioJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        GeSceneHelper.RunAudioJob(scene, new JObject
        {
            ["job"] = jsonConfig
        });
    }
}
