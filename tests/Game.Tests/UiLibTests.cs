/*
 * Builds small NGUI objects in code with Engine.Build and Make, runs one Engine.Step so their
 * components start, then advances time in seconds. The tests check that a fade reaches its end
 * colour and calls back exactly once, and that a panel opens only once, plays back when closed and
 * starts over when opened again. A third test checks that values saved through SavedData come back
 * after the engine restarts on the same data folder, and are gone after Saver.ResetData.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// NGUI tweens through the game's UITweenController, and ObscuredPrefs/PlayerPrefs through SavedData and Saver.
public class UiLibTests
{
    [Fact]
    public void FadeTransitionTweensToTheEndThenCallsBack()
    {
        TestGame.Start();
        UITransitionController transition = null;
        GameObject fade = null;
        Engine.Build(() =>
        {
            fade = Make.Object("SolidColor");
            fade.AddComponent<UISprite>();
            fade.AddComponent<TweenColor>();
            fade.AddComponent<UITweenController>();
            fade.SetActive(false);
            // The transition is given the inactive fade object as its solidColorSprite, and
            // FadeTransition activates it.
            transition = Make.Add<UITransitionController>(Make.Object("Transition"), ("solidColorSprite", fade));
        });
        Engine.Step();
        UISprite sprite = fade.GetComponent<UISprite>();
        int finished = 0;

        // Over 0.5 s from clear to black, alpha is about half at 0.25 s; at 0.25 + 0.27 = 0.52 s
        // the fade is past its end and the callback has run once, and a further second does not
        // run it again.
        transition.FadeTransition(Color.clear, Color.black, 0.5f, () => finished++);
        Assert.True(fade.activeSelf);
        Assert.Equal(0f, sprite.alpha);
        TestGame.Seconds(0.25f);
        Assert.InRange(sprite.alpha, 0.4f, 0.6f);
        Assert.Equal(0, finished);
        TestGame.Seconds(0.27f);
        Assert.Equal(Color.black, sprite.color);
        Assert.Equal(1, finished);
        TestGame.Seconds(1f);
        Assert.Equal(1, finished);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PanelOpensOnceAndClosesBackWithItsTweens()
    {
        TestGame.Start();
        GameObject panel = null;
        Engine.Build(() =>
        {
            panel = Make.Object("CreditPanel");
            panel.AddComponent<UISprite>();
            // Both tweens start from zero scale and zero alpha and run for 0.3 s; the asserts show
            // they end at scale one and alpha 1.
            Make.Add<TweenScale>(panel, ("from", Vector3.zero), ("duration", 0.3f));
            Make.Add<TweenAlpha>(panel, ("from", 0f), ("duration", 0.3f));
            panel.AddComponent<UITweenController>();
            panel.SetActive(false);
        });
        Engine.Step();
        UITweenController controller = panel.GetComponent<UITweenController>();
        int started = 0, finished = 0;

        controller.EnableManually(() => started++, () => finished++);
        // The start callback runs at once, before any frame; the finish callback waits for the
        // tweens.
        Assert.Equal(1, started);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        TestGame.Seconds(0.15f);
        Assert.InRange(panel.transform.localScale.x, 0.4f, 0.6f);
        Assert.Equal(0, finished);
        // Already open: nothing restarts and no callback runs.
        controller.EnableManually(() => started++, () => finished++);
        // 0.15 + 0.17 = 0.32 s passes the 0.3 s duration.
        TestGame.Seconds(0.17f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        Assert.Equal(1f, panel.GetComponent<UISprite>().alpha);
        Assert.Equal((1, 1), (started, finished));

        // Closing plays the tweens back; the caller hides the panel when they end (as the start screen does).
        controller.DisableManually(() => started++, () => panel.SetActive(false));
        TestGame.Seconds(0.15f);
        Assert.True(panel.activeSelf);
        Assert.InRange(panel.transform.localScale.x, 0.4f, 0.6f);
        TestGame.Seconds(0.17f);
        Assert.False(panel.activeSelf);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Assert.Equal(0f, panel.GetComponent<UISprite>().alpha);

        // Opened again, it starts over from the beginning.
        controller.EnableManually(() => { }, () => finished++);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        // The finish count reaches 2: one from the first opening and one from this.
        TestGame.Seconds(0.32f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        Assert.Equal(2, finished);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SavedDataComesBackFromThePrefsFileAfterAReload()
    {
        TestGame.Start();
        // Two empty scenes, so that loading LevelB leaves level A.
        Engine.RegisterScene("LevelA", () => { });
        Engine.RegisterScene("LevelB", () => { });
        SceneManager.LoadScene("LevelA");
        SavedData.totalCoin = 250;
        SavedData.muteSFX = true;
        SavedData.levelsUnlockedStr = "Level1_01,Level1_02";
        SavedData.checkPoint = new Vector3(3.25f, -1.5f, 0f);
        // A check point belongs to its level.
        SceneManager.LoadScene("LevelB");
        // The check point was set in level A, so in level B it reads as zero.
        Assert.Equal(Vector3.zero, SavedData.checkPoint);
        // By now the values have been written to PlayerPrefs.json in the data folder.
        Assert.Contains("\"coin_number\"", File.ReadAllText(Path.Combine(Engine.DataPath, "PlayerPrefs.json")));

        Reload();
        Assert.Equal(250, SavedData.totalCoin);
        Assert.True(SavedData.muteSFX);
        // The comma-separated string "Level1_01,Level1_02" is read back as two level names.
        Assert.Equal(new[] { "Level1_01", "Level1_02" }, SavedData.levelsUnlocked);
        // Back in LevelA, its check point returns.
        Assert.Equal(new Vector3(3.25f, -1.5f, 0f), SavedData.checkPoint);

        Saver.ResetData();
        Reload();
        Assert.Equal(0, SavedData.totalCoin);
        Assert.False(SavedData.muteSFX);
        Assert.Empty(SavedData.levelsUnlocked);
        Assert.Equal(Vector3.zero, SavedData.checkPoint);
    }

    // A new run of the game on the same data folder, back in the first level.
    static void Reload()
    {
        // Unlike TestGame.Start, no new data folder is chosen, so values are read from the file
        // written earlier.
        Engine.Reset();
        Engine.RegisterScene("LevelA", () => { });
        SceneManager.LoadScene("LevelA");
    }
}
