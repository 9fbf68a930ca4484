// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. Like Unity, a destroyed object compares equal to null
    /// ("fake null"); Equals and GetHashCode stay reference based.
    /// </summary>
    public class Object
    {
        private string objectName;

        internal bool isDestroyed;

        public string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>Destroys a GameObject at once: it leaves its parent and the scene roots, and it,
        /// its descendants and all their components count as null from then on.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed, and at once; Unity also destroys a component passed
            // here and waits for the frame to end.
            if (obj is GameObject gameObject && !gameObject.isDestroyed)
            {
                gameObject.transform.Detach();
                gameObject.MarkDestroyed();
            }
        }

        /// <summary>A GameObject is copied with its whole hierarchy, as a new scene root.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject copy = (original as GameObject).CopyHierarchy(null);
            GameObject.AddRoot(copy);
            return copy as T;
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
