/*
 * Plays the generic level through TestGame, moving the hero by setting his position directly and
 * letting game time run. Play loads the level, removes its Content object and waits out the
 * initialization state. Touch teleports the hero and waits so that triggers fire. The tests cover
 * keys and the exit door, completion rewards and saved progress, pausing and the map, hearts,
 * death and respawn at the checkpoint, resets on replay, and the second door. Labels are read by
 * object name, so renaming a UI object breaks these checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Playing the generic level: two rooms (x 0..20, 20..40), the enter door at x 3, a checkpoint at x 28,
// the exit door at x 38, two keys on three spots, coins, a heart at x 22.
public class LevelPlayTests
{
    /// <summary>
    /// Scene name of the level under test. The completion test expects Level1_02_build to be the
    /// level it unlocks next.
    /// </summary>
    const string LEVEL = "Level1_01_build";
    /// <summary>
    /// This is read again on each access, so it follows the hero's current instance after a scene
    /// change.
    /// </summary>
    static Transform Hero => CharacterManager.Instance.transform;

    /// <summary>
    /// Single throws if no label, or more than one, has this name. A missing or duplicated label
    /// therefore fails here instead of returning the wrong text.
    /// </summary>
    static string Label(string name) => Object.FindObjectsOfType<UILabel>().Single(l => l.name == name).text;
    /// <summary>
    /// GameObject.Find sees only active objects, so this is false for a panel that exists but is
    /// hidden.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;
    // The hearts as the host's screen shows them ("sprite Heart0: heart_full").
    static string[] Hearts() => TestGame.Printed(() => TestGame.Do("screen")).Split(System.Environment.NewLine)
        .Where(l => l.StartsWith("sprite Heart")).OrderBy(l => l).Select(l => l.Split(": ")[1]).ToArray();

    // The enemies and traps of the layout are other jobs': the level is played without them.
    static void Quiet()
    {
        // Destroy takes effect at the end of the frame, so one frame runs before anything is
        // checked.
        Object.Destroy(GameObject.Find("Content"));
        TestGame.Frames(1);
    }

    /// <summary>
    /// Right after loading, the level must be in INITIALIZATION with the playing panel hidden. It
    /// must reach PLAYING within 1.2 s.
    /// </summary>
    static void Play()
    {
        TestGame.Start(LEVEL);
        Quiet();
        Assert.Equal(LevelState.INITIALIZATION, LevelStates.State);
        Assert.False(Active("PlayingPanel"));
        TestGame.Seconds(1.2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
    }

    /// <summary>
    /// Moves the transform rather than the body, then runs 0.2 s so that physics picks up the new
    /// position and trigger callbacks fire before the caller asserts.
    /// </summary>
    static void Touch(Vector3 position)
    {
        Hero.position = position;
        TestGame.Seconds(0.2f);
    }

    // A hazard on the trap layer under the hero, as the traps are.
    static GameObject Spikes(float x)
    {
        GameObject spikes = new GameObject("Spikes");
        spikes.layer = Layers.Trap;
        spikes.transform.position = new Vector3(x, 1.2f, 0f);
        // A trigger, so it hurts the hero without blocking him.
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        return spikes;
    }

    [Fact]
    public void KeysOpenTheExitAndCompletingSavesTheRecordAndUnlocksTheNextLevel()
    {
        Play();
        // Five coins enemies drop (counted at 80%) and none placed: the one coin taken is 25% of them.
        Make.Set(NB_Singleton<ObjectGenerator>.Instance, "_dropable", 5);
        Make.Set(NB_Singleton<ObjectGenerator>.Instance, "_pure", 0);
        Assert.Equal("0/2", Label("KeyNumberLabel"));
        // The exit stays shut while keys remain.
        Vector3 exit = GameObject.FindGameObjectWithTag(Tag.EXIT_DOOR).transform.position;
        Touch(exit);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);

        // Which key comes first is not fixed. The test only needs the two distinct keys, touched
        // in turn.
        Key[] keys = Object.FindObjectsOfType<Key>();
        Touch(keys[0].transform.position);
        Assert.Equal("1/2", Label("KeyNumberLabel"));
        Touch(keys[1].transform.position);
        Assert.Equal("2/2", Label("KeyNumberLabel"));
        // A coin is expected at (33, 1.5). The extra 0.3 s lets the coin counter update before the
        // label is read.
        Touch(new Vector3(33f, 1.5f, 0f));
        TestGame.Seconds(0.3f);
        Assert.Equal("1", Label("TotalCoinLabel"));

        // With both keys held, touching the exit completes the level within Touch's 0.2 s.
        Touch(exit);
        Assert.Equal(LevelState.COMPLETED, LevelStates.State);
        Assert.True(Active("CompletedPanel") && !Active("PlayingPanel"));
        // Waits for the completed panel to fill in its labels and rewards before they are read.
        TestGame.Seconds(4f);
        Assert.Equal("Gate 1", Label("CompletedLevelNameLabel"));
        Assert.StartsWith("Time: 00:0", Label("CompletedTimeLabel"));
        Assert.Equal("Death: 0", Label("LevelDeathLabel"));
        Assert.Equal("Coin: 1 (25%)", Label("LevelCoinLabel"));
        // Under the gold time (30 s): three stars, +75 shown, and 75 more coins.
        Assert.Equal("+75", Label("BonusLabel"));
        // 76 is the one coin picked up plus the 75-coin bonus.
        Assert.Equal(76, SavedData.totalCoin);
        Assert.Equal(1, SavedData.rankOfCurrentLevel);
        // The run lasted a few seconds of play, so the record must lie between 1 and 10 s.
        Assert.InRange(SavedData.recordTime, 1f, 10f);
        Assert.Contains(LEVEL, SavedData.levelsPassed);
        Assert.Contains("Level1_02_build", SavedData.levelsUnlocked);
        // Engine.Errors collects errors logged during the run. Every test ends by requiring it to
        // be empty.
        Assert.Empty(Engine.Errors);

        // The next scene loads within 1.5 s, then needs its own 1.2 s of initialization.
        TestGame.Do("click NextLevelButton");
        TestGame.Seconds(1.5f);
        Assert.Equal("Level1_02_build", SceneManager.GetActiveScene().name);
        TestGame.Seconds(1.2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.Equal("0/2", Label("KeyNumberLabel"));
        // The coin total carries over into the next level.
        Assert.Equal("76", Label("TotalCoinLabel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseStopsTheTimerAndShowsTheMapRoomsReached()
    {
        Play();
        // Pausing freezes Unity's clock by setting timeScale to 0.
        TestGame.Do("click PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PausePanel") && Active("MapPanel"));
        string time = Label("CurrentTimeLabel");
        // Only the room the hero stands in is shown on the map; the other is still hidden. Sorting
        // puts false first.
        Assert.Equal(new[] { false, true }, Object.FindObjectsOfType<MapRoomUI>().Select(r => r.hidden).OrderBy(h => h));
        // Two seconds pass while paused. With timeScale at 0 the level timer must not move, which
        // the second pause checks.
        TestGame.Seconds(2f);
        TestGame.Do("click ResumeButton");
        Assert.False(Active("PausePanel"));
        TestGame.Do("click PauseButton");
        Assert.Equal(time, Label("CurrentTimeLabel"));
        TestGame.Do("click ResumeButton");

        // x 30 lies in the second room, so the hero reaches it.
        Touch(new Vector3(30f, 1.5f, 0f));
        TestGame.Seconds(1f);
        TestGame.Do("click PauseButton");
        // The timer has run for the second of play since then.
        Assert.NotEqual(time, Label("CurrentTimeLabel"));
        Assert.All(Object.FindObjectsOfType<MapRoomUI>(), r => Assert.False(r.hidden));
        TestGame.Do("click MainMenuButton");
        TestGame.Seconds(0.2f);
        Assert.Equal(SceneName.HOME, SceneManager.GetActiveScene().name);
        // Leaving for the main menu restores normal time.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeartsFollowHealthAndDeathRespawnsAtTheCheckpoint()
    {
        // Starts with no scene so that health can be raised before the level loads. Here,
        // healthPointLevel 1 gives four hearts.
        TestGame.Start();
        SavedData.healthPointLevel = 1;
        TestGame.Do("scene " + LEVEL);
        Quiet();
        TestGame.Seconds(1.2f);
        Assert.Equal(new[] { "heart_full", "heart_full", "heart_full", "heart_full" }, Hearts());
        Touch(new Vector3(28f, 1.5f, 0f));
        // The saved point is the checkpoint's own centre (28, 2), not the hero's position (28,
        // 1.5).
        Assert.Equal(new Vector3(28f, 2f, 0f), SavedData.checkPoint);

        GameObject spikes = Spikes(34f);
        Touch(new Vector3(34f, 1.5f, 0f));
        // One hit empties the last heart.
        Assert.Equal(new[] { "heart_full", "heart_full", "heart_full", "heart_empty" }, Hearts());
        // Blinking after a hit, he takes no more damage for 1.2 s.
        TestGame.Seconds(0.8f);
        // After 0.8 s on the spikes only one heart is lost.
        Assert.Equal(new[] { "heart_full", "heart_empty" }, Hearts().Skip(2));
        Object.Destroy(spikes);
        // x 22 holds the heart pickup, which refills the lost heart.
        Touch(new Vector3(22f, 1.5f, 0f));
        Assert.Equal("heart_full", Hearts()[3]);

        Touch(Object.FindObjectsOfType<Key>()[0].transform.position);
        Assert.Equal("1/2", Label("KeyNumberLabel"));
        spikes = Spikes(34f);
        Touch(new Vector3(34f, 1.5f, 0f));
        // Waits up to 600 frames for repeated hits to kill him, and stops as soon as his state
        // leaves ALIVE.
        for (int i = 0; i < 600 && CharacterManager.Instance.GetCharState() == CharacterState.ALIVE; i++)
        {
            TestGame.Frames(1);
        }
        Assert.Equal(CharacterState.DEAD, CharacterManager.Instance.GetCharState());
        Assert.All(Hearts(), h => Assert.Equal("heart_empty", h));
        // The keys he took drop where he died.
        Assert.Equal("0/2", Label("KeyNumberLabel"));
        // The dropped key is marked freeKey and lies within 0.5 of x 34, where he died.
        Assert.Single(Object.FindObjectsOfType<Key>(), k => k.freeKey && Mathf.Abs(k.transform.position.x - 34f) < 0.5f);
        Object.Destroy(spikes);
        // Within 2.2 s he respawns at the saved checkpoint x 28 with full hearts.
        TestGame.Seconds(2.2f);
        Assert.Equal(CharacterState.ALIVE, CharacterManager.Instance.GetCharState());
        Assert.Equal(28f, Hero.position.x, 1);
        Assert.All(Hearts(), h => Assert.Equal("heart_full", h));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReplayPutsTheHeroBackAtTheDoorWithKeysCoinsAndTimeReset()
    {
        Play();
        Touch(Object.FindObjectsOfType<Key>()[0].transform.position);
        // Picks up the coin at x 5, near the enter door.
        Touch(new Vector3(5f, 1.5f, 0f));
        TestGame.Seconds(0.3f);
        // The level holds exactly one chest, so Single throws otherwise. Touching the chest raises
        // SavedData.totalChests.
        Touch(Object.FindObjectsOfType<Treasure>().Single().transform.position);
        Assert.Equal(1, SavedData.totalChests);
        Touch(new Vector3(28f, 1.5f, 0f));
        Assert.Equal("1/2", Label("KeyNumberLabel"));
        Assert.Equal("1", Label("TotalCoinLabel"));
        TestGame.Do("click PauseButton");
        // Replay passes through ST_HALF_REPLAYING before play resumes.
        TestGame.Do("click ReplayButton");
        Assert.Equal(LevelState.ST_HALF_REPLAYING, LevelStates.State);
        TestGame.Seconds(1.2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        // He is back at the enter door at x 3, which also becomes the checkpoint.
        Assert.Equal(new Vector3(3f, 1.5f, 0f), Hero.position);
        Assert.Equal(Hero.position, SavedData.checkPoint);
        Assert.Equal("0/2", Label("KeyNumberLabel"));
        Assert.Equal("0", Label("TotalCoinLabel"));
        // The coin taken at x 5 is back.
        Assert.Contains(Object.FindObjectsOfType<PureCoinItem>(), c => c.transform.position == new Vector3(5f, 1.5f, 0f));
        // Both keys are back in the level.
        Assert.Equal(2, Object.FindObjectsOfType<Key>().Length);
        // The chest count is undone as well.
        Assert.Equal(0, SavedData.totalChests);
        TestGame.Do("click PauseButton");
        // The level timer restarts from zero.
        Assert.StartsWith("00:00:", Label("CurrentTimeLabel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheDoorOnThePillarOpensOnlyOnceTheKeysAreIn()
    {
        Play();
        // The second door, on a pillar, under the name NextLevelDoor.
        Vector3 door = GameObject.Find("NextLevelDoor").transform.position;
        // Takes every key, then the door, and expects the level to be completed.
        void KeysThenDoor()
        {
            foreach (Key key in Object.FindObjectsOfType<Key>())
            {
                Touch(key.transform.position);
            }
            Touch(door);
            TestGame.Seconds(0.3f);
            Assert.Equal(LevelState.COMPLETED, LevelStates.State);
        }
        Touch(door);
        TestGame.Seconds(0.3f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        KeysThenDoor();
        // countCompletion counts each completion of the level.
        Assert.Equal(1, SavedData.countCompletion);

        // Replayed, the level can be finished through the same door again.
        TestGame.Seconds(3f);
        // This button belongs to the completed panel, which is shown after the 3 s wait.
        TestGame.Do("click CompletedReplayButton");
        TestGame.Seconds(1.2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        KeysThenDoor();
        Assert.Equal(2, SavedData.countCompletion);
        Assert.Empty(Engine.Errors);
    }
}
