using UnityEngine;

namespace Render.Scenes.Lifecycle.States
{
    /// <summary>
    /// Runs the created-bind jobs, then marks the scene as bound; it moves to no further state.
    /// </summary>
    public class CreateBindState : SceneState
    {
        public override void Invoke(GeScene scene)
        {
            CreateJobs(scene.model.CreatedBind);
            base.Invoke(scene);

            scene.isCreatedBind = true;
        }
    }
}
