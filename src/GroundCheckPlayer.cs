/*
 * Keeps whether the player stands on ground, and on which collider, in static properties that any
 * class can read without a reference.
 */
using UnityEngine;

namespace GroundChecker
{
    /// <summary>
    /// Each physics step casts a short ray down from the player's feet to find the ground he
    /// stands on.
    /// </summary>
    public class GroundCheckPlayer : MonoBehaviour
    {
        [SerializeField] private float _rayStartHeight = 0.1f;
        [SerializeField] private float _checkDistance = 0.15f;

        /// <summary>
        /// These are static, so every instance writes the same values, and the last FixedUpdate in
        /// a step wins.
        /// </summary>
        public static bool IsGrounded { get; private set; }
        public static Collider CurrentGroundCollider { get; private set; }

        void FixedUpdate()
        {
            Vector3 origin = transform.position + Vector3.up * _rayStartHeight;
            // The ray is 0.1 + 0.15 = 0.25 long, from 0.1 above the feet to 0.15 below them.
            RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.down, _rayStartHeight + _checkDistance);

            Collider ground = null;
            float groundDistance = Mathf.Infinity;
            for (int i = 0; i < hits.Length; i++)
            {
                // Triggers and the player's own colliders are skipped, and of the rest the nearest
                // hit is kept.
                if (!hits[i].collider.isTrigger && !IsOwnCollider(hits[i].collider) && hits[i].distance < groundDistance)
                {
                    ground = hits[i].collider;
                    groundDistance = hits[i].distance;
                }
            }

            CurrentGroundCollider = ground;
            IsGrounded = ground != null;
        }

        private bool IsOwnCollider(Collider c)
        {
            // A collider counts as his own if it is on this object or on any child below it.
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
