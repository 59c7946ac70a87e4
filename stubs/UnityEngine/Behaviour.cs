// Stand-in for the Unity engine's behaviours: what a GameObject holds. MonoBehaviour's Start and
// Update are called by EngineLoop, as the engine calls them.
namespace UnityEngine
{
    public class Behaviour : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>
    /// The opacity of a GameObject and of what it holds.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
