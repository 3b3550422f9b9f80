// Stand-in for LeanTween: LTBezierPath, cubic curves given four points each (start, end control, start control, end).
using UnityEngine;

public class LTBezierPath
{
    private readonly Vector3[] pts;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
    }

    // The point at ratio 0..1 along the whole path, each curve taking an equal share.
    public Vector3 point(float ratio)
    {
        int curves = pts.Length / 4;
        float scaled = Mathf.Clamp01(ratio) * curves;
        int i = Mathf.Min((int)scaled, curves - 1);
        float t = scaled - i;
        float u = 1f - t;
        Vector3 start = pts[i * 4], endControl = pts[i * 4 + 1], startControl = pts[i * 4 + 2], end = pts[i * 4 + 3];
        return start * (u * u * u) + startControl * (3f * u * u * t) + endControl * (3f * u * t * t) + end * (t * t * t);
    }
}
