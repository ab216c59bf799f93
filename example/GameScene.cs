// What Unity would load from the game's scene file: the objects, their components and inspector
// fields, and the prefabs that they point at, with blank placeholder sprites. No game logic.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that a scene file would hold. Commands.Launch loads it under Name
/// through PlayerLoop.LoadScene.
/// </summary>
public static class GameScene
{
    public const string Name = "Game";

    /// <summary>
    /// SetParent with false keeps the new object's local position, so a child sits at its parent's
    /// origin. With no parent, the object stays at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Creates one object for each component, named as given.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A sprite with no texture, for fields that only need some sprite assigned.
    /// </summary>
    static Sprite Blank() => new Sprite { name = "blank" };

    /// <summary>
    /// The singleton managers come first, then the camera, background, ground, tank and UI canvas.
    /// settings is assigned at once because CameraScript.ApplySettings and
    /// BackgroundGenerator.ApplySetttings both read GameManager.Instance.settings.
    /// </summary>
    public static void Build()
    {
        var game = Add<GameManager>("GameManager");
        game.settings = new SettingsData();

        var settings = Add<GlobalSettings>("GlobalSettings");
        // GlobalSettings' fields are set by reflection. Both start lists are empty, and the
        // booster's list holds SHIELD and MAGNET.
        Set(settings, "powerupsOnStart", new List<PowerUpData.PowerUpType>());
        Set(settings, "debugSpawnList", new List<PowerUpData.PowerUpType>());
        Set(settings, "boosterBonusHP", true);
        Set(settings, "boosterPowerupsOnStart", new List<PowerUpData.PowerUpType> { PowerUpData.PowerUpType.SHIELD, PowerUpData.PowerUpType.MAGNET });

        Add<PlayerData>("PlayerData");
        Add<GameDataManager>("GameDataManager");
        Add<Achievements>("Achievements");
        Add<SocialManager>("SocialManager");
        Add<UnityAdsManager>("UnityAdsManager");
        var transition = Add<TransitionManager>("TransitionManager");
        transition.fade = Add<Image>("Fade", transition.transform);
        // The fade is black at zero alpha, so it starts fully transparent.
        transition.fade.color = new Color(0, 0, 0, 0);

        var resources = Add<ResourcesManager>("ResourcesManager");
        // Prefab templates are built like scene objects and then handed to PlayerLoop.Prefab.
        var intel = PlayerLoop.Prefab(Make("IntelParticle"));
        intel.AddComponent<Rigidbody2D>();
        resources.IntelParticle = intel.AddComponent<IntelParticle>();
        // The checkpoint and the finish line share one builder and differ only in IsFinishLine.
        resources.Checkpoint = CheckpointPrefab("Checkpoint", false);
        resources.FinishLine = CheckpointPrefab("FinishLine", true);

        var screens = Add<ScreenManager>("ScreenManager");
        Add<InteractablesManager>("InteractablesManager");
        Add<PowerUpsManager>("PowerUpsManager");
        Add<EffectsManager>("EffectsManager").CheckpointActivateFx = PlayerLoop.Prefab(Make("CheckpointActivateFx"));
        Add<TankInputManager>("TankInputManager");

        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        var cameraScript = camera.AddComponent<CameraScript>();
        // The effect children are named PostProcessing and FilmEffect, and Status lists whichever
        // of them is active.
        cameraScript.postProcessing = Make("PostProcessing", camera.transform);
        cameraScript.filmEffect = Make("FilmEffect", camera.transform);

        var background = Add<BackgroundGenerator>("Background");
        // There are three layers, Layer0 to Layer2. ApplySetttings shows layer i when i is at most
        // BackgroundQuality, so quality 0 shows one layer and quality 2 shows all three.
        background.layers = Enumerable.Range(0, 3).Select(i => Make("Layer" + i, background.transform)).ToArray();

        var ground = Make("Ground");
        ground.layer = LayerMask.NameToLayer("GROUND");
        ground.transform.position = new Vector3(0, -1);
        // The ground is centred at y -1 with height 2, so its top lies at y 0 across a span 100000
        // wide.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(100000, 2);
        ground.AddComponent<GroundGenerator>();

        var tank = Make("PlayerTank");
        tank.tag = "Player";
        // At y 0.5 with height 1, the tank's bottom edge rests on the ground's top at y 0.
        tank.transform.position = new Vector3(0, 0.5f);
        tank.AddComponent<Rigidbody2D>();
        tank.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        tank.AddComponent<PlayerTank>();

        var canvas = Make("Canvas").transform;
        // Status lists visible screens in this order. The HUD, popup, streak and bubble screens
        // take the HUD type, and the rest keep SubScreen.
        screens.screens = new UIScreen[]
        {
            Screen<HUDScreen>(canvas, UIScreen.Type.HUD),
            Screen<IntroScreen>(canvas),
            Screen<TutorialScreen>(canvas),
            Menu(canvas),
            Screen<SummaryScreen>(canvas),
            Screen<PauseScreen>(canvas),
            Screen<ProcessingScreen>(canvas),
            Popup(canvas),
            Customization(canvas),
            Scores(canvas),
            Streaks(canvas),
            Bubbles(canvas),
        };
    }

    /// <summary>
    /// The trigger is 1 wide and 6 tall. The Default and Touched children each carry their own
    /// distance text, and FxSource is a separate child transform.
    /// </summary>
    static Checkpoint CheckpointPrefab(string name, bool finishLine)
    {
        var root = PlayerLoop.Prefab(Make(name));
        root.AddComponent<Rigidbody2D>();
        var trigger = root.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(1, 6);
        var checkpoint = root.AddComponent<Checkpoint>();
        checkpoint.IsFinishLine = finishLine;
        checkpoint.DefaultStateObject = Make("Default", root.transform);
        checkpoint.DefaultDistanceTextMesh = Add<TextMesh>("DefaultDistance", checkpoint.DefaultStateObject.transform);
        checkpoint.TouchedStateObject = Make("Touched", root.transform);
        checkpoint.TouchedDistanceTextMesh = Add<TextMesh>("TouchedDistance", checkpoint.TouchedStateObject.transform);
        checkpoint.FxSource = Make("FxSource", root.transform).transform;
        return checkpoint;
    }

    static T Screen<T>(Transform canvas, UIScreen.Type type = UIScreen.Type.SubScreen) where T : UIScreen, new()
    {
        var screen = Add<T>(typeof(T).Name, canvas);
        screen.ScreenType = type;
        return screen;
    }

    /// <summary>
    /// Builds six map checkpoints, indexes 0 to 5, with a road after each one except the last, so
    /// roads 0 to 4 join neighbouring checkpoints. The break at 5 skips a road past the final
    /// checkpoint.
    /// </summary>
    static MenuScreen Menu(Transform canvas)
    {
        var menu = Screen<MenuScreen>(canvas);
        var map = Add<SimplifiedMapPanel>("SimplifiedMapPanel", menu.transform);
        for (int i = 0; i < 6; i++)
        {
            var checkpoint = Add<MapCheckpoint>("MapCheckpoint" + i, map.transform);
            checkpoint.CheckpointIndex = i;
            checkpoint.lockedState = Make("Locked", checkpoint.transform);
            checkpoint.currentState = Make("Current", checkpoint.transform);
            checkpoint.unlockedState = Make("Unlocked", checkpoint.transform);
            if (i == 5) break;
            var road = Add<MapRoad>("MapRoad" + i, map.transform);
            road.CheckpointIndex = i;
            // The road's fill Image sits on the road's own object, and Status reads its
            // fillAmount.
            road.fill = road.gameObject.AddComponent<Image>();
        }
        return menu;
    }

    static BackgroundPopupScreen Popup(Transform canvas)
    {
        // A HUD-type screen with one Text for the message.
        var popup = Screen<BackgroundPopupScreen>(canvas, UIScreen.Type.HUD);
        popup.text = Add<Text>("Text", popup.transform);
        return popup;
    }

    static CustomizationScreen Customization(Transform canvas)
    {
        var screen = Screen<CustomizationScreen>(canvas);
        screen.selectors = new List<SkinSelector>();
        // Creates one selector for each TankRider.Type (Commander, Sniper and Robot), which the
        // skin command looks up by type.
        foreach (var type in System.Enum.GetValues<TankRider.Type>())
        {
            var selector = Add<SkinSelector>("SkinSelector" + type, screen.transform);
            selector.TankRiderType = type;
            selector.NameText = Add<Text>("Name", selector.transform);
            selector.DescriptionText = Add<Text>("Description", selector.transform);
            selector.TankRiderImage = Add<Image>("Image", selector.transform);
            selector.LockedImage = Add<Image>("Locked", selector.transform);
            screen.selectors.Add(selector);
        }
        var page = Add<SkinInfoPage>("SkinInfoPage", screen.transform);
        page.preview = Add<Image>("Preview", page.transform);
        page.preview.sprite = Blank();
        page.nameText = Add<Text>("Name", page.transform);
        page.descText = Add<Text>("Description", page.transform);
        page.topButtonParent = Make("TopButton", page.transform);
        page.unlockContainer = Make("Unlock", page.transform);
        // The price sits under the unlock container, so it shows only with that container. Status
        // reads unlockContainer and selectedContainer to name the page's state.
        page.priceText = Add<Text>("Price", page.unlockContainer.transform);
        page.selectContainer = Make("Select", page.transform);
        page.selectedContainer = Make("Selected", page.transform);
        screen.infoPage = page;
        return screen;
    }

    static ScoresScreen Scores(Transform canvas)
    {
        var screen = Screen<ScoresScreen>(canvas);
        // Private fields are filled by name through Set, so a name that matches no field makes
        // GetField return null and SetValue throw.
        Set(screen, "GameCenterIcon", Blank());
        Set(screen, "PlayServicesIcon", Blank());
        screen.SocialServicesImages = new List<Image> { Add<Image>("ServiceIcon", screen.transform) };
        // The row template has no parent, and its fields are the ones Status reads back from each
        // LeaderboardsElement.
        var row = PlayerLoop.Prefab(Add<LeaderboardsElement>("LeaderboardsElement"));
        row.rankText = Add<Text>("Rank", row.transform);
        row.nameText = Add<Text>("Name", row.transform);
        row.scoreText = Add<Text>("Score", row.transform);
        row.avatar = Add<RawImage>("Avatar", row.transform);
        row.localUserHighlight = Make("LocalUser", row.transform);
        Set(screen, "lbElementPrefab", row);
        Set(screen, "lbContainer", Make("Rows", screen.transform));
        // These are the same four names that Status checks for active state objects.
        foreach (var name in new[] { "waitingSpinner", "facebookButton", "UnableToConnectParent", "NoScoresParent" })
            Set(screen, name, Make(name, screen.transform));
        Set(screen, "ActiveTabHighlightPrefab", PlayerLoop.Prefab(Make("TabHighlight")));
        // One top tab for each LeaderboardCollection name (two) and one bottom tab for each Level
        // name (three), in enum order, so an enum value's number indexes its tab.
        Set(screen, "TopTabs", System.Enum.GetNames<LeaderboardCollection>().Select(n => Make(n + "Tab", screen.transform).transform).ToList());
        Set(screen, "BottomTabs", System.Enum.GetNames<Level>().Select(n => Make(n + "Tab", screen.transform).transform).ToList());
        return screen;
    }

    static StreakScreen Streaks(Transform canvas)
    {
        var screen = Screen<StreakScreen>(canvas, UIScreen.Type.HUD);
        // The packet's Streak child holds Text, Animator and StreakElement on one object, so
        // Status's Texts finds the Text on each StreakElement's own object.
        var packet = PlayerLoop.Prefab(Make("StreakPacket"));
        var streak = Make("Streak", packet.transform);
        streak.AddComponent<Text>();
        streak.AddComponent<Animator>();
        streak.AddComponent<StreakElement>();
        screen.streak = packet;
        return screen;
    }

    static SpeechBubblesScreen Bubbles(Transform canvas)
    {
        var screen = Screen<SpeechBubblesScreen>(canvas, UIScreen.Type.HUD);
        // The bubble template's Text child is what Status reads under the bubble screen.
        var bubble = PlayerLoop.Prefab(Make("SpeechBubble"));
        Add<Text>("Text", bubble.transform);
        screen.speechBubblePrefab = bubble;
        return screen;
    }
}
