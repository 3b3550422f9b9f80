/*
 * Builds the tutorial scene under one root object named by SceneName.TUTORIAL. The scene holds the
 * level managers and their input, a hidden playing HUD, the HudTutorial hint labels, the map with
 * its obstacles, trigger zones and coins, the key and doors, and the hero. Hint() makes hidden
 * labels, and Zone() makes trigger boxes that carry a given tutorial component. The
 * ObjectGenerator gets the key prefab, a count of one key and both doors, while the key and door
 * positions are marked with tagged points.
 */
using UnityEngine;

public static partial class Scenes
{
    // The tutorial: two rooms (x 0..40, floor top at y 1). Hint zones along the way: go right, jump over a block,
    // double jump onto the ledge where the key lies, wall jump, drop through a one-way platform, attack; the exit door
    // (x 37) opens once the key is taken and finishes the tutorial.
    static void Tutorial()
    {
        Transform root = Make.Object(SceneName.TUTORIAL).transform;
        // LevelManagers returns the InputManager that the on-screen buttons under the playing
        // panel are given.
        InputManager input = LevelManagers(root);
        Transform ui = Make.Object("UI Root", root).transform;
        GUITutorialManager gui = Make.Object("GUITutorialManager", ui).AddComponent<GUITutorialManager>();
        gui.playingUI = Make.Object("PlayingPanel", ui);
        gui.playingUI.SetActive(false);
        ControlButtons(gui.playingUI.transform, input);
        gui.keyNumberLabel = Make.Label("KeyNumberLabel", gui.playingUI.transform, "0/0");
        gui.totalCoinLabel = Make.Label("TotalCoinLabel", gui.playingUI.transform);
        gui.fullHealthSprite = "heart_full";
        gui.emptyHealthSprite = "heart_empty";
        // Eight heart sprites, all starting full.
        gui.heartSprites = new UISprite[8];
        for (int i = 0; i < gui.heartSprites.Length; i++)
        {
            gui.heartSprites[i] = Make.Sprite("Heart" + i, gui.playingUI.transform, gui.fullHealthSprite);
        }

        HudTutorial hud = Make.Object("HudTutorial", ui).AddComponent<HudTutorial>();
        hud.jumpWidget = Hint("JumpWidget", ui, "Tap jump");
        hud.doubleJumpWidget = Hint("DoubleJumpWidget", ui, "Tap jump twice");
        hud.wallJumpWidget = Hint("WallJumpWidget", ui, "Jump from the wall");
        hud.jumpDownWidget = Hint("JumpDownWidget", ui, "Hold down and jump");
        hud.attackWidget = Hint("AttackWidget", ui, "Tap fire");
        hud.keyWidget = Hint("KeyWidget", ui, "Take the key to open the door");
        hud.goRightArrow = Hint("GoRightArrow", ui, ">");
        hud.goUpArrow = Hint("GoUpArrow", ui, "^");
        hud.goDownArrow = Hint("GoDownArrow", ui, "v");

        Transform map = TwoRooms(root);
        // Boxes are centred: the 1 by 1 block at y 1.5 spans y 1 to 2 and stands on the floor top,
        // and the ledge's top is at 2.85 + 0.25 = 3.1.
        Solid("Block", map, 12f, 1.5f, 1f, 1f);
        Solid("Ledge", map, 18f, 2.85f, 3f, 0.5f);
        Solid("Pillar", map, 24f, 6.5f, 1f, 5f);
        OneWayPlatform(map, 28f, 4f, 3f);

        // Most zones sit at y 2 with height 2, covering y 1 to 3 just above the floor.
        // JumpDownZone covers y 4.25 to 5.75 over the platform at height 4, and KeyZone covers y
        // 3.25 to 4.75 over the ledge.
        Zone<ArrowTutorial>("GoRightArrowTrigger", map, 6f, 2f, 3f, 2f);
        Zone<JumpTutorial>("JumpZone", map, 10.5f, 2f, 2f, 2f);
        Zone<DoubleJumpTutorial>("DoubleJumpZone", map, 16.5f, 2f, 2f, 2f);
        Zone<ArrowTutorial>("GoUpArrowTrigger", map, 14.5f, 2f, 2f, 2f);
        Zone<WallJumpTutorial>("WallJumpZone", map, 22.5f, 2f, 2f, 2f);
        Zone<JumpDownTutorial>("JumpDownZone", map, 28f, 5f, 3f, 1.5f);
        Zone<ArrowTutorial>("GoDownArrowTrigger", map, 28f, 2f, 3f, 2f);
        Zone<AttackTutorial>("AttackZone", map, 31.5f, 2f, 2f, 2f);
        Zone<KeyTutorial>("KeyZone", map, 18f, 4f, 3f, 1.5f);
        Coin(map, 8f, 1.5f, false);
        Coin(map, 26f, 1.5f, false);

        // _numberOfKeys is 1, matching the single key position marked next, at (18.5, 3.5) above
        // the ledge top.
        ObjectGenerator generator = Make.Add<ObjectGenerator>(Make.Object("ObjectGenerator", root), ("_key", KeyPrefab()), ("_numberOfKeys", 1));
        Positions(map, Tag.KEY_POSITION, new Vector2(18.5f, 3.5f));
        Positions(map, Tag.ENTER_DOOR_POSITION, new Vector2(3f, 2f));
        Positions(map, Tag.EXIT_DOOR_POSITION, new Vector2(37f, 2f));
        // The exit door's trigger matches its 1 by 2 size; centred at (37, 2), it spans y 1 to 3
        // on the floor.
        GameObject exitDoor = LevelProp("ExitTutorialDoor", root, 37f, 2f, 1f, 2f, 0, Tag.EXIT_DOOR);
        Make.Add<BoxCollider2D>(exitDoor, ("size", new Vector2(1f, 2f)), ("isTrigger", true));
        Make.Add<ExitTutorialDoor>(exitDoor, ("closeSprite", LevelSprite(1f, 2f)), ("openSprite", LevelSprite(1f, 2f)));
        Make.Set(generator, "_enterDoor", LevelProp("EnterDoor", root, 3f, 2f, 1f, 2f, 0, Tag.ENTER_DOOR));
        Make.Set(generator, "_exitDoor", exitDoor);

        // The hero starts at (3, 1.5), at the enter door's x.
        Hero(root, 3f, 1.5f);
    }

    static GameObject Hint(string name, Transform ui, string text)
    {
        GameObject hint = Make.Label(name, ui, text).gameObject;
        hint.SetActive(false);
        return hint;
    }

    static void Zone<T>(string name, Transform parent, float x, float y, float w, float h) where T : MonoBehaviour
    {
        GameObject zone = Make.Object(name, parent, x, y);
        // The trigger box is centred on (x, y) and measures w by h.
        Make.Add<BoxCollider2D>(zone, ("size", new Vector2(w, h)), ("isTrigger", true));
        zone.AddComponent<T>();
    }
}
