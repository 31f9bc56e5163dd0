// Stand-in for the Unity engine: the shape geometry behind the colliders (rays, bounds, closest points).
namespace UnityEngine
{
    internal static class Geometry
    {
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
        static Vector3 Axis(int i, float length) { Vector3 v = Vector3.zero; v[i] = length; return v; }

        // Where a collider's local centre is in the world, with the transform's rotation and scale (no matrices).
        internal static void Pose(Transform t, Vector3 localCenter, out Vector3 c, out Quaternion q, out Vector3 scale)
        {
            q = t.rotation;
            scale = t.lossyScale;
            c = t.position + q * Vector3.Scale(localCenter, scale);
        }

        // A box collider's local centre and size as a world oriented box: centre, rotation, half size.
        internal static void BoxPose(Transform t, Vector3 localCenter, Vector3 size, out Vector3 c, out Quaternion q, out Vector3 h)
        {
            Vector3 scale;
            Pose(t, localCenter, out c, out q, out scale);
            h = Abs(Vector3.Scale(size, scale) * 0.5f);
        }

        // A sphere (or wheel) collider's local centre and radius in the world; the radius follows the
        // largest scale axis.
        internal static void SpherePose(Transform t, Vector3 localCenter, float radius, out Vector3 c, out float r)
        {
            Quaternion q; Vector3 scale;
            Pose(t, localCenter, out c, out q, out scale);
            r = Mathf.Abs(radius) * MaxAbs(scale);
        }

        internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }

        // Oriented box: world centre, rotation, half size.
        internal static void BoxAabb(Vector3 c, Quaternion q, Vector3 h, out Vector3 min, out Vector3 max)
        {
            Vector3 e = Abs(q * new Vector3(h.x, 0f, 0f)) + Abs(q * new Vector3(0f, h.y, 0f)) + Abs(q * new Vector3(0f, 0f, h.z));
            min = c - e; max = c + e;
        }

        // Nearest entry of a ray (unit direction) into the box grown by inflate; none when the ray starts inside.
        internal static bool BoxCast(Vector3 c, Quaternion q, Vector3 h, Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Quaternion inv = Quaternion.Inverse(q);
            Vector3 lo = inv * (origin - c), ld = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                float half = h[i] + inflate;
                if (Mathf.Abs(ld[i]) < 1e-9f)
                {
                    if (lo[i] < -half || lo[i] > half) return false;
                    continue;
                }
                float t1 = (-half - lo[i]) / ld[i], t2 = (half - lo[i]) / ld[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; side = ld[i] > 0f ? -1f : 1f; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmax < 0f) return false;
            distance = tmin;
            normal = q * Axis(axis, side);
            return true;
        }

        internal static Vector3 BoxClosest(Vector3 c, Quaternion q, Vector3 h, Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(q) * (p - c);
            for (int i = 0; i < 3; i++) local[i] = Mathf.Clamp(local[i], -h[i], h[i]);
            return c + q * local;
        }

        internal static bool SphereCast(Vector3 c, float r, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = r > 0f ? (origin + dir * t - c) / r : -dir;
            return true;
        }

        internal static Vector3 SphereClosest(Vector3 c, float r, Vector3 p)
        {
            Vector3 d = p - c;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal static Vector3 SegmentClosest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // Capsule: the segment a-b swept by radius r.
        internal static bool CapsuleCast(Vector3 a, Vector3 b, float r, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            if ((origin - SegmentClosest(a, b, origin)).sqrMagnitude < r * r) return false;
            bool hit = false;
            float best = float.PositiveInfinity;
            Vector3 ba = b - a, oa = origin - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, dir), baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard;
            if (baba > 1e-12f && qa > 1e-9f)
            {
                float qb = baba * Vector3.Dot(dir, oa) - baoa * bard;
                float qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (h >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + t * bard;
                    if (t >= 0f && y > 0f && y < baba)
                    {
                        hit = true; best = t;
                        normal = r > 0f ? (oa + dir * t - ba * (y / baba)) / r : -dir;
                    }
                }
            }
            float ts; Vector3 ns;
            if (SphereCast(a, r, origin, dir, out ts, out ns) && ts < best) { hit = true; best = ts; normal = ns; }
            if (SphereCast(b, r, origin, dir, out ts, out ns) && ts < best) { hit = true; best = ts; normal = ns; }
            distance = best;
            return hit;
        }

        internal static Vector3 CapsuleClosest(Vector3 a, Vector3 b, float r, Vector3 p)
        {
            return SphereClosest(SegmentClosest(a, b, p), r, p);
        }

        internal static Vector3 AabbClosest(Vector3 min, Vector3 max, Vector3 p)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        internal static bool AabbOverlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float margin)
        {
            return amin.x - margin <= bmax.x && amax.x + margin >= bmin.x
                && amin.y - margin <= bmax.y && amax.y + margin >= bmin.y
                && amin.z - margin <= bmax.z && amax.z + margin >= bmin.z;
        }
    }
}
