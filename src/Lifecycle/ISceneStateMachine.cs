/*
 * Takes the lifecycle state to move to; GeScene starts with BeforeCreateState.
 */
namespace Render.Scenes.Lifecycle
{
    public interface ISceneStateMachine
    {
        void NextState(ISceneState state);
    }
}
