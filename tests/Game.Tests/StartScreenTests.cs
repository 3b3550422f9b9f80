/*
 * Drives the intro and the start screen through typed host commands, then checks the active scene,
 * which panels are visible, the saved settings, the statistics labels and the display-name popup.
 * Each test starts with Run, which restarts the game through TestGame.Start. Run can also point
 * the game back at an earlier data folder, so that values saved before are read again. Waits
 * measured in seconds let the screen's delays and tweens finish before anything is asserted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartScreenTests
{
    // A fresh program run (the online profile logs in again), keeping the data folder when one is given.
    internal static void Run(string scene, string folder = null)
    {
        // TestGame.Start chooses a new empty data folder, so a given folder must be set after it
        // or Start would replace it.
        TestGame.Start();
        if (folder != null)
        {
            Engine.DataPath = folder;
        }
        // Set on every run whatever an earlier test left, so the online profile logs in again.
        GameSparksService.isAuthorized = false;
        HomeManager.fromIntro = true;
        if (scene != null)
        {
            TestGame.Do("scene " + scene);
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a panel that exists but is hidden counts as
    /// not shown.
    /// </summary>
    internal static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// A missing or inactive label makes this throw rather than return text, so the test fails
    /// there.
    /// </summary>
    static string Text(string label)
    {
        return GameObject.Find(label).GetComponent<UILabel>().text;
    }

    [Fact]
    public void TapToStartOpensTheStartScreenWherePanelsSettingsAndQuitWork()
    {
        // No scene is loaded yet, so the tutorial flag below is set before the intro reads it;
        // with it set, Tap to Start leads to the home scene rather than the tutorial.
        Run(null);
        SavedData.tutorial = true;
        TestGame.Do("scene Intro");
        TestGame.Seconds(4.2f);
        TestGame.Do("click TapToStartButton");
        TestGame.Seconds(1.2f);
        Assert.Equal(SceneName.HOME, SceneManager.GetActiveScene().name);
        // The home scene is active 1.2 s after the tap, but the main menu appears only after a
        // further 1.6 s.
        Assert.False(Shown("MainMenuPanel"));
        TestGame.Seconds(1.6f);
        Assert.True(Shown("MainMenuPanel"));
        Assert.True(HomeManager.Instance.GetComponent<AudioSource>().isPlaying);

        TestGame.Do("click SettingButton");
        TestGame.Seconds(0.3f);
        Assert.True(Shown("SettingPanel"));
        TestGame.Do("click SFXToggle");
        TestGame.Do("click MusicToggle");
        TestGame.Do("click BloodToggle");
        // Each toggle click flips one setting: sound effects and music become muted and blood is
        // switched off, and the music mute reaches the home manager's AudioSource.
        Assert.True(SavedData.muteSFX);
        Assert.True(SavedData.muteMusic);
        Assert.False(SavedData.bloody);
        Assert.True(HomeManager.Instance.GetComponent<AudioSource>().mute);

        // Another panel closes the open one; its own button closes it again.
        TestGame.Do("click StatisticsButton");
        TestGame.Seconds(0.3f);
        Assert.False(Shown("SettingPanel"));
        Assert.True(Shown("StatisticsPanel"));
        TestGame.Do("click LeaderboardButton");
        TestGame.Seconds(0.3f);
        Assert.False(Shown("StatisticsPanel"));
        Assert.True(Shown("AroundLeaderboard"));
        TestGame.Do("click LeaderboardButton");
        TestGame.Seconds(0.3f);
        Assert.False(Shown("LeaderboardPanel"));

        TestGame.Do("click QuitButton");
        // The quit is recorded in Engine.QuitRequested rather than ending the test process.
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutTheTutorialTapToStartOpensTheTutorial()
    {
        // The tutorial flag keeps its starting value here, so Tap to Start opens the tutorial; the
        // second tap must neither change that result nor log an error.
        Run(SceneName.INTRO);
        TestGame.Seconds(4.2f);
        TestGame.Do("click TapToStartButton");
        TestGame.Do("click TapToStartButton");
        TestGame.Seconds(1.2f);
        Assert.Equal(SceneName.TUTORIAL, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsAreReadBackOnTheNextStart()
    {
        Run(SceneName.HOME);
        // The folder Start created is kept so the second run can read the settings written into
        // it.
        string folder = Engine.DataPath;
        TestGame.Seconds(1.6f);
        TestGame.Do("click SettingButton");
        TestGame.Do("click SFXToggle");
        TestGame.Do("click MusicToggle");
        TestGame.Do("click BloodToggle");

        // Statics and the engine start again, so the muted flags can only come back from the saved
        // data in that folder.
        Run(SceneName.HOME, folder);
        TestGame.Seconds(1.6f);
        AudioSource music = HomeManager.Instance.GetComponent<AudioSource>();
        Assert.True(music.mute);
        // The toggles mirror the saved flags: the SFX toggle is on because effects are muted, and
        // the blood toggle is off.
        Assert.True(GUIStartScreen.Instance.sfxToggle.value);
        TestGame.Do("click SettingButton");
        Assert.False(GUIStartScreen.Instance.bloodyToggle.value);
        TestGame.Do("click MusicToggle");
        TestGame.Do("click SFXToggle");
        Assert.False(music.mute);
        Assert.False(SavedData.muteSFX);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StatisticsShowProgressDeathsAndAverageTime()
    {
        // The progress is written before the home scene loads and reads it: 3 unlocked, 2 passed,
        // and 3 + 4 = 7 respawns saved under each level's "_respawn_number" key.
        Run(null);
        SavedData.AddLevelUnlocked("Level1_01_build");
        SavedData.AddLevelUnlocked("Level1_02_build");
        SavedData.AddLevelUnlocked("Level1_03_build");
        SavedData.AddLevelPassed("Level1_01_build");
        SavedData.AddLevelPassed("Level1_02_build");
        SavedData.SaveRecordTime("Level1_01_build", 100.5);
        SavedData.SaveRecordTime("Level1_02_build", 59.7);
        Saver.Save("Level1_01_build_respawn_number", 3f);
        Saver.Save("Level1_02_build_respawn_number", 4f);
        SavedData.displayName = "Ann";
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        TestGame.Do("click StatisticsButton");
        Assert.Equal("Levels Unlocked: 3", Text("UnlockedLevelsLabel"));
        Assert.Equal("Levels Passed: 2", Text("PassedLevelsLabel"));
        Assert.Equal("Total Deaths: 7", Text("DeathsLabel"));
        // (100 + 59) / 2 = 79.5 s: whole seconds are not rounded up.
        Assert.Equal("Avr Time: 01:19:50", Text("AverageTimeLabel"));
        Assert.Equal("Ann", Text("UsernameLabel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEmptyDisplayNameIsRefused()
    {
        // A fresh data folder has no display name, so the popup shows on the first start.
        Run(SceneName.HOME);
        TestGame.Seconds(1.6f);
        Assert.True(Shown("DisplayNamePopupPanel"));
        TestGame.Do("type DisplayNameInput Ann");
        // Typing with no text clears the field; submitting that leaves the popup open and the name
        // empty.
        TestGame.Do("type DisplayNameInput");
        TestGame.Do("click SubmitDisplayNameButton");
        TestGame.Seconds(0.5f);
        Assert.True(Shown("DisplayNamePopupPanel"));
        Assert.Equal("", SavedData.displayName);

        TestGame.Do("type DisplayNameInput Ann");
        TestGame.Do("click SubmitDisplayNameButton");
        TestGame.Seconds(0.5f);
        Assert.False(Shown("DisplayNamePopupPanel"));
        Assert.Equal("Ann", SavedData.displayName);
        Assert.Empty(Engine.Errors);
    }
}
