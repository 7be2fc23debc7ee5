// Stand-in for the Unity engine's Collider: a box in the world (its bounds) for raycasts, sweeps and contacts.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The box of the collider's own shape, in its object's space.
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // World axis-aligned box around the shape, moved, turned and scaled by the transform.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Quaternion r = t.rotation;
                Vector3 half = Vector3.Scale(LocalSize, t.lossyScale) * 0.5f;
                Vector3 ax = Abs(r * new Vector3(half.x, 0, 0));
                Vector3 ay = Abs(r * new Vector3(0, half.y, 0));
                Vector3 az = Abs(r * new Vector3(0, 0, half.z));
                Bounds b = new Bounds(t.TransformPoint(LocalCenter), Vector3.zero);
                b.extents = ax + ay + az;
                return b;
            }
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        // Enabled, on an active object of the running level.
        internal bool InPlay
        {
            get { return enabled && !_destroyed && !gameObject._isAsset && gameObject.activeInHierarchy; }
        }
    }
}
