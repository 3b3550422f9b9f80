/*
 * Fills a level with enemies, enemy projectiles and traps, each built in code as a GameObject tree
 * of sprites sized by LevelSprite, colliders and a gameplay component whose fields are set by
 * name. Enemies first sets layer collision rules and registers projectile and explosion prefabs
 * with the scene's managers. It then builds each enemy through EnemyObject, a target finder,
 * EnemyScript and EnemyLife. The later helpers look up the "Body" and "AheadPoint" children that
 * EnemyObject creates, so EnemyObject must come first. Traps builds saws, path movers, a caged
 * spike ball, a laser, a flame jet and a steel lid in the same way. Enemies ask for projectiles by
 * string id, so those ids must match the names registered in EnemyAssets.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// EnemyScript picks MOB_DEAD_FX for an enemy with no parent transform, as the spawner's bat
    /// prefab is, and ENEMY_DEAD_FX for enemies placed in the level; EXPLOSION_FX is both every
    /// projectile's explosion id and the id the explosion prefab is registered under.
    /// </summary>
    const string ENEMY_DEAD_FX = "enemy_dead_bloody_red";
    const string MOB_DEAD_FX = "enemy_dead_smoke";
    const string EXPLOSION_FX = "enemy_projectile_explosion";

    // An enemy of each kind, placed in a level: a walker and a flyer in the first room, the rest in the second.
    static void Enemies(Transform level)
    {
        Physics2D.IgnoreLayerCollision(Layers.Player, Layers.Enemy);
        Physics2D.IgnoreLayerCollision(Layers.Enemy, Layers.Enemy);
        // Layer 0 is Unity's Default layer; enemy projectiles pass through it and through enemies,
        // traps, one-way platforms, items, the hero's projectiles and one another.
        foreach (int layer in new[] { 0, Layers.Enemy, Layers.Trap, Layers.OneWay, Layers.Item, Layers.Projectile, Layers.EnemyProjectile })
        {
            Physics2D.IgnoreLayerCollision(Layers.EnemyProjectile, layer);
        }
        // Registers the "bullet", "fireball", "spread" and "flower" prefabs whose ids the enemies
        // below name.
        EnemyAssets();
        Transform root = Make.Object("Enemies", level).transform;

        // The arguments are x, y, width, height and gravity scale; at y 1.4 the 0.8-tall body's
        // bottom sits at 1.0, the floor's top.
        GameObject walker = EnemyObject("WalkingEnemy", root, 18f, 1.4f, 0.8f, 0.8f, 1f);
        Make.Add<TargetFinderByLine>(walker, ("maxDistance", 4f));
        // Reach 4 and active distance 10 go to EnemyScript's shared fields; the pairs set the
        // walker's speed bounds (2 to 3) and range bounds (1 to 2.5).
        EnemyScript<WalkingEnemy>(walker, 4f, 10f, ("_minSpeed", 2f), ("_maxSpeed", 3f), ("_minRange", 1f), ("_maxRange", 2.5f));
        EnemyLife(walker, 2f, 1);

        // Flyer adds the flying script itself; because this one has a parent, its finder and life
        // are added here rather than inside Flyer.
        GameObject flyer = Flyer("FlyingEnemy", root, 15f, 7.5f);
        SquareFinder(flyer, 0f, -4f, 3f, 4f);
        EnemyLife(flyer, 1f, 1);

        // Gravity 0 keeps it hanging at y 7; it shows one of three normal paintings or the real
        // one.
        GameObject painting = EnemyObject("PaintingEnemy", root, 33f, 7f, 1f, 1.2f, 0f);
        SquareFinder(painting, 0f, -3f, 3f, 4f);
        Sprite[] paintings = { LevelSprite(1f, 1.2f), LevelSprite(1f, 1.2f), LevelSprite(1f, 1.2f) };
        EnemyScript<PaintingEnemy>(painting, 0f, 8f, ("normalPaintings", paintings), ("realPainting", LevelSprite(1f, 1.2f)));
        EnemyLife(painting, 2f, 1);

        GameObject gunner = EnemyObject("WalkingFireEnemy", root, 29.5f, 1.4f, 0.8f, 0.8f, 1f);
        // A box centred 3 to the left (x -7 to 1 around the enemy) and a firing point at x -0.5
        // both face left.
        SquareFinder(gunner, -3f, 0.5f, 4f, 1.5f);
        EnemyScript<WalkingFireEnemy>(gunner, 3f, 10f, ("_projectileId", "bullet"), ("_firingPoint", Point("FiringPoint", gunner, -0.5f, 0.1f)),
            ("_minSpeed", 1), ("_maxSpeed", 3), ("_minRange", 1), ("_maxRange", 3));
        EnemyLife(gunner, 2f, 1);

        GameObject fireFlyer = EnemyObject("FlyingFireEnemy", root, 36f, 8f, 0.8f, 0.6f, 0f);
        SquareFinder(fireFlyer, -2f, -3f, 5f, 4f);
        // The flame child carries a particle system and is handed over by its transform as
        // flameParticle.
        Transform flame = Point("Flame", fireFlyer, 0f, -0.3f);
        flame.gameObject.AddComponent<ParticleSystem>();
        EnemyScript<FlyingFireEnemy>(fireFlyer, 5f, 10f, ("_projectileId", "fireball"), ("flameParticle", flame),
            ("_firingPoint", Point("FiringPoint", fireFlyer, -0.4f, -0.2f)), ("_speed", 2f), ("_maxFireRange", 5f), ("delayEachShot", 1.5f));
        EnemyLife(fireFlyer, 2f, 1);

        // At x 38.5 the 0.8-wide turret's right edge is 38.9, just inside the right wall's inner
        // face at 39, where its mount sits.
        GameObject turret = Turret("NotMovingFireEnemy", root, 38.5f, 5.5f, "spread");
        EnemyLife(turret, 3f, 1);
        GameObject flowerTurret = Turret("FlowerTurret", root, 38.5f, 8.5f, "flower");
        EnemyLife(flowerTurret, 2f, 1);
        GameObject mount = Make.Object("FlowerTurretMount", root, 39f, 8.5f);
        Make.Add<SpriteRenderer>(mount, ("sprite", LevelSprite(0.3f, 1f)));
        // EnemyRelatedObject on the flower turret lists the separate mount object.
        Make.Add<EnemyRelatedObject>(flowerTurret, ("relatedObjects", new[] { mount }));

        GameObject spawner = EnemyObject("SpawnerEnemy", root, 28f, 8.5f, 1.2f, 1f, 0f);
        SquareFinder(spawner, 0f, -4f, 5f, 4.5f);
        GameObject spawnFx = Make.Object("SpawnEffect", root, 28f, 5f);
        spawnFx.AddComponent<Animator>();
        // The mob is the "Bat" prefab that Flyer builds, with no parent, while these arguments are
        // evaluated; notSpawnPositionLayer is the Ground mask.
        EnemyScript<SpawnerEnemy>(spawner, 8f, 10f, ("_moveRange", 2f), ("_normalSpeed", 1.5f), ("_spawnDelay", 3f), ("_maxFireRange", 7f),
            ("mob", Flyer("Bat", null, 0f, 0f)), ("numberOfMob", 2), ("spawnEffect", spawnFx), ("notSpawnPositionLayer", Layers.Mask(Layers.Ground)));
        // The spawner skips EnemyLife and gets EnemyHealthAdvance with two health values of 2,
        // plus its own HP bar, dead effect and a 3-item drop.
        Make.Add<EnemyHealthAdvance>(spawner, ("enemyBody", spawner.transform.Find("Body").gameObject), ("multiHealth", new[] { 2f, 2f }), ("division", true));
        Make.Add<EnemyHPBar>(spawner, ("displayOnUI", true));
        Make.Add<EnemyDeadEffect>(spawner, ("flashBang", true), ("shakeCamera", true));
        Make.Add<EnemyDropItem>(spawner, ("quantity", 3));
    }

    // The enemies' projectiles and their explosion, in the collections the level's managers hold.
    static void EnemyAssets()
    {
        GameObject bullet = EnemyProjectile<StraightHit>("bullet", 0.15f, 400f);
        GameObject fireball = EnemyProjectile<DirectHit>("fireball", 0.2f, 300f);
        GameObject piece = EnemyProjectile<PieceOfProjecttile>("piece", 0.1f, 0f);
        GameObject spread = EnemyProjectile<SpreadHit>("spread", 0.25f, 250f);
        Transform aimRoot = Point("AimRoot", spread, 0f, 0f);
        // The spread splits into 3 "piece" projectiles at speed 300, aimed through AimRoot and its
        // AimPoint one unit along local x.
        Make.Add<SpreadHit>(spread, ("subProjectileId", "piece"), ("speedOfPieces", 300f), ("numberOfPieces", 3),
            ("aimRoot", aimRoot), ("aimPoint", Point("AimPoint", aimRoot.gameObject, 1f, 0f)));
        // The flower is not built by EnemyProjectile, so it has no rigidbody, collider or layer
        // here; its FlowerHit sits on the Bloom child and fires 4 pieces, 0.1 apart.
        GameObject flower = Engine.NewPrefab("flower");
        GameObject bloom = Make.Object("Bloom", flower.transform);
        aimRoot = Point("AimRoot", bloom, 0f, 0f);
        Make.Add<FlowerHit>(bloom, ("speed", 300f), ("subProjectileId", "piece"), ("numberOfPieces", 4), ("delayEachPiece", 0.1f),
            ("aimRoot", aimRoot), ("aimPoint", Point("AimPoint", aimRoot.gameObject, 1f, 0f)));

        // FindObjectOfType returns null when no manager is in the scene, so both managers must
        // exist before Enemies runs.
        List<EProjectileEntity> eps = Object.FindObjectOfType<EnemyProjectileManager>().epCollection.eps;
        foreach (GameObject prefab in new[] { bullet, fireball, piece, spread, flower })
        {
            // Each prefab is registered under its GameObject name, which must equal the id that
            // enemies and SpreadHit/FlowerHit ask for.
            eps.Add(new EProjectileEntity { id = prefab.name, projectile = prefab });
        }
        GameObject explosion = Engine.NewPrefab(EXPLOSION_FX);
        explosion.AddComponent<ParticleSystem>();
        Object.FindObjectOfType<EffectManager>().effectCollection.effects.Add(new EffectEntity { id = EXPLOSION_FX, effect = explosion });
    }

    /// <summary>
    /// T is the hit behaviour; radius sizes both the collider and the sprite (bullet 0.15 gives a
    /// 0.3 by 0.3 sprite), and gravity scale 0 keeps projectiles from falling.
    /// </summary>
    static GameObject EnemyProjectile<T>(string id, float radius, float speed) where T : EnemyProjecttile
    {
        GameObject go = Engine.NewPrefab(id);
        go.layer = Layers.EnemyProjectile;
        Make.Add<Rigidbody2D>(go, ("gravityScale", 0f));
        Make.Add<CircleCollider2D>(go, ("radius", radius));
        GameObject render = Make.Object("Render", go.transform);
        Make.Add<SpriteRenderer>(render, ("sprite", LevelSprite(radius * 2f, radius * 2f)));
        Make.Add<T>(go, ("renderObject", render), ("speed", speed), ("explosionEffectId", EXPLOSION_FX),
            ("startClip", ContentClip(id + "_start")), ("endClip", ContentClip(id + "_end")));
        return go;
    }

    // An enemy as its prefab holds it: the root (rigidbody, scripts) and the body its scripts show, hide and hit.
    static GameObject EnemyObject(string name, Transform parent, float x, float y, float w, float h, float gravity)
    {
        // A null parent makes a prefab instead of a placed object, and x and y are then ignored.
        GameObject go = parent == null ? Engine.NewPrefab(name) : Make.Object(name, parent, x, y);
        GameObject body = Make.Object("Body", go.transform);
        // Root and body share the Enemy layer, so the ignore rules set in Enemies cover the body's
        // collider too.
        go.layer = body.layer = Layers.Enemy;
        Make.Add<Rigidbody2D>(go, ("gravityScale", gravity));
        Make.Add<SpriteRenderer>(body, ("sprite", LevelSprite(w, h)));
        Make.Add<BoxCollider2D>(body, ("size", new Vector2(w, h)));
        body.AddComponent<Animator>();
        // AheadPoint sits at the root's origin; EnemyScript hands it to ground and air enemies.
        Make.Object("AheadPoint", go.transform);
        return go;
    }

    static T EnemyScript<T>(GameObject go, float reach, float activeDistance, params (string field, object value)[] fields) where T : EnemyMain
    {
        // Transform.Find returns null when a child is missing, so the GameObject must come from
        // EnemyObject; the dead-effect id depends on whether it has a parent.
        T enemy = Make.Add<T>(go, ("id", go.name), ("enemyBody", go.transform.Find("Body").gameObject), ("deadSFXClip", ContentClip(go.name + "_dead")),
            ("deadFxId", go.transform.parent == null ? MOB_DEAD_FX : ENEMY_DEAD_FX), ("maxReachedDistance", reach), ("activeDistance", activeDistance));
        if (enemy is GroundEnemyMain)
        {
            Make.Set(enemy, "groundLayer", Layers.Mask(Layers.Ground));
        }
        // Only ground and air enemies get an obstacle mask and ahead point; ground enemies also
        // get a ground mask.
        if (enemy is GroundEnemyMain || enemy is AirEnemyMain)
        {
            Make.Set(enemy, "obstacleLayer", Layers.Mask(Layers.Ground));
            Make.Set(enemy, "aheadPoint", go.transform.Find("AheadPoint"));
        }
        // The extra fields are set last, so a pair can override any default set above.
        foreach (var (field, value) in fields)
        {
            Make.Set(enemy, field, value);
        }
        return enemy;
    }

    static void EnemyLife(GameObject go, float hp, int drops)
    {
        Make.Add<EnemyHealthBasic>(go, ("enemyBody", go.transform.Find("Body").gameObject), ("healthPoint", hp));
        // A drop count of zero, as the bat uses, adds no EnemyDropItem.
        if (drops > 0)
        {
            Make.Add<EnemyDropItem>(go, ("quantity", drops));
        }
    }

    // A flying melee enemy; with no parent, the prefab the spawner summons.
    static GameObject Flyer(string name, Transform parent, float x, float y)
    {
        GameObject go = EnemyObject(name, parent, x, y, 0.8f, 0.6f, 0f);
        EnemyScript<FlyingEnemy>(go, 6.5f, 10f, ("normalSpeed", 2f), ("chasingSpeedMultiply", 1.5f));
        if (parent == null)
        {
            // The bat prefab gets a 12 by 12 search box centred on itself and 1 health point with
            // no drops.
            SquareFinder(go, 0f, 0f, 6f, 6f);
            EnemyLife(go, 1f, 0);
        }
        return go;
    }

    static GameObject Turret(string name, Transform parent, float x, float y, string projectile)
    {
        GameObject go = EnemyObject(name, parent, x, y, 0.8f, 0.8f, 0f);
        SquareFinder(go, -5f, -3f, 6f, 4f);
        // Reach 0; two shots per magazine at fire rate 0.4, using the given projectile id.
        EnemyScript<NotMovingFireEnemy>(go, 0f, 12f, ("_projectileId", projectile), ("_firingPoint", Point("FiringPoint", go, -0.5f, 0f)),
            ("magazine", 2), ("fireRate", 0.4f));
        return go;
    }

    // The finder's box, given by its half size.
    static void SquareFinder(GameObject go, float x, float y, float halfWidth, float halfHeight)
    {
        // Bounds takes a centre and a full size, so half sizes are doubled: (0, -4, 3, 4) gives
        // centre (0, -4) and size 6 by 8, spanning x -3 to 3 and y -8 to 0.
        Make.Add<TargetFinderBySquare>(go, ("searchingBound", new Bounds(new Vector3(x, y), new Vector3(halfWidth * 2f, halfHeight * 2f))));
    }

    static Transform Point(string name, GameObject parent, float x, float y)
    {
        return Make.Object(name, parent.transform, x, y).transform;
    }

    // The traps and platforms of a level (the one-way and the moving platform are the map's).
    static void Traps(Transform level)
    {
        // The hero never collides physically with the Trap layer, so the spike ball's solid
        // collider bounces off the Ground-layer cage but never pushes him.
        Physics2D.IgnoreLayerCollision(Layers.Player, Layers.Trap);
        Transform root = Make.Object("Traps", level).transform;

        // A saw running on its rail over the floor of the second room, and a laser that starts with it.
        Transform rail = Make.Object("SawRail", root, 33f, 1.5f).transform;
        GameObject saw = TrapObject("MovingSaw", root, 33f, 1.5f, 0.45f);
        // Kept in movingSaw because the laser's AnotherActive condition names it. Edges -1.5 and
        // 1.5 around the rail at x 33 give a run from x 31.5 to 34.5, active within 12 of the
        // hero.
        MovingSaw movingSaw = Make.Add<MovingSaw>(saw, ("axis", MoveAxis.HORIZONTAL), ("collisionLayer", Layers.Mask(Layers.Ground)),
            ("leftEdgeObject", TrapSprite("LeftEdge", rail, 0.2f)), ("rightEdgeObject", TrapSprite("RightEdge", rail, 0.2f)),
            ("material", new Material()), ("rail", rail.gameObject.AddComponent<LineRenderer>()), ("leftEdge", -1.5f), ("rightEdge", 1.5f),
            ("moveSpeed", 2f), ("activeCondition", ActiveCondition.DistanceToPlayer), ("distanceToActive", 12f), ("resetWhenPlayerDie", true));

        // One running up and down by the first room's left wall, whatever the hero does.
        rail = Make.Object("VerticalSawRail", root, 1.5f, 6f).transform;
        saw = TrapObject("VerticalSaw", root, 1.5f, 6f, 0.45f);
        // On the vertical axis the left and right edges act as low and high, so the saw runs from
        // y 4 to 8. moveAnyway is set with no active condition.
        Make.Add<MovingSaw>(saw, ("axis", MoveAxis.VERTICAL), ("collisionLayer", Layers.Mask(Layers.Ground)),
            ("leftEdgeObject", TrapSprite("LowEdge", rail, 0.2f)), ("rightEdgeObject", TrapSprite("HighEdge", rail, 0.2f)),
            ("material", new Material()), ("rail", rail.gameObject.AddComponent<LineRenderer>()), ("leftEdge", -2f), ("rightEdge", 2f),
            ("moveSpeed", 1.5f), ("moveAnyway", true));

        GameObject rotating = Make.Object("RotatingSaw", root, 4.5f, 8.5f);
        GameObject arm = Make.Object("Arm", rotating.transform);
        TrapObject("Blade", arm.transform, 1.2f, 0f, 0.4f);
        // The blade sits 1.2 from the arm's pivot and turns with the arm at rotation speed 120.
        Make.Add<RotatingSaw>(rotating, ("rotatingTraps", new[] { new RotatingTrap { rootTransform = arm.transform, rotationSpeed = 120f } }),
            ("activeCondition", ActiveCondition.DistanceToPlayer), ("distanceToActive", 10f));

        GameObject pathSaw = Make.Object("MovingSawWithPath", root, 11.5f, 9f);
        // The saw starts on the path's first point (-1.5, 0), runs to (1.5, 0) then (1.5, -2), and
        // ping-pongs back.
        Make.Add<MovingSawWithPath>(pathSaw, ("paths", TrapPath(pathSaw.transform, -1.5f, 0f, 1.5f, 0f, 1.5f, -2f)),
            ("saw", TrapObject("Saw", pathSaw.transform, -1.5f, 0f, 0.4f)), ("speedPerUnit", 2f), ("pingpong", true));

        GameObject blades = Make.Object("MovingWithPath", root, 4f, 8f);
        Transform movers = Make.Object("Blades", blades.transform).transform;
        TrapObject("Blade0", movers, 0f, 0f, 0.3f);
        TrapObject("Blade1", movers, 0f, 0f, 0.3f);
        // Both blades start at the Blades origin and follow a 4.5 by 3.1 rectangle of four points
        // after a one-second delay.
        Make.Add<MovingWithPath>(blades, ("rootMovingObjects", movers), ("rootOfPaths", TrapPath(blades.transform, -2f, -1.5f, 2.5f, -1.5f, 2.5f, 1.6f, -2f, 1.6f)),
            ("delayOnStart", 1f), ("speedPerUnit", 3f), ("autoResetPositions", true));

        // A spike ball bouncing in its cage high in the second room.
        Transform cage = Make.Object("SpikeCage", root, 23f, 5f).transform;
        // The cage parts are Ground-layer solids; walls 0.3 thick at x ±1.7 leave 3.1 of room
        // inside, and the 0.7-wide ball starts one unit above the cage floor.
        Solid("CageFloor", cage, 0f, 0f, 3.4f, 0.3f);
        Solid("CageLeft", cage, -1.7f, 1.5f, 0.3f, 3f);
        Solid("CageRight", cage, 1.7f, 1.5f, 0.3f, 3f);
        GameObject ball = TrapObject("SpikeBall", root, 23f, 6f, 0.35f);
        Make.Add<Rigidbody2D>(ball);
        // TrapObject made the circle a trigger; turning that off lets the ball collide, and the
        // zero-friction material with 0.9 bounciness keeps it bouncing.
        Make.Set(ball.GetComponent<CircleCollider2D>(), "isTrigger", false);
        Make.Set(ball.GetComponent<CircleCollider2D>(), "sharedMaterial", new PhysicsMaterial2D("Bouncy") { friction = 0f, bounciness = 0.9f });
        Make.Add<SpikeBall>(ball, ("minForce", 100), ("maxForce", 250));

        GameObject laser = Make.Object("LaserTrap", root, 33f, 9.7f);
        laser.layer = Layers.Trap;
        Transform laserRail = Make.Object("LaserRail", root, 33f, 9.7f).transform;
        // The laser casts up to 9 against Ground and moving platforms. Its rail spans the same x
        // 31.5 to 34.5 as the saw below, and it activates when that saw does.
        Make.Add<LaserTrapMove>(laser, ("axis", MoveAxis.HORIZONTAL), ("leftEdge", -1.5f), ("rightEdge", 1.5f), ("moveSpeed", 1.5f),
            ("castLayers", Layers.Mask(Layers.Ground, Layers.MovingPlatform)), ("castRange", 9f),
            ("laserCollider2D", Make.Add<EdgeCollider2D>(laser, ("isTrigger", true))), ("leftEdgeObject", TrapSprite("LeftEdge", laserRail, 0.2f)),
            ("rightEdgeObject", TrapSprite("RightEdge", laserRail, 0.2f)), ("fireParticle", Make.Object("Fire", laser.transform).transform),
            ("laserRayRenderer", laser.AddComponent<LineRenderer>()), ("railRenderer", laserRail.gameObject.AddComponent<LineRenderer>()),
            ("activeCondition", ActiveCondition.AnotherActive), ("anotherTrap", movingSaw), ("resetWhenPlayerDie", true));

        // A flame jet in the floor under the moving platform's start, firing upwards.
        GameObject jet = Make.Object("TriggerTrap", root, 25.5f, 1f);
        jet.layer = Layers.Trap;
        Make.Add<SpriteRenderer>(jet);
        // The edge runs 3 units up from the jet, matching triggerRange 3, and starts disabled.
        Make.Add<EdgeCollider2D>(jet, ("points", new[] { Vector2.zero, new Vector2(0f, 3f) }), ("isTrigger", true)).enabled = false;
        Make.Add<TriggerTrap>(jet, ("direction", TriggerDirection.VERTICAL), ("triggerRange", 3f), ("characterLayer", Layers.Mask(Layers.Player)),
            ("fireEffect", Make.Object("Fire", jet.transform).AddComponent<ParticleSystem>()),
            ("inactiveSprite", LevelSprite(0.4f, 0.2f)), ("activeSprite", LevelSprite(0.4f, 0.2f)));

        // A steel lid above the moving platform's end that slams shut when the hero rides under it; culled
        // with its room, so it opens again when he comes back.
        GameObject door = Solid("SteelDoor", root, 28.5f, 6.2f, 5f, 0.3f);
        // The lid is a Ground-layer solid 5 wide; its trigger hangs 2 below it, at y 4.2, 2 wide
        // and 1 tall.
        door.AddComponent<Trap>();
        GameObject doorTrigger = Make.Object("SteelDoorTrigger", door.transform, 0f, -2f);
        Make.Add<BoxCollider2D>(doorTrigger, ("size", new Vector2(2f, 1f)), ("isTrigger", true));
        doorTrigger.AddComponent<SteelDoorTrigger>();
    }

    // A trap part that hurts on touch: a sprite and a trigger circle on the Trap layer.
    static GameObject TrapObject(string name, Transform parent, float x, float y, float radius)
    {
        GameObject go = Make.Object(name, parent, x, y);
        go.layer = Layers.Trap;
        // The sprite is the circle's diameter, 2 × radius, and the circle is a trigger on the Trap
        // layer.
        Make.Add<SpriteRenderer>(go, ("sprite", LevelSprite(radius * 2f, radius * 2f)));
        Make.Add<CircleCollider2D>(go, ("radius", radius), ("isTrigger", true));
        return go;
    }

    static Transform TrapSprite(string name, Transform parent, float size)
    {
        GameObject go = Make.Object(name, parent);
        Make.Add<SpriteRenderer>(go, ("sprite", LevelSprite(size, size)));
        return go.transform;
    }

    // Way points, as (x, y) pairs local to the trap.
    static Transform TrapPath(Transform parent, params float[] xy)
    {
        Transform path = Make.Object("Path", parent).transform;
        // Values are read in pairs, so six values make Point0 to Point2; an odd count makes xy[i +
        // 1] throw IndexOutOfRangeException.
        for (int i = 0; i < xy.Length; i += 2)
        {
            Make.Object("Point" + i / 2, path, xy[i], xy[i + 1]);
        }
        return path;
    }

    static AudioClip ContentClip(string name)
    {
        // A mono clip of 11025 samples at 44100 Hz, 0.25 seconds long, with no sample data written
        // to it.
        return AudioClip.Create(name, 11025, 1, 44100, false);
    }
}
