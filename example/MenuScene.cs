/*
 * Builds the menu scene's object tree in memory and wires components together by name, returning
 * the root that Program and the tests drive. Build resets the engine and the name map, adds the
 * sound controller, fader and main menu under the root, then fills the mission and store screens
 * through BuildMissions and BuildStore. Every object goes through Make, which records it in
 * Objects under its name. Set writes fields by reflection, so a field name that does not exist on
 * the target fails there with a NullReferenceException. All fields are set before the root is
 * activated, so each behaviour's Awake and OnEnable already see their references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FPSWeapons;
using SelnoRel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene as the Unity scene holds it: its objects, their components and their
/// inspector fields, private ones set by reflection as Unity's serializer does. The scene is built
/// under an inactive root, then activated, as Unity loads a scene. Sprites and clips are blank
/// placeholders.
/// </summary>
public static class MenuScene
{
    /// <summary>The scene's objects by name, for typed clicks and the tests.</summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Order matters: the position of each name is its index in menu.screens, so 1 is the main
    /// screen, 2 missions, 3 store, 4 loading and 6 settings.
    /// </summary>
    static readonly string[] screenNames = { "ExitScreen", "MenuScreen", "MissionScreen", "StoreScreen", "LoadingScreen", "Screen5", "SettingsScreen" };
    /// <summary>
    /// Runs parallel to screenNames; the two nulls leave empty slots for screens 4 and 5, so each
    /// button's index still matches its screen.
    /// </summary>
    static readonly string[] buttonNames = { "ExitButton", "MenuButton", "MissionButton", "StoreButton", null, null, "SettingsButton" };
    /// <summary>
    /// Each name must match a field on WeaponDetail, and name + "Filler" must match another; the
    /// order matches the first six columns of weaponStats.
    /// </summary>
    static readonly string[] statNames = { "damage", "fireRate", "accuracy", "ammo", "zoom", "range" };
    // Per InventoryType: damage, fire rate, accuracy, ammo, zoom, range; then cash and gold prices.
    static readonly int[][] weaponStats = {
        new[] { 30, 40, 50, 60, 0, 30, 0, 0 },
        new[] { 90, 20, 30, 30, 0, 10, 300, 12 },
        new[] { 50, 80, 60, 70, 20, 60, 500, 20 },
        new[] { 100, 10, 95, 20, 90, 100, 900, 40 },
    };

    public static GameObject Build()
    {
        // Destroys whatever an earlier Build made, so a second call starts from an empty engine
        // instead of adding a second menu beside the first.
        Engine.Clear();
        // Cleared as well, because Make keeps the first object under each name and would otherwise
        // keep pointing at objects that are now destroyed.
        Objects.Clear();
        GameObject scene = Make("Scene", null);
        // While the root is inactive, AddComponent does not enable behaviours, so no Awake runs on
        // half-wired objects.
        scene.SetActive(false);

        SoundController sound = Add<SoundController>("SoundController", scene.transform);
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.sounds = new List<SoundController.Sound> {
            new SoundController.Sound { type = SoundController.SoundType.MainMenu, clip = new AudioClip { name = "MenuMusic" } },
            new SoundController.Sound { type = SoundController.SoundType.Click, clip = new AudioClip { name = "Click" } },
        };

        Image fader = Add<Image>("ScreenFader", scene.transform);
        // Starts fully transparent, while the fade target below is opaque black.
        fader.color = new Color(0f, 0f, 0f, 0f);
        Generic.ScreenFader screenFader = fader.gameObject.AddComponent<Generic.ScreenFader>();
        Set(screenFader, "fadeColor", new Color(0f, 0f, 0f, 1f));
        Set(screenFader, "fadeDelay", 0.5f);

        MainMenuController menu = Add<MainMenuController>("MainMenu", scene.transform);
        // One CanvasGroup per name, in screenNames order, all under the menu object.
        menu.screens = screenNames.Select(n => Add<CanvasGroup>(n, menu.transform)).ToList();
        // The comparison is by reference, so only MenuScreen at index 1 stays visible and receives
        // input. Every other screen is hidden and made non-interactive.
        foreach (CanvasGroup screen in menu.screens.Where(s => s != menu.screens[1]))
        {
            screen.alpha = 0f;
            screen.blocksRaycasts = screen.interactable = false;
        }
        menu.screens[4].gameObject.AddComponent<Loading>();
        Add<Text>("LoadingText", menu.screens[4].transform).text = "Loading...";
        Transform main = menu.screens[1].transform, settings = menu.screens[6].transform;
        Transform topBar = Make("TopBar", menu.transform).transform;
        menu.cashText = Add<Text>("Cash", topBar);
        menu.goldText = Add<Text>("Gold", topBar);
        menu.infoPanel = Add<Animator>("InfoPanel", main).gameObject;
        menu.soundSlider = Add<Slider>("SoundSlider", settings);
        // The slider's value is dropped, and the handler is called with no argument. Setting the
        // slider's value from a typed click fires this.
        menu.soundSlider.onValueChanged.AddListener(v => menu.OnSoundVolumeChange());
        menu.musicSlider = Add<Slider>("MusicSlider", settings);
        menu.musicSlider.onValueChanged.AddListener(v => menu.OnMusicVolumeChange());
        Transform buttons = Make("Buttons", menu.transform).transform;
        Set(menu, "buttonHoverImage", buttonNames.Select(n => n == null ? null : Add<Image>(n, buttons)).ToList());
        Set(menu, "hoverSprite", new Sprite { name = "Hover" });
        Set(menu, "normalSprite", new Sprite { name = "Normal" });

        BuildMissions(menu.screens[2].transform);
        BuildStore(menu.screens[3].transform);

        scene.SetActive(true);
        return scene;
    }

    static void BuildMissions(Transform screen)
    {
        MissionSelection selection = Add<MissionSelection>("MissionSelection", screen);
        MissionSelection.MissionPopUp popup = selection.missionPopUp = new MissionSelection.MissionPopUp();
        popup.PopUp = Make("Popup", selection.transform);
        popup.PopUp.transform.localPosition = new Vector3(0f, 40f, 0f);
        popup.titleText = Add<Text>("PopupTitle", popup.PopUp.transform);
        popup.cashText = Add<Text>("PopupCash", popup.PopUp.transform);
        popup.goldText = Add<Text>("PopupGold", popup.PopUp.transform);
        popup.timeText = Add<Text>("PopupTime", popup.PopUp.transform);
        popup.bgImage = Add<Image>("PopupImage", popup.PopUp.transform);
        popup.playButton = Make("PlayButton", popup.PopUp.transform);

        GameObject mode = Make("MissionMode", selection.transform);
        Set(selection, "missionMode", mode);
        Set(selection, "missionOneText", Add<Text>("Group1Count", mode.transform));
        Set(selection, "missionTwoText", Add<Text>("Group2Count", mode.transform));

        selection.missions = new List<MissionDetail>();
        foreach (string group in new[] { "missionOneObj", "missionTwoObj" })
        {
            // Count is 0 on the first pass and 15 on the second, which gives "Group1" and then
            // "Group2".
            GameObject groupObject = Make("Group" + (selection.missions.Count / 15 + 1), selection.transform);
            Set(selection, group, groupObject);
            for (int i = 0; i < 15; i++)
            {
                // Numbers run 1 to 30 across both groups, so the second group starts at 16.
                int no = selection.missions.Count + 1;
                MissionDetail detail = Add<MissionDetail>("Mission" + no, groupObject.transform);
                // A grid of 5 columns and 3 rows, 120 apart and centred on x. For i = 7, x = 2*120
                // - 240 = 0 and y = 1 * -120 = -120.
                detail.transform.localPosition = new Vector3(i % 5 * 120 - 240, i / 5 * -120, 0f);
                detail.no = no;
                detail.missionSelection = selection;
                detail.bgSprite = new Sprite { name = "Mission" + no };
                detail.iconImage = Add<Image>("Icon" + no, detail.transform);
                detail.titleText = Add<Text>("Title" + no, detail.transform);
                selection.missions.Add(detail);
            }
        }
    }

    static void BuildStore(Transform screen)
    {
        WeaponsStore store = Add<WeaponsStore>("WeaponsStore", screen);
        Transform storeTransform = store.transform;
        store.mainPos = Make("MainPos", storeTransform).transform;
        store.startPos = Make("StartPos", storeTransform).transform;
        // StartPos lies 600 to the right and EndPos 600 to the left of MainPos, which stays at the
        // origin.
        store.startPos.localPosition = new Vector3(600f, 0f, 0f);
        store.endPos = Make("EndPos", storeTransform).transform;
        store.endPos.localPosition = new Vector3(-600f, 0f, 0f);
        store.notEnoughPanel = Make("NotEnoughPanel", storeTransform);
        store.notEnoughPanel.SetActive(false);
        Add<Text>("NotEnoughText", store.notEnoughPanel.transform).text = "Not enough cash or gold";
        store.buyButton = Make("BuyButton", storeTransform);
        GameObject inApp = Make("InAppButton", storeTransform);
        Set(store, "inAppButton", inApp);
        Set(store, "inAppPriceText", Add<Text>("InAppPrice", inApp.transform));
        GameObject hints = Make("BuyHintsPopup", storeTransform);
        hints.SetActive(false);
        Add<Text>("BuyHintsText", hints.transform).text = "Buy a weapon with cash, gold or in-app";
        Set(store, "buyHintsPopup", hints);

        GameObject player = Add<Animator>("MenuPlayer", storeTransform).gameObject;
        store.menuPlayer = player.AddComponent<MenuPlayer>();
        // MenuPlayer's weapons field is private, so its list type is read at run time and an empty
        // list of that type is created and assigned.
        FieldInfo playerWeapons = typeof(MenuPlayer).GetField("weapons", BindingFlags.Instance | BindingFlags.NonPublic);
        IList models = (IList)Activator.CreateInstance(playerWeapons.FieldType);
        playerWeapons.SetValue(store.menuPlayer, models);

        store.weapons = new List<WeaponDetail>();
        // The enum order gives Pistol to Sniper as 0 to 3. That value picks the weaponStats row,
        // and it is also the card's index in store.weapons and the model's index in the list.
        foreach (InventoryType type in Enum.GetValues<InventoryType>())
        {
            // A new InventoryType value needs its own row in weaponStats, or this index throws.
            int[] stats = weaponStats[(int)type];
            WeaponDetail card = Add<WeaponDetail>(type + "Card", storeTransform);
            card.gameObject.SetActive(false);
            // The Pistol row has both prices at 0, and Pistol is the only card marked as the
            // default.
            card.price = stats[6];
            card.goldPrice = stats[7];
            card.isDefault = type == InventoryType.Pistol;
            Set(card, "type", type);
            // For example "shotgun" for Shotgun.
            Set(card, "sku", type.ToString().ToLower());
            Set(card, "nameText", Add<Text>(type + "Name", card.transform));
            Set(card, "priceText", Add<Text>(type + "Price", card.transform));
            for (int i = 0; i < statNames.Length; i++)
            {
                // A stat's filler sits under a bar in its row; a stat of 0 hides the row.
                Transform row = Make(type + "_" + statNames[i], card.transform).transform;
                Set(card, statNames[i], stats[i]);
                // Creates row > bar > fill objects, named for example Rifle_zoom > Rifle_zoomBar >
                // Rifle_zoomFill. The Image on the fill goes into the card field "zoomFiller".
                Set(card, statNames[i] + "Filler", Add<Image>(type + "_" + statNames[i] + "Fill", Make(type + "_" + statNames[i] + "Bar", row).transform));
            }
            store.weapons.Add(card);

            // Takes the list's element type; true allows a non-public constructor.
            object model = Activator.CreateInstance(playerWeapons.FieldType.GetGenericArguments()[0], true);
            Set(model, "name", type.ToString());
            Set(model, "Type", type);
            Set(model, "PlayerObject", Make(type + "Held", player.transform));
            Set(model, "StoreObject", Make(type + "Model", storeTransform));
            models.Add(model);
        }
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        // With a duplicate name, only the first object stays reachable through Objects; the later
        // ones are still created and parented.
        Objects.TryAdd(name, gameObject);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static void Set(object target, string field, object value)
    {
        // Searches public and non-public instance fields on the runtime type, as the serializer
        // does; a name with no such field throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
