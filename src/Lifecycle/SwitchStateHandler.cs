/*
 * Callback for a state change, given the old and new states.
 */
namespace Render.Scenes.Lifecycle
{
    public delegate void SwitchStateHandler(ISceneState oldState, ISceneState newState);
}
