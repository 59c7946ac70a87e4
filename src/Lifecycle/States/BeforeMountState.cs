/*
 * Sets the scene props and watches before building the before-mount jobs, then awaits the scene's
 * BeforeMount and moves to CreateBindState. It does not run its jobs through base.Invoke, and
 * because it is async void, callers return at the first await.
 */
using Newtonsoft.Json.Linq;
using Render.Utils;
using UnityEngine;

namespace Render.Scenes.Lifecycle.States
{
    public class BeforeMountState : SceneState
    {
        public override async void Invoke(GeScene scene)
        {
            JArray tConfig = JSON.JArrayGet(scene.model.Job, "t");
            scene.SetProps(scene.model.Props, scene.model.Parameters, tConfig);

            scene.SetWatch();
            CreateJobs(scene.model.BeforeMount);
            await scene.BeforeMount();

            StateMachine.NextState(new CreateBindState());
        }
    }
}
