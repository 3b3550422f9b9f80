using System.Linq;
using UnityEngine;
using Xunit;

// The hero in the generic level: floor top at y 1 (the hero stands at y 1.5), a pillar at x 8..9 up to y 4,
// a one-way platform at x 12..16 (top 3.5), a moving platform from x 24 to 30 (top 3.2).
public class HeroTests
{
    static CharacterManager Hero => CharacterManager.Instance;
    static Vector3 Position => Hero.transform.position;
    static Vector2 Velocity => Hero.GetComponent<Rigidbody2D>().velocity;
    static PlayerAnimState Anim => (PlayerAnimState)Hero.GetComponent<Animator>().GetInteger("AnimState");

    static void Play(string weapon = null)
    {
        TestGame.Start();
        if (weapon != null)
        {
            SavedData.currentProjectile = weapon;
        }
        TestGame.Do("scene Level1_01_build");
        // The enemies and traps of the layout are other jobs': the hero is tried alone.
        Object.Destroy(GameObject.Find("Content"));
        TestGame.Seconds(1.2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
    }

    static void Place(float x, float y)
    {
        Hero.transform.position = new Vector3(x, y, 0f);
        TestGame.Seconds(0.5f);
    }

    [Fact]
    public void WalksJumpsAndDoubleJumpsFromTheKeyboard()
    {
        Play();
        Assert.Equal(new Vector3(3f, 1.5f, 0f), Position);
        TestGame.Do("axis Horizontal 1");
        TestGame.Seconds(0.5f);
        Assert.InRange(Position.x, 5.9f, 6.4f);
        Assert.Equal(PlayerAnimState.RUN, Anim);
        TestGame.Do("axis Horizontal 0");
        TestGame.Do("axis Jump 1");
        TestGame.Seconds(0.4f);
        Assert.Equal(PlayerAnimState.JUMP, Anim);
        Assert.Equal(1, Hero.GetComponent<CharacterJump>().jumpRemain);
        // Held down, the key jumps once: its hold time shuts out a second jump.
        TestGame.Seconds(0.3f);
        Assert.True(Velocity.y < 3f);
        TestGame.Do("axis Jump 0");
        TestGame.Frames(2);
        TestGame.Do("axis Jump 1");
        TestGame.Frames(3);
        Assert.True(Velocity.y > 7f);
        Assert.Equal(PlayerAnimState.DOUBLE_JUMP, Anim);
        Assert.Equal(0, Hero.GetComponent<CharacterJump>().jumpRemain);
        TestGame.Do("axis Jump 0");
        TestGame.Seconds(0.5f);
        TestGame.Do("axis Jump 1");
        TestGame.Frames(3);
        Assert.True(Velocity.y < 5f, "no third jump");
        TestGame.Do("axis Jump 0");
        TestGame.Seconds(2f);
        Assert.Equal(1.5f, Position.y, 2);
        Assert.Equal(PlayerAnimState.IDLE, Anim);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OnScreenButtonsDuckAndDropThroughTheOneWayPlatform()
    {
        Play();
        Place(13f, 1.5f);
        // Ducking and jumping on solid ground does nothing: only a one-way platform lets him through.
        TestGame.Do("press DuckButton");
        TestGame.Frames(2);
        Assert.Equal(PlayerAnimState.DUCK, Anim);
        Assert.True(Hero.GetComponent<BoxCollider2D>().size.y < 1f);
        TestGame.Do("press JumpButton");
        TestGame.Seconds(0.3f);
        Assert.Equal(1.5f, Position.y, 2);
        TestGame.Do("release DuckButton");
        TestGame.Frames(2);
        Assert.Equal(1f, Hero.GetComponent<BoxCollider2D>().size.y);

        // Up through the platform from below, then standing on it.
        TestGame.Do("press JumpButton");
        TestGame.Seconds(1.5f);
        Assert.Equal(4f, Position.y, 2);
        Assert.True(Hero.IsOnGround());
        TestGame.Do("press DuckButton");
        TestGame.Frames(2);
        TestGame.Do("press JumpButton");
        TestGame.Seconds(1.5f);
        TestGame.Do("release DuckButton");
        Assert.Equal(1.5f, Position.y, 2);

        TestGame.Do("press RightButton");
        TestGame.Seconds(0.5f);
        TestGame.Do("release RightButton");
        Assert.InRange(Position.x, 15.9f, 16.4f);
        TestGame.Do("press LeftButton");
        TestGame.Seconds(0.5f);
        TestGame.Do("release LeftButton");
        TestGame.Frames(2);
        Assert.InRange(Position.x, 12.6f, 13.1f);
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SlidesDownAWallAndJumpsOffIt()
    {
        Play();
        Place(7f, 1.5f);
        TestGame.Do("press RightButton");
        TestGame.Do("press JumpButton");
        TestGame.Seconds(0.3f);
        Assert.True(Hero.IsOnWall());
        Assert.False(Hero.IsOnGround());
        Assert.Equal(-1f, Velocity.y, 2);
        Assert.Equal(PlayerAnimState.SLIDE, Anim);
        Assert.False(Hero.GetComponent<CharacterWalk>().enabled);
        float y = Position.y;
        TestGame.Seconds(0.2f);
        Assert.InRange(y - Position.y, 0.15f, 0.25f);

        // Jumping off turns him round and pushes him up and away for its time, with no direction held...
        TestGame.Do("release RightButton");
        float x = Position.x;
        TestGame.Do("press JumpButton");
        TestGame.Frames(1);
        Assert.Equal(Directions.Left, Hero.GetDirection());
        Assert.Equal(new Vector2(-5f, 11f), Velocity);
        Assert.True(Hero.GetComponent<CharacterWallJump>().jumpingOffWall);
        TestGame.Seconds(0.4f);
        Assert.False(Hero.GetComponent<CharacterWallJump>().jumpingOffWall);
        Assert.InRange(x - Position.x, 1.5f, 2f);

        // ...and held toward the wall, which then brings him back up over the pillar's top (x 8..9, y 4).
        TestGame.Seconds(1f);
        Place(7f, 1.5f);
        TestGame.Do("press RightButton");
        TestGame.Do("press JumpButton");
        TestGame.Seconds(0.3f);
        x = Position.x;
        TestGame.Do("press JumpButton");
        TestGame.Seconds(0.4f);
        Assert.InRange(x - Position.x, 1.5f, 2f);
        TestGame.Seconds(0.6f);
        Assert.True(Position.x > 9f && Position.y > 4f);
        TestGame.Do("release RightButton");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FiresTheEquippedWeaponFromItsPool()
    {
        Play("weapon_2");
        TestGame.Do("axis Horizontal 1");
        TestGame.Frames(1);
        TestGame.Do("axis Horizontal 0");
        TestGame.Do("axis Fire1 1");
        TestGame.Seconds(0.6f);
        Chakram[] thrown = Object.FindObjectsOfType<Chakram>();
        // weapon_2 keeps at most two in the air (its poolQuantity), one every 0.25 s.
        Assert.Equal(2, thrown.Length);
        Assert.All(thrown, c => Assert.Equal("weapon_2(Clone)", c.name));
        Assert.Contains(thrown, c => c.transform.position.x > 7f);
        TestGame.Seconds(0.6f);
        Assert.InRange(Object.FindObjectsOfType<Chakram>().Length, 1, 2);
        TestGame.Do("axis Fire1 0");
        TestGame.Seconds(1.5f);
        Assert.Empty(Object.FindObjectsOfType<Chakram>());
        Assert.Equal(PlayerAnimState.IDLE, Anim);
        Assert.Empty(Engine.Errors);

        // A weapon id the collection lacks falls back to the default one.
        Play("weapon_99");
        TestGame.Do("press FireButton");
        TestGame.Seconds(0.4f);
        Assert.Equal("weapon_1", SavedData.currentProjectile);
        Assert.Equal("weapon_1(Clone)", Object.FindObjectsOfType<Chakram>().Single().name);
        Assert.Empty(Engine.Errors);

        // Thrown to the left again once it is back, the same chakram faces left again.
        TestGame.Do("release FireButton");
        TestGame.Do("axis Horizontal -1");
        TestGame.Frames(1);
        TestGame.Do("axis Horizontal 0");
        for (int i = 0; i < 2; i++)
        {
            TestGame.Seconds(1.5f);
            Assert.Empty(Object.FindObjectsOfType<Chakram>());
            TestGame.Do("press FireButton");
            TestGame.Frames(2);
            TestGame.Do("release FireButton");
            Assert.True(Object.FindObjectsOfType<Chakram>().Single().transform.localScale.x < 0f);
        }
    }

    [Fact]
    public void RidesTheMovingPlatform()
    {
        Play();
        Place(21f, 1.5f);
        Transform platform = GameObject.Find("MovingPlatform").transform;
        Hero.transform.position = platform.position + new Vector3(0f, 1f, 0f);
        TestGame.Seconds(0.5f);
        Assert.True(Hero.IsOnMovingPlatform());
        float offset = Position.x - platform.position.x;
        TestGame.Seconds(1f);
        Assert.Equal(3.7f, Position.y, 1);
        Assert.Equal(offset, Position.x - platform.position.x, 0);
        Assert.True(platform.position.x > 26f);

        // Put back at the door by a replay while riding, he stands still there.
        TestGame.Do("click PauseButton");
        TestGame.Do("click ReplayButton");
        TestGame.Seconds(2f);
        Assert.Equal(3f, Position.x, 2);
        Assert.Empty(Engine.Errors);
    }
}
