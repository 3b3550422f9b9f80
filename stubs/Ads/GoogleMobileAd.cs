// Stand-in for the AdMob plugin: banners and interstitials load a frame later; showing prints, closing fires the event.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoogleGender
{
    Unknown = 0,
    Male = 1,
    Female = 2,
}

public static class GoogleMobileAd
{
    static bool initialized, interstitialLoading, interstitialLoaded;
    static string bannerUnitId, interstitialUnitId;
    static GoogleGender gender;
    static readonly List<string> keywords = new List<string>();

    public static event Action OnInterstitialClosed;

    internal static void Restart()
    {
        initialized = interstitialLoading = interstitialLoaded = false;
        bannerUnitId = interstitialUnitId = null;
        keywords.Clear();
        OnInterstitialClosed = null;
    }

    public static void Init()
    {
        initialized = true;
    }

    public static void SetGender(GoogleGender value)
    {
        gender = value;
    }

    public static void AddKeyword(string keyword)
    {
        keywords.Add(keyword);
    }

    // The stand-in runs as the Android build, so the Android unit ids are the ones used.
    public static void SetBannersUnitID(string android, string ios, string wp8)
    {
        bannerUnitId = android;
    }

    public static void SetInterstisialsUnitID(string android, string ios, string wp8)
    {
        interstitialUnitId = android;
    }

    // size: a GADBannerSize value (that enum is declared in the game's code).
    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, Enum size)
    {
        return initialized ? new GoogleMobileAdBanner(bannerUnitId, anchor + " " + size) : null;
    }

    public static void StartInterstitialAd()
    {
        LoadInterstitialAd();
    }

    public static void LoadInterstitialAd()
    {
        if (!initialized || interstitialLoaded || interstitialLoading)
        {
            return;
        }
        interstitialLoading = true;
        ServiceQueue.Later(() =>
        {
            interstitialLoading = false;
            interstitialLoaded = true;
        });
    }

    public static void ShowInterstitialAd()
    {
        if (!interstitialLoaded)
        {
            Debug.Log("[ads] interstitial not loaded");
            return;
        }
        interstitialLoaded = false;
        Debug.Log("[ads] interstitial shown: " + interstitialUnitId);
        ServiceQueue.Later(() => OnInterstitialClosed?.Invoke());
    }
}

public class GoogleMobileAdBanner
{
    readonly string unitId, placement;

    public bool ShowOnLoad = true;
    public bool IsLoaded { get; private set; }
    public bool IsOnScreen { get; private set; }

    /// <summary>
    /// Neither event is ever raised here, because every banner load succeeds and no banner is
    /// opened, unlike the plugin.
    /// </summary>
    public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;
    public event Action<GoogleMobileAdBanner> OnOpenedAction;

    internal GoogleMobileAdBanner(string unitId, string placement)
    {
        this.unitId = unitId;
        this.placement = placement;
        Refresh();
    }

    public void Refresh()
    {
        IsLoaded = false;
        ServiceQueue.Later(() =>
        {
            IsLoaded = true;
            if (ShowOnLoad)
            {
                Show();
            }
        });
    }

    public void Show()
    {
        if (!IsOnScreen)
        {
            IsOnScreen = true;
            Debug.Log("[ads] banner shown: " + unitId + " " + placement);
        }
    }

    public void Hide()
    {
        if (IsOnScreen)
        {
            IsOnScreen = false;
            Debug.Log("[ads] banner hidden");
        }
    }
}
