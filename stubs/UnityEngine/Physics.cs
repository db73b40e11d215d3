// Stand-in for the Unity engine (see README): colliders as world-space bounds, raycasts, rigidbodies and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb) return rb; } return null; }
        }
        internal virtual Vector3 LocalSize => Vector3.zero;
        public Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 half = Vector3.Scale(LocalSize, Abs(t.lossyScale)) * 0.5f;
                Vector3 c = t.TransformPoint(center);
                Quaternion r = t.rotation;
                Vector3 ext = Vector3.zero;
                foreach (var axis in new[] { Vector3.right * half.x, Vector3.up * half.y, Vector3.forward * half.z })
                {
                    Vector3 w = r * axis;
                    ext += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
                }
                return new Bounds(c, ext * 2f);
            }
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 LocalSize => Vector3.one * radius * 2f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Vector3 LocalSize
        {
            get { var v = Vector3.one * radius * 2f; v[direction] = Math.Max(height, radius * 2f); return v; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Force is added to velocity at once, scaled by Time.deltaTime. Unity applies it
                // at the next physics step over the fixed timestep.
                case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void Sleep() { velocity = Vector3.zero; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void ResetAll() { ignored.Clear(); touching.Clear(); }

        public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b));

        static IEnumerable<Collider> LiveColliders() => Engine.Live<Collider>().Where(c => c.Live);

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            if (direction.sqrMagnitude < 1e-12f) return false;
            var ray = new Ray(origin, direction);
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            float best = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                var b = c.bounds;
                // Rays are tested against the collider's world-space axis-aligned bounds, so
                // spheres and capsules act as boxes here. Unity tests the real shape.
                if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 p = ray.GetPoint(d);
                hitInfo = new RaycastHit { point = p, distance = d, collider = c, normal = FaceNormal(b, p) };
            }
            return hitInfo.collider != null;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 n = Vector3.zero; float bestGap = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Abs(p[i] - b.min[i]), hi = Math.Abs(p[i] - b.max[i]);
                if (lo < bestGap) { bestGap = lo; n = Vector3.zero; n[i] = -1; }
                if (hi < bestGap) { bestGap = hi; n = Vector3.zero; n[i] = 1; }
            }
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        // Moves the free rigidbodies by their velocity, once a frame.
        internal static void Step()
        {
            foreach (var rb in Engine.Live<Rigidbody>().ToArray())
            {
                // useGravity and mass are never read here, so free bodies get no gravity. Unity
                // applies gravity to such bodies.
                if (rb.isKinematic || rb.velocity.sqrMagnitude == 0f) continue;
                rb.transform.position += rb.velocity * Time.deltaTime;
                if (rb.drag > 0f) rb.velocity *= Math.Max(0f, 1f - rb.drag * Time.deltaTime);
            }
        }

        // Sends OnTriggerEnter/Stay/Exit for overlaps that involve a trigger, and OnCollisionEnter for solid pairs with a rigidbody.
        internal static void DispatchContacts()
        {
            var cols = LiveColliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var bounds = cols.Select(c => c.bounds).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody != null).ToArray();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a, b))) continue;
                    if (!a.isTrigger && !b.isTrigger && !bodies[i] && !bodies[j]) continue;
                    if (bounds[i].Intersects(bounds[j])) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                bool was = touching.Contains(pair);
                if (trigger) Send(pair, was ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!was) SendCollision(pair);
            }
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                    Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Deliver(pair.Item1, message, pair.Item2);
            Deliver(pair.Item2, message, pair.Item1);
        }

        // As in Unity, contact messages reach disabled behaviours of active objects too.
        static void Deliver(Collider self, string message, object arg)
        {
            if (!self.Live) return;
            var go = self.gameObject;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Engine.Call(mb, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                foreach (var mb in rb.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy) Engine.Call(mb, message, arg);
        }

        static void SendCollision((Collider, Collider) pair)
        {
            Deliver(pair.Item1, "OnCollisionEnter", new Collision { collider = pair.Item2 });
            Deliver(pair.Item2, "OnCollisionEnter", new Collision { collider = pair.Item1 });
        }
    }
}
