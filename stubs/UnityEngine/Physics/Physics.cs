// Stand-in for the Unity engine: Physics, the settings and scene queries (rays, sphere sweeps, overlaps).
// The per-step simulation is in Physics.Simulation.cs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
        static Vector3 s_Gravity = s_DefaultGravity;
        static float s_BounceThreshold = 2f;
        static readonly uint[] s_IgnoredLayers = new uint[32];

        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, distance, layerMask, 0f), out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
        {
            // Results are sorted nearest first here, whereas Unity gives RaycastAll and
            // SphereCastAll hits in no defined order.
            return Cast(origin, direction, distance, layermask, 0f).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask, radius).ToArray();
        }

        // As in Unity 4, against the colliders' bounds.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (Collider c in QueryColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Vector3 min, max;
                c.GetAabb(out min, out max);
                if ((Geometry.AabbClosest(min, max, position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("Layer numbers must be between 0 and 31");
                return;
            }
            if (ignore) { s_IgnoredLayers[layer1] |= 1u << layer2; s_IgnoredLayers[layer2] |= 1u << layer1; }
            else { s_IgnoredLayers[layer1] &= ~(1u << layer2); s_IgnoredLayers[layer2] &= ~(1u << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
            return (s_IgnoredLayers[layer1] & (1u << layer2)) != 0;
        }

        static (int, int) Key(Object a, Object b)
        {
            int ia = a.GetInstanceID(), ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        // Whether the simulation lets the two colliders meet (the layer matrix).
        internal static bool Ignores(Collider a, Collider b)
        {
            // Only the layer matrix is consulted; Unity also skips pairs set with
            // Physics.IgnoreCollision, which this stub does not provide.
            return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        static bool InMask(Collider c, int layerMask)
        {
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        // Enabled colliders on active objects; wheels are found only by their own ground rays.
        internal static IEnumerable<Collider> LiveColliders()
        {
            foreach (GameObject go in EngineHost.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component comp in go.m_Components)
                    if (comp is Collider c && c.IsLive) yield return c;
            }
        }
        static IEnumerable<Collider> QueryColliders() { return LiveColliders().Where(c => !(c is WheelCollider)); }

        // Every collider the ray (or the sphere of that radius) enters, nearest first.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, float radius)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero || !(distance >= 0f)) return hits;
            foreach (Collider c in QueryColliders())
            {
                RaycastHit hit;
                if (InMask(c, layerMask) && CastOne(c, origin, dir, distance, radius, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool CastOne(Collider c, Vector3 origin, Vector3 dir, float distance, float radius, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float t; Vector3 normal;
            if (!c.Cast(origin, dir, Mathf.Max(radius, 0f), out t, out normal) || t > distance) return false;
            Vector3 point = origin + dir * t;
            if (radius > 0f) point = c.ClosestPoint(point);
            hit = new RaycastHit(point, normal, t, c);
            return true;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // The nearest solid collider a body's own ray meets: not a trigger, not the body's, not ignored.
        internal static bool CastFiltered(Vector3 origin, Vector3 direction, float distance, Rigidbody body, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            int layer = body.gameObject.layer;
            foreach (Collider c in QueryColliders())
            {
                if (c.isTrigger || c.attachedRigidbody == body || GetIgnoreLayerCollision(layer, c.gameObject.layer)) continue;
                RaycastHit hit;
                if (CastOne(c, origin, dir, distance, 0f, out hit) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
            }
            return found;
        }
    }
}
