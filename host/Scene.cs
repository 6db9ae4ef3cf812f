// Does Unity's part: builds the boot scene the engine would load, and registers the prefabs it loads.
using System.Collections;
using System.Collections.Generic;
using Core.Audio;
using KangaObjects;
using UI;
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

public static class Scene
{
    /// <summary>
    /// Each theme becomes one inventory accessor holding a red and a blue ball prefab.
    /// </summary>
    static readonly string[] Themes = { "hexagon", "stars", "square", "diamond", "bird", "heart", "spade", "ring" };


    public static void Build()
    {
        // One LevelBar prefab is shared by the splash and gameplay screens.
        GameObject levelBar = LevelBar();
        Resources.Register("Screens/SplashScreen", SplashScreen(levelBar));
        Resources.Register("Screens/GameplayScreen", GameplayScreen(levelBar));
        Resources.Register("Screens/CustomiseScreen", CustomiseScreen());
        Resources.Register("Screens/XPRewardScreen", XPRewardScreen());
        Resources.Register("Screens/XPBarScreen", XPBarScreen());
        Resources.Register("Prefabs/PopUps/PopUpSkin", Popup<PopUpSkin>("PopUpSkin"));
        GameObject noConnection = Popup<PopupNoConnection>("PopUpNoConnection");
        // The popup's only Text is the blank child that Fill made for one of its fields. The first
        // Text found gets the message.
        noConnection.GetComponentInChildren<Text>().text = "No internet connection";
        Resources.Register("Prefabs/PopUps/PopUpNoConnection", noConnection);
        GameObject upgrade = Popup<UI.Popups.PopupForceUpgrade>("ForceUpgradePopup");
        // The message child is added after Fill, so it is an extra Text beside any blanks.
        Text(upgrade, "Message", "A new version is available. Please update.");
        Resources.Register("Prefabs/Popups/ForceUpgradePopup", upgrade);

        // Built inactive, given its components and fields, then activated, so its components start
        // with their fields already set. The managers below follow the same pattern.
        GameObject camera = Inactive("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        Add<CameraTracker>(camera, "m_yPosOffset", 3f);
        camera.SetActive(true);

        GameObject screens = Inactive("ScreenManager");
        Add<ScreenManager>(screens, "m_canvas", screens.AddComponent<Canvas>());
        screens.SetActive(true);

        List<Level> chunks = new List<Level>();
        // Order is kept from LevelChunks, with the tutorial first.
        foreach (GameObject chunk in LevelChunks())
        {
            chunks.Add(chunk.GetComponent<Level>());
        }
        GameObject levels = Inactive("LevelManager");
        Add<LevelManager>(levels, "m_levelChunks", chunks,
            "m_playerPrefab", Player().GetComponent<PlayerRotator>(), "m_prefabCrack", Crack(),
            "m_collisionParticles", CollisionParticles(), "m_prefabWinnerBlock", WinnerBlock(),
            "m_prefablevelStartNumber", StartNumber());
        levels.SetActive(true);

        List<InventoryItemAccessor> accessors = new List<InventoryItemAccessor>();
        foreach (string theme in Themes)
        {
            // The accessors are in-memory ScriptableObjects. name and clientID are both the theme,
            // and the keys read like "Theme.hexagon".
            BallThemeAccessor accessor = ScriptableObject.CreateInstance<BallThemeAccessor>();
            accessor.name = theme;
            accessor.clientID = theme;
            accessor.category = "themes";
            accessor.localisationKey = "Theme." + theme;
            accessor.categoryLocalisationKey = "Category.themes";
            // global:: selects the Ball class; the using static import puts the Prefabs.Ball
            // method in scope under the same name.
            accessor.m_ballOne = Ball(theme, global::Ball.Type.RED);
            accessor.m_ballTwo = Ball(theme, global::Ball.Type.BLUE);
            accessors.Add(accessor);
        }
        GameObject themes = Inactive("InventoryItemThemeManager");
        Add<InventoryItemThemeManager>(themes, "m_itemAccessors", accessors);
        themes.SetActive(true);

        GameObject audio = Engine.CreatePrefab("AudioManager");
        audio.AddComponent<AudioManager>();
        GameObject bootstrap = Inactive("Bootstrap");
        Add<TwoBallsBootstrap>(bootstrap, "m_audioManager", audio);
        // Fill comes after Add so the audio manager given here is kept.
        Fill(bootstrap);
        bootstrap.SetActive(true);

        // After the bootstrap, so the debug page reads the AB group the bootstrap sets up.
        GameObject debug = Inactive("DebugMenu");
        // The debug page is a prefab, and the pages are held under a child of the menu.
        Add<TwoBallsDebug>(debug, "m_debugPage", Engine.CreatePrefab("DebugPage"), "m_pageHolder", Child(debug, "Pages"));
        debug.SetActive(true);
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject LevelBar()
    {
        GameObject root = Engine.CreatePrefab("LevelBar");
        root.AddComponent<LevelBar>();
        Fill(root);
        return root;
    }

    static GameObject SplashScreen(GameObject levelBar)
    {
        GameObject root = Engine.CreatePrefab("SplashScreen");
        Text(root, "TapToStart", "Tap to start");
        GameObject menu = Child(root, "MenuBar");
        GameObject settings = Child(menu, "Settings");
        GameObject haptics = Child(settings, "Haptics");
        GameObject bubble = Child(menu, "Bubble");
        // Buttons are plain GameObjects made by Text. Only the restore button gets a Button
        // component.
        Add<MicroMenuWidget>(menu, "m_optionsAnimator", settings.AddComponent<UIAnimator>(),
            "m_notificationBubble", bubble, "m_notificationBubbleCount", Text(bubble, "Count", "").GetComponent<Text>(),
            "m_notifcationPopUp", Text(menu, "NewSkin", "New skin"),
            "m_buttonNoAds", Text(menu, "NoAds", "No ads"), "m_settingsButton", Text(menu, "SettingsButton", "Settings"),
            "m_audioToggleOn", Text(settings, "SoundOn", "Sound on"), "m_audioToggleOff", Text(settings, "SoundOff", "Sound off"),
            "m_musicToggleOn", Text(settings, "MusicOn", "Music on"), "m_musicToggleOff", Text(settings, "MusicOff", "Music off"),
            "m_hapticToggle", haptics, "m_hapticToggleOn", Text(haptics, "On", "Haptics on"), "m_hapticToggleOff", Text(haptics, "Off", "Haptics off"),
            "m_colorBlindOn", Text(settings, "ColorBlindOn", "Colour blind on"), "m_colorBlindOff", Text(settings, "ColorBlindOff", "Colour blind off"),
            "m_restorePurchasesButton", Text(settings, "Restore", "Restore purchases").AddComponent<Button>());
        // Fill(menu) fills only MicroMenuWidget, because SplashScreen is added afterwards and
        // filled with the root.
        Fill(menu);
        Add<SplashScreen>(root, "m_levelBarPrefab", levelBar.GetComponent<LevelBar>(), "m_menuBar", menu);
        // m_crossPromoAmbientModel is left null rather than given a blank child.
        Fill(root, "m_crossPromoAmbientModel");
        return root;
    }

    static GameObject GameplayScreen(GameObject levelBar)
    {
        GameObject root = Engine.CreatePrefab("GameplayScreen");
        GameObject complete = Text(root, "LevelComplete", "Level complete");
        GameObject failed = Child(root, "LevelFailed");
        GameObject retry = Child(failed, "Retry");
        GameObject countdown = Text(root, "Countdown", "Get ready");
        countdown.AddComponent<ReviveCountdown>();
        GameObject chance = Child(failed, "OneLastChance");
        Add<GameplayScreen>(root, "m_levelBarPrefab", levelBar.GetComponent<LevelBar>(),
            "m_levelComplete", complete, "m_completeAnimator", complete.AddComponent<UIAnimator>(),
            "m_levelFailed", failed, "m_gameOverAnim", failed.AddComponent<UIAnimator>(), "m_countdown", countdown,
            "m_retryIcon", Child(retry, "Icon"), "m_retryText", Text(retry, "Text", "").GetComponent<Text>(),
            "m_perentText", Text(failed, "Percent", "").GetComponent<Text>(), "m_skipParent", Text(failed, "Skip", "Skip"),
            "m_fillGroupAnim", chance.AddComponent<UIAnimator>(), "m_fillImage", Child(chance, "Fill").AddComponent<Image>());
        Fill(root);
        // Hidden only after the screen's fields are set and filled, so the prefab starts with
        // these parts off. Showing the countdown later enables ReviveCountdown.
        complete.SetActive(false);
        failed.SetActive(false);
        countdown.SetActive(false);
        return root;
    }

    /// <summary>
    /// The cell grid sits in a viewport, both rect transforms: the screen sizes the grid against
    /// its parent's rect.
    /// </summary>
    static GameObject CustomiseScreen()
    {
        GameObject cell = Engine.CreatePrefab("CustomiseCell");
        cell.AddComponent<RectTransform>();
        cell.AddComponent<TwoBallsCustomiseCell>();
        // The cell is filled before Notification exists. Fill does not descend, so the
        // notification is filled on its own.
        Fill(cell);
        GameObject notification = Child(cell, "Notification");
        notification.AddComponent<Core.Notifications.NotificationWidget>();
        Fill(notification);

        GameObject root = Engine.CreatePrefab("CustomiseScreen");
        GameObject scroll = Child(root, "ScrollView");
        Add<ScrollViewHelpers>(scroll, "m_scrollView", scroll.AddComponent<ScrollRect>());
        GameObject viewport = Child(scroll, "Viewport");
        viewport.AddComponent<RectTransform>();
        GameObject grid = Child(viewport, "Grid");
        grid.AddComponent<RectTransform>();
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.cellSize = new Vector2(200f, 200f);
        layout.spacing = new Vector2(20f, 20f);
        layout.constraintCount = 3;
        // The cell is a separate prefab that the screen holds, while the grid and scroll helpers
        // are parts of the screen itself.
        Add<TwoBallsCustomiseScreen>(root, "m_customiseCell", cell.GetComponent<TwoBallsCustomiseCell>(), "m_grid", layout,
            "m_scrollViewHelpers", scroll.GetComponent<ScrollViewHelpers>());
        Fill(root);
        return root;
    }

    static GameObject XPRewardScreen()
    {
        GameObject root = Engine.CreatePrefab("XPRewardScreen");
        GameObject buttons = Child(root, "Buttons");
        GameObject equip = Text(buttons, "Equip", "Equip");
        Add<XPRewardScreen>(root, "m_uiAnimator", root.AddComponent<UIAnimator>(), "m_cupName", Text(root, "Name", "").GetComponent<Text>(),
            "m_chanceText", Text(root, "Chance", "").GetComponent<Text>(), "m_cupImage", Child(root, "Image").AddComponent<Image>(),
            "m_buttonsGroup", buttons, "m_equipButton", equip, "m_equipButtonVideoIcon", Text(equip, "Video", "Video"),
            "m_rerollButton", Text(buttons, "Reroll", "Reroll"), "m_laterButton", Text(buttons, "Later", "Later"),
            "m_noThanksButton", Text(buttons, "NoThanks", "No thanks"));
        Fill(root);
        // The button group starts hidden.
        buttons.SetActive(false);
        return root;
    }

    static GameObject XPBarScreen()
    {
        // The bar is its own prefab, and the screen holds its XPBar component.
        GameObject bar = Engine.CreatePrefab("XPBar");
        Add<XPBar>(bar, "m_levelText", Text(bar, "XPLevel", "").GetComponent<Text>());
        GameObject root = Engine.CreatePrefab("XPBarScreen");
        Add<XPBarScreen>(root, "m_XPBar", bar.GetComponent<XPBar>());
        Fill(root);
        return root;
    }

    static GameObject Popup<T>(string name) where T : PopupBase
    {
        GameObject root = Engine.CreatePrefab(name);
        root.AddComponent<T>();
        Fill(root);
        return root;
    }
}

/// <summary>
/// The countdown prefab's animation: it counts the game settings' reviveCountdown seconds, then hides the countdown.
/// </summary>
public class ReviveCountdown : MonoBehaviour
{
    void OnEnable()
    {
        // Every enable starts a fresh wait, so showing the countdown again restarts it.
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        // The duration is read when the countdown is shown. WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(TwoBallsGameSettingsManager.Instance.GetGameSettings().gameOverSettings.reviveCountdown);
        gameObject.SetActive(false);
    }
}
