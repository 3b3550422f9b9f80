using UnityEngine;

public static partial class Scenes
{
    // The final level: five rooms in a row (x 0..90, floor top at y 1). Side bosses in rooms 1-3 each send a light to a
    // door symbol; with three lit, gate 1 (room 3) takes the hero through the wall to gate 2 (room 4), the main boss's
    // arena. His death opens the gates again, breaks the final wall and lights the final door (room 5), tapped to end.
    static void BossLevel()
    {
        Physics2D.IgnoreLayerCollision(Layers.Enemy, Layers.Enemy);
        foreach (int layer in new[] { 0, Layers.Enemy, Layers.EnemyProjectile })
        {
            Physics2D.IgnoreLayerCollision(Layers.EnemyProjectile, layer);
        }
        foreach (int layer in new[] { 0, Layers.Ground, Layers.Enemy, Layers.EnemyProjectile, Layers.Item, Layers.Final })
        {
            Physics2D.IgnoreLayerCollision(Layers.Final, layer);
        }
        Transform root = Make.Object(BOSS_LEVEL).transform;
        ObjectGenerator generator = LevelBase(root, BOSS_LEVEL);
        Transform map = Make.Object("Map", root).transform;
        for (int i = 0; i < 4; i++)
        {
            Area(map, 10f + 20f * i, 5f, 20f, 10f);
        }
        Area(map, 85f, 5f, 10f, 10f);
        Solid("Floor", map, 45f, 0f, 90f, 2f);
        Solid("Ceiling", map, 45f, 10f, 90f, 2f);
        Solid("LeftWall", map, 0f, 5f, 2f, 10f);
        Solid("RightWall", map, 90f, 5f, 2f, 10f);
        Solid("ArenaWall", map, 60f, 5f, 2f, 10f);
        Make.Set(generator, "coin", Coin(null, 0f, 0f, true));
        Coin(map, 8f, 1.5f, false);
        foreach (float x in new[] { 22f, 42f, 65f })
        {
            GameObject checkPoint = LevelProp("CheckPoint", map, x, 2f, 0.5f, 2f);
            Make.Add<BoxCollider2D>(checkPoint, ("size", new Vector2(0.5f, 2f)), ("isTrigger", true));
            Make.Add<CheckPoint>(checkPoint, ("text", Make.Object("CheckPointText", checkPoint.transform, 0f, 1.5f)),
                ("unactiveCheckPoint", LevelSprite(0.5f, 2f)), ("activeCheckPoint", LevelSprite(0.5f, 2f)));
        }

        GameObject mob = FlyingMob();
        GameObject fx = SummonEffect(root, "SummonEffect");
        SideBoss<PortraitSideBoss1>(root, 14f, ("minSpeed", 4f), ("maxSpeed", 7f));
        SideBoss<PortraitSideBoss2>(root, 30f, ("minSpeed", 4f), ("maxSpeed", 8f), ("delayEachShot", 1.5f), ("numberOfProjectile", 3f),
            ("projectiles", new[] { Shot() }));
        SideBoss<PortraitSideBoss3>(root, 48f, ("mobs", new[] { mob }), ("notAllowToSpawnOnLayer", Layers.Mask(Layers.Ground)),
            ("summonEffect", SummonEffect(root, "SummonEffect3")), ("summoningDelay", 2f), ("numberOfMobs", 2f));

        // The main boss's portrait (tagged Boss, so the exit door waits for him) with his paths.
        GameObject portrait = Make.Object("MainBossPortrait", root, 72f, 2.1f);
        portrait.tag = Tag.BOSS;
        Transform[] paths = { BossPoints("Path0", portrait.transform, -5f, 5f), BossPoints("Path1", portrait.transform, 4f, -4f) };
        GameObject boss = BossBody("PortraitMainBoss", portrait.transform, 2f);
        Make.Add<EnemyHealthAdvance>(boss, ("enemyBody", boss.transform.GetChild(0).gameObject), ("multiHealth", new[] { 3f, 3f }));
        Make.Add<PortraitMainBoss>(boss, ("enemyBody", boss.transform.GetChild(0).gameObject), ("id", "main_boss"), ("deadFxId", "enemy_dead_smoke"),
            ("paths", paths), ("notAllowToSpawnOnLayer", Layers.Mask(Layers.Ground)), ("summonEffect", fx), ("activeSFX", Clip("boss_active")),
            ("levels", new[]
            {
                new LevelOfBoss { healthPoint = 3f, speed = 6f, spawnDelay = 2f, mob = mob, numberOfMob = 1 },
                new LevelOfBoss { healthPoint = 3f, speed = 9f, spawnDelay = 1.5f, mob = mob, numberOfMob = 2 },
            }));

        // The final door is the level's way out: the exit door the generator places.
        Doors(root, generator, new Vector2(3f, 2f), new Vector2(84f, 2f), FinalLevel(root, map));
        Hero(root, 3f, 1.5f);
    }

    static GameObject FinalLevel(Transform root, Transform map)
    {
        RuntimeAnimatorController gateClips = new RuntimeAnimatorController
        {
            animationClips = new[] { new AnimationClip { name = "Gate_Open", length = 0.5f }, new AnimationClip { name = "Gate_Close", length = 0.5f } },
        };
        GameObject gate1 = Gate("Gate1", map, 56f, gateClips, true);
        GameObject gate2 = Gate("Gate2", map, 63f, gateClips, true);
        gate1.GetComponent<FinalLevelGate>().throughtGate = gate2;
        gate2.GetComponent<FinalLevelGate>().throughtGate = gate1;

        GameObject orb = Make.Object("LightOrb", root);
        orb.AddComponent<ParticleSystem>();
        orb.SetActive(false);
        FinalLevelManager manager = Make.Object("FinalLevelManager", root).AddComponent<FinalLevelManager>();
        manager.gate1 = gate1;
        manager.gate2 = gate2;
        manager.lightOrb = orb;
        SpriteRenderer[] symbols = new SpriteRenderer[6];
        for (int i = 0; i < 3; i++)
        {
            symbols[i] = LevelProp("ActiveSymbol" + (i + 1), map, 54f + 2f * i, 7f, 0.8f, 0.8f).GetComponent<SpriteRenderer>();
            symbols[i].enabled = false;
            symbols[i + 3] = LevelProp("InactiveSymbol" + (i + 1), map, 54f + 2f * i, 7f, 0.8f, 0.8f).GetComponent<SpriteRenderer>();
        }
        manager.activeSymbol1 = symbols[0];
        manager.activeSymbol2 = symbols[1];
        manager.activeSymbol3 = symbols[2];
        manager.inactiveSymbol1 = symbols[3];
        manager.inactiveSymbol2 = symbols[4];
        manager.inactiveSymbol3 = symbols[5];

        GameObject wall = Make.Object("FinalWall", map, 79.5f, 0f);
        Transform bricks = Make.Object("Bricks", wall.transform).transform;
        for (int i = 0; i < 8; i++)
        {
            Solid("Brick" + i, bricks, 0f, 1.5f + i, 1f, 1f, Layers.Final);
        }
        Make.Add<FinalWall>(wall, ("contains", new[] { bricks }), ("explosion", LevelProp("Explosion", wall.transform, 0f, 0f, 1f, 1f)));

        GameObject door = LevelProp("FinalDoor", map, 84f, 2f, 1.5f, 2f, Layers.Final, Tag.EXIT_DOOR);
        Make.Add<BoxCollider2D>(door, ("size", new Vector2(1.5f, 2f)));
        Make.Add<FinalDoor>(door, ("text", Make.Label("TapToEnterLabel", door.transform, "Tap the door").gameObject));
        door.AddComponent<FixUnityBrokenMouseDown>();
        return door;
    }

    // A teleport gate: a trigger the hero stands in, its open/close animator, and the "tap" prompt.
    static GameObject Gate(string name, Transform parent, float x, RuntimeAnimatorController clips, bool cannotGoBack)
    {
        GameObject gate = LevelProp(name, parent, x, 2f, 1.5f, 2f, Layers.Final);
        Make.Add<BoxCollider2D>(gate, ("size", new Vector2(1.5f, 2f)), ("isTrigger", true));
        Make.Add<Animator>(gate, ("runtimeAnimatorController", clips));
        Make.Add<FinalLevelGate>(gate, ("text", Make.Label(name + "Label", gate.transform, "Tap the gate").gameObject), ("cannotGoBack", cannotGoBack));
        return gate;
    }

    // A side boss in its portrait: the boss and its points at the portrait's centre (x, 2).
    static T SideBoss<T>(Transform parent, float x, params (string field, object value)[] fields) where T : EnemyMain
    {
        GameObject portrait = Make.Object(typeof(T).Name + "Portrait", parent, x, 2f);
        Transform points = BossPoints("Points", portrait.transform, -4f, 4f);
        GameObject boss = BossBody(typeof(T).Name, portrait.transform, 1.5f);
        Make.Add<EnemyHealthBasic>(boss, ("enemyBody", boss.transform.GetChild(0).gameObject), ("healthPoint", 3f));
        T script = Make.Add<T>(boss, ("enemyBody", boss.transform.GetChild(0).gameObject), ("id", typeof(T).Name), ("deadFxId", "enemy_dead_smoke"),
            ("points", points), ("imageInPortrait", Make.Object("Image", portrait.transform)), ("activeSFX", Clip("boss_active")));
        foreach (var (field, value) in fields)
        {
            Make.Set(script, field, value);
        }
        return script;
    }

    static GameObject SummonEffect(Transform parent, string name)
    {
        GameObject fx = LevelProp(name, parent, 0f, 0f, 1f, 1f);
        fx.AddComponent<Animator>();
        fx.SetActive(false);
        return fx;
    }

    static Transform BossPoints(string name, Transform parent, params float[] xs)
    {
        Transform points = Make.Object(name, parent).transform;
        for (int i = 0; i < xs.Length; i++)
        {
            Make.Object("Point" + i, points, xs[i], 0f);
        }
        return points;
    }

    // An enemy's root (rigidbody without gravity, target finder) and its body (collider, sprite, animator).
    static GameObject BossBody(string name, Transform parent, float size, bool prefab = false)
    {
        GameObject boss = prefab ? Engine.NewPrefab(name) : Make.Object(name, parent);
        boss.layer = Layers.Enemy;
        Make.Add<Rigidbody2D>(boss, ("gravityScale", 0f));
        Make.Add<TargetFinderBySquare>(boss, ("searchingBound", new Bounds(Vector3.zero, new Vector3(20f, 20f, 0f))));
        GameObject body = LevelProp("Body", boss.transform, 0f, 0f, size, size, Layers.Enemy);
        Make.Add<BoxCollider2D>(body, ("size", new Vector2(size, size)));
        body.AddComponent<Animator>();
        return boss;
    }

    // The mob the main boss and side boss 3 summon: a flying enemy that chases the hero.
    static GameObject FlyingMob()
    {
        GameObject mob = BossBody("FlyingMob", null, 0.6f, true);
        GameObject body = mob.transform.GetChild(0).gameObject;
        Make.Add<EnemyHealthBasic>(mob, ("enemyBody", body), ("healthPoint", 1f));
        Make.Add<FlyingEnemy>(mob, ("enemyBody", body), ("id", "flying_mob"), ("deadFxId", "enemy_dead_smoke"), ("normalSpeed", 2f),
            ("maxReachedDistance", 12f), ("obstacleLayer", Layers.Mask(Layers.Ground)), ("aheadPoint", Make.Object("AheadPoint", mob.transform).transform));
        return mob;
    }

    // Side boss 2's shot: flies left or right at the hero and bursts on what it meets.
    static GameObject Shot()
    {
        GameObject shot = Engine.NewPrefab("StraightShot");
        shot.layer = Layers.EnemyProjectile;
        Make.Add<Rigidbody2D>(shot, ("gravityScale", 0f));
        Make.Add<CircleCollider2D>(shot, ("radius", 0.2f));
        Make.Add<StraightHit>(shot, ("renderObject", LevelProp("Render", shot.transform, 0f, 0f, 0.4f, 0.4f)), ("speed", 300f),
            ("explosionEffectId", "enemy_dead_smoke"));
        return shot;
    }
}
