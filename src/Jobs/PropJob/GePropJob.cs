/*
 * Evaluates from.from against the scene props, stores the result under "to" in both props and
 * propsT, and flags a re-render.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

namespace Render.Scenes.Jobs.PropJob;

using Utils;
using Models;

public class GePropJob : GeJob
{
    public override void Execute(GeScene scene)
    {
        var from = JSON.Get(jsonConfig, "from.from")?.ToString() ?? "";
        var to = jsonConfig.GetValue("to")?.ToString() ?? "";
        scene.propsT[to] = scene.props[to] = TypeString.Stringlize(from, scene.GetProps());
        scene.needRenderAll = true;
    }
}
