// Stand-in for the Unity engine's Physics: raycasts against collider boxes and the contact messages of each step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly HashSet<Tuple<Collider, Collider>> _ignored = new HashSet<Tuple<Collider, Collider>>();
        private static readonly HashSet<int> _ignoredLayers = new HashSet<int>();
        private static Dictionary<Tuple<Collider, Collider>, bool> _touching = new Dictionary<Tuple<Collider, Collider>, bool>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Reset()
        {
            _ignored.Clear();
            _ignoredLayers.Clear();
            _touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        // Every collider in play on a layer of the mask, triggers left out; nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                RaycastHit hit;
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (RayBox(c, origin, direction.normalized, distance, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) _ignored.Add(Pair(collider1, collider2));
            else _ignored.Remove(Pair(collider1, collider2));
        }

        // The project's layer collision matrix: colliders on those two layers don't touch.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) _ignoredLayers.Add(LayerPair(layer1, layer2));
            else _ignoredLayers.Remove(LayerPair(layer1, layer2));
        }

        private static int LayerPair(int a, int b)
        {
            return Math.Min(a, b) * 32 + Math.Max(a, b);
        }

        internal static bool Ignored(Collider a, Collider b)
        {
            return _ignored.Contains(Pair(a, b)) || _ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
        }

        private static Tuple<Collider, Collider> Pair(Collider a, Collider b)
        {
            return a._id < b._id ? Tuple.Create(a, b) : Tuple.Create(b, a);
        }

        internal static List<Collider> Colliders()
        {
            var found = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                foreach (Component c in go._components)
                {
                    if (c is Collider && ((Collider)c).InPlay) found.Add((Collider)c);
                }
            }
            return found;
        }

        // A ray from outside the collider's box to the face it enters (a ray starting inside misses).
        internal static bool RayBox(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!RayBox(c.bounds, origin, direction, out distance, out normal) || distance > maxDistance) return false;
            hit.point = origin + direction * distance;
            hit.normal = normal;
            hit.distance = distance;
            hit.collider = c;
            return true;
        }

        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = box.min, hi = box.max;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i];
                float t2 = (hi[i] - origin[i]) / direction[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[i] = direction[i] > 0f ? -1f : 1f;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0f) return false;
            distance = near;
            return true;
        }

        // One step: every pair in play whose boxes touch, one of them with a rigidbody, gets its messages.
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            var now = new Dictionary<Tuple<Collider, Collider>, bool>();
            var messages = new List<KeyValuePair<Tuple<Collider, Collider>, string>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || a.gameObject == b.gameObject || Ignored(a, b)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    if ((TurnedInPlane(a) || TurnedInPlane(b)) && PlaneContacts(a, b).Count == 0) continue;
                    var pair = Pair(a, b);
                    now[pair] = a.isTrigger || b.isTrigger;
                    messages.Add(new KeyValuePair<Tuple<Collider, Collider>, string>(pair, _touching.ContainsKey(pair) ? "Stay" : "Enter"));
                }
            }
            foreach (var old in _touching)
            {
                if (!now.ContainsKey(old.Key)) messages.Add(new KeyValuePair<Tuple<Collider, Collider>, string>(old.Key, "Exit"));
            }
            var was = _touching;
            _touching = now;
            foreach (var m in messages)
            {
                Collider a = m.Key.Item1, b = m.Key.Item2;
                if (a == null || b == null) continue;
                bool trigger = now.ContainsKey(m.Key) ? now[m.Key] : was[m.Key];
                Tell(a, b, trigger, m.Value);
                if (a != null && b != null) Tell(b, a, trigger, m.Value);
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = trigger ? (object)other : MakeCollision(self, other);
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // One contact: the point of the overlap nearest this collider's center.
        private static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds a = self.bounds, b = other.bounds;
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            Vector3 point = new Vector3(Mathf.Clamp(a.center.x, lo.x, hi.x), Mathf.Clamp(a.center.y, lo.y, hi.y), Mathf.Clamp(a.center.z, lo.z, hi.z));
            Collision collision = new Collision();
            collision.collider = other;
            collision.contacts = new[] { new ContactPoint { point = point } };
            if (TurnedInPlane(self) || TurnedInPlane(other))
            {
                collision.contacts = PlaneContacts(self, other).ConvertAll(p => new ContactPoint { point = p }).ToArray();
            }
            return collision;
        }

        // A box turned about z (not by a multiple of 90 degrees) is not its world bounds: it touches another
        // only where their outlines in the x-y plane meet, as the engine's boxes would.
        private static bool TurnedInPlane(Collider c)
        {
            Vector3 x = c.transform.rotation * Vector3.right;
            return Math.Abs(x.x) > 1e-4f && Math.Abs(x.y) > 1e-4f;
        }

        private static Vector2[] PlaneCorners(Collider c)
        {
            Vector3 o = c.LocalCenter, h = c.LocalSize * 0.5f;
            Transform t = c.transform;
            return new Vector2[] {
                t.TransformPoint(o + new Vector3(-h.x, -h.y, 0)), t.TransformPoint(o + new Vector3(h.x, -h.y, 0)),
                t.TransformPoint(o + new Vector3(h.x, h.y, 0)), t.TransformPoint(o + new Vector3(-h.x, h.y, 0)) };
        }

        // The contact points of two boxes in the x-y plane: where their edges cross, and corners of one inside the other.
        private static List<Vector3> PlaneContacts(Collider a, Collider b)
        {
            Vector2[] p = PlaneCorners(a), q = PlaneCorners(b);
            float z = (a.bounds.center.z + b.bounds.center.z) / 2;
            var points = new List<Vector3>();
            for (int i = 0; i < 4; i++)
            {
                if (Inside(q, p[i])) points.Add(new Vector3(p[i].x, p[i].y, z));
                if (Inside(p, q[i])) points.Add(new Vector3(q[i].x, q[i].y, z));
                for (int j = 0; j < 4; j++)
                {
                    Vector2 r = p[(i + 1) % 4] - p[i], s = q[(j + 1) % 4] - q[j], d = q[j] - p[i];
                    float cross = r.x * s.y - r.y * s.x;
                    if (cross == 0f) continue;
                    float u = (d.x * s.y - d.y * s.x) / cross, v = (d.x * r.y - d.y * r.x) / cross;
                    if (u >= 0f && u <= 1f && v >= 0f && v <= 1f) points.Add(new Vector3(p[i].x + u * r.x, p[i].y + u * r.y, z));
                }
            }
            return points;
        }

        private static bool Inside(Vector2[] box, Vector2 point)
        {
            int sign = 0;
            for (int i = 0; i < 4; i++)
            {
                Vector2 e = box[(i + 1) % 4] - box[i], d = point - box[i];
                int side = Math.Sign(e.x * d.y - e.y * d.x);
                if (side != 0 && sign != 0 && side != sign) return false;
                if (side != 0) sign = side;
            }
            return true;
        }
    }
}
