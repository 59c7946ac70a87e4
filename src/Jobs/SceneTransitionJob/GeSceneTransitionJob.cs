using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine.UI;

using static Render.Utils.JSON;

namespace Render.Scenes.Jobs.SceneTransitionJob;

public class GeSceneTransitionJob : GeJob
{
    // Not waited for: the effects resume on the main thread, which must not block on them; a
    // failure is raised there.
    public override async void Execute(GeScene scene)
    {
        await this.ExecuteAsync(scene);
    }

    public override async Task ExecuteAsync(GeScene scene)
    {
        // With useAsync the effects run without being awaited, so later jobs proceed at once.
        if (BoolGet(jsonConfig, "useAsync"))
        {
            // The continuation runs on the captured context so the scene is recycled on the Unity
            // thread after effects finish.
            scene.RunEffects(JArrayGet(jsonConfig, "effects")).ContinueWith(t=>{
                if ("destroy".Equals(scene._lifecycle) || "destroyed".Equals(scene._lifecycle))
                {
                    scene.RecycleOrClear();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            return;
        }
        await scene.RunEffects(JArrayGet(jsonConfig, "effects"));
        // Recycle only once effects are done, and only when the scene is being or has been
        // destroyed.
        if ("destroy".Equals(scene._lifecycle) || "destroyed".Equals(scene._lifecycle))
        {
            scene.RecycleOrClear();
        }
    }
}
