/*
 * Sets up three ad networks (AdMob through a plugin, Unity Ads and Chartboost) once remote default
 * settings arrive, then shows a banner, interstitials and video ads on request. Start only
 * subscribes to the settings-loaded and level-state events, and OnDefaultSettingLoaded runs the
 * three initializers, each gated by DefaultSetting flags. ShowCBInterstial stores a close callback
 * and prefers a cached Chartboost interstitial, falling back to AdMob; both networks' close
 * handlers invoke that stored callback. The banner is created hidden and made visible only while
 * the level is pausing. OnDestroy removes the handlers that the initializers added, checking the
 * same flags.
 */
using UnityEngine;

public class AdsService : NB_Singleton<AdsService> {

    /// <summary>
    /// Shared by every instance; stays null unless the banner format is active and the plugin
    /// returned a banner.
    /// </summary>
    public static GoogleMobileAdBanner banner;
    
	/// <summary>
	/// Set by ShowCBInterstial and invoked by both the AdMob and Chartboost close handlers; a null
	/// argument is replaced by an empty delegate so those handlers can call it without a check.
	/// </summary>
	private System.Action DoAfterInterstialClosed;

    #region  Properties
    
	/// <summary>
	/// These values are captured when the component is created; OnDefaultSettingLoaded reads them
	/// again, and gameID is the value later passed to Unity Ads.
	/// </summary>
	private string gameID = DefaultSetting.unityAdsAndroid;
	private string bannerID = DefaultSetting.androidAdsBannerId; 
	private string interstialID = DefaultSetting.androidAdsInterstialId; 

    #endregion

    #region Start & Destroy
    /// <summary>
    /// No network is initialized here; initialization waits for the settings-loaded event so the
    /// DefaultSetting flags and IDs are filled in first.
    /// </summary>
    void Start () {
		GameSparksController.OnDefaultSettingLoaded += OnDefaultSettingLoaded;

		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

    }

    void OnDefaultSettingLoaded ()
    {
		// Reloaded here so Unity Ads receives the loaded ID rather than the one captured at
		// construction.
		gameID = DefaultSetting.unityAdsAndroid;
		bannerID = DefaultSetting.androidAdsBannerId; 
		interstialID = DefaultSetting.androidAdsInterstialId;

        InitializeGoogleAdmob();
        InitializeUnityAds();
		InitializeChartBoost();
    }
    void OnDestroy()
    {
		GameSparksController.OnDefaultSettingLoaded -= OnDefaultSettingLoaded;

		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;

		// Each block mirrors a flag checked when the handler was added, so only subscriptions that
		// could have been made are removed.
		if (DefaultSetting.activeInterstial)
			{
				GoogleMobileAd.OnInterstitialClosed -= OnInterstitialClosed;
			}
        	
			if (DefaultSetting.activeBanner && banner != null)
			{
				banner.OnFailedLoadingAction -= OnFailedLoadingAction;
				banner.OnOpenedAction -= OnOpenedAction;
			}

			if (DefaultSetting.activeChartboost)
			{
				ChartboostSDK.Chartboost.didCloseInterstitial -= OnClosedInterstitial;
				ChartboostSDK.Chartboost.didClickInterstitial -= OnClickedInterstitial;
				ChartboostSDK.Chartboost.didCacheInterstitial -= OnCachedInterstitial;
			}
			
    }
    #endregion
    
    #region Google Admob
    void InitializeGoogleAdmob ()
    {
        // The plugin is not initialized at all when neither AdMob format is enabled.
        if (!DefaultSetting.activeBanner && !DefaultSetting.activeInterstial) return;

        Debug.Log("Initialize Google admob");
        //initialize google admob plugin
        GoogleMobileAd.Init();
        GoogleMobileAd.SetGender(GoogleGender.Male);

        GoogleMobileAd.AddKeyword("game");
        // Android and iOS unit IDs are passed; the third platform slot gets an empty string.
        GoogleMobileAd.SetBannersUnitID(DefaultSetting.androidAdsBannerId, DefaultSetting.iOSAdsBannerId, string.Empty);
        GoogleMobileAd.SetInterstisialsUnitID(DefaultSetting.androidAdsInterstialId, DefaultSetting.iOSAdsInterstialId, string.Empty);
        
        //create banner
        if (DefaultSetting.activeBanner)
        {
            // Standard-size banner anchored to the lower left of the screen.
            banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);            
            
            if (banner != null)
            {                
                // Together with Hide below, this keeps the banner invisible until the PAUSING
                // level state calls Show.
                banner.ShowOnLoad = false;
				            
                banner.OnFailedLoadingAction += OnFailedLoadingAction;
                banner.OnOpenedAction += OnOpenedAction;
				
				banner.Hide();
            }
            Debug.Log("Load banner");
            
			
        }

        if (DefaultSetting.activeInterstial)
        {		
            // An interstitial is loaded up front so the first show has one ready;
            // OnInterstitialClosed loads the next one.
            GoogleMobileAd.StartInterstitialAd();
            GoogleMobileAd.LoadInterstitialAd();
            GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
            Debug.Log("Load Interstial");
        }
    }

    void OnFailedLoadingAction(GoogleMobileAdBanner banner)
	{
		// Every failed load triggers another Refresh, so loading is retried until it succeeds.
		banner.Refresh();
        Debug.Log("Banner load fail");
    }

	
	void OnOpenedAction (GoogleMobileAdBanner banner)
	{
      Debug.Log("Banner is opened");
	}
    #endregion 

    #region Unity Ads

    void InitializeUnityAds()
	{
		//initialize unity ads
        if (DefaultSetting.activeUnityAd )
        {
            Debug.Log("Initialize Unity Ads");
            // The second Initialize argument turns on Unity Ads test mode.
            if (UnityEngine.Advertisements.Advertisement.isSupported)
                UnityEngine.Advertisements.Advertisement.Initialize(gameID, true);
            else
            {
                Debug.Log("ERROR: Unity Ad is not supported!");
            }
        }
	}

    #endregion

    #region Chartboost

    void InitializeChartBoost()
	{
		if (DefaultSetting.activeChartboost)
		{
			// The Android app ID and signature are used on every platform.
			ChartboostSDK.Chartboost.CreateWithAppId(DefaultSetting.chartBoostAndroidId, DefaultSetting.chartBoostAndroidSignature);

            Debug.Log("Initialize Chartboost");
			//register event for chartboost
			ChartboostSDK.Chartboost.didCloseInterstitial += OnClosedInterstitial;
			ChartboostSDK.Chartboost.didClickInterstitial += OnClickedInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial += OnCachedInterstitial;
           
			//set mediation
            ChartboostSDK.Chartboost.setAutoCacheAds(true);
			ChartboostSDK.Chartboost.setMediation(ChartboostSDK.CBMediation.AdMob, "1.0");

			//cache ads for firt show
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}

    #endregion
    

	void OnInterstitialClosed ()
	{ 
        // The next AdMob interstitial is requested before the caller's callback runs.
        GoogleMobileAd.LoadInterstitialAd();       
        DoAfterInterstialClosed();
	}
    
	internal void ShowAdmobInterstial()
    {
        if (!DefaultSetting.activeInterstial)
        {            
            return;
        }

		GoogleMobileAd.ShowInterstitialAd();
    }

	internal void ShowCBInterstial(System.Action afterClose)
	{
		// A null callback becomes a no-op, so the close handlers never receive a null delegate.
		DoAfterInterstialClosed = afterClose ?? delegate { };

		//chartboost
		if(DefaultSetting.activeChartboost && ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
		{
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}
		else if (DefaultSetting.activeInterstial)
		{
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
            ShowAdmobInterstial();
		}
	}

	#region CACHE INTERSTITIAL

    void OnCachedInterstitial(ChartboostSDK.CBLocation location)
    {
    }
    void OnClickedInterstitial(ChartboostSDK.CBLocation location)
    {
    }
    void OnClosedInterstitial(ChartboostSDK.CBLocation location)
    {        
        DoAfterInterstialClosed();
    }

	#endregion 

    #region BANNER
    /// <summary>
    /// PAUSING shows the banner, the listed play and replay states hide it, and any other state
    /// leaves it as it is.
    /// </summary>
    void EVENT_OnLevelStateChanged (object sender, LevelStateChangedEventArgs e)
    {
        switch (e.levelState)
        {
            case LevelState.PAUSING:
                if (banner != null)
                {
                    banner.Show();
                }
                break;

            case LevelState.INITIALIZATION:
            case LevelState.PLAYING:
            case LevelState.ST_HALF_REPLAYING:
            case LevelState.ND_HALF_REPLAYING:
            case LevelState.COMPLETED:
                if (banner != null)
                {
                    banner.Hide();
                }
                break;
        }
    }
    #endregion

    #region Unity Video
    internal void ShowUnityVideoAd(System.Action doSomeThing = null)
    {
        if (!DefaultSetting.activeUnityAd)
        {
            return;
        }

        // doSomeThing runs right after Show is called, not when the video ends, and it is skipped
        // when no ad is ready.
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {           
            UnityEngine.Advertisements.Advertisement.Show("video");
            if (doSomeThing != null)
            {
                doSomeThing();
            }
        }
        else
        {
            Debug.Log("ERROR: video ad is not ready");
        }
    }
    #endregion
}
