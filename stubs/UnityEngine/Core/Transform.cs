// Stand-in for UnityEngine: Transform (hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform coreParent;
        internal readonly List<Transform> coreChildren = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return coreParent; }
            set { SetParent(value, true); }
        }

        public Transform root => coreParent is null ? this : coreParent.root;

        public int childCount => coreChildren.Count;

        public Transform GetChild(int index)
        {
            // An index out of range throws List's ArgumentOutOfRangeException here, where Unity
            // throws its own UnityException.
            return coreChildren[index];
        }

        public IEnumerator GetEnumerator()
        {
            return coreChildren.ToArray().GetEnumerator();
        }

        // A direct child by name, or a path "a/b" below this transform; inactive ones too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.coreChildren.FirstOrDefault(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.coreParent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p is null ? ws : Divide(ws, p.lossyScale);
            }
            if (p != null && p.gameObject.coreAsset && !gameObject.coreAsset)
            {
                Engine.MakePrefab(gameObject);
            }
            Engine.Sync(gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            coreParent?.coreChildren.Remove(this);
            coreParent = p;
            p?.coreChildren.Add(this);
        }

        public Vector3 position
        {
            get { return coreParent is null ? localPosition : coreParent.TransformPoint(localPosition); }
            set { localPosition = coreParent is null ? value : coreParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return coreParent is null ? localRotation : coreParent.rotation * localRotation; }
            set { localRotation = coreParent is null ? value : Quaternion.Inverse(coreParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => coreParent is null ? localScale : Vector3.Scale(coreParent.lossyScale, localScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return coreParent is null ? p : coreParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (coreParent != null)
            {
                point = coreParent.InverseTransformPoint(point);
            }
            return Divide(Quaternion.Inverse(localRotation) * (point - localPosition), localScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
