using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // A blank sprite of w x h world units (art placeholder; renderers' bounds come from it).
    static Sprite LevelSprite(float w, float h)
    {
        return Sprite.Create(new Texture2D((int)(w * 100), (int)(h * 100)), new Rect(0, 0, w * 100, h * 100), new Vector2(.5f, .5f), 100);
    }

    static GameObject LevelProp(string name, Transform parent, float x, float y, float w, float h, int layer = 0, string tag = null)
    {
        GameObject go = Make.Object(name, parent, x, y);
        go.layer = layer;
        if (tag != null)
        {
            go.tag = tag;
        }
        Make.Add<SpriteRenderer>(go, ("sprite", LevelSprite(w, h)));
        return go;
    }

    // The weapons of the ProjectileCollection asset (the shop's list), each a prefab under Resources/Projectiles.
    static ProjectileCollection Projectiles()
    {
        ProjectileCollection collection = Resources.Load<ProjectileCollection>("Collections/ProjectileCollection");
        foreach (ProjectileEntity entity in collection.projectiles)
        {
            entity.fireClip = AudioClip.Create(entity.id + "_fire", 4410, 1, 44100, false);
            entity.hitClip = AudioClip.Create(entity.id + "_hit", 4410, 1, 44100, false);
            GameObject prefab = Make.Prefab(entity.id);
            prefab.tag = Tag.PLAYER_PROJECTILE;
            prefab.layer = Layers.Projectile;
            Make.Add<SpriteRenderer>(prefab, ("sprite", LevelSprite(0.4f, 0.4f)));
            Make.Add<Rigidbody2D>(prefab, ("bodyType", RigidbodyType2D.Kinematic));
            Make.Add<CircleCollider2D>(prefab, ("radius", 0.2f));
            prefab.AddComponent<Animator>();
            Make.Add<Chakram>(prefab, ("projectileCollection", collection), ("id", entity.id), ("forceDirection", Vector3.right));
            Engine.RegisterResource("Projectiles/" + entity.id, prefab);
        }
        return collection;
    }

    // The hero with his scripts, colliders, rigidbody and animator.
    static GameObject Hero(Transform parent, float x, float y)
    {
        Physics2D.IgnoreLayerCollision(Layers.Player, Layers.Projectile);
        GameObject hero = LevelProp("Player", parent, x, y, 0.6f, 1f, Layers.Player, Tag.PLAYER);
        Make.Add<Rigidbody2D>(hero);
        PhysicsMaterial2D noFriction = new PhysicsMaterial2D("NoFriction") { friction = 0f };
        Make.Add<BoxCollider2D>(hero, ("size", new Vector2(0.5f, 1f)), ("sharedMaterial", noFriction));
        Make.Add<CircleCollider2D>(hero, ("offset", new Vector2(0f, -0.3f)), ("radius", 0.2f));
        hero.AddComponent<Animator>();
        Transform t = hero.transform;
        GameObject jumpPoint = Make.Object("JumpPoint", t, 0f, -0.5f);
        GameObject jumpDust = LevelProp("JumpDust", t, 0f, -0.5f, 0.5f, 0.2f);
        GameObject slideDust = LevelProp("SlideDust", t, 0.25f, 0f, 0.2f, 0.5f);

        CharacterManager manager = Make.Add<CharacterManager>(hero, ("jumpPoint", jumpPoint), ("spawnFxId", "character_spawn"), ("deadFxId", "character_dead"));
        Make.Add<CharacterCollision>(hero,
            ("_groundBoxSizeOnGroud", new Vector2(0.4f, 0.1f)), ("_groundBoxSizeOnAir", new Vector2(0.4f, 0.04f)),
            ("noFriction", noFriction), ("friction", new PhysicsMaterial2D("Friction") { friction = 1f }),
            ("groundLayer", Layers.Mask(Layers.Ground)), ("movingPlatformLayer", Layers.Mask(Layers.MovingPlatform)),
            ("wallLayer", Layers.Mask(Layers.Ground)), ("keyLayer", Layers.Mask(Layers.Item)),
            ("oneSidePlatformLayer", Layers.Mask(Layers.OneWay)), ("enemyOrTrapLayer", Layers.Mask(Layers.Enemy, Layers.Trap)),
            ("bodyCastingPoint", Make.Object("BodyCastingPoint", t).transform),
            ("footCastingPoint", Make.Object("FootCastingPoint", t).transform),
            ("groundCastingPoint", Make.Object("GroundCastingPoint", t, 0f, -0.5f).transform),
            ("movingPlatformCastingPoint", Make.Object("MovingPlatformCastingPoint", t, 0f, -0.52f).transform));
        CharacterWalk walk = Make.Add<CharacterWalk>(hero);
        CharacterJump jump = Make.Add<CharacterJump>(hero, ("dustEffect", jumpDust), ("jumpPoint", jumpPoint.transform));
        CharacterDuck duck = Make.Add<CharacterDuck>(hero);
        CharacterWallSlide slide = Make.Add<CharacterWallSlide>(hero, ("dustSlideEffect", slideDust));
        CharacterWallJump wallJump = Make.Add<CharacterWallJump>(hero);
        Make.Add<CharacterFire>(hero, ("projectileCollection", Projectiles()));
        Make.Add<MoveWithPlatform>(hero);
        jump.dissableScripts = new MonoBehaviour[] { duck };
        duck.dissableScripts = new MonoBehaviour[] { walk };
        slide.dissableScripts = new MonoBehaviour[] { walk };
        wallJump.dissableScripts = new MonoBehaviour[] { walk, jump, duck, slide };
        manager.disableScripOnHit = new MonoBehaviour[] { walk, jump, duck, slide, wallJump };
        return hero;
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 22050, 1, 44100, false);
    }

    static T Tweened<T>(GameObject go, float duration = 0.5f) where T : UITweener
    {
        Make.Add<T>(go, ("duration", duration));
        go.AddComponent<UITweenController>();
        return go.GetComponent<T>();
    }

    // The managers every level-like scene holds (camera, areas, input, items, effects, sounds), without its GUI.
    static InputManager LevelManagers(Transform root)
    {
        GameObject cam = Make.Object("Main Camera", root, 0f, 0f);
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Make.Add<CameraFollow>(cam, ("offset", new Vector2(0f, 1f)));
        // The parallax background under the camera: each layer's texture scrolls as the camera moves, the far one slower.
        GameObject background = Make.Object("Background", cam.transform);
        BackgroundLayer[] layers = { new BackgroundLayer { xOffset = 0.005f, yOffset = 0.01f }, new BackgroundLayer { xOffset = 0.01f, yOffset = 0.02f } };
        for (int i = 0; i < layers.Length; i++)
        {
            SpriteRenderer layer = LevelProp("BackgroundLayer" + i, background.transform, 0f, 0f, 18f, 10f).GetComponent<SpriteRenderer>();
            layers[i].layer = layer.transform;
            layers[i].material = layer.material;
        }
        Make.Add<BackgroundController>(background, ("cellPosition", 1f), ("floorPosition", 0f), ("backgroundLayers", layers));
        Make.Object("CameraAreas", root).AddComponent<CameraAreas>();

        InputManager input = Make.Add<InputManager>(Make.Object("InputManager", root), ("inputs", new[]
        {
            new InputAxisState { axisName = "Horizontal", offValue = 0.1f, button = Buttons.Right, condition = Condition.GreaterThan },
            new InputAxisState { axisName = "Horizontal", offValue = -0.1f, button = Buttons.Left, condition = Condition.LessThan },
            new InputAxisState { axisName = "Vertical", offValue = -0.1f, button = Buttons.Down, condition = Condition.LessThan },
            new InputAxisState { axisName = "Fire1", offValue = 0.1f, button = Buttons.A, condition = Condition.GreaterThan },
            new InputAxisState { axisName = "Jump", offValue = 0.1f, button = Buttons.B, condition = Condition.GreaterThan },
        }));

        // Pickups rest on the ground; only their triggers (on the default layer) meet the hero.
        Physics2D.IgnoreLayerCollision(Layers.Item, Layers.Player);
        Physics2D.IgnoreLayerCollision(Layers.Item, Layers.Enemy);
        Physics2D.IgnoreLayerCollision(Layers.Item, Layers.Projectile);
        // Enemy drops: a coin and a heart that pop out of the enemy (DropingItem) and are taken on touch.
        GameObject coin = DropItem("DropCoin", 0.3f);
        Make.Add<PureCoinItem>(coin.transform.GetChild(0).gameObject, ("isDropingItem", true), ("quantity", 1),
            ("add1Text", LevelSprite(0.3f, 0.2f)), ("add2Text", LevelSprite(0.3f, 0.2f)), ("spriteRenderer", coin.transform.GetChild(0).GetComponent<SpriteRenderer>()));
        GameObject heart = DropItem("DropHeart", 0.4f);
        Make.Add<HealItem>(heart.transform.GetChild(0).gameObject, ("quantity", 1));
        Make.Add<ItemGenerator>(Make.Object("ItemGenerator", root), ("coinItem", coin), ("healItems", new[] { heart }));

        EffectCollection effects = ScriptableObject.CreateInstance<EffectCollection>();
        effects.effects = new List<EffectEntity>();
        foreach (string id in new[] { "character_spawn", "character_dead", "enemy_dead_smoke", "enemy_dead_bloody_red" })
        {
            GameObject fx = Make.Prefab(id);
            fx.AddComponent<ParticleSystem>();
            effects.effects.Add(new EffectEntity { id = id, effect = fx });
        }
        Make.Add<EffectManager>(Make.Object("EffectManager", root), ("effectCollection", effects));
        EnemyProjectileCollection eps = ScriptableObject.CreateInstance<EnemyProjectileCollection>();
        eps.eps = new List<EProjectileEntity>();
        Make.Add<EnemyProjectileManager>(Make.Object("EnemyProjectileManager", root), ("epCollection", eps));

        GameObject sfx = Make.Object("SFXManager", root);
        SFXManager sounds = sfx.AddComponent<SFXManager>();
        foreach (string source in new[] { "characterSFXSource", "characterProjecttileSFXSource", "enemySFXSource", "enemyDeadSFXSource", "enemyProjecttileSFXSource", "otherSFXSource" })
        {
            Make.Set(sounds, source, Make.Object(source, sfx.transform).AddComponent<AudioSource>());
        }
        foreach (string clip in new[] { "jumpClip", "hurtClip", "ghostPaintingClip", "spawnMobSFXClip", "disapearClip", "teleportClip", "coinSFXClip", "healSFXClip", "openDoor", "pickUpKey", "rankBreakClip", "checkPointClip", "chestOpenSFX" })
        {
            Make.Set(sounds, clip, Clip(clip));
        }
        GameObject music = Make.Object("BackgroundMusic");
        Make.Add<BackgroundMusic>(music, ("bgMusicSource", music.AddComponent<AudioSource>()), ("bgMusicClip", Clip("level_music")));
        music.GetComponent<AudioSource>().loop = true;

        GameObject transition = Make.Object("TransitionController", root);
        Make.Add<TransitionController>(transition,
            ("solidColorSprite", LevelProp("SolidColor", transition.transform, 0f, 0f, 40f, 25f)),
            ("blackDotSprite", LevelProp("BlackDot", transition.transform, 0f, 0f, 1f, 1f)));

        GameObject finder = Make.Object("KeyFinder", root);
        Make.Add<KeyFinder>(finder, ("directionRenderer", LevelProp("Arrow", finder.transform, 0.5f, 0f, 0.5f, 0.3f).GetComponent<SpriteRenderer>()),
            ("keyDirectionSprite", LevelSprite(0.5f, 0.3f)), ("doorDirectionSprite", LevelSprite(0.5f, 0.3f)));
        return input;
    }

    // A pickup that pops out (DropingItem on the body, the trigger and its script on a child).
    static GameObject DropItem(string name, float size)
    {
        GameObject item = Engine.NewPrefab(name);
        item.layer = Layers.Item;
        Make.Add<Rigidbody2D>(item);
        Make.Add<BoxCollider2D>(item, ("size", new Vector2(size, size)));
        GameObject take = LevelProp("Take", item.transform, 0f, 0f, size, size);
        CircleCollider2D trigger = Make.Add<CircleCollider2D>(take, ("radius", size), ("isTrigger", true));
        Make.Add<DropingItem>(item, ("colliderTrigger", trigger));
        return item;
    }

    // The on-screen controls, wired to the InputManager's handlers.
    static void ControlButtons(Transform ui, InputManager input)
    {
        Make.HoldButton("LeftButton", ui, input.LeftButton_Pressed, input.LeftButton_Released);
        Make.HoldButton("RightButton", ui, input.RightButton_Pressed, input.RightButton_Released);
        Make.HoldButton("DuckButton", ui, input.DownButton_Pressed, input.DownButton_Released);
        Make.HoldButton("JumpButton", ui, input.JumpButton_Pressed, input.JumpButton_Released);
        Make.HoldButton("FireButton", ui, input.FireButton_Pressed, input.FireButton_Released);
    }

    // The managers and HUD of a level scene (GUILevelManager with its panels, ObjectGenerator); returns the generator.
    static ObjectGenerator LevelBase(Transform root, string levelID)
    {
        InputManager input = LevelManagers(root);
        Transform ui = Make.Object("UI Root", root).transform;
        GUILevelManager gui = Make.Object("GUILevelManager", ui).AddComponent<GUILevelManager>();

        GameObject cutScene = Make.Object("CutScene", ui);
        gui.cutScene = cutScene;
        gui.firstCutScene = Make.Add<TweenAlpha>(Make.Object("FirstCutScene", cutScene.transform), ("from", 1f), ("to", 0f), ("duration", 1f));
        gui.firstCutScene.gameObject.SetActive(false);
        gui.debugPanel = Make.Object("DebugPanel", ui);
        gui.loadingPanel = Make.Object("LoadingPanel", ui);

        Transform playing = (gui.playingUI = Make.Object("PlayingPanel", ui)).transform;
        Make.Button("PauseButton", playing, gui.Pause_Clicked);
        GameObject suggestion = Make.Object("AdSuggestionBox", playing);
        AdSuggestionWidget widget = Make.Add<AdSuggestionWidget>(Make.Object("AdSuggestionWidget", playing), ("suggestionBox", suggestion));
        Make.Button("AdSuggestionButton", suggestion.transform, widget.Suggestion_Pressed);
        GameObject controls = Make.Object("Controls", playing);
        ControlButtons(controls.transform, input);
        gui.playingTimeLabel = Make.Label("PlayingTimeLabel", playing);
        gui.keyNumberLabel = Make.Label("KeyNumberLabel", playing, "0/0");
        gui.godLabel = Make.Label("GodLabel", playing);
        gui.totalCoinLabel = Make.Label("TotalCoinLabel", playing);
        gui.fullHearSprite = "heart_full";
        gui.emptyHeartSprite = "heart_empty";
        gui.heartSprites = new UISprite[8];
        for (int i = 0; i < gui.heartSprites.Length; i++)
        {
            gui.heartSprites[i] = Make.Sprite("Heart" + i, playing, gui.fullHearSprite);
        }
        GameObject bar = Make.Object("EnemyHealthBar", playing);
        Make.Add<HealthBarManager>(bar, ("healthBarValueSprite", Make.Sprite("EnemyHealthValue", bar.transform)));

        Transform pausing = (gui.pausingUI = Make.Object("PausePanel", ui)).transform;
        Make.Add<TweenPosition>(pausing.gameObject, ("from", new Vector3(0f, 600f, 0f)), ("to", Vector3.zero), ("duration", 0.3f));
        Make.Button("ResumeButton", pausing, gui.Pause_Clicked);
        Make.Button("MainMenuButton", pausing, gui.MainMenu_Clicked);
        Make.Button("ReplayButton", pausing, gui.Replay_Clicked);
        gui.levelNameLabel = Make.Label("LevelNameLabel", pausing);
        gui.bestRecordLabel = Make.Label("BestRecordLabel", pausing);
        gui.currentTimeLabel = Make.Label("CurrentTimeLabel", pausing);
        gui.hidenObjects = new[] { controls };
        gui.mapPanel = MapPanel(ui);

        Transform done = (gui.completedLevelUI = Make.Object("CompletedPanel", ui)).transform;
        gui.levelNameLabel2 = Make.Label("CompletedLevelNameLabel", done);
        gui.currentTimeLabel2 = Make.Label("CompletedTimeLabel", done);
        gui.goldRankLabel = Make.Label("GoldRankLabel", done);
        gui.silverRankLabel = Make.Label("SilverRankLabel", done);
        gui.bronzeRankLabel = Make.Label("BronzeRankLabel", done);
        gui.levelDeathLabel = Make.Label("LevelDeathLabel", done);
        gui.levelCoinLabel = Make.Label("LevelCoinLabel", done);
        gui.bonusWidget = Make.Object("BonusWidget", done);
        Tweened<TweenScale>(gui.bonusWidget);
        gui.bonusLabel = Make.Label("BonusLabel", gui.bonusWidget.transform);
        gui.nextLevelLabel = Make.Label("NextLevelLabel", done, "Next level");
        Make.Button("NextLevelButton", done, gui.NextLevel_Clicked);
        Make.Button("CompletedReplayButton", done, gui.Replay_Clicked);
        Make.Button("CompletedMainMenuButton", done, gui.MainMenu_Clicked);
        gui.currentRankImages = new GameObject[3];
        gui.currentRankParticles = new ParticleSystem[3];
        gui.hightLightRanks = new GameObject[3];
        string[] ranks = { "Gold", "Silver", "Bronze" };
        for (int i = 0; i < 3; i++)
        {
            gui.currentRankImages[i] = Make.Sprite("RankStar" + i, done).gameObject;
            Tweened<TweenScale>(gui.currentRankImages[i]);
            gui.currentRankParticles[i] = Make.Object("RankParticle" + i, done).AddComponent<ParticleSystem>();
            gui.hightLightRanks[i] = Make.Object(ranks[i] + "HighLight", done);
            Tweened<TweenScale>(gui.hightLightRanks[i]);
        }
        gui.hightLightResult = Make.Object("HighLightResult", done);

        gui.fadeImage = Make.Sprite("FadeImage", ui).gameObject;
        Make.Add<TweenAlpha>(gui.fadeImage, ("duration", 0.5f));
        gui.fadeImage.SetActive(false);
        gui.flashBang = Make.Sprite("FlashBang", ui).gameObject;
        Tweened<TweenAlpha>(gui.flashBang, 1f).to = 0f;
        gui.flashBang.SetActive(false);
        Shop(ui);
        // Held hidden, as GUILevelManager.Start hides them: no tap reaches their buttons before the level shows them.
        foreach (GameObject panel in new[] { gui.debugPanel, gui.playingUI, gui.pausingUI, gui.mapPanel, gui.completedLevelUI })
        {
            panel.SetActive(false);
        }

        return Make.Add<ObjectGenerator>(Make.Object("ObjectGenerator", root));
    }

    // The pause menu's map: one tile per camera area, the hero's marker in the current one.
    static GameObject MapPanel(Transform ui)
    {
        GameObject panel = Make.Object("MapPanel", ui);
        GameObject room = Make.Sprite("Room", panel.transform).gameObject;
        UISprite glow = Make.Sprite("Glow", room.transform);
        Make.Add<MapRoomUI>(room, ("roomSprite", room.GetComponent<UISprite>()), ("glowSprite", glow), ("glowTween", glow.gameObject.AddComponent<TweenAlpha>()));
        room.SetActive(false);
        Make.Add<MapPanel>(panel, ("room", room), ("playerTracker", Make.Sprite("PlayerTracker", panel.transform).gameObject),
            ("roomBox", Make.Object("RoomBox", panel.transform).transform), ("multiplier", 10));
        return panel;
    }
}
