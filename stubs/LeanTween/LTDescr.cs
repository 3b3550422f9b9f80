// Stand-in for LeanTween: LTDescr, one running tween with the setters src chains on it.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject gameObject;
    internal bool passesValue;
    internal bool stopped;
    private readonly float time;
    private readonly Action init;
    private readonly Func<float, Vector3> apply;
    private float delay;
    private float passed;
    private bool started;
    private LeanTweenType ease = LeanTweenType.linear;
    private Action onComplete;
    private Action<float> onUpdateFloat;
    private Action<Vector3> onUpdateVector3;

    internal LTDescr(GameObject gameObject, float time, Action init, Func<float, Vector3> apply)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.init = init;
        this.apply = apply;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Called each frame with the tweened value (value tweens) or the eased progress 0..1 (others).
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    // Called each frame with the tweened vector (the new position for moves).
    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    internal bool Stop()
    {
        stopped = true;
        return true;
    }

    // One frame of dt seconds; true once the tween has ended. The start values are read when the delay is over.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            return false;
        }
        if (!started)
        {
            started = true;
            if (init != null)
            {
                init();
            }
        }
        passed += dt;
        float ratio = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        float eased = LeanTween.Ease(ease, ratio);
        Vector3 v = apply(eased);
        if (onUpdateFloat != null)
        {
            onUpdateFloat(passesValue ? v.x : eased);
        }
        if (onUpdateVector3 != null && !stopped)
        {
            onUpdateVector3(v);
        }
        if (ratio < 1f || stopped)
        {
            return stopped;
        }
        stopped = true;
        if (onComplete != null)
        {
            onComplete();
        }
        return true;
    }
}
