/*
 * Builds the start screen: a UI root with its transition, an NGUI camera and a main camera, the
 * long-lived services, and HomeManager. It also builds a hidden menu root holding the main,
 * settings, world, statistics, leaderboard and second-home menus, plus popups, a debug widget, the
 * side menu and the shop. StartScreen() calls the helpers in order, and each helper takes the
 * GUIStartScreen or the root transform and fills the matching fields with the objects it makes.
 * Panel() gives most menus the same closed start state, a TweenScale and a UITweenController.
 * Shop() is called last and builds under the UI root, not under the hidden menu root.
 */
using UnityEngine;

public static partial class Scenes
{
    static void StartScreen()
    {
        Transform ui = Make.Object("UI Root").transform;
        Transition(ui);
        // NGUI draws through this camera under the UI root, while the separate Main Camera gets
        // orthographicSize 5.2; both cameras are passed to HomeManager.
        Camera nguiCam = Make.Object("UICamera", ui).AddComponent<Camera>();
        GameObject mainCam = Make.Object("Main Camera");
        mainCam.tag = "MainCamera";
        Camera unityCam = Make.Add<Camera>(mainCam, ("orthographicSize", 5.2f));
        // The services are made before HomeManager and the menus.
        StartScreenServices();

        GameObject home = Make.Object("HomeManager");
        home.AddComponent<AudioSource>();
        // The music clip is 120 seconds of stereo (44100 × 120 samples per channel at 44100 Hz),
        // with no sample data set.
        Make.Add<HomeManager>(home, ("nguiCam", nguiCam), ("unityCam", unityCam),
            ("musicClip", AudioClip.Create("StartScreenMusic", 44100 * 120, 2, 44100, false)));

        // The menus appear once HomeManager's camera zoom ends.
        GameObject root = Make.Object("StartScreenRoot", ui);
        root.SetActive(false);
        // GUIStartScreen sits directly under the UI root, outside the menu root, so it stays
        // active while the menus are hidden.
        GUIStartScreen gui = Make.Add<GUIStartScreen>(Make.Object("GUIStartScreen", ui), ("root", root));
        Transform r = root.transform;

        GameObject main = Make.Object("MainMenuPanel", r);
        // The main-menu panel is not made through Panel(), so it has no tween and starts active
        // inside the hidden root.
        Make.Button("StartButton", main.transform, gui.Start_Pressed);
        Make.Button("SettingButton", main.transform, gui.Setting_Pressed);
        Make.Button("LeaderboardButton", main.transform, gui.Leaderboard_Pressed);
        Make.Button("StatisticsButton", main.transform, gui.Statistics_Pressed);
        Make.Button("QuitButton", main.transform, gui.QuitApplication_Pressed);
        gui.mainMenuPanel = main;

        // Each toggle reports changes through its onChange list to the matching GUIStartScreen
        // handler.
        GameObject setting = Panel("SettingPanel", r);
        gui.settingPanel = setting;
        gui.sfxToggle = Toggle("SFXToggle", setting.transform, gui.SFXToggle_Changed);
        gui.musicToggle = Toggle("MusicToggle", setting.transform, gui.MusicToggle_Changed);
        gui.bloodyToggle = Toggle("BloodToggle", setting.transform, gui.BloodToggle_Changed);

        Worlds(gui, r);

        GameObject statistics = Panel("StatisticsPanel", r);
        Transform s = statistics.transform;
        gui.statisticsPanel = statistics;
        gui.unlockedLevelsNumberLabel = Make.Label("UnlockedLevelsLabel", s);
        gui.passedLevelsNumberLabel = Make.Label("PassedLevelsLabel", s);
        gui.deathNumberLabel = Make.Label("DeathsLabel", s);
        gui.averageTimeLabel = Make.Label("AverageTimeLabel", s);
        gui.usernameLabel = Make.Label("UsernameLabel", s);

        Leaderboard(gui, r);

        // The connection, display-name and loading panels sit under the UI root, not the hidden
        // menu root, and of these only the checking-connection panel is left active.
        gui.checkingConnectionPanel = Make.Object("CheckingConnectionPanel", ui);
        GameObject popup = Make.Object("DisplayNamePopupPanel", ui);
        popup.SetActive(false);
        gui.inputDisplayNamePopup = popup;
        GameObject field = Make.Object("DisplayNameInput", popup.transform);
        // The input's UIInput uses the DisplayNameText label for its text.
        gui.displayNameField = Make.Add<UIInput>(field, ("label", Make.Label("DisplayNameText", field.transform)));
        Make.Button("SubmitDisplayNameButton", popup.transform, gui.SumitDisplayName_Pressed);
        gui.loadingLevelPanel = Make.Object("LoadingLevelPanel", ui);
        gui.loadingLevelPanel.SetActive(false);

        gui.connectionLabel = Make.Label("ConnectionLabel", ui);
        // The debug widget's buttons are built first, and then the whole widget is hidden.
        GameObject debug = Make.Object("DebugWidget", ui);
        Make.Button("Add1000CoinButton", debug.transform, gui.Add1000Coin);
        Make.Button("ShowCBButton", debug.transform, gui.ShowCB_Pressed);
        Make.Button("UnlockAllLevelButton", debug.transform, gui.UnlockAllLevel_Pressed);
        gui.debugWidget = debug;
        debug.SetActive(false);

        // The side menu and the shop hang from the UI root, while the second home menu goes under
        // the hidden menu root.
        SideMenu(ui);
        HomeV2(r);
        Shop(ui);
    }

    // The services that outlive the start screen: the online profile, ads and achievements.
    static void StartScreenServices()
    {
        // Only AdsService and GameServices get a DontDestroy component here; GameSparksService's
        // object gets none.
        Make.Object("GameSparksService").AddComponent<GameSparksService>();
        GameObject ads = Make.Object("AdsService");
        ads.AddComponent<AdsService>();
        ads.AddComponent<DontDestroy>();
        GameObject services = Make.Object("GameServices");
        services.AddComponent<GameServices>();
        services.AddComponent<DontDestroy>();
    }

    // A panel that GUIStartScreen opens and closes with its UITweenController.
    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Make.Object(name, parent);
        // Every panel starts closed, with a TweenScale from 0.8 over 0.25 s.
        Make.Add<TweenScale>(panel, ("from", new Vector3(0.8f, 0.8f, 1f)), ("duration", 0.25f));
        panel.AddComponent<UITweenController>();
        panel.SetActive(false);
        return panel;
    }

    static UIToggle Toggle(string name, Transform parent, EventDelegate.Callback onChange)
    {
        UIToggle toggle = Make.Object(name, parent).AddComponent<UIToggle>();
        // EventDelegate.Add appends the callback to the toggle's onChange list.
        EventDelegate.Add(toggle.onChange, onChange);
        return toggle;
    }

    // The world buttons of World_1 and World_2, each opening its panel of level doors.
    static void Worlds(GUIStartScreen gui, Transform r)
    {
        // The level-door button becomes a prefab that each WorldBehaviour receives as
        // levelSelectionPrefab. Its click calls LoadLevel_Clicked by name on its own
        // LevelSelection, which holds a door sprite, two labels and three rank sprites.
        GameObject level = Make.Prefab("LevelButton");
        level.AddComponent<UIButton>();
        LevelSelection selection = level.AddComponent<LevelSelection>();
        selection.levelSprite = Make.Sprite("Door", level.transform);
        selection.levelName = Make.Label("LevelName", level.transform);
        selection.recordLabel = Make.Label("Record", level.transform);
        selection.rankSprites = new[] { Make.Sprite("Rank1", level.transform), Make.Sprite("Rank2", level.transform), Make.Sprite("Rank3", level.transform) };
        level.GetComponent<UIButton>().onClick.Add(new EventDelegate(selection, "LoadLevel_Clicked"));

        GameObject panel = Panel("WorldSelectionPanel", r);
        gui.worldSelectionPanel = panel;
        // The ids set both the object names and _worldID; worldSelections gets one WorldBehaviour
        // per id, in the same order.
        string[] ids = { "World_1", "World_2" };
        gui.worldSelections = new WorldBehaviour[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            GameObject levels = Panel(ids[i] + "LevelsPanel", panel.transform);
            GameObject grid = Make.Object(ids[i] + "Grid", levels.transform);
            grid.AddComponent<UIGrid>();
            // levels is declared inside the loop, so each lambda keeps its own panel:
            // World_1Button opens World_1LevelsPanel and World_2Button opens World_2LevelsPanel.
            GameObject button = Make.Button(ids[i] + "Button", panel.transform, () => gui.OpenLevelGrid_Clicked(levels));
            button.AddComponent<UISprite>();
            // Each WorldBehaviour gets the shared level prefab, its own grid and levels panel, and
            // the locked and unlocked sprite names.
            WorldBehaviour world = Make.Add<WorldBehaviour>(button, ("_worldID", ids[i]), ("levelSelectionPrefab", level),
                ("levelGrid", grid.transform), ("worldPanel", levels.transform), ("unlockedSpriteName", "world_unlocked"),
                ("lockSpriteName", "world_locked"));
            world.worldNameLabel = Make.Label("WorldName", button.transform);
            world.totalLevelsLabel = Make.Label("TotalLevels", button.transform);
            gui.worldSelections[i] = world;
        }
    }

    // The global and around-me boards and the row prefab they fill.
    static void Leaderboard(GUIStartScreen gui, Transform r)
    {
        // The row prefab holds four labels and yellow as its color; GUIStartScreen keeps it for
        // filling both boards.
        GameObject row = Make.Prefab("PlayerRecord");
        Make.Add<PlayerRecord>(row, ("rankLabel", Make.Label("Rank", row.transform)), ("nameLabel", Make.Label("Name", row.transform)),
            ("averageTimeLabel", Make.Label("AverageTime", row.transform)), ("passedLevelLabel", Make.Label("PassedLevels", row.transform)),
            ("color", Color.yellow));
        gui.playerRecordPrefab = row;

        GameObject panel = Panel("LeaderboardPanel", r);
        gui.leaderboardPanel = panel;
        Transform p = panel.transform;
        // The global and around-me boards each get a scroll view and grid from Board(), with a
        // message label beside them.
        gui.globalButton = Make.Button("GlobalButton", p, gui.WorldWideLeaderboard_pressed).GetComponent<UIButton>();
        gui.aroundMeButton = Make.Button("AroundMeButton", p, gui.AroundLeaderboard_Pressed).GetComponent<UIButton>();
        gui.globalLeaderboard = Make.Object("GlobalLeaderboard", p);
        gui.globalRecordGird = Board(gui.globalLeaderboard.transform, "Global");
        gui.responseGlobalMessage = Make.Label("GlobalMessage", gui.globalLeaderboard.transform);
        gui.aroundLeaderboard = Make.Object("AroundLeaderboard", p);
        gui.aroundRecordGrid = Board(gui.aroundLeaderboard.transform, "Around");
        gui.responseAroundMessage = Make.Label("AroundMessage", gui.aroundLeaderboard.transform);
    }

    static Transform Board(Transform parent, string name)
    {
        // The grid is a child of the scroll view and stacks rows vertically 60 units apart; only
        // the grid's transform is returned.
        GameObject view = Make.Object(name + "ScrollView", parent);
        view.AddComponent<UIScrollView>();
        GameObject grid = Make.Object(name + "Grid", view.transform);
        Make.Add<UIGrid>(grid, ("arrangement", UIGrid.Arrangement.Vertical), ("cellHeight", 60f));
        return grid.transform;
    }

    // The side menu: credits with the music links, and the achievement list.
    static void SideMenu(Transform ui)
    {
        GameObject root = Make.Object("SideMenu", ui);
        // The side-menu root starts hidden, while SideMenuManager lives on a separate object that
        // stays active.
        root.SetActive(false);
        SideMenuManager side = Make.Add<SideMenuManager>(Make.Object("SideMenuManager", ui), ("root", root));
        GameObject credit = Panel("CreditPanel", ui);
        // Panel() closes every panel it makes, so the credit panel is reopened here; it sits
        // beside the side-menu root rather than inside it.
        credit.SetActive(true);
        CreditPanel links = credit.AddComponent<CreditPanel>();
        // The two music-link buttons call handlers on this panel's CreditPanel, and the close
        // button goes to SideMenuManager.
        Make.Button("StartScreenMusicLink", credit.transform, links.OpenLink_StartScreenMusic_Pressed);
        Make.Button("GameScreenMusicLink", credit.transform, links.OpenLink_GameScreenMusic_Pressed);
        Make.Button("CloseCreditButton", credit.transform, side.CloseCreditPanel_Pressed);
        side.creditPanel = credit;
        Make.Button("CreditButton", root.transform, side.OpenCreditPanel_Pressed);
        Make.Button("AchievementButton", root.transform, side.OpenAchivement_Pressed);
    }

    // The second home menu (UIController and its panels), as its scripts hold it.
    static void HomeV2(Transform r)
    {
        // The five menu buttons call handlers on MenuPanel; each of the other panels is made
        // hidden through V2Panel, and its component is stored on UIController.
        GameObject v2 = Make.Object("HomeV2", r);
        UIController controller = v2.AddComponent<UIController>();
        GameObject menu = Make.Object("V2MenuPanel", v2.transform);
        menu.SetActive(false);
        MenuPanel buttons = menu.AddComponent<MenuPanel>();
        Make.Button("V2CampaignButton", menu.transform, buttons.CampaignButton_Pressed);
        Make.Button("V2CreditButton", menu.transform, buttons.CreditButton_Pressed);
        Make.Button("V2StatisticsButton", menu.transform, buttons.StatisticsButton_Presss);
        Make.Button("V2LeaderboardButton", menu.transform, buttons.LeaderboardButton_Pressed);
        Make.Button("V2SettingButton", menu.transform, buttons.SettingButton_Pressed);
        controller.menuPanel = buttons;
        controller.campaignPanel = V2Panel<CampaignPanel>("V2CampaignPanel", v2.transform);
        controller.leaderboardPanel = V2Panel<LeaderboardPanel>("V2LeaderboardPanel", v2.transform);
        controller.statisticsPanel = V2Panel<StatisticsPanel>("V2StatisticsPanel", v2.transform);
        controller.settingPanel = V2Panel<SettingPanel>("V2SettingPanel", v2.transform);
        controller.creditPanel = V2Panel<CreditPanel_V2>("V2CreditPanel", v2.transform);
    }

    /// <summary>
    /// The object is hidden before the component is added, so for a MonoBehaviour Unity holds off
    /// Awake until the panel is first activated.
    /// </summary>
    static T V2Panel<T>(string name, Transform parent) where T : Component
    {
        GameObject panel = Make.Object(name, parent);
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }
}
