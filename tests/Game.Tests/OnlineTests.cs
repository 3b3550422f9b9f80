/*
 * Tests the online profile through GameSparksController and the home screen. Fresh starts with no
 * scene and a fixed device id. OtherPlayer signs another device in, names it, passes levels and
 * posts its record and data. It then clears PlayerPrefs and switches back to the test's device, so
 * the server keeps the entries while local data is gone. The tests cover login and progress
 * restore, both leaderboards, what the controller sends and gets back, new records raised by
 * event, and the server being off, which the GAMESPARKS_OFFLINE environment variable switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The online profile over the GameSparks stand-in: device login, cloud sync, records and leaderboards.
public class OnlineTests
{
    /// <summary>
    /// Device id of the phone under test. OtherPlayer always switches back to it.
    /// </summary>
    const string Phone = "my-phone";

    // A fresh install on this phone: no local data, nobody signed in, settings not yet from the server.
    internal static void Fresh()
    {
        TestGame.Start();
        // Device login ties the account to this id.
        SystemInfo.deviceUniqueIdentifier = Phone;
    }

    internal static void Services()
    {
        Engine.Build(() =>
        {
            GameObject go = Make.Object("Services");
            Make.Add<GameSparksService>(go);
            Make.Add<AdsService>(go);
            Make.Add<GameServices>(go);
            Make.Add<IAPManager>(go);
        });
    }

    // Another phone plays: it signs in by device, takes a name, passes levels and posts its record.
    internal static void OtherPlayer(string device, string name, int levels, float seconds)
    {
        SystemInfo.deviceUniqueIdentifier = device;
        // Two frames let the login answer before the name and data are sent.
        GameSparksController.AuthenticateDevice();
        TestGame.Frames(2);
        GameSparksController.SaveCurrentPlayerDisplayName(name);
        Pass(levels, seconds);
        GameSparksController.SubmitRecord();
        GameSparksController.SaveCurrentUserData();
        TestGame.Frames(2);
        // Clears local saves, so the next player, or the test's own phone, starts with no local
        // data.
        PlayerPrefs.DeleteAll();
        SystemInfo.deviceUniqueIdentifier = Phone;
    }

    /// <summary>
    /// Unlocks, passes and records the first n levels of world 1, each at the given time. WORLDS[1]
    /// must hold at least n levels.
    /// </summary>
    static void Pass(int levels, float seconds)
    {
        for (int i = 0; i < levels; i++)
        {
            string id = LevelData.WORLDS[1].levels[i].levelID;
            SavedData.AddLevelUnlocked(id);
            SavedData.AddLevelPassed(id);
            SavedData.SaveRecordTime(id, seconds);
        }
    }

    static string Text(string label)
    {
        // Throws if the label object is not active, because Find sees only active objects.
        return GameObject.Find(label).GetComponent<UILabel>().text;
    }

    // Each row of a board: rank, name, average time, levels passed.
    static string[] Rows(string grid)
    {
        // One string per PlayerRecord row, taken in hierarchy order.
        return GameObject.Find(grid).GetComponentsInChildren<PlayerRecord>().Select(r =>
            r.rankLabel.text + " " + r.nameLabel.text + " " + r.averageTimeLabel.text + " " + r.passedLevelLabel.text).ToArray();
    }

    [Fact]
    public void StartScreenLogsInRestoresProgressAndShowsBothLeaderboards()
    {
        Fresh();
        OtherPlayer("ann-phone", "Ann", 2, 50f);
        OtherPlayer("bob-phone", "Bob", 3, 90f);
        // The test's own phone also plays, as Me, so its progress exists only on the server.
        OtherPlayer(Phone, "Me", 2, 30f);
        GameSparksController.Reset();
        TestGame.Frames(2);
        TestGame.Do("scene " + SceneName.HOME);
        // 1.6 s lets the home screen log in and load settings and player data.
        TestGame.Seconds(1.6f);

        Assert.Equal("Connected", Text("ConnectionLabel"));
        // activeBanner comes from the server settings, which a fresh install lacks until login.
        Assert.True(DefaultSetting.activeBanner);
        Assert.Null(GameObject.Find("CheckingConnectionPanel"));
        Assert.Null(GameObject.Find("DisplayNamePopupPanel"));
        TestGame.Do("click StatisticsButton");
        // The two passed levels are restored from the cloud.
        Assert.Equal("Levels Passed: 2", Text("PassedLevelsLabel"));
        Assert.Equal("Me", Text("UsernameLabel"));

        TestGame.Do("click LeaderboardButton");
        // Rows sort by levels passed, then by average time. Bob's 3 levels beat Me's 2, and Me's
        // 30 s beats Ann's 50 s. 90 s shows as 01:30:00.
        string[] board = { "1 Bob 01:30:00 3", "2 Me 00:30:00 2", "3 Ann 00:50:00 2" };
        Assert.Equal(board, Rows("AroundGrid"));
        // The player's own row is coloured yellow.
        Assert.Equal(Color.yellow, GameObject.Find("AroundGrid").GetComponentsInChildren<PlayerRecord>()[1].nameLabel.color);
        TestGame.Do("click GlobalButton");
        Assert.Equal(board, Rows("GlobalGrid"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ControllerPostsRecordsAndSavesDataThatComeBackAsSent()
    {
        Fresh();
        OtherPlayer("bob-phone", "Bob", 3, 90f);
        // Signs in as the test's phone without setting a name, so the board shows Anonymous.
        GameSparksController.AuthenticateDevice();
        TestGame.Frames(2);
        Pass(2, 30f);
        SavedData.totalCoin = 345;
        SavedData.healthPointLevel = 2;
        SavedData.AddNewProjectile("weapon_10");
        SavedData.AddNewProjectile("weapon_1");
        GameSparksController.SubmitRecord();
        GameSparksController.SaveCurrentUserData();
        TestGame.Frames(2);

        List<RecordEntity> board = null;
        UserData cloud = null;
        GameSparksController.LoadGlobalLeaderboard((ok, list) => board = list);
        GameSparksController.LoadCurrentPlayerData((result, data) => cloud = data);
        TestGame.Frames(2);

        // Two records of 30 s each average 30.
        Assert.Equal(new[] { "1 Bob 3 90", "2 Anonymous 2 30" },
            board.Select(r => r.rank + " " + r.displayName + " " + r.levelsPassedNumber + " " + r.averageTime));
        // The board's user id for this player matches the player id in the cloud data.
        Assert.Equal(board[1].userId, cloud.playerID);
        Assert.Equal(345, cloud.gold);
        Assert.Equal(2, cloud.healthPointLevel);
        // Weapons keep the order in which they were added.
        Assert.Equal(new[] { "weapon_10", "weapon_1" }, cloud.unlockedWeapons.GetStringList("weapons"));
        // totalTime is the sum of the records: 2 × 30 = 60.
        Assert.Equal(60.0, cloud.totalTime);
        Assert.Equal(SavedData.levelsPassed, cloud.passedLevels.GetStringList("maps"));
        // Records are keyed by level id.
        Assert.Equal(30.0, cloud.records.GetNumber(LevelData.WORLDS[1].levels[1].levelID));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ANewRecordIsPostedAndTheNextStartScreenLoadsTheBoardAgain()
    {
        Fresh();
        OtherPlayer("ann-phone", "Ann", 2, 50f);
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        TestGame.Do("click LeaderboardButton");
        TestGame.Do("click GlobalButton");
        Assert.Equal(new[] { "1 Ann 00:50:00 2" }, Rows("GlobalGrid"));

        // What GUILevelManager raises when a level is completed with a new record.
        Pass(3, 20f);
        // Raises the event directly. The record is posted and submitedNewRecord is set.
        EVENT.EventPlayerHadNewRecord(null, new PlayerHadNewRecordEventArgs { newRecord = 20f });
        TestGame.Frames(2);
        Assert.True(SavedData.submitedNewRecord);

        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        // The next home screen clears the flag once it has loaded the board.
        Assert.False(SavedData.submitedNewRecord);
        TestGame.Do("click LeaderboardButton");
        TestGame.Do("click GlobalButton");
        Assert.Equal(new[] { "1 Anonymous 00:20:00 3", "2 Ann 00:50:00 2" }, Rows("GlobalGrid"));

        // Posted as a run ends, the record is loaded by the next run's first start screen, each row once.
        Pass(4, 10f);
        EVENT.EventPlayerHadNewRecord(null, new PlayerHadNewRecordEventArgs { newRecord = 10f });
        TestGame.Frames(2);
        // Destroying the service and clearing isAuthorized makes the next home screen log in
        // again, as a new run would.
        UnityEngine.Object.Destroy(GameSparksService.Instance.gameObject);
        GameSparksService.isAuthorized = false;
        TestGame.Frames(1);
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        TestGame.Do("click LeaderboardButton");
        TestGame.Do("click GlobalButton");
        // The 10 s record replaces the player's row instead of adding a second one.
        Assert.Equal(new[] { "1 Anonymous 00:10:00 4", "2 Ann 00:50:00 2" }, Rows("GlobalGrid"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithTheServerOffOrLostTheStartScreenSaysSoAndPostsNothing()
    {
        Fresh();
        // Set for the whole try block. The finally block clears it so that later tests see the
        // server on.
        Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", "1");
        try
        {
            TestGame.Do("scene " + SceneName.HOME);
            TestGame.Seconds(1.6f);
            Assert.Equal("Disconnected", Text("ConnectionLabel"));
            TestGame.Do("click LeaderboardButton");
            Assert.Equal("Could not load leaderboard", Text("AroundMessage"));
            Assert.Null(GameObject.Find("DisplayNamePopupPanel"));
            Pass(1, 20f);
            EVENT.EventPlayerHadNewRecord(null, new PlayerHadNewRecordEventArgs { newRecord = 20f });
            TestGame.Frames(2);
            // Nothing is posted while offline.
            Assert.False(SavedData.submitedNewRecord);
            GSResult loaded = null, changed = null;
            GameSparksController.LoadCurrentPlayerData((result, data) => loaded = result);
            GameSparksController.ChangePassword(result => changed = result, "new");
            TestGame.Frames(2);
            // Both requests report failure through their callbacks.
            Assert.False(loaded.isSucessed || changed.isSucessed);

            // Up when the screen opens, lost before the login answers.
            Fresh();
            Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", null);
            TestGame.Do("scene " + SceneName.HOME);
            // One frame lets the login start while the server is up. The server then goes down
            // before the answer.
            TestGame.Frames(1);
            Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", "1");
            TestGame.Seconds(1.6f);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAMESPARKS_OFFLINE", null);
        }
        // The failed login leaves the service unauthorized and shows an error instead of
        // Connected.
        Assert.False(GameSparksService.isAuthorized);
        Assert.StartsWith("Error Authenticating Device", Text("ConnectionLabel"));
        Assert.Null(GameObject.Find("CheckingConnectionPanel"));
        TestGame.Do("click LeaderboardButton");
        Assert.Equal("Could not load leaderboard", Text("AroundMessage"));
        Assert.Empty(Engine.Errors);
    }
}
