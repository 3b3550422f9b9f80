// Stand-in for NGUI: UIGrid (lays out children in cells), UIScrollView and UICenterOnChild.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the (active) children one cell apart, left to right and top to bottom, maxPerLine to a line (0: one line).
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        Comparison<Transform> compare = null;
        if (sorting == Sorting.Alphabetic)
        {
            compare = (a, b) => string.CompareOrdinal(a.name, b.name);
        }
        else if (sorting == Sorting.Horizontal)
        {
            compare = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
        }
        else if (sorting == Sorting.Vertical)
        {
            compare = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
        }
        if (compare != null)
        {
            // A stable sort, so equal keys keep their child order.
            children = children.OrderBy(c => c, Comparer<Transform>.Create(compare)).ToList();
        }
        int x = 0;
        int y = 0;
        foreach (Transform child in children)
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    // Centre of the visible area in this object's space (NGUI keeps it on the panel); it stays put on screen while the content moves.
    public Vector2 clipOffset;

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        clipOffset.x -= relative.x;
        clipOffset.y -= relative.y;
    }
}

// Moves the scroll view above it so that the child of this object nearest the visible centre is centred, then calls onFinished.
public class UICenterOnChild : MonoBehaviour
{
    public Action onFinished;
    private bool mStarted;

    public GameObject centeredObject { get; private set; }

    void Start()
    {
        mStarted = true;
        Recenter();
    }

    void OnEnable()
    {
        if (mStarted)
        {
            Recenter();
        }
    }

    public void Recenter()
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view == null)
        {
            return;
        }
        Vector3 centre = view.transform.TransformPoint(view.clipOffset);
        Transform closest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float d = (child.position - centre).sqrMagnitude;
            if (child.gameObject.activeSelf && d < best)
            {
                best = d;
                closest = child;
            }
        }
        centeredObject = closest != null ? closest.gameObject : null;
        if (closest == null)
        {
            return;
        }
        Vector3 offset = view.transform.InverseTransformPoint(closest.position) - (Vector3)view.clipOffset;
        view.MoveRelative(new Vector3(-offset.x, -offset.y, 0f));
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
