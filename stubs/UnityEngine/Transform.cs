// Stand-in for the Unity engine's Transform: parent, children in sibling order, local position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform
    {
        public readonly GameObject gameObject;
        public Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unlike Unity, which keeps the world position by default when reparenting, this stub
        /// leaves localPosition as it was.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
