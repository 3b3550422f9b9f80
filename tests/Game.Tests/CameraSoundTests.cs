using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The generic level: camera areas x 0..20 and 20..40 (y 0..10), the enter door at x 3, a checkpoint at x 28.
// The camera (orthographic size 5, 16:9) keeps x within 8.89..11.11 in the first area and 28.89..31.11 in the second.
public class CameraSoundTests
{
    const string LEVEL = "Level1_01_build";
    static Transform Cam => CameraFollow.Instance.transform;
    static Transform Hero => CharacterManager.Instance.transform;

    static void Play(bool muteSFX = false, bool muteMusic = false)
    {
        TestGame.Start();
        SavedData.muteSFX = muteSFX;
        SavedData.muteMusic = muteMusic;
        TestGame.Do("scene " + LEVEL);
        // The enemies and traps are other jobs': the level is played without them.
        UnityEngine.Object.Destroy(GameObject.Find("Content"));
        TestGame.Seconds(1.2f);
    }

    static void AssertCamera(float x, float y = 5f)
    {
        Assert.Equal(x, Cam.position.x, 2);
        Assert.Equal(y, Cam.position.y, 2);
    }

    [Fact]
    public void CameraStaysInTheHerosAreaMovesOnShakesOnDeathAndReturnsToTheCheckpoint()
    {
        Play();
        AssertCamera(8.89f);
        // The hero is put in the second room: the camera follows him there, up to the room's edge.
        Hero.position = new Vector3(30f, 1.5f, 0f);
        TestGame.Seconds(0.2f);
        AssertCamera(30f);
        Assert.Equal(1, CameraFollow.Instance.currentAreaIndex);
        TestGame.Do("press RightButton");
        TestGame.Seconds(1f);
        TestGame.Do("release RightButton");
        Assert.True(Hero.position.x > 33f);
        AssertCamera(31.11f);

        // Dead, the camera stops following and shakes where it stood; on respawn it goes to the checkpoint's area.
        GameObject spikes = new GameObject("Spikes");
        spikes.layer = Layers.Trap;
        spikes.transform.position = Hero.position;
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        for (int i = 0; i < 600 && CharacterManager.Instance.GetCharState() == CharacterState.ALIVE; i++)
        {
            TestGame.Frames(1);
        }
        UnityEngine.Object.Destroy(spikes);
        bool shook = false;
        for (int i = 0; i < 20; i++)
        {
            TestGame.Frames(1);
            Assert.InRange((Cam.position - new Vector3(31.11f, 5f, -10f)).magnitude, 0f, 0.06f);
            shook |= Cam.rotation != Quaternion.identity;
        }
        Assert.True(shook);
        Assert.Equal(3f, SavedData.checkPoint.x, 2);
        TestGame.Seconds(2.5f);
        Assert.Equal(CharacterState.ALIVE, CharacterManager.Instance.GetCharState());
        Assert.Equal(Quaternion.identity, Cam.rotation);
        AssertCamera(8.89f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShakeOnRequestEndsAndReplayTakesTheCameraBackToTheDoor()
    {
        Play();
        Hero.position = new Vector3(30f, 1.5f, 0f);
        TestGame.Seconds(0.2f);
        EVENT.EventActiveShakingCamera(0.5f, 0.1f);
        float furthest = 0f;
        for (int i = 0; i < 20; i++)
        {
            TestGame.Frames(1);
            furthest = Mathf.Max(furthest, ((Vector2)Cam.position - new Vector2(30f, 5f)).magnitude);
        }
        Assert.InRange(furthest, 0.001f, 0.1f);
        TestGame.Seconds(0.5f);
        Assert.Equal(Quaternion.identity, Cam.rotation);
        AssertCamera(30f);

        TestGame.Do("click PauseButton");
        TestGame.Do("click ReplayButton");
        TestGame.Seconds(1.2f);
        AssertCamera(8.89f);
        Assert.Equal(0, CameraFollow.Instance.currentAreaIndex);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackgroundScrollsWhileTheCameraMovesAndKeepsAboveItsFloor()
    {
        Play();
        // The level's background under the camera: a layer put below its floor (0) comes back to half a unit under it.
        BackgroundController background = Cam.GetComponentInChildren<BackgroundController>();
        Material sky = background.backgroundLayers[1].material;
        Transform near = background.backgroundLayers[1].layer;
        near.localPosition = new Vector3(0f, -5f, 0f);
        TestGame.Frames(1);
        Assert.Equal(-0.5f, near.localPosition.y, 3);

        // The hero walks right from x 27: the camera moves from 28.89 to its edge 31.11, the layer's texture with it.
        Hero.position = new Vector3(27f, 1.5f, 0f);
        TestGame.Seconds(0.2f);
        float before = sky.mainTextureOffset.x;
        TestGame.Do("press RightButton");
        TestGame.Seconds(1.5f);
        AssertCamera(31.11f);
        float moved = sky.mainTextureOffset.x;
        Assert.InRange(moved - before, 0.1f, 0.5f);
        TestGame.Seconds(0.5f);
        TestGame.Do("release RightButton");
        Assert.Equal(moved, sky.mainTextureOffset.x, 4);
        Assert.Equal(-0.5f, near.localPosition.y, 3);
        Assert.Empty(Engine.Errors);
    }

    // A jump, then a jump in the air (only that one sounds).
    static void DoubleJump()
    {
        TestGame.Do("press JumpButton");
        TestGame.Frames(3);
        TestGame.Do("release JumpButton");
        TestGame.Seconds(0.35f);
        TestGame.Do("press JumpButton");
        TestGame.Frames(3);
        TestGame.Do("release JumpButton");
    }

    [Fact]
    public void SoundsPlayUnlessMutedAndMusicFollowsItsSetting()
    {
        Play();
        SFXManager sfx = NB_Singleton<SFXManager>.Instance;
        Assert.True(BackgroundMusic.Instance.bgMusicSource.isPlaying);
        Assert.False(BackgroundMusic.Instance.bgMusicSource.mute);
        DoubleJump();
        Assert.True(sfx.characterSFXSource.isPlaying);

        Play(muteSFX: true, muteMusic: true);
        sfx = NB_Singleton<SFXManager>.Instance;
        Assert.True(BackgroundMusic.Instance.bgMusicSource.mute);
        Assert.True(sfx.characterSFXSource.mute && sfx.otherSFXSource.mute);
        DoubleJump();
        Assert.True(Hero.position.y > 2f);
        Assert.False(sfx.characterSFXSource.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EffectsPlayFromThePoolAndGoBackToIt()
    {
        Play();
        EffectManager effects = NB_Singleton<EffectManager>.Instance;
        SavedData.bloody = false;
        effects.Play("enemy_dead_bloody_red", Hero, 0.5f);
        effects.Play("enemy_dead_bloody_red", Hero, 0.5f);
        effects.Play("no_such_effect", Hero, 0.5f);
        TestGame.Frames(1);
        // Without blood the smoke plays instead; two at once take two copies.
        Assert.Equal(new[] { "enemy_dead_smoke", "enemy_dead_smoke" }, effects.fxPool.Select(f => f.dataObj.id));
        Assert.All(effects.fxPool, f => Assert.True(f.isUsing && f.dataObj.effect.transform.position == Hero.position));
        TestGame.Seconds(0.6f);
        Assert.All(effects.fxPool, f => Assert.False(f.isUsing));
        Assert.All(effects.fxPool, f => Assert.Equal(new Vector3(-10000f, -10000f, 0f), f.dataObj.effect.transform.position));

        SavedData.bloody = true;
        effects.Play("enemy_dead_smoke", Hero, 0.5f);
        effects.Play("enemy_dead_bloody_red", Hero, 0.5f);
        TestGame.Frames(1);
        Assert.Equal(3, effects.fxPool.Count);
        Assert.Equal(2, effects.fxPool.Count(f => f.isUsing));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SideMenuOpensAndClosesTheCreditsWhoseLinksOpen()
    {
        TestGame.Start(SceneName.HOME);
        TestGame.Seconds(1.7f);
        Assert.Null(GameObject.Find("CreditPanel"));
        TestGame.Do("click CreditButton");
        Assert.NotNull(GameObject.Find("CreditPanel"));
        TextWriter console = Console.Out;
        StringWriter opened = new StringWriter();
        Console.SetOut(opened);
        try
        {
            TestGame.Do("click StartScreenMusicLink");
            TestGame.Do("click GameScreenMusicLink");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: " + Credits.START_SCREEN_MUSIC, opened.ToString());
        Assert.Contains("OpenURL: " + Credits.GAME_SCREEN_MUSIC, opened.ToString());
        // The side button toggles the panel; its close button shuts it.
        TestGame.Do("click CreditButton");
        Assert.Null(GameObject.Find("CreditPanel"));
        TestGame.Do("click CreditButton");
        TestGame.Do("click CloseCreditButton");
        Assert.Null(GameObject.Find("CreditPanel"));

        // The second home menu shows one panel at a time.
        TestGame.Do("click V2CreditButton");
        Assert.NotNull(GameObject.Find("V2CreditPanel"));
        TestGame.Do("click V2SettingButton");
        Assert.NotNull(GameObject.Find("V2SettingPanel"));
        Assert.Null(GameObject.Find("V2CreditPanel"));
        Assert.Empty(Engine.Errors);
    }
}
