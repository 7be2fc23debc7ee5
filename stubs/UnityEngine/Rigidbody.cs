// Stand-in for the Unity engine's Rigidbody: keeps velocity and settings; nothing integrates it, the host moves it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        public bool useGravity = true;
        public float mass = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.VelocityChange) velocity += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.Force) velocity += force * Time.fixedDeltaTime / mass;
        }

        // For each other solid collider that the body's boxes, moved along direction up to distance, would
        // touch: the nearest contact (a box already overlapping at the start is not found).
        public RaycastHit[] SweepTestAll(Vector3 direction, float distance)
        {
            Vector3 dir = direction.normalized;
            List<Collider> colliders = Physics.Colliders();
            List<Collider> own = colliders.FindAll(c => c.attachedRigidbody == this && !c.isTrigger);
            var hits = new List<RaycastHit>();
            foreach (Collider other in colliders)
            {
                if (other.isTrigger || other.attachedRigidbody == this) continue;
                RaycastHit best = new RaycastHit();
                best.distance = float.PositiveInfinity;
                foreach (Collider mine in own)
                {
                    if (Physics.Ignored(mine, other)) continue;
                    Bounds box = mine.bounds, grown = other.bounds;
                    grown.extents += box.extents;
                    float d;
                    Vector3 normal;
                    if (!Physics.RayBox(grown, box.center, dir, out d, out normal) || d > distance || d >= best.distance) continue;
                    best.distance = d;
                    best.normal = normal;
                    best.point = other.bounds.ClosestPoint(box.center + dir * d);
                    best.collider = other;
                }
                if (best.collider != null) hits.Add(best);
            }
            return hits.ToArray();
        }
    }
}
