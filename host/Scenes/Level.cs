using UnityEngine;

public static partial class Scenes
{
    // The one generic layout that every level id of LevelData.WORLDS loads: two rooms side by side (x 0..20 and
    // 20..40, floor top at y 1), a pillar to slide down, a one-way platform, a moving platform, a checkpoint, keys,
    // coins, a treasure, a heart, the enter and exit doors and a next-level door on the pillar.
    static void Level(string levelID)
    {
        Transform root = Make.Object(levelID).transform;
        ObjectGenerator generator = LevelBase(root, levelID);
        Transform map = TwoRooms(root);
        Solid("Pillar", map, 8.5f, 2.5f, 1f, 3f);
        OneWayPlatform(map, 14f, 3.35f, 4f);
        MovingPlatform(map, 24f, 3f, 30f, 3f);

        Doors(root, generator, new Vector2(3f, 2f), new Vector2(38f, 2f));
        Positions(map, Tag.KEY_POSITION, new Vector2(6f, 1.5f), new Vector2(17f, 1.5f), new Vector2(36f, 1.5f));
        Positions(map, Tag.TREASURE_POSITION, new Vector2(18f, 1.5f), new Vector2(26f, 1.5f));
        Make.Set(generator, "_key", KeyPrefab());
        Make.Set(generator, "_numberOfKeys", 2);
        Make.Set(generator, "treasures", new[] { new TreasureRate { rate = 1f, treasure = TreasurePrefab() } });
        Make.Set(generator, "numberOfTreasure", 1);
        Make.Set(generator, "coin", Coin(null, 0f, 0f, true));

        GameObject next = LevelProp("NextLevelDoor", map, 8.5f, 5f, 1f, 2f);
        next.AddComponent<Animator>();
        Make.Add<NextLevelDoor>(next, ("characterLayer", Layers.Mask(Layers.Player)));
        GameObject checkPoint = LevelProp("CheckPoint", map, 28f, 2f, 0.5f, 2f);
        Make.Add<BoxCollider2D>(checkPoint, ("size", new Vector2(0.5f, 2f)), ("isTrigger", true));
        Make.Add<CheckPoint>(checkPoint, ("text", Make.Object("CheckPointText", checkPoint.transform, 0f, 1.5f)),
            ("unactiveCheckPoint", LevelSprite(0.5f, 2f)), ("activeCheckPoint", LevelSprite(0.5f, 2f)));
        foreach (float x in new[] { 5f, 11f, 12.5f, 33f })
        {
            Coin(map, x, x == 12.5f ? 4f : 1.5f, false);
        }
        GameObject heal = Make.Object("HealItem", map, 22f, 1.5f);
        Make.Add<HealItem>(LevelTrigger("Take", heal.transform, 0.4f), ("quantity", 1));
        heal.AddComponent<Item>();

        Hero(root, 3f, 1.5f);
        Transform content = Make.Object("Content", root).transform;
        Enemies(content);
        Traps(content);
    }

    // Two camera areas side by side (x 0..20 and 20..40) on one floor, between two walls.
    static Transform TwoRooms(Transform root)
    {
        Transform map = Make.Object("Map", root).transform;
        Area(map, 10f, 5f, 20f, 10f);
        Area(map, 30f, 5f, 20f, 10f);
        Solid("Floor", map, 20f, 0f, 40f, 2f);
        Solid("LeftWall", map, 0f, 5f, 2f, 10f);
        Solid("RightWall", map, 40f, 5f, 2f, 10f);
        return map;
    }

    static GameObject Solid(string name, Transform parent, float x, float y, float w, float h, int layer = Layers.Ground)
    {
        GameObject go = LevelProp(name, parent, x, y, w, h, layer);
        Make.Add<BoxCollider2D>(go, ("size", new Vector2(w, h)));
        return go;
    }

    // A camera area: the camera keeps inside the box that holds the hero; the map shows one room for each.
    static void Area(Transform parent, float x, float y, float w, float h)
    {
        GameObject area = Make.Object("Area Boundary", parent, x, y);
        area.tag = Tag.AREA_BOUNDAY;
        Make.Add<BoxCollider2D>(area, ("size", new Vector2(w, h)), ("isTrigger", true));
    }

    static void Positions(Transform parent, string tag, params Vector2[] points)
    {
        foreach (Vector2 p in points)
        {
            Make.Object(tag, parent, p.x, p.y).tag = tag;
        }
    }

    static GameObject LevelTrigger(string name, Transform parent, float radius)
    {
        GameObject take = LevelProp(name, parent, 0f, 0f, radius, radius);
        Make.Add<CircleCollider2D>(take, ("radius", radius), ("isTrigger", true));
        return take;
    }

    // The enter door (where the hero starts) and the exit door (open once the keys are taken, unless the level has its
    // own way out), moved by the ObjectGenerator to one of the tagged door positions.
    static void Doors(Transform parent, ObjectGenerator generator, Vector2 enter, Vector2 exit, GameObject exitDoor = null)
    {
        Positions(parent, Tag.ENTER_DOOR_POSITION, enter);
        Positions(parent, Tag.EXIT_DOOR_POSITION, exit);
        GameObject enterDoor = LevelProp("EnterDoor", parent, enter.x, enter.y, 1f, 2f, 0, Tag.ENTER_DOOR);
        if (exitDoor == null)
        {
            exitDoor = LevelProp("ExitDoor", parent, exit.x, exit.y, 1f, 2f, 0, Tag.EXIT_DOOR);
            Make.Add<BoxCollider2D>(exitDoor, ("size", new Vector2(1f, 2f)), ("isTrigger", true));
            Make.Add<ExitDoor>(exitDoor, ("closeSprite", LevelSprite(1f, 2f)), ("openSprite", LevelSprite(1f, 2f)));
        }
        Make.Set(generator, "_enterDoor", enterDoor);
        Make.Set(generator, "_exitDoor", exitDoor);
    }

    // A coin: the body, and the trigger that takes it (PureCoinItem shows "+1" on a child renderer and hides the body;
    // Item shows it again on a replay).
    static GameObject Coin(Transform parent, float x, float y, bool prefab)
    {
        GameObject coin = prefab ? Engine.NewPrefab("Coin") : Make.Object("Coin", parent, x, y);
        Make.Add<SpriteRenderer>(coin, ("sprite", LevelSprite(0.4f, 0.4f)));
        GameObject take = LevelTrigger("Take", coin.transform, 0.3f);
        Make.Add<PureCoinItem>(take, ("quantity", 1), ("add1Text", LevelSprite(0.3f, 0.2f)), ("add2Text", LevelSprite(0.3f, 0.2f)),
            ("spriteRenderer", take.GetComponent<SpriteRenderer>()));
        coin.AddComponent<Item>();
        return coin;
    }

    static GameObject KeyPrefab()
    {
        GameObject key = Engine.NewPrefab("Key");
        key.tag = Tag.KEY;
        key.layer = Layers.Item;
        Make.Add<SpriteRenderer>(key, ("sprite", LevelSprite(0.4f, 0.4f)));
        key.AddComponent<Rigidbody2D>();
        Make.Add<BoxCollider2D>(key, ("size", new Vector2(0.4f, 0.4f)));
        LevelTrigger("Take", key.transform, 0.3f);
        key.AddComponent<Key>();
        return key;
    }

    static GameObject TreasurePrefab()
    {
        GameObject bag = Engine.NewPrefab("CoinBag");
        for (int i = 0; i < 3; i++)
        {
            GameObject coin = DropItem("BagCoin" + i, 0.3f);
            GameObject take = coin.transform.GetChild(0).gameObject;
            Make.Add<PureCoinItem>(take, ("isDropingItem", true), ("quantity", 1), ("add1Text", LevelSprite(0.3f, 0.2f)),
                ("add2Text", LevelSprite(0.3f, 0.2f)), ("spriteRenderer", take.GetComponent<SpriteRenderer>()));
            coin.transform.SetParent(bag.transform, false);
        }
        GameObject chest = Engine.NewPrefab("Treasure");
        Make.Add<SpriteRenderer>(chest, ("sprite", LevelSprite(0.8f, 0.6f)));
        Make.Add<BoxCollider2D>(chest, ("size", new Vector2(0.8f, 0.6f)), ("isTrigger", true));
        Make.Add<Treasure>(chest, ("coinBag", bag), ("openSprite", LevelSprite(0.8f, 0.6f)), ("closeSprite", LevelSprite(0.8f, 0.6f)), ("coinEstimate", 3));
        return chest;
    }

    // A platform the hero jumps up through and stands on; ducking and jumping drops him through it.
    static void OneWayPlatform(Transform parent, float x, float y, float w)
    {
        GameObject root = Make.Object("OneWayPlatform", parent, x, y);
        root.AddComponent<OneSidePlatform>();
        GameObject platform = Solid("Platform", root.transform, 0f, 0f, w, 0.3f, Layers.OneWay);
        BoxCollider2D solid = platform.GetComponent<BoxCollider2D>();
        solid.enabled = false;
        GameObject trigger = Make.Object("Trigger", root.transform, 0f, 0f);
        Make.Add<BoxCollider2D>(trigger, ("size", new Vector2(w, 1.4f)), ("isTrigger", true));
        Make.Add<OneSideTrigger>(trigger, ("platformCollider2d", solid));
    }

    static void MovingPlatform(Transform parent, float x1, float y1, float x2, float y2)
    {
        GameObject root = Make.Object("MovingPlatformRoot", parent);
        Transform paths = Make.Object("Paths", root.transform).transform;
        Make.Object("Point0", paths, x1, y1);
        Make.Object("Point1", paths, x2, y2);
        GameObject platform = Solid("MovingPlatform", root.transform, x1, y1, 3f, 0.4f, Layers.MovingPlatform);
        Make.Add<MovingPlatform>(platform, ("paths", paths), ("speedPerUnit", 2f), ("pingpong", true));
    }
}
