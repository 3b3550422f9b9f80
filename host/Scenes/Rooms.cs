/*
 * Builds the generated-area level scene: a camera, a hero prefab, one room prefab per RoomShapes
 * entry, the area generator and its helpers, the input map with on-screen buttons, and the sound
 * manager. Rooms() drives the build and calls Room() once per shape. Room() cuts each side's wall
 * into segments around the doorways listed for that side. It hangs an AreaJointController on every
 * doorway and adds each one to the room's AreaController.joints. Joint offsets are measured from
 * the room centre along the side, and a doorway is made only when its offset is below half that
 * side's length.
 */
using System.Collections.Generic;
using System.Linq;
using RC2;
using UnityEngine;

public static partial class Scenes
{
    // The room prefabs that Collections/AreaCollection names ("Areas/<id>"): size, and each doorway's side and place
    // along that side (from the room's centre). Sizes match the collection's width and height.
    static readonly (string id, float w, float h, (JointDirection side, float at)[] joints)[] RoomShapes =
    {
        ("start_01", 24f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f) }),
        ("hall_01", 24f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f) }),
        ("drop_01", 24f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f), (JointDirection.DOWN, 6f) }),
        ("shaft_01", 20f, 24f, new[] { (JointDirection.LEFT, -9.5f), (JointDirection.RIGHT, -9.5f), (JointDirection.UP, 0f) }),
        ("cellar_01", 28f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f), (JointDirection.UP, -8f) }),
        ("quest_01", 20f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f) }),
        ("end_01", 20f, 12f, new[] { (JointDirection.LEFT, -3.5f), (JointDirection.RIGHT, -3.5f), (JointDirection.UP, 0f), (JointDirection.DOWN, 6f) }),
    };

    /// <summary>
    /// Width of every doorway gap in world units: walls stop Doorway/2 either side of a joint's
    /// offset, and each joint's Block is this long.
    /// </summary>
    const float Doorway = 3f;

    // The rooms of src/RC2, joined at run time by the Syncer.
    static void Rooms()
    {
        // The camera sits at z -10 so objects at z 0 lie in front of it.
        GameObject cam = Make.Object("MainCamera");
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Make.Add<CameraController>(cam, ("offset", new Vector2(0f, 1f)));
        // The level camera's script, switched off: the hero's scripts still reach it (ducking).
        cam.AddComponent<CameraFollow>().enabled = false;

        // The hero is made with no parent at the origin and turned into a prefab; the same object
        // is later handed to CharacterSpawner as its character.
        GameObject character = Hero(null, 0f, 0f);
        Engine.MakePrefab(character);
        foreach (var shape in RoomShapes)
        {
            Room(shape.id, shape.w, shape.h, shape.joints);
        }
        Make.Add<AreaGenerator>(Make.Object("AreaGenerator"), ("normalAreaNumber", 5), ("questAreaNumber", 1));
        Make.Object("AreasCameraManager").AddComponent<AreasCameraManager>();
        Make.Add<CharacterSpawner>(Make.Object("CharacterSpawner"), ("character", character));
        Make.Object("Syncer").AddComponent<Syncer>();

        // Each entry pairs an axis with a threshold, a comparison and a button: Horizontal above
        // 0.1 maps to Right and below -0.1 to Left, Vertical below -0.1 to Down, and Fire1 and
        // Jump above 0.1 to A and B. No entry maps Up.
        InputManager input = Make.Add<InputManager>(Make.Object("InputManager"), ("inputs", new[]
        {
            new InputAxisState { axisName = "Horizontal", offValue = 0.1f, button = Buttons.Right, condition = Condition.GreaterThan },
            new InputAxisState { axisName = "Horizontal", offValue = -0.1f, button = Buttons.Left, condition = Condition.LessThan },
            new InputAxisState { axisName = "Vertical", offValue = -0.1f, button = Buttons.Down, condition = Condition.LessThan },
            new InputAxisState { axisName = "Fire1", offValue = 0.1f, button = Buttons.A, condition = Condition.GreaterThan },
            new InputAxisState { axisName = "Jump", offValue = 0.1f, button = Buttons.B, condition = Condition.GreaterThan },
        }));
        ControlButtons(Make.Object("UI Root").transform, input);

        GameObject sfx = Make.Object("SFXManager");
        SFXManager sounds = sfx.AddComponent<SFXManager>();
        // Each named child gets its own AudioSource, which is handed to the SFXManager through
        // Make.Set under that same name.
        foreach (string source in new[] { "characterSFXSource", "characterProjecttileSFXSource", "enemySFXSource", "enemyDeadSFXSource", "enemyProjecttileSFXSource", "otherSFXSource" })
        {
            Make.Set(sounds, source, Make.Object(source, sfx.transform).AddComponent<AudioSource>());
        }
        // Half a second of mono audio (22050 samples at 44100 Hz) with no sample data set; only
        // the jump clip is assigned here.
        sounds.jumpClip = AudioClip.Create("jumpClip", 22050, 1, 44100, false);
    }

    // A room prefab: its boundary (the camera's area), walls with a gap at each doorway, and the doorways, each sealed
    // by a block until the generator opens it.
    internal static GameObject Room(string id, float w, float h, params (JointDirection side, float at)[] joints)
    {
        GameObject room = Make.Prefab(id, "Areas/" + id);
        Transform t = room.transform;
        GameObject boundary = Make.Object("Boundary", t);
        boundary.tag = Tag.AREA_BOUNDAY;
        // The boundary's sprite and trigger collider both span the full w by h around the room
        // centre, so the camera area and the walls built below share one rectangle.
        Make.Add<SpriteRenderer>(boundary, ("sprite", LevelSprite(w, h)));
        Make.Add<BoxCollider2D>(boundary, ("size", new Vector2(w, h)), ("isTrigger", true));
        boundary.AddComponent<Boundary>();
        // The doorway loop below fills the joints list in side order LEFT, RIGHT, UP, DOWN, and
        // within a side by rising offset.
        AreaController area = Make.Add<AreaController>(room, ("boundary", boundary.GetComponent<BoxCollider2D>()));
        room.AddComponent<AreaEnemyGenerator>();
        Make.Add<AreaObjectGenerator>(room, ("objectRoot", Make.Object("Objects", t).transform));

        foreach (JointDirection side in new[] { JointDirection.LEFT, JointDirection.RIGHT, JointDirection.UP, JointDirection.DOWN })
        {
            // LEFT and RIGHT walls run up and down, so for them a segment's offset is a y value
            // along the height and the wall sits at an x edge; UP and DOWN swap these roles.
            bool vertical = side == JointDirection.LEFT || side == JointDirection.RIGHT;
            float length = vertical ? h : w;
            // For a 24 by 12 room, edge is -12 for LEFT, 12 for RIGHT, -6 for DOWN and 6 for UP.
            // inward is half a wall's width toward the centre (0.5 on LEFT, -0.5 on RIGHT), so a
            // wall 1 unit thick lies just inside the boundary.
            float edge = (side == JointDirection.LEFT || side == JointDirection.DOWN ? -0.5f : 0.5f) * (vertical ? w : h);
            float inward = -Mathf.Sign(edge) * 0.5f;
            float from = -length / 2f;
            // Offsets are sorted so segments run from corner to corner. The sentinel at length/2 +
            // Doorway/2 closes the last segment exactly at the far corner, and the at < length/2
            // test keeps it from becoming a doorway. For the LEFT side of a 24 by 12 room with a
            // doorway at -3.5: from is -6, giving a wall from -6 to -5 (mid -5.5, size 1), then
            // the gap from -5 to -2, then the sentinel 7.5 gives a wall from -2 to 6 (mid 2, size
            // 8). A side with no doorways gets one full-length wall.
            foreach (float at in joints.Where(j => j.side == side).Select(j => j.at).OrderBy(a => a).Append(length / 2f + Doorway / 2f))
            {
                // This test skips segments of zero or negative length, as when a doorway touches a
                // corner or two doorways are closer than Doorway apart.
                if (at - Doorway / 2f > from)
                {
                    float mid = (from + at - Doorway / 2f) / 2f, size = at - Doorway / 2f - from;
                    Solid("Wall", t, vertical ? edge + inward : mid, vertical ? mid : edge + inward, vertical ? 1f : size, vertical ? size : 1f);
                }
                from = at + Doorway / 2f;
                if (at < length / 2f)
                {
                    // The joint sits on the boundary edge at the doorway's offset. Its Open child
                    // starts hidden, and its Block is offset inward like the walls and fills the
                    // gap.
                    GameObject joint = Make.Object("Joint_" + side, t, vertical ? edge : at, vertical ? at : edge);
                    GameObject open = Make.Object("Open", joint.transform);
                    open.SetActive(false);
                    GameObject block = Solid("Block", joint.transform, vertical ? inward : 0f, vertical ? 0f : inward, vertical ? 1f : Doorway, vertical ? Doorway : 1f);
                    area.joints.Add(Make.Add<AreaJointController>(joint, ("_open", open), ("_block", block), ("direction", side)));
                }
            }
        }
        if (id.StartsWith("start"))
        {
            // Only rooms whose id starts with "start" get the enter door, placed 4 units in from
            // the left edge and 2 up from the bottom: (-8, -4) in start_01's 24 by 12 box.
            GameObject door = Make.Object("EnterDoor", t, -w / 2f + 4f, -h / 2f + 2f);
            door.tag = Tag.ENTER_DOOR;
            Make.Add<SpriteRenderer>(door, ("sprite", LevelSprite(1.5f, 2f)));
        }
        return room;
    }
}
