/*
 * Before-destroy lifecycle state with only the base job behavior.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Render.Scenes.Lifecycle.States
{
    public class BeforeDestroyState : SceneState
    {
    }
}
