/// <summary>
/// Holds static defaults: a version number constant, four ad service switches that start off, the
/// bloody flag, two cost values, and per-platform identifier strings for Unity Ads, banner and
/// interstitial units and Chartboost. Apart from the version, every field is static but neither
/// const nor readonly, so any code can change it at runtime and all readers see the change.
/// </summary>
public class DefaultSetting
{
    public const float currentVersion = 1.303f;

    public static bool activeBanner = false;
    public static bool activeUnityAd = false;
    public static bool activeInterstial = false;
    public static bool activeChartboost = false;

    #region Constant

    public static bool bloody = true;

    public static int roulleteCost = 17;
    public static int x2CoinDropCost = 40;


    public static string unityAdsAndroid = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    public static string unityAdsIOS = "YOUR_UNITY_ADS_IOS_GAME_ID";


    public static string androidAdsBannerId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";

    public static string androidAdsInterstialId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

    public static string iOSAdsBannerId = "YOUR_IOS_BANNER_AD_UNIT_ID";

    public static string iOSAdsInterstialId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

    public static string chartBoostAndroidId = "YOUR_CHARTBOOST_ANDROID_APP_ID";

    public static string chartBoostAndroidSignature = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";

    public static string chartBoostIOSId = "YOUR_CHARTBOOST_IOS_APP_ID";

    public static string chartBoostIOSSignature = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";

    #endregion

}
