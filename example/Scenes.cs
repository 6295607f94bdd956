/*
 * Builds each scene in code: Boot registers a builder for build index 0 and for build index 1 with
 * UnityHost, then opens the boot scene, and every builder starts with MenuCanvas. A builder
 * creates objects with Obj, adds components, and assigns fields by reflection through Set,
 * including private fields declared on base classes. Tappable controls get a Wiring component
 * whose Handler string, optional Key and Action are what the host console's tap command looks up
 * and invokes. Fill is called after the explicit Set calls on a component, so only fields still
 * null get blank placeholders.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The scenes laid out in code, as the editor's scene files would hold them: the boot scene, build
/// index 0 (the menu) and build index 1 (the game). A field left unnamed gets a blank placeholder
/// named after it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set and Fill add DeclaredOnly to these flags, so each lookup sees the public and private
    /// instance fields of one class level at a time.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Order matters: the store skips the first entry, the character select builds its portraits in
    /// this order, and GameScene appends Ghost and Bat to this list to build GameMaster's
    /// Characters.
    /// </summary>
    public static readonly StoreItem.Type[] Playable =
    {
        StoreItem.Type.LillithCharacter, StoreItem.Type.ElsaCharacter, StoreItem.Type.FrankieCharacter,
        StoreItem.Type.VladCharacter, StoreItem.Type.MummyCharacter, StoreItem.Type.BatCat, StoreItem.Type.DeathCharacter
    };

    public static void Boot()
    {
        // MenuCanvas returns its MainMenu, so it is wrapped in a lambda that drops the result,
        // while the void GameScene is passed directly.
        UnityHost.RegisterScene(0, () => MenuCanvas());
        UnityHost.RegisterScene(1, GameScene);
        // The boot scene is opened directly and gets no build index of its own.
        UnityHost.OpenScene(BootScene);
    }

    private static void BootScene()
    {
        MenuCanvas();
        // Each public AudioSource field of AudioManager gets its own child source, named after the
        // field and given an empty clip.
        var audio = UnityHost.CreatePrefab("AudioManager");
        var manager = audio.AddComponent<AudioManager>();
        manager.Mixer = new AudioMixer();
        foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            var source = Part<AudioSource>(field.Name, audio);
            source.clip = new AudioClip();
            field.SetValue(manager, source);
        }

        // If LoadingScreen declares AMPrefab as a GameObject, Set stores the manager's object
        // rather than the component.
        Set(Obj("LoadingScreen").AddComponent<LoadingScreen>(), "AMPrefab", manager);
    }

    private static void GameScene()
    {
        MenuCanvas();
        var camera = Obj("Main Camera");
        // Fill below gives Camera1's private weather fields hidden placeholder objects under this
        // camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Fill(camera.AddComponent<Camera1>());

        var ui = Obj("UICanvas");
        ui.AddComponent<Canvas>();
        var gm = Obj("GameMaster").AddComponent<GameMaster>();
        Set(gm, "UICanvas", ui.GetComponent<Canvas>());
        // A tap with no argument calls the parameterless PauseGame; an argument is parsed as a
        // MenuType name, so "tap GameMaster.PauseGame RemoveAdsPurchaseBundle" calls
        // PauseGame(MenuType.RemoveAdsPurchaseBundle), and a name that is not a member throws.
        gm.PauseButton = Button("PauseButton", ui, "GameMaster.PauseGame",
            arg => { if (arg == null) gm.PauseGame(); else gm.PauseGame(Enum.Parse<MainMenu.MenuType>(arg)); });
        gm.btnSpeedUp = Button("btnSpeedUp", ui, "GameMaster.SpeedUp", arg => gm.SpeedUp());
        // The button object carries a second Wiring with its own Handler, so speeding up and
        // stopping are separate taps on the same button.
        Wire(gm.btnSpeedUp.gameObject, "GameMaster.SpeedUpStop", arg => gm.SpeedUpStop());
        gm.btnSlowDown = Button("btnSlowDown", ui, "GameMaster.SlowDown", arg => gm.SlowDown());
        Wire(gm.btnSlowDown.gameObject, "GameMaster.SlowDownStop", arg => gm.SlowDownStop());
        gm.PlayerUIObjects = Obj("PlayerUIObjects", ui.transform);
        // Each child is named after the GameMaster field it fills, and the same name is used for
        // both.
        foreach (var field in new[] { "HP1", "HP2", "HP3", "UIPlayerIcon" })
            Set(gm, field, Part<Image>(field, gm.PlayerUIObjects));
        foreach (var field in new[] { "txtDistance", "txtScore" })
            Set(gm, field, Part<Text>(field, gm.PlayerUIObjects));
        var notification = Obj("GameNotification", ui.transform, false);
        notification.AddComponent<DOTweenAnimation>();
        notification.AddComponent<DOTweenAnimation>();
        Set(gm, "GameNotification", notification);
        Set(gm, "txtGameNotification", Part<Text>("txtGameNotification", notification));
        var newPhase = Obj("NewPhase", ui.transform, false);
        Set(gm, "NewPhase", newPhase);
        Set(gm, "txtPhaseNumber", Part<Text>("txtPhaseNumber", newPhase));
        Set(gm, "txtPhaseName", Part<Text>("txtPhaseName", newPhase));
        gm.PlayerItem1 = PlayerItem(ui, StoreItem.Type.PumpkinPotion);
        gm.PlayerItem2 = PlayerItem(ui, StoreItem.Type.PumpkinBomb);
        // The seven playable characters plus Ghost and Bat, each built by Character into a
        // Player-tagged prefab, in that order.
        Set(gm, "Characters", Playable.Concat(new[] { StoreItem.Type.Ghost, StoreItem.Type.Bat }).Select(Character).ToArray());
        Set(gm, "TrailingGhost", Collider("TrailingGhost", "Untagged"));
        // Three children all named Bat1 are made under this hidden object, so Host.Find by that
        // name returns whichever one FindObjectsOfType yields first.
        gm.DarkMoonEvent = Obj("DarkMoonEvent", null, false);
        for (var i = 0; i < 3; i++)
        {
            var bat = Obj("Bat1", gm.DarkMoonEvent.transform);
            bat.tag = "Enemy";
            bat.AddComponent<BoxCollider2D>();
        }
        // Runs after every explicit Set above, so only GameMaster fields still null receive
        // placeholders.
        Fill(gm);

        var spawner = Obj("ObstacleSpawner").AddComponent<ObstacleSpawner>();
        Set(spawner, "Enemies", new[] { Enemy("Pumpkin"), Enemy("Witch") });
        // Each name is parsed as a CollectableType, so it has to match a member exactly or
        // Enum.Parse throws; every one is tagged Candy.
        Set(spawner, "common", new[] { "RedCandy", "GreenCandy", "OrangeCandy", "PurpleCandy", "Liqourice", "AcidPop", "CreepyCandy" }
            .Select(c => Pickup(c, "Candy", Enum.Parse<Collectable.CollectableType>(c))).ToArray());
        Set(spawner, "rare", new[] { Pickup("MonsterBox", "MonsterBox", Collectable.CollectableType.MonsterBox) });
        // SpeedBoost is built as a bare tagged collider with no Collectable component, unlike the
        // other two.
        Set(spawner, "uncommon", new[]
        {
            Pickup("Heart", "HealthPotion", Collectable.CollectableType.Heart),
            Pickup("InvincibilityStar", "InvincibilityStar", Collectable.CollectableType.InvincibilityStar),
            Collider("SpeedBoost", "SpeedBoost")
        });
        Set(spawner, "Phase3Exclusive", new[] { "PumpkinCake", "PumpkinCream" }
            .Select(c => Pickup(c, "Candy", Enum.Parse<Collectable.CollectableType>(c))).ToArray());
        Set(spawner, "Phase4Exclusive", new[] { Pickup("WickedWitchCandy", "Candy", Collectable.CollectableType.WickedWitchCandy) });
        Set(spawner, "Vines", new[] { Collider("Vines", "Vines") });
        Set(spawner, "Background", new[] { new Sprite(), new Sprite() });
        Set(spawner, "Foreground", new[] { new Sprite(), new Sprite() });
        // Each string must match a declared field name exactly: Set walks up the base types
        // looking for it, and when none declares it the type becomes null and the lookup throws.
        foreach (var field in new[] { "ForegroundObjectPrefab", "BackgroundObjetPrefab" })
        {
            var prefab = UnityHost.CreatePrefab(field);
            prefab.AddComponent<SpriteRenderer>();
            Set(spawner, field, prefab);
        }
        Fill(spawner);

        var fx = Obj("FXHelper").AddComponent<FXHelper>();
        // Every FX_ field, public or private, gets a prefab named after it; FXHelper gets no Fill,
        // so other empty fields stay null.
        foreach (var field in typeof(FXHelper).GetFields(Fields).Where(f => f.Name.StartsWith("FX_")))
            field.SetValue(fx, UnityHost.CreatePrefab(field.Name));

        foreach (var type in new[] { "Obstacles", "Vines" })
        {
            var collector = Obj("Collector" + type);
            collector.AddComponent<BoxCollider2D>();
            // The Type field's own enum type is used for parsing, so "Obstacles" and "Vines" must
            // be members of it; the objects are named CollectorObstacles and CollectorVines.
            var field = typeof(Collector).GetField("Type", Fields);
            field.SetValue(collector.AddComponent<Collector>(), Enum.Parse(field.FieldType, type));
        }

        Obj("SCHelper").AddComponent<SCHelper>();
    }

    /// <summary>
    /// The menu canvas that stands first in every scene, with every panel and button its fields name.
    /// </summary>
    private static MainMenu MenuCanvas()
    {
        // AdMobHelper is stored in the menu's GoogleAdMob field, and Adhelper sits on the same
        // root object.
        var root = Obj("MainMenu");
        var menu = root.AddComponent<MainMenu>();
        Set(menu, "GoogleAdMob", root.AddComponent<AdMobHelper>());
        root.AddComponent<Adhelper>();

        var header = Panel(menu, "cSharedMenuCanvas");
        Part<Text>("txtMenuHeader", header, menu);
        // SaveSettings is wired to two buttons with no Key, so "tap MainMenu.SaveSettings" reaches
        // whichever of them FindObjectsOfType returns first.
        MenuButton(menu, header, "btnSettingsButton_MainMenu", "SaveSettings");
        MenuButton(menu, header, "btnSettingsButton_GamePlay", "SaveSettings");
        MenuButton(menu, header, "btnShopButton_MainMenu", "ShowMainMenu");
        MenuButton(menu, header, "btnShopButton_GamePlay", "ResumeGame");
        MenuButton(menu, header, "btnNotification_MainMenu", "CloseNotification");
        MenuButton(menu, header, "btnNotification_GamePlay", "CloseNotification");

        var main = Panel(menu, "cMainMenu");
        var home = main.AddComponent<HomeScreen>();
        Set(home, "btnSpawnBats", Button("btnSpawnBats", main, "HomeScreen.SpawnBats", arg => home.SpawnBats()));
        Fill(home);
        // Nested under cMainMenu, so these buttons are hidden whenever that panel is.
        var buttons = Panel(menu, "cMainMenuButtons", main);
        // With no field name, each button is named "btn" plus the handler and is not stored on the
        // menu, so AdCheck becomes object btnAdCheck wired as MainMenu.AdCheck.
        foreach (var handler in new[] { "AdCheck", "ShowSettingsMenu", "ShowInformation", "ShowCandyStore", "PrivacyPolicy", "WebSite" })
            MenuButton(menu, buttons, null, handler);
        MenuButton(menu, buttons, "btnRemoveAds", "AdsFreeOffer");
        Part<Text>("txtTopScore", buttons, menu);
        Part<Text>("txtVersionInfo", main, menu);

        var settings = Panel(menu, "cSettingsMenu");
        foreach (var field in new[] { "MusicSlider", "SFXSlider" })
        {
            var slider = Part<Slider>(field, settings, menu);
            // Starts at 10, the same default as the saved volumes; "tap MusicSlider.value 2.5"
            // sets 2.5, parsed with the invariant culture so the decimal point is always a dot.
            slider.value = 10;
            Wire(slider.gameObject, field + ".value", arg => slider.value = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
        }
        var haptics = Part<Toggle>("toggleHaptics", settings, menu);
        haptics.isOn = true;
        // The tap argument goes through bool.Parse, so "true" or "false" in any letter case is
        // accepted and anything else throws.
        Wire(haptics.gameObject, "toggleHaptics.isOn", arg => haptics.isOn = bool.Parse(arg));
        MenuButton(menu, settings, null, "DebugRemoveAds");

        var pause = Panel(menu, "cPauseMenu");
        foreach (var handler in new[] { "ResumeGame", "ShowSettingsMenu", "ShowCandyStore", "ExitToMainMenu" })
            MenuButton(menu, pause, null, handler);
        MenuButton(menu, Panel(menu, "cInformation"), null, "ShowMainMenu");
        MenuButton(menu, Panel(menu, "cKeepPlaying"), null, "NoThanks");
        var gameOver = Panel(menu, "cGameOver");
        Part<Text>("txtGameOverDetails", gameOver, menu);
        menu.NewRecord = Obj("NewRecord", gameOver.transform, false);
        MenuButton(menu, gameOver, null, "ExitToMainMenu");
        MenuButton(menu, gameOver, null, "ClickRestart");

        var store = Panel(menu, "cCandyStorage");
        var scroll = Part<ScrollRect>("StoreScroll", store, menu);
        scroll.content = Obj("Content", scroll.transform).AddComponent<RectTransform>();
        // Every playable character but the first, followed by the two consumables; each item is
        // added to menu.StoreItems, so that list has to exist before this runs.
        foreach (var type in Playable.Skip(1).Concat(new[] { StoreItem.Type.PumpkinPotion, StoreItem.Type.PumpkinBomb }))
        {
            var item = Obj(type.ToString(), scroll.content).AddComponent<StoreItem>();
            item.ItemType = type;
            item.btnPurchaseItem = Obj("btnPurchaseItem", item.transform).AddComponent<Button>();
            menu.StoreItems.Add(item);
        }
        var showBox = Panel(menu, "ShowMonsterBox", store);
        // This panel is shown, unlike every other panel, which Panel creates hidden.
        showBox.SetActive(true);
        var boxContainer = Panel(menu, "MonsterBoxContainer", showBox);
        Part<Text>("txtMonsterBoxes", showBox, menu);
        Part<Text>("txtMonsterBoxesOpenedCounter", showBox, menu);
        MenuButton(menu, boxContainer, "btnOpenMonsterBox", "OpenMonsterBox");

        var candies = Panel(menu, "cPlayerCandyStore");
        foreach (var field in new[] { "txtGreenCandy", "txtRedCandy", "txtOrangeCandy", "txtLiquoriceCandy", "txtAcidPop", "txtCreepyCandy", "txtWitchingHourCandy" })
            Part<Text>(field, candies, menu);

        var openBox = Panel(menu, "cOpenMonsterBox");
        // Five items Item1 to Item5, each keyed by its number, so "tap RevealItem.Tap 3" reaches
        // Item3; reveal is declared inside the loop, so each lambda taps its own item.
        for (var i = 1; i <= 5; i++)
        {
            var reveal = Obj("Item" + i, openBox.transform).AddComponent<RevealItem>();
            Wire(reveal.gameObject, "RevealItem.Tap", arg => reveal.Tap(), i.ToString());
            Fill(reveal);
            Set(menu, "Item" + i, reveal);
        }
        MenuButton(menu, openBox, "btnCloseMonsterBox", "MonsterBoxDone");

        Part<Text>("txtNotification", Panel(menu, "cNotification"), menu);

        var select = Panel(menu, "cCharacterSelect");
        var characterSelect = select.AddComponent<CharacterSelect>();
        characterSelect.Characters = Playable.Select(type =>
        {
            // The portrait is named without "Character", so VladCharacter becomes Vlad while
            // BatCat keeps its name; portraits start hidden.
            var portrait = Obj(type.ToString().Replace("Character", ""), select.transform, false).AddComponent<Portrait>();
            portrait.Character = type;
            portrait.GrayScale = portrait.gameObject.AddComponent<_2dxFX_GrayScale>();
            return portrait;
        }).ToArray();
        Set(characterSelect, "btnNext", Button("btnNext", select, "CharacterSelect.NextCharacter", arg => characterSelect.NextCharacter()));
        Set(characterSelect, "btnPrevious", Button("btnPrevious", select, "CharacterSelect.PreviousCharacter", arg => characterSelect.PreviousCharacter()));
        // The start button is a MenuButton for FadeToScene, so it is named btnFadeToScene but is
        // stored in CharacterSelect's btnStartGame field.
        Set(characterSelect, "btnStartGame", MenuButton(menu, select, null, "FadeToScene"));
        Set(characterSelect, "txtCharacterName", Obj("txtCharacterName", select.transform).AddComponent<Text>());
        Fill(characterSelect);
        MenuButton(menu, select, null, "ShowMainMenu");

        MenuButton(menu, Panel(menu, "cWelcomePackage"), null, "AcceptWelcomePackage");
        var review = Panel(menu, "cRateUSAndroid");
        MenuButton(menu, review, null, "ReviewYes");
        MenuButton(menu, review, null, "ReviewNoThanks");

        var offer = Panel(menu, "cPurchaseOffer");
        // The buy button's click both shows the loading page and, through its IAPButton, buys.
        var buy = Button("btnBuy", offer, "IAPButton.PurchaseProduct", null);
        // The action refers to buy, so it can only be set after the button exists; firing onClick
        // runs every listener on it, BeginPurchase included.
        buy.GetComponent<Wiring>().Action = arg => buy.onClick.Invoke();
        buy.onClick.AddListener(menu.BeginPurchase);
        var iap = buy.gameObject.AddComponent<IAPButton>();
        iap.productId = "removeads";
        iap.onPurchaseComplete.AddListener(menu.PurchaseComplete);
        iap.onPurchaseFailed.AddListener(menu.PurchaseFailiure);
        MenuButton(menu, offer, null, "CancelPurchase");
        MenuButton(menu, offer, "btnRestorePurchases", "RestoreComplete");
        MenuButton(menu, Panel(menu, "cRemoveAdsPurchaseBundle"), null, "ShowMainMenu");

        var countDown = Panel(menu, "cCountDown");
        // No owner is passed; the field is assigned directly instead.
        menu.txtCountDown = Part<Text>("txtCountDown", countDown);
        MenuButton(menu, countDown, "btnWachAd", "ShowAdToContinue");
        MenuButton(menu, countDown, "btnContinue", "ShowCharacterSelect");

        var loading = Panel(menu, "cLoadingScreen");
        Part<Text>("txtLoadingMessage", loading, menu);
        // Called last, so every panel and button stored above keeps its value and only the menu
        // fields still empty get placeholders.
        Fill(menu);
        return menu;
    }

    /// <summary>
    /// The parent is set before the active state, so an inactive object still sits in the hierarchy
    /// under its parent.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    private static GameObject Panel(MainMenu menu, string field, GameObject parent = null)
    {
        // Panels always start hidden; without a parent they sit directly under the menu's object.
        var panel = Obj(field, parent == null ? menu.transform : parent.transform, false);
        Set(menu, field, panel);
        return panel;
    }

    /// <summary>
    /// Given an owner, the new component is also stored in the owner's field named after the
    /// object.
    /// </summary>
    private static T Part<T>(string name, GameObject parent, object owner = null) where T : Component
    {
        var part = Obj(name, parent.transform).AddComponent<T>();
        if (owner != null)
            Set(owner, name, part);
        return part;
    }

    private static void Wire(GameObject button, string handler, Action<string> action, string key = null)
    {
        // Adding a component each time lets one object carry several wirings, told apart by
        // Handler and then by Key.
        var wiring = button.AddComponent<Wiring>();
        wiring.Handler = handler;
        wiring.Action = action;
        wiring.Key = key;
    }

    private static Button Button(string name, GameObject parent, string handler, Action<string> action)
    {
        var button = Part<Button>(name, parent);
        Wire(button.gameObject, handler, action);
        return button;
    }

    /// <summary>
    /// A menu button wired to the MainMenu method of that name; the tap's argument is passed on
    /// when the method takes one.
    /// </summary>
    private static Button MenuButton(MainMenu menu, GameObject parent, string field, string handler)
    {
        // Looked up by name among public methods when the button is built; a missing name gives
        // null, which only fails when the button is tapped.
        var method = typeof(MainMenu).GetMethod(handler);
        var button = Button(field ?? "btn" + handler, parent, "MainMenu." + handler, null);
        button.GetComponent<Wiring>().Action = arg =>
        {
            var parameters = method.GetParameters();
            // A parameterless handler gets no arguments; otherwise the tap's string is converted
            // to the first parameter's type, so "3" becomes the integer 3.
            method.Invoke(menu, parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType) });
        };
        // Only buttons given a field name are stored on the menu.
        if (field != null)
            Set(menu, field, button);
        return button;
    }

    private static btnPlayerItem PlayerItem(GameObject parent, StoreItem.Type type)
    {
        var item = Part<Button>(type.ToString(), parent).gameObject.AddComponent<btnPlayerItem>();
        item.ItemType = type;
        // Keyed by the item type, so "tap btnPlayerItem.UseItem PumpkinBomb" picks the second item
        // rather than the first found.
        Wire(item.gameObject, "btnPlayerItem.UseItem", arg => item.UseItem(), type.ToString());
        Fill(item);
        return item;
    }

    private static Controller Character(StoreItem.Type type)
    {
        // Player-tagged prefab with a box collider from Collider, then a body, a renderer, a
        // polygon collider and a Controller of this type.
        var prefab = Collider(type.ToString(), "Player");
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<PolygonCollider2D>();
        var controller = prefab.AddComponent<Controller>();
        controller.Type = type;
        Fill(controller);
        return controller;
    }

    private static GameObject Enemy(string name)
    {
        var prefab = Collider(name, "Enemy");
        prefab.AddComponent<NPC>();
        return prefab;
    }

    private static GameObject Pickup(string name, string tag, Collectable.CollectableType type)
    {
        var prefab = Collider(name, tag);
        prefab.AddComponent<Collectable>().Type = type;
        return prefab;
    }

    private static GameObject Collider(string name, string tag)
    {
        var prefab = UnityHost.CreatePrefab(name);
        prefab.tag = tag;
        prefab.AddComponent<BoxCollider2D>();
        return prefab;
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        // DeclaredOnly stops a level from exposing inherited fields, so the loop climbs base types
        // until one declares the field, which is what reaches private base-class fields.
        while (type.GetField(field, Fields | BindingFlags.DeclaredOnly) == null)
            type = type.BaseType;
        var info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
        // A component given for a GameObject field is stored as its object, so a Text can fill a
        // GameObject field.
        info.SetValue(target, info.FieldType == typeof(GameObject) && value is Component c ? c.gameObject : value);
    }

    /// <summary>
    /// Gives each empty object field of the component a blank placeholder named after it, under the
    /// component's object: a hidden GameObject, a shown component, or a bare asset.
    /// </summary>
    private static void Fill(Component component)
    {
        // Only fields declared on the component's own class are visited, so inherited fields are
        // never filled.
        foreach (var field in component.GetType().GetFields(Fields | BindingFlags.DeclaredOnly))
        {
            var type = field.FieldType;
            // Fields already set, fields not holding a Unity object, and abstract types such as a
            // bare Component are left alone.
            if (field.GetValue(component) != null || !typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract)
                continue;
            // A GameObject gets a hidden child, a component type gets a shown child carrying that
            // component, and any other Unity object, such as a Sprite, is made with its
            // parameterless constructor.
            if (type == typeof(GameObject))
                field.SetValue(component, Obj(field.Name, component.transform, false));
            else if (typeof(Component).IsAssignableFrom(type))
                field.SetValue(component, Obj(field.Name, component.transform).AddComponent(type));
            else
                field.SetValue(component, Activator.CreateInstance(type));
        }
    }
}
