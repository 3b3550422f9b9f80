// Stand-in for Chartboost: caches interstitials a frame later, prints a shown one and fires its close.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class CBMediation
    {
        public static readonly CBMediation AdMob = new CBMediation("AdMob");

        readonly string name;

        CBMediation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Chartboost
    {
        static string appId;
        /// <summary>
        /// This starts false here, but in the Chartboost SDK auto-caching is on by default, so
        /// without setAutoCacheAds(true) a shown interstitial is not cached again.
        /// </summary>
        static bool autoCache;
        static string mediation;
        static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> loading = new HashSet<CBLocation>();

        public static event Action<CBLocation> didCacheInterstitial;
        /// <summary>
        /// This stub never raises it; the SDK raises it when the player taps an interstitial.
        /// </summary>
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;

        internal static void Restart()
        {
            appId = mediation = null;
            autoCache = false;
            cached.Clear();
            loading.Clear();
            didCacheInterstitial = didClickInterstitial = didCloseInterstitial = null;
        }

        public static void CreateWithAppId(string appId, string appSignature)
        {
            Chartboost.appId = appId;
            Debug.Log("[ads] chartboost started: " + appId);
        }

        public static void setAutoCacheAds(bool autoCacheAds)
        {
            autoCache = autoCacheAds;
        }

        public static void setMediation(CBMediation mediation, string libraryVersion)
        {
            Chartboost.mediation = mediation + " " + libraryVersion;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (appId == null || cached.Contains(location) || !loading.Add(location))
            {
                return;
            }
            ServiceQueue.Later(() =>
            {
                loading.Remove(location);
                cached.Add(location);
                didCacheInterstitial?.Invoke(location);
            });
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return cached.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!cached.Remove(location))
            {
                Debug.Log("[ads] chartboost interstitial not cached: " + location);
                return;
            }
            Debug.Log("[ads] chartboost interstitial shown: " + location);
            ServiceQueue.Later(() =>
            {
                didCloseInterstitial?.Invoke(location);
                if (autoCache)
                {
                    cacheInterstitial(location);
                }
            });
        }
    }
}
