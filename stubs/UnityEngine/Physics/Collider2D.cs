// Stand-in for UnityEngine: 2D physics - colliders, their material and the collision record sent to scripts.
using System;

namespace UnityEngine
{
    internal struct Aabb
    {
        public Vector2 min, max;

        public Aabb(Vector2 min, Vector2 max) { this.min = min; this.max = max; }

        public Vector2 center { get { return (min + max) * 0.5f; } }
        public Vector2 extents { get { return (max - min) * 0.5f; } }

        public Aabb Grow(Vector2 half) { return new Aabb(min - half, max + half); }
        public Aabb Shift(Vector2 d) { return new Aabb(min + d, max + d); }

        public bool Overlaps(Aabb o, float skin = 0f)
        {
            return min.x < o.max.x + skin && o.min.x < max.x + skin && min.y < o.max.y + skin && o.min.y < max.y + skin;
        }

        public bool Contains(Vector2 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }

        public Vector2 Closest(Vector2 p)
        {
            return new Vector2(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y));
        }

        // World box of a local rectangle (centre, half size) under the transform's position, rotation and scale.
        public static Aabb Of(Transform t, Vector2 center, Vector2 half)
        {
            Vector2 c = t.TransformPoint(center);
            Vector2 ax = (Vector2)t.TransformPoint(center + new Vector2(half.x, 0f)) - c;
            Vector2 ay = (Vector2)t.TransformPoint(center + new Vector2(0f, half.y)) - c;
            var e = new Vector2(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y));
            return new Aabb(c - e, c + e);
        }

        public Bounds ToBounds(float z)
        {
            Vector2 c = center, s = max - min;
            return new Bounds(new Vector3(c.x, c.y, z), new Vector3(s.x, s.y, 0f));
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Bounds bounds { get { return WorldBox().ToBounds(transform.position.z); } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        internal abstract Aabb WorldBox();

        internal bool IsCircle(out Vector2 center, out float radius)
        {
            var c = this as CircleCollider2D;
            center = c != null ? (Vector2)transform.TransformPoint(offset) : Vector2.zero;
            radius = c != null ? c.radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y)) : 0f;
            return c != null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Aabb WorldBox() { return Aabb.Of(transform, offset, size * 0.5f); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Aabb WorldBox()
        {
            IsCircle(out Vector2 c, out float r);
            return new Aabb(c - new Vector2(r, r), c + new Vector2(r, r));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Aabb WorldBox()
        {
            var box = new Aabb(new Vector2(float.MaxValue, float.MaxValue), new Vector2(float.MinValue, float.MinValue));
            foreach (var p in points)
            {
                Vector2 w = transform.TransformPoint(offset + p);
                box = new Aabb(new Vector2(Math.Min(box.min.x, w.x), Math.Min(box.min.y, w.y)), new Vector2(Math.Max(box.max.x, w.x), Math.Max(box.max.y, w.y)));
            }
            return box;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    // What a script receives in OnCollisionEnter2D/Stay2D/Exit2D: "collider" is the other one.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
