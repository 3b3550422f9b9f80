/*
 * Plays the tutorial by holding the Horizontal and Jump axes frame by frame. At set points it
 * checks that each hint appears and goes again, and checks the coin and key labels. Reaching the
 * exit with the key ends the tutorial and marks it done in SavedData; reaching it without the key
 * leaves the level playing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    static Transform Hero => CharacterManager.Instance.transform;
    static bool Shown(string hint) => GameObject.Find(hint) != null;

    // Walks right until the hero reaches x (or the scene ends), jumping where asked.
    static void WalkTo(float x, float jumpFrom = float.MaxValue)
    {
        // Stops after 600 frames, when the scene leaves the tutorial, or once x is reached, so a
        // blocked hero cannot hang the test.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == SceneName.TUTORIAL && Hero.position.x < x; i++)
        {
            Input.SetAxis("Horizontal", 1f);
            // Jump is held only past jumpFrom and while he is near the floor (y below 1.6); the
            // default of MaxValue never jumps.
            Input.SetAxis("Jump", Hero.position.x >= jumpFrom && Hero.position.y < 1.6f ? 1f : 0f);
            TestGame.Frames(1);
        }
        // The axes are released so that later waits do not keep him walking or jumping.
        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Jump", 0f);
    }

    [Fact]
    public void HintsFollowTheHeroAndTheDoorFinishesTheTutorial()
    {
        // A fresh data folder has the tutorial unfinished, so Tap to Start leads into it.
        TestGame.Start(SceneName.INTRO);
        TestGame.Seconds(4.2f);
        TestGame.Do("click TapToStartButton");
        TestGame.Seconds(2);
        Assert.Equal(SceneName.TUTORIAL, SceneManager.GetActiveScene().name);
        TestGame.Seconds(2);

        WalkTo(6f);
        Assert.True(Shown("GoRightArrow"));
        WalkTo(9.5f);
        Assert.False(Shown("GoRightArrow"));
        Assert.Equal("1", GameObject.Find("TotalCoinLabel").GetComponent<UILabel>().text);
        WalkTo(10f);
        Assert.True(Shown("JumpWidget"));
        WalkTo(13.5f, 10.5f);
        Assert.False(Shown("JumpWidget"));
        WalkTo(18f, 14.5f);
        TestGame.Seconds(1);
        Assert.Equal("1/1", GameObject.Find("KeyNumberLabel").GetComponent<UILabel>().text);
        Assert.True(Shown("KeyWidget"));

        // The walk ends when the door changes scene; the flag saved then makes the next Tap to
        // Start go straight home.
        WalkTo(40f);
        TestGame.Seconds(3);
        Assert.Equal(SceneName.HOME, SceneManager.GetActiveScene().name);
        Assert.True(SavedData.tutorial);
        Assert.Equal(100, SavedData.totalCoin);

        TestGame.Do("scene " + SceneName.INTRO);
        TestGame.Seconds(4.2f);
        TestGame.Do("click TapToStartButton");
        TestGame.Seconds(2);
        Assert.Equal(SceneName.HOME, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheDoorStaysShutUntilTheKeyIsTaken()
    {
        TestGame.Start(SceneName.TUTORIAL);
        TestGame.Seconds(3);
        // One jump clears the block (x 11.5..12.5) without touching its side; he passes under the key's ledge.
        WalkTo(9.5f);
        // The jump button is held for the whole walk and released only at 31.5.
        TestGame.Do("press JumpButton");
        WalkTo(31.5f);
        TestGame.Do("release JumpButton");
        Assert.True(Shown("AttackWidget"));
        WalkTo(38.5f);
        TestGame.Seconds(1);
        Assert.Equal("2", GameObject.Find("TotalCoinLabel").GetComponent<UILabel>().text);
        Assert.False(Shown("AttackWidget"));
        // Without the key the door does not finish the level: it stays playing, the key count
        // stays 0/1 and the tutorial stays unmarked.
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.Equal("0/1", GameObject.Find("KeyNumberLabel").GetComponent<UILabel>().text);
        Assert.False(SavedData.tutorial);
        Assert.Empty(Engine.Errors);
    }
}
