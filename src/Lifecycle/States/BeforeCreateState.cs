/*
 * Builds and runs the before-create jobs, then moves the machine to CreatedState if a machine is
 * attached.
 */
using Newtonsoft.Json.Linq;
using Render.Scenes.Jobs;
using UnityEngine;

namespace Render.Scenes.Lifecycle.States
{
    public class BeforeCreateState : SceneState
    {
        public override void Invoke(GeScene scene)
        {
            CreateJobs(scene.model.BeforeCreate);

            base.Invoke(scene);

            StateMachine?.NextState(new CreatedState());
        }
    }
}
