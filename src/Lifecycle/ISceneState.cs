/*
 * Lifecycle state that keeps a state machine and acts on a scene.
 */
namespace Render.Scenes.Lifecycle
{
    public interface ISceneState
    {
        ISceneStateMachine StateMachine { get; set; }

        void Invoke(GeScene scene);
    }
}
