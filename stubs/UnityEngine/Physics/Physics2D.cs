// Stand-in for UnityEngine: 2D physics - the queries the scripts call and the step the engine runs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        // The layer table: Unity's built-in layers; the host may name the game's layers from 8 on.
        internal static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                    mask |= 1 << l;
            }
            return mask;
        }
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float Skin = 0.01f, BounceThreshold = 1f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        static readonly int[] ignored = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignored[layer1] & (1 << layer2)) != 0; }

        // ---- queries (boxes stand for every shape; circles are exact in OverlapCircle) ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Vector2.zero, 0f, direction, distance, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Cast(start, Vector2.zero, 0f, end - start, (end - start).magnitude, layerMask);
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // The angle argument is ignored: the box is always swept unrotated, whereas Unity
            // rotates it by that many degrees.
            return Cast(origin, new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, 0f, direction, distance, layerMask);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, new Vector2(radius, radius), radius, direction, distance, layerMask);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Candidates(layerMask))
                if (Gap(c, point) <= radius)
                    return c;
            return null;
        }

        // Distance from a point to the collider's shape (exact for circles, the box for the rest).
        static float Gap(Collider2D c, Vector2 p)
        {
            if (c.IsCircle(out Vector2 center, out float r))
                return Math.Max(0f, (p - center).magnitude - r);
            return (p - c.WorldBox().Closest(p)).magnitude;
        }

        static IEnumerable<Collider2D> Candidates(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger))
                    yield return c;
        }

        // Sweeps a box of half size "half" (zero for a ray; a circle of "radius" sweeps as its box but starts
        // exactly) from origin along direction; the nearest hit wins.
        static RaycastHit2D Cast(Vector2 origin, Vector2 half, float radius, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            foreach (var c in Candidates(layerMask))
            {
                Aabb shape = c.WorldBox(), grown = shape.Grow(half);
                float t;
                Vector2 normal;
                if (radius > 0f ? Gap(c, origin) <= radius : grown.Contains(origin))
                {
                    if (!queriesStartInColliders)
                        continue;
                    t = 0f;
                    Vector2 away = origin - shape.Closest(origin);
                    normal = dir != Vector2.zero ? -dir : away.sqrMagnitude > 0f ? away.normalized : Vector2.up;
                }
                else if (dir == Vector2.zero || !Slab(origin, dir, grown, out t, out normal) || t > distance)
                    continue;
                if (t >= bestT)
                    continue;
                bestT = t;
                Vector2 at = origin + dir * t;
                best = new RaycastHit2D
                {
                    collider = c,
                    point = half == Vector2.zero ? at : shape.Closest(at),
                    normal = normal,
                    distance = t,
                    fraction = distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f,
                };
            }
            return best;
        }

        static bool Slab(Vector2 o, Vector2 d, Aabb box, out float t, out Vector2 normal)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? box.min.x : box.min.y, hi = axis == 0 ? box.max.x : box.max.y;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) { t = 0f; return false; }
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = axis == 0 ? new Vector2(-Math.Sign(da), 0f) : new Vector2(0f, -Math.Sign(da));
                }
                tMax = Math.Min(tMax, t2);
            }
            t = tMin;
            return tMin <= tMax && tMin >= 0f;
        }

        // ---- the step ----

        sealed class Entry
        {
            public Collider2D col;
            public Rigidbody2D rb;
            public Aabb box;
            public bool Solid { get { return !col.isTrigger; } }
        }

        sealed class Contact
        {
            public Collider2D a, b;
            public Rigidbody2D rbA, rbB;
            public bool trigger;
            public Vector2 point, normal;   // normal points from b to a
        }

        readonly struct Pair : IEquatable<Pair>
        {
            readonly Collider2D a, b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            // Unordered and by reference (a destroyed collider still tells apart from another).
            public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        static Dictionary<Pair, Contact> touching = new Dictionary<Pair, Contact>();

        static Physics2D()
        {
            Engine.Resetting += Reset;
        }

        internal static void Reset()
        {
            touching = new Dictionary<Pair, Contact>();
            Array.Clear(ignored, 0, ignored.Length);
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = queriesStartInColliders = true;
        }

        internal static void Simulate(float dt)
        {
            var entries = new List<Entry>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled)
                    entries.Add(new Entry { col = c, rb = c.attachedRigidbody, box = c.WorldBox() });

            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (var rb in bodies)
                if (rb.bodyType == RigidbodyType2D.Kinematic)
                    Move(rb, rb.velocity * dt, entries);
            // Every kinematic body moves before any dynamic one, and each dynamic body is then
            // resolved in turn against where the others stand at that moment, whereas Unity solves
            // all contacts of a step together.
            foreach (var rb in bodies)
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    StepDynamic(rb, dt, entries);

            var now = new Dictionary<Pair, Contact>();
            foreach (var a in entries)
            {
                if (a.rb == null)
                    continue;
                foreach (var b in entries)
                {
                    if (ReferenceEquals(a.rb, b.rb) || now.ContainsKey(new Pair(a.col, b.col)) || Ignored(a.col, b.col))
                        continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    bool dynamic = a.rb.bodyType == RigidbodyType2D.Dynamic || (b.rb != null && b.rb.bodyType == RigidbodyType2D.Dynamic);
                    // Overlap is judged on the axis-aligned world boxes, so circles, edges and
                    // rotated boxes touch as their enclosing boxes, whereas Unity tests the real
                    // shapes.
                    if (trigger ? !a.box.Overlaps(b.box) : !dynamic || !a.box.Overlaps(b.box, Skin))
                        continue;
                    Vector2 d = a.box.center - b.box.center, o = a.box.extents + b.box.extents;
                    // The normal is always along x or y, taken from the axis where the two boxes
                    // overlap least, where Unity gives the shapes' real surface normal.
                    Vector2 n = o.x - Math.Abs(d.x) < o.y - Math.Abs(d.y) ? new Vector2(Math.Sign(d.x), 0f) : new Vector2(0f, Math.Sign(d.y));
                    now[new Pair(a.col, b.col)] = new Contact
                    {
                        a = a.col, b = b.col, rbA = a.rb, rbB = b.rb, trigger = trigger,
                        normal = n, point = b.box.Closest(a.box.center),
                    };
                }
            }

            var old = touching;
            touching = now;
            foreach (var kv in old)
                if (!now.TryGetValue(kv.Key, out var still) || still.trigger != kv.Value.trigger)
                    Send(kv.Value, "Exit2D");
            foreach (var kv in now)
                Send(kv.Value, old.TryGetValue(kv.Key, out var was) && was.trigger == kv.Value.trigger ? "Stay2D" : "Enter2D");
        }

        static bool Ignored(Collider2D a, Collider2D b) { return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer); }

        static void Move(Rigidbody2D rb, Vector2 delta, List<Entry> entries)
        {
            if (delta == Vector2.zero)
                return;
            rb.position += delta;
            foreach (var e in entries)
                if (ReferenceEquals(e.rb, rb))
                    e.box = e.box.Shift(delta);
        }

        static void StepDynamic(Rigidbody2D rb, float dt, List<Entry> entries)
        {
            // This step only adds gravity and accumulated force to the velocity and only moves the
            // position: no drag is applied and the body is never turned, whereas Unity applies
            // drag and rotates bodies from contacts.
            rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
            rb.force = Vector2.zero;
            var own = entries.FindAll(e => ReferenceEquals(e.rb, rb) && e.Solid);
            var others = entries.FindAll(e => !ReferenceEquals(e.rb, rb) && e.Solid);
            Vector2 start = rb.position, pos = start, travel = rb.velocity * dt;
            float smallest = float.PositiveInfinity;
            foreach (var e in own)
                smallest = Math.Min(smallest, Math.Min(e.box.extents.x, e.box.extents.y));
            int steps = own.Count == 0 ? 1 : Math.Min(20, 1 + (int)(travel.magnitude / Math.Max(0.05f, smallest)));
            for (int i = 0; i < steps; i++)
            {
                // Each axis is moved and resolved on its own so that seams between boxes do not snag.
                for (int axis = 0; axis < 2; axis++)
                {
                    Vector2 step = rb.velocity * (dt / steps);
                    step = axis == 0 ? new Vector2(step.x, 0f) : new Vector2(0f, step.y);
                    pos += step;
                    foreach (var mine in own)
                        foreach (var other in others)
                        {
                            if (Ignored(mine.col, other.col))
                                continue;
                            Aabb a = mine.box.Shift(pos - start), b = other.box;
                            if (!a.Overlaps(b))
                                continue;
                            Vector2 push = Separation(a, b, a.Shift(-step).Overlaps(b) ? -1 : axis, step);
                            pos += push;
                            // Only this body's velocity changes: a dynamic body it runs into is
                            // neither pushed nor slowed, whereas Unity shares the impulse between
                            // the two by their masses.
                            Respond(rb, mine.col, other, push);
                        }
                }
            }
            Move(rb, pos - start, entries);
        }

        // The shortest way out along "axis" (or along the axis of least penetration when axis is -1).
        static Vector2 Separation(Aabb a, Aabb b, int axis, Vector2 step)
        {
            float left = b.min.x - a.max.x, right = b.max.x - a.min.x, down = b.min.y - a.max.y, up = b.max.y - a.min.y;
            float px = Math.Abs(left) < right ? left : right, py = Math.Abs(down) < up ? down : up;
            if (axis == 0 && step.x != 0f)
                px = step.x > 0f ? left : right;
            if (axis == 1 && step.y != 0f)
                py = step.y > 0f ? down : up;
            bool alongX = axis == 0 || (axis == -1 && Math.Abs(px) < Math.Abs(py));
            return alongX ? new Vector2(px, 0f) : new Vector2(0f, py);
        }

        // Stops the motion into the surface, with the materials' bounce and friction.
        static void Respond(Rigidbody2D rb, Collider2D mine, Entry other, Vector2 push)
        {
            Vector2 n = push.normalized, v = rb.velocity;
            Vector2 surface = other.rb != null && other.rb.bodyType != RigidbodyType2D.Dynamic ? other.rb.velocity : Vector2.zero;
            Vector2 rel = v - surface;
            float vn = Vector2.Dot(rel, n);
            if (vn >= 0f)
                return;
            PhysicsMaterial2D ma = mine.sharedMaterial, mb = other.col.sharedMaterial;
            float friction = (float)Math.Sqrt((ma != null ? ma.friction : 0.4f) * (mb != null ? mb.friction : 0.4f));
            float bounce = Math.Max(ma != null ? ma.bounciness : 0f, mb != null ? mb.bounciness : 0f);
            Vector2 tangent = rel - n * vn;
            float tl = tangent.magnitude, slow = Math.Min(tl, friction * -vn);
            Vector2 newRel = (tl > 0f ? tangent * ((tl - slow) / tl) : tangent) + (-vn > BounceThreshold ? n * (-vn * bounce) : Vector2.zero);
            rb.velocity = newRel + surface;
        }

        // Enter/Stay/Exit to both objects (and to the rigidbody's object when the collider sits on a child).
        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, c.rbA, "OnTrigger" + phase, c.b);
                Deliver(c.b, c.rbB, "OnTrigger" + phase, c.a);
                return;
            }
            Deliver(c.a, c.rbA, "OnCollision" + phase, Record(c.b, c.a, c.rbB, c.rbA, c.point, c.normal));
            Deliver(c.b, c.rbB, "OnCollision" + phase, Record(c.a, c.b, c.rbA, c.rbB, c.point, -c.normal));
        }

        static Collision2D Record(Collider2D other, Collider2D self, Rigidbody2D otherRb, Rigidbody2D selfRb, Vector2 point, Vector2 normal)
        {
            // Each record holds exactly one contact, the point of b's box nearest a's box centre,
            // whereas Unity's contact list can hold two points.
            var contact = new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self };
            return new Collision2D { collider = other, otherCollider = self, rigidbody = otherRb, otherRigidbody = selfRb, contacts = new[] { contact } };
        }

        static void Deliver(Collider2D to, Rigidbody2D rb, string message, object arg)
        {
            if (to == null)
                return;
            to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != to.gameObject)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
