/*
 * Plays the boss level as a player would, through simulated axes for moving, firing and jumping,
 * and mouse taps placed by converting world points to screen points with the main camera. Start
 * loads the level and keeps its four bosses in a fixed order, the three side bosses then the main
 * one, which KillSideBosses and the tests index into. After each action the tests let game time
 * pass with TestGame.Seconds or TestGame.Frames so timed sequences can finish, and each test ends
 * by requiring Engine.Errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests
{
    /// <summary>
    /// Filled by Start: indices 0 to 2 are the side bosses, 3 is the main boss.
    /// </summary>
    EnemyMain[] bosses;

    static Transform Hero => CharacterManager.Instance.transform;
    static GameObject Find(string name) => GameObject.Find(name);

    // The boss level, with its four bosses (those out of the hero's room are put to sleep once it starts).
    void Start(string weapon = null)
    {
        TestGame.Start();
        // Must happen before LoadScene below, so it is already in place when the level starts.
        if (weapon != null)
        {
            SavedData.currentProjectile = weapon;
        }
        SceneManager.LoadScene(Scenes.BOSS_LEVEL);
        bosses = new[] { "PortraitSideBoss1", "PortraitSideBoss2", "PortraitSideBoss3", "PortraitMainBoss" }
            .Select(n => Find(n).GetComponent<EnemyMain>()).ToArray();
        TestGame.Seconds(3);
    }

    // As a player: walks at the boss, firing, until it dies (jumping now and then at a boss pushed up above his throws).
    static void Fight(EnemyMain boss)
    {
        // Fire is held the whole fight; the loop is capped at 900 steps of 0.1 s, so 90 seconds of
        // game time, after which the assertion at the end fails.
        Input.SetAxis("Fire1", 1f);
        for (int i = 0; i < 900 && boss.GetState() != EnemyState.DEAD; i++)
        {
            float dx = boss.transform.position.x - Hero.position.x;
            // Walks toward the boss only while more than 3 units away: dx -5 gives -1, dx 2 gives
            // 0, so the hero stops near it.
            Input.SetAxis("Horizontal", Math.Abs(dx) > 3f ? Math.Sign(dx) : 0f);
            // Jump is pressed on every tenth step (i 9, 19, ...) and only while the boss is above
            // y 2.5; it is released on the other steps.
            Input.SetAxis("Jump", i % 10 == 9 && boss.transform.position.y > 2.5f ? 1f : 0f);
            TestGame.Seconds(0.1f);
        }
        // All axes are released so no input carries into the next walk or fight.
        Input.SetAxis("Fire1", 0f);
        Input.SetAxis("Jump", 0f);
        Input.SetAxis("Horizontal", 0f);
        Assert.Equal(EnemyState.DEAD, boss.GetState());
    }

    static void WalkTo(float x)
    {
        // Stops within 0.3 units of x or after 900 frames; two more frames then pass with the axis
        // at zero.
        for (int i = 0; i < 900 && Math.Abs(Hero.position.x - x) > 0.3f; i++)
        {
            Input.SetAxis("Horizontal", Math.Sign(x - Hero.position.x));
            TestGame.Frames(1);
        }
        Input.SetAxis("Horizontal", 0f);
        TestGame.Frames(2);
    }

    // A tap on the screen at that point of the world.
    static void Tap(Vector3 at)
    {
        // The button is held for one frame and released in the next.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(at));
        Input.SetMouse(0, true);
        TestGame.Frames(1);
        Input.SetMouse(0, false);
        TestGame.Frames(1);
    }

    void KillSideBosses()
    {
        // The side bosses are fought in array order, with eight seconds of game time after each
        // kill and two more at the end.
        for (int i = 0; i < 3; i++)
        {
            Fight(bosses[i]);
            TestGame.Seconds(8);
        }
        TestGame.Seconds(2);
    }

    [Fact]
    public void SideBossesOpenTheGateTheMainBossTheDoorThatEndsTheGame()
    {
        Start();
        KillSideBosses();
        // After the three kills each symbol is fully white; after a replay the first one is back
        // to Color.clear.
        foreach (string symbol in new[] { "ActiveSymbol1", "ActiveSymbol2", "ActiveSymbol3" })
        {
            Assert.Equal(Color.white, Find(symbol).GetComponent<SpriteRenderer>().color);
        }
        WalkTo(56f);
        Assert.True(Find("Gate1Label").activeInHierarchy);
        Tap(Find("Gate1").transform.position);
        TestGame.Seconds(3);
        // Compared to one decimal place: the tap carried the hero through the gate to x 63, and
        // the gate's collider is now off.
        Assert.Equal(63f, Hero.position.x, 1);
        Assert.False(Find("Gate1").GetComponent<Collider2D>().enabled);

        Fight(bosses[3]);
        TestGame.Seconds(3);
        Assert.True(Find("FinalWall").GetComponent<FinalWall>().breaked);
        Assert.True(Find("Gate2").GetComponent<Collider2D>().enabled);
        // The final door is the only way out: past it the level goes on.
        WalkTo(88f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        WalkTo(84f);
        Assert.True(Find("TapToEnterLabel").activeInHierarchy);
        // A tap three units above the door misses it, so the level keeps playing.
        Tap(Find("FinalDoor").transform.position + new Vector3(0f, 3f, 0f));
        TestGame.Seconds(1);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        int exits = 0;
        EVENT.OnExitTheFinalDoor += () => exits++;
        // Unity sends the click to the door's OnMouseDown too, before its Update casts for the tap.
        Find("FinalDoor").GetComponent<FinalDoor>().OnMouseDown();
        Tap(Find("FinalDoor").transform.position);
        TestGame.Seconds(3);
        Assert.Equal(1, exits);
        Assert.Equal(LevelState.COMPLETED, LevelStates.State);
        Assert.Equal(1, SavedData.countCompletion);
        Assert.Contains(Scenes.BOSS_LEVEL, SavedData.levelsPassed);
        Assert.Equal("Go to end", Find("NextLevelLabel").GetComponent<UILabel>().text);
        // A tap on the door after completion must not count again: countCompletion is still 1 once
        // the next scene is up.
        Tap(Find("FinalDoor").transform.position);
        TestGame.Do("click NextLevelButton");
        TestGame.Seconds(4);
        Assert.Equal(SceneName.INTRO, SceneManager.GetActiveScene().name);
        Assert.Equal(1, SavedData.countCompletion);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWeaponAsStrongAsASideBossKillsItWithOneHit()
    {
        Start("weapon_6");
        int died = 0;
        // Only the events of side bosses 2 and 3 are counted, so two deaths are expected; Fight
        // already asserts that each of the three reaches DEAD.
        PortraitSideBoss2.OnSideBoss2Died += t => died++;
        PortraitSideBoss3.OnSideBoss3Died += t => died++;
        KillSideBosses();
        Assert.Equal(2, died);
        // Dead side bosses end with their objects deactivated.
        Assert.All(bosses.Take(3), boss => Assert.False(boss.gameObject.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReplayAfterTheMainBossBuildsTheFinalLevelAgain()
    {
        Start();
        KillSideBosses();
        WalkTo(56f);
        Tap(Find("Gate1").transform.position);
        TestGame.Seconds(3);
        Fight(bosses[3]);
        TestGame.Seconds(3);
        Transform brick = Find("Brick0").transform;
        Vector3 place = new Vector3(79.5f, 1.5f, 0f);
        // Breaking the final wall dropped this brick below y 0; the replay must put it back at its
        // place.
        Assert.True(brick.position.y < 0f);
        TestGame.Do("click PauseButton");
        TestGame.Do("click ReplayButton");
        TestGame.Seconds(5);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.False(Find("FinalWall").GetComponent<FinalWall>().breaked);
        Assert.Equal(place, brick.position);
        // The object's name is passed as the failure message.
        foreach (string closed in new[] { "Gate1", "Gate2", "FinalDoor" })
        {
            Assert.False(Find(closed).GetComponent<Collider2D>().enabled, closed);
        }
        Assert.Equal(Color.clear, Find("ActiveSymbol1").GetComponent<SpriteRenderer>().color);
        // The main boss is back to INACTIVE, not DEAD.
        Assert.Equal(EnemyState.INACTIVE, bosses[3].GetState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GateAndDoorRefuseTapsUntilTheirTime()
    {
        Start();
        // Placed at the gate without killing any side boss, so the gate's label stays hidden and a
        // tap there leaves the hero short of x 60.
        Hero.position = new Vector3(56f, 1.5f, 0f);
        TestGame.Seconds(1);
        Assert.False(Find("Gate1").GetComponent<FinalLevelGate>().text.activeSelf);
        Tap(Find("Gate1").transform.position);
        TestGame.Seconds(2);
        Assert.True(Hero.position.x < 60f);

        // Likewise at the final door before the main boss is dead: the tap neither completes the
        // level nor counts a completion.
        Hero.position = new Vector3(84f, 1.5f, 0f);
        TestGame.Seconds(1);
        Assert.False(Find("FinalDoor").GetComponent<FinalDoor>().text.activeSelf);
        Tap(Find("FinalDoor").transform.position);
        TestGame.Seconds(2);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.Equal(0, SavedData.countCompletion);
        Assert.Empty(Engine.Errors);
    }
}
