// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A node of the scene. Objects made with a constructor start as scene roots. A "prefab object"
    /// (from Resources.Load, a copy of one, or a child the prefab rule made) stands for a prefab
    /// holding every child and component the code asks for: see GetComponent and Transform.Find.
    /// </summary>
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> roots = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;

        internal bool isPrefab;

        /// <summary>The text a Text or InputField added to this prefab object starts with.</summary>
        internal string prefabText;

        public GameObject(string name)
            : this(name, new Transform(), false)
        {
            AddRoot(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform(), false)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }

            AddRoot(this);
        }

        private GameObject(string name, Transform transform, bool isPrefab)
        {
            this.name = name;
            this.isPrefab = isPrefab;
            activeSelf = true;
            ownTransform = transform;
            ownTransform.gameObject = this;
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; !(t is null); t = t.parent)
                {
                    if (!t.gameObject.activeSelf)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>The first component assignable to T (the transform for Transform types). On a
        /// prefab object a missing component is added; otherwise a missing one gives null.</summary>
        public T GetComponent<T>()
        {
            if (TryGetComponent(out T component))
            {
                return component;
            }

            Type type = typeof(T);
            if (isPrefab && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && !typeof(Transform).IsAssignableFrom(type))
            {
                return (T)(object)AddComponent(type);
            }

            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            if (ownTransform is T found)
            {
                component = found;
                return true;
            }

            foreach (Component c in components)
            {
                if (c is T match)
                {
                    component = match;
                    return true;
                }
            }

            component = default;
            return false;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>The first active object with that name, searching the scene roots and their
        /// descendants depth-first; null if there is none.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in roots.ToArray())
            {
                GameObject found = FindActive(root, name);
                if (!(found is null))
                {
                    return found;
                }
            }

            return null;
        }

        private static GameObject FindActive(GameObject gameObject, string name)
        {
            if (!gameObject.activeSelf)
            {
                return null;
            }

            if (gameObject.name == name)
            {
                return gameObject;
            }

            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                GameObject found = FindActive(gameObject.transform.GetChild(i).gameObject, name);
                if (!(found is null))
                {
                    return found;
                }
            }

            return null;
        }

        internal static GameObject CreatePrefabObject(string name)
        {
            return new GameObject(name, new RectTransform(), true);
        }

        internal static void AddRoot(GameObject gameObject)
        {
            if (!roots.Contains(gameObject))
            {
                roots.Add(gameObject);
            }
        }

        internal static void RemoveRoot(GameObject gameObject)
        {
            roots.Remove(gameObject);
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (prefabText != null && component is UI.Text text)
            {
                text.text = prefabText;
            }
            else if (prefabText != null && component is UI.InputField input)
            {
                input.text = prefabText;
            }
            components.Add(component);
            return component;
        }

        internal void MarkDestroyed()
        {
            isDestroyed = true;
            ownTransform.isDestroyed = true;
            foreach (Component component in components)
            {
                component.isDestroyed = true;
            }

            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.MarkDestroyed();
            }
        }

        /// <summary>Copies names, active flags, the prefab flag, the transform's values and new
        /// components of the same types; the copy is put under parent (nowhere when null).</summary>
        internal GameObject CopyHierarchy(Transform parent)
        {
            Transform transformCopy = ownTransform.CopyValues();
            GameObject copy = new GameObject(name, transformCopy, isPrefab);
            copy.prefabText = prefabText;
            copy.activeSelf = activeSelf;
            foreach (Component component in components)
            {
                Component componentCopy = copy.AddComponent(component.GetType());
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)componentCopy).enabled = behaviour.enabled;
                }
            }

            if (!(parent is null))
            {
                transformCopy.SetParent(parent, false);
            }

            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.CopyHierarchy(transformCopy);
            }

            return copy;
        }
    }
}
