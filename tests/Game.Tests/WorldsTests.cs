/*
 * Drives the start screen through the TestGame host to check the world doors: which ones open,
 * what records and rank coins they show, and which levels they load. Each test first calls
 * StartScreenTests.Run and seeds progress through SavedData before the home scene is opened. A
 * test that restarts passes the captured Engine.DataPath back to Run so the saved progress carries
 * over. The helpers read the door and panel state the game builds and assert on it, and each test
 * ends by checking that Engine.Errors stayed empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldsTests
{
    // The start screen after the profile's sync, with that world's doors shown.
    static void OpenWorld(string world)
    {
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        TestGame.Do("click StartButton");
        TestGame.Do("click " + world + "Button");
        TestGame.Seconds(0.3f);
    }

    // The door of that name in the open world panel.
    static LevelSelection Door(string name)
    {
        // FindObjectsOfType only returns active objects, so the name resolves to a door in the
        // panel now shown. First throws if no door has that name.
        return Object.FindObjectsOfType<LevelSelection>().First(l => l.levelName.text == name);
    }

    // A tap on the door, as the host's click does it.
    static void Tap(LevelSelection door)
    {
        // Sends a press, then a release, then a click, in that order; receivers missing on the
        // door are ignored.
        door.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        door.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        door.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    static string[] Coins(LevelSelection door)
    {
        // Returns the coin sprite names in the door's own order, so a rank reads as filled coins
        // followed by empty ones.
        return door.rankSprites.Select(s => s.spriteName).ToArray();
    }

    [Fact]
    public void UnlockedDoorsLoadTheirLevels()
    {
        StartScreenTests.Run(null);
        SavedData.AddLevelPassed("Level1_01_build");
        SavedData.SaveRecordTime("Level1_01_build", 35f);
        SavedData.AddLevelUnlocked("Level1_02_build");
        OpenWorld("World_1");
        Assert.True(StartScreenTests.Shown("World_1LevelsPanel"));
        Assert.Equal("open_door", Door("Gate 1").levelSprite.spriteName);
        // 35 seconds shows as minutes, seconds and hundredths: 00:35:00.
        Assert.Equal("00:35:00", Door("Gate 1").recordLabel.text);
        Assert.Equal("open_door", Door("Gate 2").levelSprite.spriteName);
        Assert.Equal("close_door", Door("Gate 3").levelSprite.spriteName);
        // One passed level out of the ten in the first world.
        Assert.Equal("1/10", GUIStartScreen.Instance.worldSelections[0].totalLevelsLabel.text);

        Tap(Door("Gate 2"));
        TestGame.Seconds(0.1f);
        Assert.Equal("Level1_02_build", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<BackgroundMusic>());

        // Back on the start screen the level's music ends.
        OpenWorld("World_1");
        Assert.Null(Object.FindObjectOfType<BackgroundMusic>());
        Tap(Door("Gate 1"));
        // The loading panel is checked one frame after the tap, before the 0.1 second wait lets
        // the level scene load.
        TestGame.Frames(1);
        Assert.True(StartScreenTests.Shown("LoadingLevelPanel"));
        TestGame.Seconds(0.1f);
        Assert.Equal("Level1_01_build", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedDoorLoadsNothing()
    {
        StartScreenTests.Run(null);
        OpenWorld("World_1");
        // A locked door shows no record label.
        Assert.False(Door("Gate 2").recordLabel.enabled);
        Tap(Door("Gate 2"));
        TestGame.Seconds(0.5f);
        Assert.Equal(SceneName.HOME, SceneManager.GetActiveScene().name);
        Assert.False(StartScreenTests.Shown("LoadingLevelPanel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void World2OpensAfterFiveLevelsPassed()
    {
        StartScreenTests.Run(null);
        string folder = Engine.DataPath;
        // Passes levels 01 to 04, one short of the five needed.
        for (int i = 1; i <= 4; i++)
        {
            SavedData.AddLevelPassed("Level1_0" + i + "_build");
        }
        // World_2 is open from the start, its first door only after five levels; one world's doors show at a time.
        OpenWorld("World_1");
        TestGame.Do("click World_2Button");
        TestGame.Seconds(0.3f);
        Assert.True(StartScreenTests.Shown("World_2LevelsPanel"));
        Assert.False(StartScreenTests.Shown("World_1LevelsPanel"));
        // Only the World_2 panel is active, so Gate 1 here is World_2's first door.
        Assert.Equal("close_door", Door("Gate 1").levelSprite.spriteName);
        TestGame.Do("click StartButton");
        TestGame.Seconds(0.3f);
        // A second click on StartButton hides the world selection again.
        Assert.False(StartScreenTests.Shown("WorldSelectionPanel"));

        // Restarts with the same data folder so the four passed levels remain.
        StartScreenTests.Run(null, folder);
        SavedData.AddLevelPassed("Level1_05_build");
        OpenWorld("World_2");
        Assert.Equal("open_door", Door("Gate 1").levelSprite.spriteName);
        Tap(Door("Gate 1"));
        TestGame.Seconds(0.1f);
        Assert.Equal("Level2_01_build", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BestTimesGiveRanks()
    {
        // A returning player: the second start syncs with the server, which ranks the best times.
        StartScreenTests.Run(null);
        string folder = Engine.DataPath;
        // Gold / silver / bronze limits: Gate 1 30/40/60, Gate 2 90/115/130, Gate 3 60/70/80.
        (string id, float time)[] records = { ("Level1_01_build", 29f), ("Level1_02_build", 114.996f), ("Level1_03_build", 95f) };
        foreach (var (id, time) in records)
        {
            SavedData.AddLevelUnlocked(id);
            SavedData.AddLevelPassed(id);
            SavedData.SaveRecordTime(id, time);
        }
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1f);
        // Reloading the home scene on its own leaves the rank at 0 until the restart below.
        Assert.Equal(0, SavedData.GetRankByLevelId("Level1_02_build"));
        StartScreenTests.Run(null, folder);
        OpenWorld("World_1");
        Assert.Equal(new[] { "coin_gold", "coin_gold", "coin_gold" }, Coins(Door("Gate 1")));
        // 114.996 is under the 115 silver limit, so the rank is 2 and the door shows two filled
        // coins and one empty one.
        Assert.Equal(new[] { "coin_gold", "coin_gold", "coin_gold_empty" }, Coins(Door("Gate 2")));
        // 95 is over Gate 3's 80 bronze limit, so all three coins are empty.
        Assert.Equal(new[] { "coin_gold_empty", "coin_gold_empty", "coin_gold_empty" }, Coins(Door("Gate 3")));
        Assert.Equal(2, SavedData.GetRankByLevelId("Level1_02_build"));
        // 114.996 seconds is 1 minute 54.996 seconds, and the test expects 99 hundredths rather
        // than a carry to 01:55:00.
        Assert.Equal("01:54:99", Door("Gate 2").recordLabel.text);
        Assert.Empty(Engine.Errors);
    }
}
