/*
 * Runs the created jobs, then moves the machine to BeforeMountState.
 */
namespace Render.Scenes.Lifecycle.States
{
    public class CreatedState : SceneState
    {
        public override void Invoke(GeScene scene)
        {
            CreateJobs(scene.model.Created);

            base.Invoke(scene);

            StateMachine.NextState(new BeforeMountState());
        }
    }
}
