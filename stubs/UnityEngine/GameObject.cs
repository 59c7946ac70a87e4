// Stand-in for the Unity engine's GameObject: keeps its behaviours, its place in the hierarchy and
// whether it is active, so a host can show it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Behaviour> components = new List<Behaviour>();

        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform(this);
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Behaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Behaviour
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Behaviour
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// The first active GameObject with this name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            // A name with '/' is matched whole here, not read as a hierarchy path as Unity does.
            return all.Find(g => g.name == name && g.activeInHierarchy);
        }

        internal void DestroyTree()
        {
            // Takes effect at once, unlike Unity, which destroys at the end of the frame.
            destroyed = true;
            all.Remove(this);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyTree();
            }
            transform.SetParent(null);
        }
    }
}
