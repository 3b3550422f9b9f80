// Stand-in for LeanTween: the tween factories src calls, run by a hidden object on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only these easing types exist here; LeanTween's own LeanTweenType has many more, such as the
/// cubic, elastic and back curves.
/// </summary>
public enum LeanTweenType
{
    notUsed, linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInBounce, easeOutBounce
}

public static class LeanTween
{
    private static LeanTweenRunner runner;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = Add(gameObject, time, null, r => new Vector3(from + (to - from) * r, 0f, 0f));
        tween.passesValue = true;
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.position, r => t.position = Lerp(from, to, r));
    }

    // Follows the target: each frame the end point is where the target is now.
    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.position, r => t.position = Lerp(from, to.position, r));
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath path, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, null, r => t.position = path.point(r));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localPosition, r => t.localPosition = Lerp(from, to, r));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.position.y, r =>
        {
            Vector3 p = t.position;
            p.y = from + (to - from) * r;
            return t.position = p;
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.localPosition.y, r =>
        {
            Vector3 p = t.localPosition;
            p.y = from + (to - from) * r;
            return t.localPosition = p;
        });
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.localEulerAngles.z, r =>
        {
            Vector3 e = t.localEulerAngles;
            e.z = from + (to - from) * r;
            t.localEulerAngles = e;
            return e;
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localScale, r => t.localScale = Lerp(from, to, r));
    }

    // Tints the object's SpriteRenderer, or its children's when it has none.
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        SpriteRenderer[] renderers = null;
        Color[] from = null;
        return Add(gameObject, time, () =>
        {
            SpriteRenderer own = gameObject.GetComponent<SpriteRenderer>();
            renderers = own != null ? new[] { own } : gameObject.GetComponentsInChildren<SpriteRenderer>();
            from = Array.ConvertAll(renderers, sr => sr.color);
        }, r =>
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                Color c = from[i];
                renderers[i].color = new Color(c.r + (to.r - c.r) * r, c.g + (to.g - c.g) * r,
                    c.b + (to.b - c.b) * r, c.a + (to.a - c.a) * r);
            }
            return Vector3.zero;
        });
    }

    public static void cancel(GameObject gameObject)
    {
        if (runner == null)
        {
            return;
        }
        runner.tweens.RemoveAll(tween => tween.gameObject == gameObject && tween.Stop());
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float r)
    {
        return a + (b - a) * r;
    }

    /// <summary>
    /// The hidden runner is created with the first tween, and the list then grows without limit,
    /// whereas LeanTween itself keeps a fixed pool of tween slots and logs an error when they run
    /// out.
    /// </summary>
    private static LTDescr Add(GameObject gameObject, float time, Action init, Func<float, Vector3> apply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr(gameObject, time, init, apply);
        runner.tweens.Add(tween);
        return tween;
    }

    internal static float Ease(LeanTweenType type, float r)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return r * r;
            case LeanTweenType.easeOutQuad: return r * (2f - r);
            case LeanTweenType.easeInOutQuad: return r < 0.5f ? 2f * r * r : 1f - 2f * (1f - r) * (1f - r);
            case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - r);
            case LeanTweenType.easeOutBounce: return BounceOut(r);
            default: return r;
        }
    }

    private static float BounceOut(float r)
    {
        if (r < 1f / 2.75f) return 7.5625f * r * r;
        if (r < 2f / 2.75f) { r -= 1.5f / 2.75f; return 7.5625f * r * r + 0.75f; }
        if (r < 2.5f / 2.75f) { r -= 2.25f / 2.75f; return 7.5625f * r * r + 0.9375f; }
        r -= 2.625f / 2.75f;
        return 7.5625f * r * r + 0.984375f;
    }
}

// The hidden object that advances every tween once a frame by the scaled frame time.
internal class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        // Tweens started during this pass begin on the next frame.
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.stopped)
            {
                continue;
            }
            // A tween whose object was destroyed ends without its callbacks.
            if (tween.gameObject == null || tween.Advance(Time.deltaTime))
            {
                tweens.Remove(tween);
                tween.Stop();
            }
        }
    }
}
