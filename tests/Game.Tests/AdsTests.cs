/*
 * Drives the game's ads, achievement and purchase flows end to end through its singletons,
 * simulated clicks and the test clock. Every test begins with OnlineTests.Fresh, and all but the
 * first then call OnlineTests.Services. Between actions the tests advance time with
 * TestGame.Frames or TestGame.Seconds so that callbacks raised on later frames can arrive, and
 * TestGame.Printed collects what an action prints for the assertions to search. Each test ends by
 * requiring Engine.Errors to be empty, so an error logged anywhere along the way fails it.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using Xunit;

// Ads, achievements and in-app purchases, switched on by the server's default settings.
public class AdsTests
{
    [Fact]
    public void FromTheStartScreenThroughALevelAndBack()
    {
        OnlineTests.Fresh();
        SavedData.tutorial = true;
        // One short of 50, so the single death caused further down brings the count to the 50th
        // respawn checked there.
        SavedData.realTotalRespawn = 49;
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        Assert.False(AdsService.banner.IsOnScreen);
        // Signed in on the device login: the tutorial done gives the castle one, and the side menu lists it.
        Assert.Contains("YOUR_ACHIEVEMENT_ID_9", TestGame.Printed(() => TestGame.Do("click AchievementButton")));

        TestGame.Do("scene Level1_01_build");
        UnityEngine.Object.Destroy(GameObject.Find("Content"));
        TestGame.Seconds(1.2f);
        TestGame.Do("click PauseButton");
        Assert.True(AdsService.banner.IsOnScreen);
        TestGame.Do("click ResumeButton");
        Assert.False(AdsService.banner.IsOnScreen);

        // The 50th respawn unlocks its achievement.
        Transform hero = CharacterManager.Instance.transform;
        // A trigger on the trap layer just under the hero (y 1.2 against his 1.5) kills him within
        // a few frames; the loop stops once his state leaves ALIVE and gives up after 600 frames,
        // so a miss fails at the assertion instead of hanging.
        GameObject spikes = new GameObject("Spikes");
        spikes.layer = Layers.Trap;
        spikes.transform.position = new Vector3(34f, 1.2f, 0f);
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        hero.position = new Vector3(34f, 1.5f, 0f);
        for (int i = 0; i < 600 && CharacterManager.Instance.GetCharState() == CharacterState.ALIVE; i++)
        {
            TestGame.Frames(1);
        }
        // Removed once he is dead, so it cannot kill him again during the 2.2 seconds waited
        // below.
        UnityEngine.Object.Destroy(spikes);
        TestGame.Seconds(2.2f);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_1", SavedData.achievements);

        // Leaving after half a minute shows an interstitial.
        TestGame.Seconds(30f);
        TestGame.Do("click PauseButton");
        Assert.Contains("interstitial shown", TestGame.Printed(() =>
        {
            TestGame.Do("click MainMenuButton");
            TestGame.Seconds(2f);
        }));
        Assert.Equal(SceneName.HOME, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(AdsService.banner.IsOnScreen);
        // The start screen built again keeps the first services: an interstitial still calls back.
        int closed = 0;
        AdsService.Instance.ShowCBInterstial(() => closed++);
        TestGame.Frames(2);
        Assert.Equal(1, closed);
        Assert.Empty(Engine.Errors);
    }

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

        // After the eight frames above, the same call shows an ad and its callback runs within a
        // single frame.
        ads.ShowCBInterstial(() => closed++);
        TestGame.Frames(1);
        Assert.Equal(1, closed);
        // Chartboost is caching its next ad, so AdMob's shows; closing one shown with no callback is harmless.
        Assert.False(Chartboost.hasInterstitial(CBLocation.Default));
        ads.ShowCBInterstial(null);
        TestGame.Frames(1);
        ads.ShowCBInterstial(() => closed++);
        TestGame.Frames(1);
        // Two, not three: the close of the ad shown with a null callback added nothing.
        Assert.Equal(2, closed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RewardedVideoRewardsOnlyOnceTheServerSwitchedItOn()
    {
        OnlineTests.Fresh();
        OnlineTests.Services();
        int rewards = 0;
        AdsService.Instance.ShowUnityVideoAd(() => rewards++);
        TestGame.Frames(8);
        Assert.Equal(0, rewards);
        AdsService.Instance.ShowUnityVideoAd(() => rewards++);
        // Checked with no frame in between, so the reward has to be granted inside the second
        // ShowUnityVideoAd call itself.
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
            // Disabled, so its Update does not run while the test moves the hero by hand.
            Make.Add<CharacterManager>(hero).enabled = false;
            GameObject key = Engine.NewPrefab("Key");
            // Zero gravity keeps a key where it is put, which the closing distance check relies
            // on.
            Make.Add<Rigidbody2D>(key, ("gravityScale", 0f));
            key.AddComponent<Key>();
            generator = Make.Add<ObjectGenerator>(Make.Object("ObjectGenerator"), ("_key", key), ("_numberOfKeys", 2),
                ("_exitDoor", Make.Object("ExitDoor")), ("_enterDoor", Make.Object("EnterDoor")),
                ("treasures", new TreasureRate[0]), ("coin", Engine.NewPrefab("Coin")));
            // Two key spots for the two keys, and one spot for each door, found by their tags.
            foreach (string tag in new[] { Tag.KEY_POSITION, Tag.KEY_POSITION, Tag.EXIT_DOOR_POSITION, Tag.ENTER_DOOR_POSITION })
            {
                Make.Object(tag, null, 10f, 0f).tag = tag;
            }
            box = Make.Object("SuggestionBox");
            widget = Make.Add<AdSuggestionWidget>(Make.Object("AdSuggestionWidget"), ("suggestionBox", box));
        });
        TestGame.Frames(8);
        // Map initialisation is raised by hand; a respawn with no key dropped leaves the
        // suggestion hidden.
        EVENT.EventInitializedMaps();
        Respawn();
        Assert.False(box.activeSelf);

        Key taken = GameObject.FindObjectsOfType<Key>()[0];
        // Takes the first key found and marks it dropped, then moves the hero away, so the later
        // distance check shows the key was moved to him.
        generator.DisableKey(taken.gameObject);
        EVENT.EventDroppedKeys();
        hero.transform.position = new Vector3(30f, 5f, 0f);
        // Offline for exactly one respawn, which must not show the suggestion; the variable is
        // cleared before the next respawn, which shows it.
        Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", "1");
        Respawn();
        Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", null);
        Assert.False(box.activeSelf);
        Respawn();
        Assert.True(box.activeSelf);

        widget.Suggestion_Pressed();
        TestGame.Seconds(3.2f);
        Assert.False(box.activeSelf);
        // The dropped key has been brought to within 0.5 units of the hero at (30, 5, 0).
        Assert.True(Vector3.Distance(taken.transform.position, hero.transform.position) < 0.5f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Raises the respawn state change directly, with no sender and without any death, so only
    /// listeners to that event react.
    /// </summary>
    static void Respawn()
    {
        EVENT.EventCharacterStateChanged(null, new CharacterStateChangedEventArgs { characterState = CharacterState.REPSAWN });
    }

    [Fact]
    public void AchievementsUnlockOnceEach()
    {
        OnlineTests.Fresh();
        SavedData.tutorial = true;
        int sent = 0;
        GooglePlayManager.ActionAchievementUpdated += result => sent++;
        OnlineTests.Services();
        TestGame.Frames(8);
        // Signed in on the device login; the tutorial done gives the castle one.
        Assert.Equal(1, sent);

        // The same requests run twice, each pass with totalChests at 41; the counts below allow
        // only two sends beyond the castle one, so repeating a request must send nothing.
        for (int i = 0; i < 2; i++)
        {
            SavedData.totalChests = 41;
            GameServices.Instance.UnlockAchievedment("PERKED_UP");
            GameServices.Instance.UnlockAchievedment("NO_SUCH_ACHIEVEMENT");
            TestGame.Frames(2);
        }
        Assert.Equal(3, sent);
        // Empty entries in the saved list are not counted; the three left match the three sends.
        Assert.Equal(3, SavedData.achievements.FindAll(a => a.Length > 0).Count);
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
        // Bought ids are kept in one string with a comma before each, so one paid purchase from
        // empty gives ",iap_coin_1000", while the unpaid one above left it empty.
        Assert.Equal(",iap_coin_1000", SavedData.iapConsumableProducts);
        Assert.Empty(Engine.Errors);
    }
}
