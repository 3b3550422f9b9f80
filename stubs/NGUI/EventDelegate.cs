// Stand-in for NGUI: EventDelegate, a call kept in the widgets' event lists (a callback, or a method named on a target).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    // A method of the target taking no parameters, found by name when it runs (so copies call their own target).
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (mTarget == null)
        {
            return;
        }
        for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
        {
            // Only a parameterless instance method is looked up, on each call; NGUI's
            // EventDelegate also calls methods that take parameters, through its parameter list.
            MethodInfo method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
            {
                ((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method))();
                return;
            }
        }
        Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null)
        {
            return obj is Callback call && Equals(mCallback, call);
        }
        return mCallback != null ? Equals(mCallback, other.mCallback)
            : other.mCallback == null && mTarget == other.mTarget && mMethodName == other.mMethodName;
    }

    public override int GetHashCode()
    {
        return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode();
    }

    // Runs every delegate of the list in order; one-shot ones are removed once they have run.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = list.Find(d => d != null && d.Equals(callback));
        if (del == null)
        {
            del = new EventDelegate(callback);
            list.Add(del);
        }
        return del;
    }
}
