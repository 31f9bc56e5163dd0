// Stand-in for the Unity engine: the physics step the host runs after each FixedUpdate. Bodies
// integrate gravity, forces and drag, then move box by box (world bounds of their colliders) and stop
// at solid colliders; then trigger and collision messages go out for pairs that start, last or end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        const float Skin = 0.01f;       // this near counts as touching
        const float Slop = 1e-4f;       // overlap below this is contact, not penetration
        const float Tolerance = 0.01f;  // deeper overlaps are left to the push-out, not the sweep

        class Shape
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 min, max;
            public bool solid, wheel;
            public void Refresh() { collider.GetAabb(out min, out max); }
        }

        class Pair
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
        }

        static Dictionary<(int, int), Pair> s_Triggers = new Dictionary<(int, int), Pair>();
        static Dictionary<(int, int), Pair> s_Collisions = new Dictionary<(int, int), Pair>();

        internal static void ResetPhysics()
        {
            s_Gravity = s_DefaultGravity;
            s_BounceThreshold = 2f;
            Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
            s_Triggers.Clear();
            s_Collisions.Clear();
        }

        internal static void Simulate(float dt)
        {
            var shapes = new List<Shape>();
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in EngineHost.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component comp in go.m_Components)
                {
                    if (comp is Collider c && c.IsLive)
                    {
                        var shape = new Shape { collider = c, body = c.attachedRigidbody, solid = !c.isTrigger, wheel = c is WheelCollider };
                        shape.Refresh();
                        shapes.Add(shape);
                    }
                    else if (comp is Rigidbody body && !body.m_Destroyed) bodies.Add(body);
                }
            }
            // Bodies are stepped one after another in object order, each against the boxes the
            // others hold at that moment; Unity's solver instead resolves all bodies of a step
            // together.
            if (dt > 0f) foreach (Rigidbody body in bodies) Step(body, shapes, dt);
            foreach (Shape s in shapes) s.Refresh();
            UpdateTriggers(shapes);
            UpdateCollisions(shapes);
        }

        static void Step(Rigidbody body, List<Shape> shapes, float dt)
        {
            var mine = new List<Shape>();
            foreach (Shape s in shapes) if (s.body == body && s.solid && body.detectCollisions) mine.Add(s);
            foreach (Shape s in shapes) if (s.body == body && s.collider is WheelCollider wheel) wheel.Simulate(body, dt);
            if (body.isKinematic)
            {
                body.m_Force = body.m_Torque = body.m_VelocityChange = body.m_AngularVelocityChange = Vector3.zero;
                return;
            }

            float mass = body.mass;
            Vector3 v = body.m_Velocity;
            if (body.useGravity) v += s_Gravity * dt;
            v += body.m_Force / mass * dt + body.m_VelocityChange;
            v *= 1f / (1f + body.drag * dt);
            Vector3 w = body.m_AngularVelocity + body.m_AngularVelocityChange;
            if (body.m_Torque.sqrMagnitude > 0f) w += body.m_Torque / (mass * body.Inertia()) * dt;
            w *= 1f / (1f + body.angularDrag * dt);
            if (w.magnitude > body.maxAngularVelocity) w = w.normalized * body.maxAngularVelocity;
            body.m_Force = body.m_Torque = body.m_VelocityChange = body.m_AngularVelocityChange = Vector3.zero;
            RigidbodyConstraints frozen = body.constraints;
            for (int k = 0; k < 3; k++)
            {
                if (((int)frozen & ((int)RigidbodyConstraints.FreezePositionX << k)) != 0) v[k] = 0f;
                if (((int)frozen & ((int)RigidbodyConstraints.FreezeRotationX << k)) != 0) w[k] = 0f;
            }

            Transform t = body.transform;
            if (w.sqrMagnitude > 0f)
            {
                Vector3 pivot = body.worldCenterOfMass;
                // The turn is applied with no hit test, and any overlap it causes is only
                // corrected by PushOut afterwards; Unity resolves rotation and contacts together.
                Quaternion turn = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized);
                t.position = pivot + turn * (t.position - pivot);
                t.rotation = turn * t.rotation;
                foreach (Shape s in mine) s.Refresh();
            }

            var near = new List<Shape>();
            if (mine.Count > 0)
            {
                Vector3 reach = new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)) * dt + Vector3.one * (Tolerance + Skin);
                Vector3 lo = mine[0].min, hi = mine[0].max;
                foreach (Shape m in mine) { lo = Vector3.Min(lo, m.min); hi = Vector3.Max(hi, m.max); }
                foreach (Shape o in shapes) if (o.solid && !o.wheel && o.body != body && Geometry.AabbOverlap(lo - reach, hi + reach, o.min, o.max, 0f)) near.Add(o);
            }

            Vector3 moved = Vector3.zero;
            // Movement is resolved along world X, then Y, then Z, with every collider reduced to
            // its world-aligned bounds, so spheres and turned boxes stop at those bounds rather
            // than at their real surface as in Unity.
            for (int axis = 0; axis < 3; axis++)
            {
                float d = v[axis] * dt;
                if (d == 0f) continue;
                Shape blockedBy = null, blocked = null;
                float allowed = Sweep(mine, near, body, axis, d, ref blocked, ref blockedBy);
                Shift(mine, axis, allowed);
                moved[axis] += allowed;
                // Only this body's velocity changes; the body it hit gets no push back, whereas
                // Unity exchanges momentum between two non-kinematic bodies.
                if (blockedBy != null) Respond(ref v, axis, blocked, blockedBy);
            }
            PushOut(mine, near, body, frozen, ref v, ref moved);
            if (moved.x != 0f || moved.y != 0f || moved.z != 0f) t.position += moved;
            body.m_Velocity = v;
            body.m_AngularVelocity = w;
            foreach (Shape s in shapes) if (s.body == body && s.collider is WheelCollider wheel) wheel.UpdateRpm(body);
        }

        static bool Blocks(Shape mine, Shape other, Rigidbody body)
        {
            if (!other.solid || other.wheel || other.body == body) return false;
            if (other.body != null && !other.body.detectCollisions) return false;
            return !Ignores(mine.collider, other.collider);
        }

        // How far the body's boxes can go along one axis before meeting a solid box.
        static float Sweep(List<Shape> mine, List<Shape> shapes, Rigidbody body, int axis, float d, ref Shape blocked, ref Shape blockedBy)
        {
            int otherAxis1 = (axis + 1) % 3, otherAxis2 = (axis + 2) % 3;
            foreach (Shape m in mine)
                foreach (Shape o in shapes)
                {
                    if (!Blocks(m, o, body)) continue;
                    if (m.max[otherAxis1] <= o.min[otherAxis1] + Slop || m.min[otherAxis1] >= o.max[otherAxis1] - Slop) continue;
                    if (m.max[otherAxis2] <= o.min[otherAxis2] + Slop || m.min[otherAxis2] >= o.max[otherAxis2] - Slop) continue;
                    float gap = d > 0f ? o.min[axis] - m.max[axis] : m.min[axis] - o.max[axis];
                    if (gap < -Tolerance) continue;
                    float limit = Mathf.Max(gap, 0f);
                    if (limit < Mathf.Abs(d)) { d = d > 0f ? limit : -limit; blocked = m; blockedBy = o; }
                }
            return d;
        }

        static void Shift(List<Shape> shapes, int axis, float d)
        {
            if (d == 0f) return;
            foreach (Shape s in shapes) { s.min[axis] += d; s.max[axis] += d; }
        }

        // Stopped against a surface: the speed into it goes (or bounces), and friction slows the slide.
        static void Respond(ref Vector3 v, int axis, Shape mine, Shape other)
        {
            PhysicMaterial ma = mine.collider.EffectiveMaterial, mb = other.collider.EffectiveMaterial;
            float into = v[axis];
            // Bounce and friction always take the plain average of the two materials, and only
            // dynamic friction is used; Unity also applies static friction and each material's
            // combine mode.
            float bounce = (ma.bounciness + mb.bounciness) * 0.5f;
            v[axis] = bounce > 0f && Mathf.Abs(into) > s_BounceThreshold ? -into * bounce : 0f;
            float friction = mine.wheel ? 0f : (ma.dynamicFriction + mb.dynamicFriction) * 0.5f;
            Vector3 slide = v;
            slide[axis] = 0f;
            float speed = slide.magnitude;
            if (speed > 0f && friction > 0f) v -= slide / speed * Mathf.Min(speed, friction * Mathf.Abs(into));
        }

        // Boxes still inside a solid box (it moved into the body, or the body turned) go out the shortest way.
        static void PushOut(List<Shape> mine, List<Shape> shapes, Rigidbody body, RigidbodyConstraints frozen, ref Vector3 v, ref Vector3 moved)
        {
            for (int iteration = 0; iteration < 4; iteration++)
            {
                bool pushed = false;
                foreach (Shape m in mine)
                    foreach (Shape o in shapes)
                    {
                        if (!Blocks(m, o, body)) continue;
                        int best = -1;
                        float bestDepth = float.PositiveInfinity, smallest = float.PositiveInfinity;
                        for (int k = 0; k < 3; k++)
                        {
                            float depth = Mathf.Min(m.max[k] - o.min[k], o.max[k] - m.min[k]);
                            smallest = Mathf.Min(smallest, depth);
                            if (((int)frozen & ((int)RigidbodyConstraints.FreezePositionX << k)) == 0 && depth < bestDepth) { bestDepth = depth; best = k; }
                        }
                        if (smallest <= Slop || best < 0) continue;
                        float side = m.min[best] + m.max[best] < o.min[best] + o.max[best] ? -1f : 1f;
                        Shift(mine, best, side * bestDepth);
                        moved[best] += side * bestDepth;
                        if (v[best] * side < 0f) v[best] = 0f;
                        pushed = true;
                    }
                if (!pushed) break;
            }
        }

        static void UpdateTriggers(List<Shape> shapes)
        {
            var current = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                if (a.solid || a.wheel) continue;
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (j == i || b.wheel || (!b.solid && j < i)) continue;
                    if (!Geometry.AabbOverlap(a.min, a.max, b.min, b.max, 0f)) continue;
                    if ((object)a.body == null && (object)b.body == null) continue;
                    if ((object)a.body != null && (object)a.body == b.body) continue;
                    if (Ignores(a.collider, b.collider)) continue;
                    current[Key(a.collider, b.collider)] = new Pair { a = a.collider, b = b.collider, bodyA = a.body, bodyB = b.body };
                }
            }
            Dictionary<(int, int), Pair> previous = s_Triggers;
            s_Triggers = current;
            foreach (var entry in previous)
                if (!current.ContainsKey(entry.Key)) SendBoth(entry.Value, "OnTriggerExit", false);
            foreach (var entry in current)
                SendBoth(entry.Value, previous.ContainsKey(entry.Key) ? "OnTriggerStay" : "OnTriggerEnter", false);
        }

        // A moving (non-kinematic) body touching a solid collider of something else; kinematic and
        // static colliders alone make no collision.
        static void UpdateCollisions(List<Shape> shapes)
        {
            var current = new Dictionary<(int, int), Pair>();
            foreach (Shape m in shapes)
            {
                if (!m.solid || m.wheel || m.body == null || m.body.isKinematic || !m.body.detectCollisions) continue;
                foreach (Shape o in shapes)
                {
                    if (o == m || !Geometry.AabbOverlap(m.min, m.max, o.min, o.max, Skin) || !Blocks(m, o, m.body)) continue;
                    (int, int) key = Key(m.collider, o.collider);
                    if (current.ContainsKey(key)) continue;
                    current[key] = new Pair { a = m.collider, b = o.collider, bodyA = m.body, bodyB = o.body };
                }
            }
            Dictionary<(int, int), Pair> previous = s_Collisions;
            s_Collisions = current;
            foreach (var entry in previous)
                if (!current.ContainsKey(entry.Key)) SendBoth(entry.Value, "OnCollisionExit", true);
            foreach (var entry in current)
                SendBoth(entry.Value, previous.ContainsKey(entry.Key) ? "OnCollisionStay" : "OnCollisionEnter", true);
        }

        static void SendBoth(Pair pair, string message, bool collision)
        {
            object toA = pair.b, toB = pair.a;
            if (collision)
            {
                toA = Describe(pair.b, pair.bodyB);
                toB = Describe(pair.a, pair.bodyA);
            }
            Send(pair.a, pair.bodyA, message, toA);
            Send(pair.b, pair.bodyB, message, toB);
        }

        static Collision Describe(Collider other, Rigidbody otherBody)
        {
            // Only the other collider and body are filled in; Unity's Collision also carries
            // contact points and the relative velocity.
            return new Collision { m_Collider = other, m_Rigidbody = otherBody };
        }

        // To the collider's object, and to its body's object when that is another one; never to a destroyed side.
        static void Send(Collider c, Rigidbody body, string message, object arg)
        {
            if (c.m_Destroyed || c.m_GameObject == null || c.m_GameObject.m_Destroyed) return;
            Messages.Send(c.gameObject, message, arg);
            if (body != null && !body.m_Destroyed && body.gameObject != c.gameObject) Messages.Send(body.gameObject, message, arg);
        }
    }
}
