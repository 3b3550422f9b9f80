/*
 * Loads the first level, removes its enemies and teleports the hero to chosen spots, so that only
 * the traps and platforms act on him. The tests then watch the moving saw, vertical saw, laser,
 * flame jet, one-way platform, and the moving platform with its steel door. Level subscribes to
 * EVENT.OnCharacterHPChanged and appends each current health value to hp, so a test compares the
 * exact sequence of health changes. Range samples a trap's position every frame to find the two
 * ends of its travel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrapTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so this list starts empty in every
    /// test.
    /// </summary>
    readonly List<int> hp = new List<int>();

    // The level without its enemies, the hero standing at (x, y); the hero's health changes are kept in hp.
    CharacterManager Level(float x, float y = 1.5f)
    {
        TestGame.Start("Level1_01_build");
        TestGame.Frames(60);
        // The enemies are removed so that any health change comes from a trap; Place's frames let
        // the destroy take effect.
        Object.Destroy(GameObject.Find("Content").transform.Find("Enemies").gameObject);
        EVENT.OnCharacterHPChanged += (current, total) => hp.Add(current);
        return Place(x, y);
    }

    static CharacterManager Place(float x, float y = 1.5f)
    {
        // The two frames let physics and triggers see the hero at his new spot before the caller
        // checks anything.
        CharacterManager.Instance.transform.position = new Vector3(x, y, 0f);
        TestGame.Frames(2);
        return CharacterManager.Instance;
    }

    static Vector2 Range(Transform t, float seconds)
    {
        // Starting at (MaxValue, MinValue) makes the first sample set both ends; the result is
        // (lowest, highest).
        Vector2 range = new Vector2(float.MaxValue, float.MinValue);
        // One sample per frame at 60 a second, so 5 s gives 300 samples.
        for (int i = 0; i < seconds * 60; i++)
        {
            TestGame.Frames(1);
            // An object whose x is exactly 1.5 is read on y, any other on x.
            float v = t.position.x == 1.5f ? t.position.y : t.position.x;
            range = new Vector2(Mathf.Min(range.x, v), Mathf.Max(range.y, v));
        }
        return range;
    }

    [Fact]
    public void SawRunsItsRailTurnsAtBothEndsHurtsTheHeroAndIsBackOnReplay()
    {
        Level(29f);
        Transform saw = GameObject.Find("MovingSaw").transform;
        Vector2 range = Range(saw, 5f);
        // Within 5 s the saw reaches both ends of its rail, at about x 31.5 and 34.5.
        Assert.InRange(range.x, 31.3f, 31.8f);
        Assert.InRange(range.y, 34.2f, 34.7f);

        Place(31.2f);
        // The hero stands just left of the rail; the wait ends at the first health change or after
        // 180 frames, and that change must be down to 2.
        for (int i = 0; i < 180 && hp.Count == 0; i++)
        {
            TestGame.Frames(1);
        }
        Assert.Equal(new[] { 2 }, hp);
        Assert.Equal("MovingSaw", Object.FindObjectOfType<CharacterCollision>().hitTrapOrEnemy.collider.name);

        TestGame.Do("click PauseButton");
        TestGame.Do("click ReplayButton");
        // After the replay, the saw is back at its starting spot.
        TestGame.Seconds(2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.Equal(new Vector3(33f, 1.5f, 0f), saw.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VerticalSawRunsAnywayAndTheLaserWaitsForTheFloorSaw()
    {
        // With the hero at x 3, the vertical saw still travels, on y, from about 4 to 8.
        Level(3f);
        Vector2 range = Range(GameObject.Find("VerticalSaw").transform, 6f);
        Assert.InRange(range.x, 3.8f, 4.2f);
        Assert.InRange(range.y, 7.8f, 8.2f);

        Place(20.5f);
        Transform laser = GameObject.Find("LaserTrap").transform;
        TestGame.Seconds(1f);
        // With the hero at 20.5, the laser has not moved after a second; from 23 it travels the
        // same x range as the floor saw.
        Assert.Equal(new Vector3(33f, 9.7f, 0f), laser.position);
        Place(23f);
        range = Range(laser, 4.5f);
        Assert.InRange(range.x, 31.3f, 31.8f);
        Assert.InRange(range.y, 34.2f, 34.7f);
        // The beam's collider ends 8.7 units below the laser's own origin.
        Assert.Equal(new Vector2(0f, -8.7f), laser.GetComponent<EdgeCollider2D>().points[1]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FlameJetFiresOnTheHeroBurnsThenReloadsHarmlessly()
    {
        // Standing under the jet, the flame is off at 0.3 s and on by 1.3 s, by which time health
        // has dropped to 2.
        Level(25.5f);
        EdgeCollider2D flame = GameObject.Find("TriggerTrap").GetComponent<EdgeCollider2D>();
        TestGame.Seconds(0.3f);
        Assert.False(flame.enabled);
        TestGame.Seconds(1f);
        Assert.True(flame.enabled);
        Assert.Equal(new[] { 2 }, hp);

        Place(23.5f);
        TestGame.Seconds(3f);
        Assert.False(flame.enabled);
        // Back under it after 3 s away, the flame stays off for 2.5 s with no new damage, then
        // fires within the next 1.5 s and health drops to 1.
        Place(25.5f);
        TestGame.Seconds(2.5f);
        Assert.False(flame.enabled);
        Assert.Equal(new[] { 2 }, hp);
        TestGame.Seconds(1.5f);
        Assert.True(flame.enabled);
        Assert.Equal(new[] { 2, 1 }, hp);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OneWayPlatformLetsTheHeroUpAndDropsHimOnJumpDown()
    {
        CharacterManager hero = Level(14f);
        TestGame.Do("axis Jump 1");
        // Holding Jump for 0.4 s lands him on the platform at y 4 from the floor at 1.5; a 3-frame
        // tap leaves him there.
        TestGame.Seconds(0.4f);
        TestGame.Do("axis Jump 0");
        TestGame.Seconds(1f);
        Assert.Equal(4f, hero.transform.position.y, 0.05f);

        TestGame.Do("axis Jump 1");
        TestGame.Frames(3);
        TestGame.Do("axis Jump 0");
        TestGame.Seconds(2f);
        Assert.Equal(4f, hero.transform.position.y, 0.05f);

        // Down held with Jump drops him through the platform back to the floor at y 1.5.
        TestGame.Do("axis Vertical -1");
        TestGame.Frames(10);
        TestGame.Do("axis Jump 1");
        TestGame.Frames(10);
        TestGame.Do("axis Jump 0");
        TestGame.Do("axis Vertical 0");
        TestGame.Seconds(1f);
        Assert.Equal(1.5f, hero.transform.position.y, 0.05f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MovingPlatformCarriesTheHeroUnderTheSteelDoorThatSlamsAndReopensWithItsRoom()
    {
        // Placed on the moving platform, he is carried to x 25.5–26.5 in 1 s with the door still
        // open, and past 27.5 after 2.5 s, when the door's collider and sprite are on.
        CharacterManager hero = Level(24f, 3.75f);
        GameObject door = GameObject.Find("SteelDoor");
        Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        TestGame.Seconds(1f);
        Assert.InRange(hero.transform.position.x, 25.5f, 26.5f);
        Assert.False(door.GetComponent<BoxCollider2D>().enabled);
        TestGame.Seconds(1.5f);
        Assert.True(hero.transform.position.x > 27.5f);
        Assert.True(door.GetComponent<BoxCollider2D>().enabled && door.GetComponent<SpriteRenderer>().enabled);

        Place(10f);
        // The door is inactive while the hero is away at x 10; back at 35 it is active again, with
        // collider and sprite both off.
        Assert.False(door.activeInHierarchy);
        Place(35f);
        Assert.True(door.activeInHierarchy);
        Assert.False(door.GetComponent<BoxCollider2D>().enabled || door.GetComponent<SpriteRenderer>().enabled);
        Assert.Empty(Engine.Errors);
    }
}
