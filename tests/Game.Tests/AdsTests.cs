using System;
using System.IO;
using ChartboostSDK;
using UnityEngine;
using Xunit;

// Ads, achievements and in-app purchases, switched on by the server's default settings.
public class AdsTests
{
    [Fact]
    public void InterstitialsCallBackWhenClosedOnEitherNetwork()
    {
        OnlineTests.Fresh();
        OnlineTests.Services();
        AdsService ads = AdsService.Instance;
        int closed = 0;
        // Before the server's settings every network is off: nothing shows, nothing calls back.
        ads.ShowCBInterstial(() => closed++);
        TestGame.Frames(8);
        Assert.Equal(0, closed);

        ads.ShowCBInterstial(() => closed++);
        TestGame.Frames(1);
        Assert.Equal(1, closed);
        // Chartboost is caching its next ad, so AdMob's shows; closing one shown with no callback is harmless.
        Assert.False(Chartboost.hasInterstitial(CBLocation.Default));
        ads.ShowCBInterstial(null);
        TestGame.Frames(1);
        ads.ShowCBInterstial(() => closed++);
        TestGame.Frames(1);
        Assert.Equal(2, closed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BannerOnlyWhilePausedAndVideoRewardsOnlyWhenReady()
    {
        OnlineTests.Fresh();
        OnlineTests.Services();
        int rewards = 0;
        AdsService.Instance.ShowUnityVideoAd(() => rewards++);
        TestGame.Frames(8);
        Assert.Equal(0, rewards);
        Assert.False(AdsService.banner.IsOnScreen);

        LevelStates.State = LevelState.PLAYING;
        LevelStates.State = LevelState.PAUSING;
        Assert.True(AdsService.banner.IsOnScreen);
        LevelStates.State = LevelState.PLAYING;
        Assert.False(AdsService.banner.IsOnScreen);

        AdsService.Instance.ShowUnityVideoAd(() => rewards++);
        Assert.Equal(1, rewards);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterARespawnTheSuggestionBringsADroppedKeyBack()
    {
        OnlineTests.Fresh();
        OnlineTests.Services();
        GameObject hero = null, box = null;
        ObjectGenerator generator = null;
        AdSuggestionWidget widget = null;
        Engine.Build(() =>
        {
            hero = Make.Object("Hero");
            Make.Add<CharacterManager>(hero).enabled = false;
            GameObject key = Engine.NewPrefab("Key");
            Make.Add<Rigidbody2D>(key, ("gravityScale", 0f));
            key.AddComponent<Key>();
            generator = Make.Add<ObjectGenerator>(Make.Object("ObjectGenerator"), ("_key", key), ("_numberOfKeys", 2),
                ("_exitDoor", Make.Object("ExitDoor")), ("_enterDoor", Make.Object("EnterDoor")),
                ("treasures", new TreasureRate[0]), ("coin", Engine.NewPrefab("Coin")));
            foreach (string tag in new[] { Tag.KEY_POSITION, Tag.KEY_POSITION, Tag.EXIT_DOOR_POSITION, Tag.ENTER_DOOR_POSITION })
            {
                Make.Object(tag, null, 10f, 0f).tag = tag;
            }
            box = Make.Object("SuggestionBox");
            widget = Make.Add<AdSuggestionWidget>(Make.Object("AdSuggestionWidget"), ("suggestionBox", box));
        });
        TestGame.Frames(8);
        EVENT.EventInitializedMaps();
        Respawn();
        Assert.False(box.activeSelf);

        Key taken = GameObject.FindObjectsOfType<Key>()[0];
        generator.DisableKey(taken.gameObject);
        EVENT.EventDroppedKeys();
        hero.transform.position = new Vector3(30f, 5f, 0f);
        Respawn();
        Assert.True(box.activeSelf);

        widget.Suggestion_Pressed();
        TestGame.Seconds(3.2f);
        Assert.False(box.activeSelf);
        Assert.True(Vector3.Distance(taken.transform.position, hero.transform.position) < 0.5f);
        Assert.Empty(Engine.Errors);
    }

    static void Respawn()
    {
        EVENT.EventCharacterStateChanged(null, new CharacterStateChangedEventArgs { characterState = CharacterState.REPSAWN });
    }

    [Fact]
    public void AchievementsUnlockOnceEachAndTheListOpens()
    {
        OnlineTests.Fresh();
        SavedData.tutorial = true;
        int sent = 0;
        GooglePlayManager.ActionAchievementUpdated += result => sent++;
        OnlineTests.Services();
        SideMenuManager menu = null;
        Engine.Build(() => menu = Make.Add<SideMenuManager>(Make.Object("SideMenu"), ("creditPanel", Make.Object("CreditPanel"))));
        TestGame.Frames(8);
        // Signed in on the device login; the tutorial done gives the castle one.
        Assert.Equal(1, sent);

        for (int i = 0; i < 2; i++)
        {
            SavedData.totalChests = 41;
            GameServices.Instance.UnlockAchievedment("PERKED_UP");
            GameServices.Instance.UnlockAchievedment("NO_SUCH_ACHIEVEMENT");
            TestGame.Frames(2);
        }
        Assert.Equal(3, sent);
        Assert.Equal(3, SavedData.achievements.FindAll(a => a.Length > 0).Count);

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            menu.OpenAchivement_Pressed();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("YOUR_ACHIEVEMENT_ID_4", output.ToString());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PurchaseIsNotGrantedUnlessPaid()
    {
        OnlineTests.Fresh();
        OnlineTests.Services();
        AndroidInAppPurchaseManager.Instance.AddProduct("iap_coin_1000");
        TestGame.Frames(8);
        IAPManager.Instance.Buy("iap_coin_1000", "ios_coin_1000");
        TestGame.Frames(3);
        Assert.Equal("", SavedData.iapConsumableProducts);

        AndroidInAppPurchaseManager.TestPaid = true;
        IAPManager.Instance.Buy("iap_coin_1000", "ios_coin_1000");
        TestGame.Frames(3);
        Assert.Equal(",iap_coin_1000", SavedData.iapConsumableProducts);
        Assert.Empty(Engine.Errors);
    }
}
