// Stand-in for UnityEngine: rendering - renderers, sprites and materials that keep their state (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }   // in pixels, as Unity reports it
        public float pixelsPerUnit { get; private set; }

        // Local bounds in world units, centred according to the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector2(rect.width, rect.height) / pixelsPerUnit;
                var center = (new Vector2(rect.width, rect.height) * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        // pivot is given normalised (0..1 of the rect), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot * new Vector2(rect.width, rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
        int _materialOwner;

        // Reading gives this renderer (not a copy made of it) its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (_materialOwner != GetInstanceID())
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    _materialOwner = GetInstanceID();
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; _materialOwner = GetInstanceID(); }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                    return base.bounds;
                var b = sprite.bounds;
                return Aabb.Of(transform, b.center, b.extents).ToBounds(transform.position.z);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }

        public Vector3 GetPosition(int index) { return _positions[index]; }

        public override Bounds bounds
        {
            get
            {
                if (_positions.Length == 0)
                    return base.bounds;
                Vector3 min = Vector3.one * float.MaxValue, max = -min;
                foreach (var p in _positions)
                {
                    Vector3 w = useWorldSpace ? p : transform.TransformPoint(p);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                // The box encloses only the points; Unity's bounds also take in the line's width.
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
