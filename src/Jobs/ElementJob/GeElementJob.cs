/*
 * Runs an element job with the scene's props, current lifecycle, element creator, live elements
 * and raw definitions, then flags a full re-render.
 */
using Newtonsoft.Json.Linq;
using Render.Components;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.ElementJob;

using Helpers;

public class GeElementJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        GeSceneHelper.RunElementJob(scene, new JObject
        {
            ["props"] = scene.GetProps(),
            ["lifecycle"] = scene.CurrentLifecycle,
            ["job"] = jsonConfig
        }, scene.AddGameObject, scene.Elements, scene.modelElements);
        scene.needRenderAll = true;
    }
}
