/*
 * Builds small scenes by hand to test two of the project's classes. The first sets a hero's
 * contact flags directly and checks that the jump and wall-slide scripts switch off the walk
 * script they list. The second checks which tagged, active trigger boxes CameraAreas takes, and
 * that its list stays fixed afterwards.
 */
using UnityEngine;
using Xunit;

// The project's own base classes: the hero scripts' toggling and the camera areas of a level.
public class OwnClassesTests
{
    [Fact]
    public void HeroScriptsSwitchOtherScriptsOffInTheAirAndOnAWall()
    {
        TestGame.Start();
        CharacterCollision contacts = null;
        CharacterJump jump = null;
        CharacterWallSlide slide = null;
        CharacterWalk walk = null;
        Engine.Build(() =>
        {
            // An empty input list, together with B_CLICKED set to false, keeps input from driving
            // the scripts.
            Make.Add<InputManager>(Make.Object("InputManager"), ("inputs", new InputAxisState[0]));
            GameObject hero = Make.Object("Hero");
            hero.AddComponent<Rigidbody2D>();
            hero.AddComponent<BoxCollider2D>();
            contacts = hero.AddComponent<CharacterCollision>();
            // Kept off so that its own checks do not overwrite, each frame, the flags Touching
            // sets.
            contacts.enabled = false;
            walk = hero.AddComponent<CharacterWalk>();
            jump = Make.Add<CharacterJump>(hero, ("dustEffect", Make.Object("Dust")), ("dissableScripts", new MonoBehaviour[] { walk }));
            slide = Make.Add<CharacterWallSlide>(hero, ("dustSlideEffect", Make.Object("SlideDust")), ("dissableScripts", new MonoBehaviour[] { walk }));
        });
        InputManager.B_CLICKED = false;

        // With only the jump script on, walk is off in the air and back on when touching the
        // ground or a wall.
        slide.enabled = false;
        Assert.False(Touching(contacts, ground: false, wall: false).enabled);
        Assert.True(Touching(contacts, ground: true, wall: false).enabled);
        Assert.True(Touching(contacts, ground: false, wall: true).enabled);

        jump.enabled = false;
        slide.enabled = true;
        Assert.True(Touching(contacts, ground: true, wall: false).enabled);
        // Against a wall on the ground the slide leaves them on; off the ground it holds them off until he lets go.
        Assert.True(Touching(contacts, ground: true, wall: true).enabled);
        Assert.False(Touching(contacts, ground: false, wall: true).enabled);
        // Checked twice, so the slide is shown to keep walk off on later frames, not only on the
        // first.
        Assert.False(Touching(contacts, ground: false, wall: true).enabled);
        Assert.True(Touching(contacts, ground: false, wall: false).enabled);
        Assert.Empty(Engine.Errors);

        // Sets the contact flags, runs one frame so the scripts react, and returns walk so its
        // enabled flag can be read.
        CharacterWalk Touching(CharacterCollision c, bool ground, bool wall)
        {
            c.onGround = ground;
            c.onWall = wall;
            TestGame.Frames(1);
            return walk;
        }
    }

    [Fact]
    public void CameraAreasAreTheActiveBoundaryBoxesInAFixedOrder()
    {
        TestGame.Start();
        CameraAreas areas = null;
        Engine.Build(() =>
        {
            // This box is inactive, so it is not an area.
            Area(10f, 20f).SetActive(false);
            Area(0f, 10f);
            Area(20f, 6f);
            // This box has no area tag, so it is left out.
            Make.Object("NotAnArea", null, 5f, 5f).AddComponent<BoxCollider2D>();
            areas = Make.Object("CameraAreas").AddComponent<CameraAreas>();
        });
        TestGame.Frames(1);

        // Two of the three tagged boxes count.
        Assert.Equal(2, areas.GetAreas().Count);
        Bounds second = areas.GetArea(1);
        // Added after the first frame, this box is not picked up.
        Area(40f, 8f);
        Assert.Equal(2, areas.GetAreas().Count);
        Assert.Equal(second, areas.GetArea(1));
        // The bounds are the collider's: centred at x with y 5, with the width as given.
        Assert.Contains(areas.GetAreas(), b => b.center == new Vector3(0f, 5f, 0f) && b.size.x == 10f);
        Assert.Contains(areas.GetAreas(), b => b.center == new Vector3(20f, 5f, 0f) && b.size.x == 6f);
        Assert.Empty(Engine.Errors);
    }

    static GameObject Area(float x, float width)
    {
        GameObject area = Make.Object("Area Boundary", null, x, 5f);
        area.tag = Tag.AREA_BOUNDAY;
        Make.Add<BoxCollider2D>(area, ("size", new Vector2(width, 10f)), ("isTrigger", true));
        return area;
    }
}
