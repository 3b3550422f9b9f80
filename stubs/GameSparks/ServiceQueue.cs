// Stand-in for the outside services (server, ads, billing, sign-in): runs their answers on a later frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal static class ServiceQueue
{
    static List<Action> pending = new List<Action>();

    internal static void Later(Action action)
    {
        Engine.OnFrame -= Run;
        Engine.OnFrame += Run;
        pending.Add(action);
    }

    // Engine.Reset() is a fresh start for the services too: no answers pending, no listeners, nothing connected.
    [ModuleInitializer]
    internal static void HookReset()
    {
        Engine.Resetting += () =>
        {
            pending.Clear();
            Engine.OnFrame -= Run;
            GameSparks.Core.GS.Restart();
            UnityEngine.Advertisements.Advertisement.Restart();
            ChartboostSDK.Chartboost.Restart();
            GoogleMobileAd.Restart();
            AndroidInAppPurchaseManager.Restart();
            GooglePlayConnection.Restart();
        };
    }

    static void Run(float dt)
    {
        List<Action> now = pending;
        pending = new List<Action>();
        Engine.OnFrame -= Run;
        foreach (Action action in now)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Like Unity: a failing callback is logged and the frame goes on.
                Debug.LogException(e);
            }
        }
    }
}
