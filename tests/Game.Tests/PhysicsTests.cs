/*
 * Builds a hero with the level's colliders and ground cast points and runs real 2D physics. Hero
 * returns the CharacterCollision whose onGround, onOneSidePlatform and angleGround the tests read.
 * Ground adds a box with its top at y 0 on a chosen layer. One test checks falling, resting and
 * ground detection on normal and one-way ground. The other checks that falling into a checkpoint
 * trigger saves its centre, swaps sprites, plays the clip, and switches the previous checkpoint
 * back off.
 */
using UnityEngine;
using Xunit;

// 2D physics through the hero's own collision script and the level's checkpoints.
public class PhysicsTests
{
    // The hero's body and colliders as the level holds them. Only CharacterCollision runs: the manager (kept
    // for its ALIVE state), jump and duck scripts stay off, as they need the whole level.
    static CharacterCollision Hero(float x, float y)
    {
        GameObject hero = Make.Object("Player", null, x, y);
        hero.layer = Layers.Player;
        hero.tag = Tag.PLAYER;
        Make.Add<Rigidbody2D>(hero);
        // A 0.5 × 1 body box. With its centre at the pivot, the hero rests at y 0.5 on ground
        // whose top is y 0. The circle's bottom, at offset -0.3 minus radius 0.2, meets the same
        // line.
        Make.Add<BoxCollider2D>(hero, ("size", new Vector2(0.5f, 1f)));
        Make.Add<CircleCollider2D>(hero, ("offset", new Vector2(0f, -0.3f)), ("radius", 0.2f));
        hero.AddComponent<CharacterManager>().enabled = false;
        hero.AddComponent<CharacterJump>().enabled = false;
        hero.AddComponent<CharacterDuck>().enabled = false;
        hero.AddComponent<MoveWithPlatform>();
        Transform t = hero.transform;
        // The ground box is 0.1 high on the ground and 0.04 in the air. The ground and
        // moving-platform cast points sit at the sole, y -0.5, and just below it, y -0.52.
        return Make.Add<CharacterCollision>(hero,
            ("_groundBoxSizeOnGroud", new Vector2(0.4f, 0.1f)), ("_groundBoxSizeOnAir", new Vector2(0.4f, 0.04f)),
            ("groundLayer", Layers.Mask(Layers.Ground)), ("oneSidePlatformLayer", Layers.Mask(Layers.OneWay)),
            ("bodyCastingPoint", Make.Object("BodyCastingPoint", t).transform),
            ("footCastingPoint", Make.Object("FootCastingPoint", t).transform),
            ("groundCastingPoint", Make.Object("GroundCastingPoint", t, 0f, -0.5f).transform),
            ("movingPlatformCastingPoint", Make.Object("MovingPlatformCastingPoint", t, 0f, -0.52f).transform));
    }

    // A static box whose top is at y = 0.
    static void Ground(float x, float width, int layer)
    {
        // A centre at y -0.5 with height 1 puts the top at y 0.
        GameObject ground = Make.Object("Ground", null, x, -0.5f);
        ground.layer = layer;
        Make.Add<BoxCollider2D>(ground, ("size", new Vector2(width, 1f)));
    }

    [Fact]
    public void HeroFallsRestsOnTheGroundAndItsGroundCheckSeesIt()
    {
        TestGame.Start();
        CharacterCollision hero = null;
        Engine.Build(() =>
        {
            hero = Hero(0f, 3f);
            Ground(0f, 10f, Layers.Ground);
            // A one-way platform 20 units away, used later in the test.
            Ground(20f, 10f, Layers.OneWay);
        });
        Transform t = hero.transform;

        TestGame.Seconds(0.2f);
        // After 0.2 s the hero has fallen less than one unit and is not yet down.
        Assert.InRange(t.position.y, 2f, 2.9f);
        Assert.False(hero.onGround);

        TestGame.Seconds(2f);
        // He rests with his centre 0.5 above the top, half the body box's height.
        Assert.Equal(0.5f, t.position.y, 0.02f);
        Assert.True(hero.onGround);
        // Flat ground gives an angle of 0.
        Assert.Equal(0f, hero.angleGround, 0.01f);
        TestGame.Seconds(1f);
        Assert.Equal(0.5f, t.position.y, 0.02f);
        // No drift or bounce after another second.
        Assert.Equal(0f, hero.GetComponent<Rigidbody2D>().velocity.y, 0.01f);

        // A one-way platform counts as ground only through its own cast.
        hero.GetComponent<Rigidbody2D>().position = new Vector2(20f, 0.52f);
        TestGame.Seconds(0.5f);
        Assert.Equal(0.5f, t.position.y, 0.02f);
        Assert.True(hero.onGround);
        Assert.True(hero.onOneSidePlatform);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CheckPointSavesWhenTheHeroFallsIntoIt()
    {
        TestGame.Start();
        SavedData.checkPoint = Vector3.zero;
        CharacterCollision hero = null;
        CheckPoint first = null, second = null;
        SFXManager sfx = null;
        // Two distinct sprites, so that Assert.Same can tell which one is shown.
        Sprite off = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(.5f, .5f), 100);
        Sprite on = Sprite.Create(new Texture2D(50, 50), new Rect(0, 0, 50, 50), new Vector2(.5f, .5f), 100);
        // A mono clip of 4410 samples at 44100 Hz, which is 0.1 s long.
        AudioClip clip = AudioClip.Create("checkpoint", 4410, 1, 44100, false);
        Engine.Build(() =>
        {
            GameObject sounds = Make.Object("SFXManager");
            sfx = Make.Add<SFXManager>(sounds, ("checkPointClip", clip));
            // Each source gets its own AudioSource. The test reads otherSFXSource.
            foreach (string source in new[] { "characterSFXSource", "characterProjecttileSFXSource", "otherSFXSource", "enemyProjecttileSFXSource" })
            {
                Make.Set(sfx, source, sounds.AddComponent<AudioSource>());
            }
            hero = Hero(0f, 3f);
            Ground(2f, 20f, Layers.Ground);
            first = CheckPoint("CheckPoint1", 0f, off, on);
            second = CheckPoint("CheckPoint2", 5f, off, on);
        });

        // After one step, the first checkpoint's text is showing before the hero reaches it.
        Engine.Step();
        Assert.True(first.text.activeSelf);
        // 1.5 s is enough to fall from y 3 into the first checkpoint and land.
        TestGame.Seconds(1.5f);
        // The trigger does not hold the hero up; entering it saves its centre.
        Assert.Equal(0.5f, hero.transform.position.y, 0.02f);
        // The saved point is the checkpoint's centre (0, 0.75), not the hero's position.
        Assert.Equal(new Vector3(0f, 0.75f, 0f), SavedData.checkPoint);
        Assert.False(first.text.activeSelf);
        Assert.Same(on, first.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(clip, sfx.otherSFXSource.lastPlayed);

        // Reaching the next one moves the save there and turns the first one back off.
        hero.GetComponent<Rigidbody2D>().position = new Vector2(5f, 3f);
        TestGame.Seconds(1.5f);
        Assert.Equal(new Vector3(5f, 0.75f, 0f), SavedData.checkPoint);
        Assert.True(first.text.activeSelf);
        Assert.Same(off, first.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(on, second.GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(Engine.Errors);
    }

    static CheckPoint CheckPoint(string name, float x, Sprite off, Sprite on)
    {
        // A centre at y 0.75 with height 1.5 puts the bottom on the ground's top at y 0.
        GameObject go = Make.Object(name, null, x, 0.75f);
        Make.Add<SpriteRenderer>(go);
        Make.Add<BoxCollider2D>(go, ("size", new Vector2(1f, 1.5f)), ("isTrigger", true));
        return Make.Add<CheckPoint>(go, ("text", Make.Object("Text", go.transform)), ("unactiveCheckPoint", off), ("activeCheckPoint", on));
    }
}
