/*
 * Enter-transition lifecycle state with only the base job behavior.
 */
namespace Render.Scenes.Lifecycle.States
{
    public class EnterTransitionState : SceneState
    {
    }
}
