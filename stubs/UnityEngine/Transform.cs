// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position in the hierarchy: parent, children and a few plain values.</summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        internal Transform()
        {
            localScale = new Vector3(1, 1, 1);
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position { get; set; }

        public Vector3 localScale { get; set; }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Moves this object under parent; with a null parent it becomes a scene root.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Detach();
            parentTransform = parent;
            if (parent is null)
            {
                GameObject.AddRoot(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }

        /// <summary>
        /// Walks the '/'-separated path child by child, taking the first child with each name.
        /// On a prefab object a missing child is created (the prefab rule), except when this
        /// transform is a list container (a "Content" under a "Viewport"): then only the real
        /// children are found, and a missing one gives null.
        /// </summary>
        public Transform Find(string path)
        {
            bool mayCreate = !IsListContainer();
            Transform current = this;
            foreach (string segment in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = current.FindChild(segment);
                if (next is null)
                {
                    if (!mayCreate || !current.gameObject.isPrefab)
                    {
                        return null;
                    }

                    GameObject child = GameObject.CreatePrefabObject(segment);
                    child.transform.SetParent(current, false);
                    next = child.transform;
                }

                current = next;
            }

            return current;
        }

        private Transform FindChild(string childName)
        {
            foreach (Transform child in children)
            {
                if (child.gameObject.name == childName)
                {
                    return child;
                }
            }

            return null;
        }

        private bool IsListContainer()
        {
            return gameObject.name == "Content" && !(parentTransform is null)
                && parentTransform.gameObject.name == "Viewport";
        }

        /// <summary>Leaves the parent's children (or the scene roots) without going anywhere.</summary>
        internal void Detach()
        {
            if (parentTransform is null)
            {
                GameObject.RemoveRoot(gameObject);
            }
            else
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        /// <summary>A new transform of the same kind with the same values, for Instantiate.</summary>
        internal virtual Transform CopyValues()
        {
            Transform copy = new Transform();
            copy.position = position;
            copy.localScale = localScale;
            return copy;
        }
    }

    /// <summary>The transform of UI objects; its rect is a fixed 1080 x 1920 screen.</summary>
    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Rect rect
        {
            get { return new Rect(0, 0, 1080, 1920); }
        }

        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        internal override Transform CopyValues()
        {
            RectTransform copy = new RectTransform();
            copy.position = position;
            copy.localScale = localScale;
            copy.offsetMin = offsetMin;
            copy.offsetMax = offsetMax;
            return copy;
        }
    }
}
