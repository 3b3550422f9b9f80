using UnityEngine;
using Xunit;

// The frame loop, through the level's own managers: InputManager (Awake, Start, Update, Invoke) and
// SFXManager (a coroutine that waits with WaitForSeconds).
public class EngineTests
{
    [Fact]
    public void ManagersWakeStartUpdateAndWaitInGameTime()
    {
        TestGame.Start();
        LevelStates.State = LevelState.INITIALIZATION;
        InputManager input = null;
        SFXManager sfx = null;
        Engine.Build(() =>
        {
            GameObject go = Make.Object("Managers");
            input = Make.Add<InputManager>(go, ("inputs", new[]
            {
                new InputAxisState { axisName = "Horizontal", offValue = 0.1f, button = Buttons.Right, condition = Condition.GreaterThan },
            }));
            sfx = Make.Add<SFXManager>(go);
            foreach (string source in new[] { "characterSFXSource", "characterProjecttileSFXSource", "enemySFXSource",
                "enemyDeadSFXSource", "enemyProjecttileSFXSource", "otherSFXSource" })
            {
                Make.Set(sfx, source, go.AddComponent<AudioSource>());
            }
        });

        // Awake ran as the objects were built; Start waits for the first frame, so this level start goes unheard.
        Assert.Same(input, InputManager.Instance);
        Assert.Same(sfx, NB_Singleton<SFXManager>.Instance);
        Input.SetAxis("Horizontal", 1f);
        LevelStates.State = LevelState.PLAYING;
        Engine.Step();
        Assert.False(InputManager.RIGHT_CLICKED);

        // Started, the manager hears the level start; its next Update reads the held key.
        LevelStates.State = LevelState.PAUSING;
        LevelStates.State = LevelState.PLAYING;
        Assert.False(InputManager.RIGHT_CLICKED);
        Engine.Step();
        Assert.True(InputManager.RIGHT_CLICKED);
        Input.SetAxis("Horizontal", 0f);
        Engine.Step();
        Assert.False(InputManager.RIGHT_CLICKED);

        // The jump button lets itself go 0.1 s later (Invoke).
        input.JumpButton_Pressed();
        TestGame.Seconds(0.05f);
        Assert.True(InputManager.B_CLICKED);
        TestGame.Seconds(0.1f);
        Assert.False(InputManager.B_CLICKED);

        // A looping death sound is stopped by a coroutine after WaitForSeconds(0.5) of scaled time:
        // a paused second does not count.
        AudioClip clip = AudioClip.Create("dead", 44100, 1, 44100, false);
        sfx.PlayEnemyDeadSFX(clip, true, 0.5f);
        TestGame.Seconds(0.3f);
        Time.timeScale = 0f;
        TestGame.Seconds(1f);
        Time.timeScale = 1f;
        Assert.True(sfx.enemyDeadSFXSource.isPlaying);
        TestGame.Seconds(0.15f);
        Assert.True(sfx.enemyDeadSFXSource.isPlaying);
        TestGame.Seconds(0.1f);
        Assert.False(sfx.enemyDeadSFXSource.isPlaying);
        Assert.Empty(Engine.Errors);
        LevelStates.State = LevelState.PAUSING;
    }
}
