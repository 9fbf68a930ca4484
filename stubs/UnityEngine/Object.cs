// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. Like Unity, a destroyed object compares equal to null
    /// ("fake null") and converts to false; Equals and GetHashCode stay reference based.
    /// </summary>
    public class Object
    {
        private string objectName;

        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>Destroys at once: a GameObject leaves its parent and the scene roots, and it,
        /// its descendants and all their components count as null from then on.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.isDestroyed)
            {
                return;
            }

            if (obj is GameObject gameObject)
            {
                gameObject.transform.Detach();
                gameObject.MarkDestroyed();
            }
            else if (obj is Transform)
            {
                Console.Error.WriteLine("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                if (!(component.gameObject is null))
                {
                    component.gameObject.RemoveComponent(component);
                }

                component.isDestroyed = true;
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        /// <summary>A GameObject is copied with its whole hierarchy (a new scene root); a component
        /// is copied with its GameObject and the copy's matching component is returned.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            if (original is GameObject gameObject)
            {
                GameObject copy = gameObject.CopyHierarchy(null);
                GameObject.AddRoot(copy);
                return copy as T;
            }

            if (original is Component component)
            {
                GameObject copy = Instantiate(component.gameObject);
                if (component is Transform)
                {
                    return copy.transform as T;
                }

                int index = component.gameObject.IndexOfComponent(component);
                return copy.ComponentAt(index) as T;
            }

            Object clone = (Object)original.MemberwiseClone();
            clone.isDestroyed = false;
            return (T)clone;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.isDestroyed;
            bool bIsNull = b is null || b.isDestroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.isDestroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
