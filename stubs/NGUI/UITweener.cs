// Stand-in for NGUI: UITweener and the tweens used (TweenAlpha, TweenColor, TweenPosition, TweenScale), played over frames.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    /// <summary>
    /// NGUI's Method also offers BounceIn and BounceOut, and this stub has only these four curves.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

    public static UITweener current;

    public Style style = Style.Once;
    public Method method = Method.Linear;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mDelayLeft;
    private float mFactor;
    private float mDirection = 1f;
    private List<EventDelegate> mTemp;

    protected void Start()
    {
        // Shows the first frame of a tween that no Play started; advancing is Update's job.
        if (!mStarted)
        {
            Update();
        }
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            // The first update after (re)starting only samples; the delay counts from here.
            delta = 0f;
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            return;
        }
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop && mFactor > 1f)
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                // onFinished is swapped out while it runs, so callbacks may set a new list.
                UITweener before = current;
                current = this;
                mTemp = onFinished;
                onFinished = new List<EventDelegate>();
                // Only the onFinished list is run here; NGUI's UITweener can also send a
                // callWhenFinished message to an eventReceiver object, which this stub does not
                // have.
                EventDelegate.Execute(mTemp);
                foreach (EventDelegate del in mTemp)
                {
                    if (del != null && !del.oneShot && !onFinished.Contains(del))
                    {
                        onFinished.Add(del);
                    }
                }
                mTemp = null;
                current = before;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
        }
        // NGUI also passes the eased value through the tweener's animationCurve before OnUpdate,
        // but this stub has no curve, so the value goes straight through.
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        // A (re)started tween shows its first frame at once; a running one just turns round.
        if (!mStarted)
        {
            Update();
        }
    }

    // Back to the start of the current direction (the end when reversed), shown at once.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
        if (mTemp != null)
        {
            mTemp.Remove(del);
        }
    }
}

// Fades the UIWidget on this object, or else its SpriteRenderer.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = from + (to - from) * factor;
        UIWidget widget = GetComponent<UIWidget>();
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (widget != null)
        {
            widget.alpha = a;
        }
        else if (sprite != null)
        {
            Color c = sprite.color;
            c.a = a;
            sprite.color = c;
        }
    }
}

// Tints the UIWidget on this object, or else its SpriteRenderer.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Color c = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
        UIWidget widget = GetComponent<UIWidget>();
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (widget != null)
        {
            widget.color = c;
        }
        else if (sprite != null)
        {
            sprite.color = c;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 p = from + (to - from) * factor;
        if (worldSpace)
        {
            transform.position = p;
        }
        else
        {
            transform.localPosition = p;
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from + (to - from) * factor;
    }
}
