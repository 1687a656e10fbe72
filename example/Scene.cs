/*
 * Builds the game's object tree in code, the way the editor's saved scene and prefabs would
 * provide it, and hands back the GameManager. Build registers the prefabs and creates an inactive
 * root holding the manager, camera, background, location and GUI canvas. It fills the inspector
 * fields and only then activates the root, so every Awake sees a fully wired tree. Node creates or
 * reuses each part of a slash-separated path. Add, Label and ButtonAt put components on such
 * nodes, Sized sets a RectTransform size, and Set writes private serialized fields by reflection.
 */
using System.Reflection;
using ProgressBar;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs hold, as the Unity editor would have saved them:
/// the objects the scripts look up by name, their components and inspector fields, and the
/// buttons wired to the scripts. No art.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The current scene root, kept so that a later Build can destroy the previous scene first.
    /// </summary>
    public static GameObject Root;

    public static GameManager Build()
    {
        if (Root != null)
        {
            Object.Destroy(Root);
            // A zero-second frame lets the pending Destroy take effect before a new scene with the
            // same object names is built.
            PlayerLoop.RunFrame(0);
        }
        // Prefabs are registered before the root is activated, so they can be loaded by name as
        // soon as the scene's scripts start.
        RegisterPrefabs();

        Root = new GameObject("Scene");
        // While the root is inactive, Unity defers Awake on everything added below it, so
        // GameManager.Awake cannot run before GUI, location and background are assigned.
        Root.SetActive(false);

        var manager = Add<GameManager>(Root, "GameManager");
        var camera = Add<Camera>(Root, "Main Camera");
        manager.background = Add<Background>(Root, "Background");
        manager.location = Add<Location>(Root, "Location");
        manager.GUI = BuildGUI();

        Root.SetActive(true);
        return manager;
    }

    static GUIManager BuildGUI()
    {
        var gui = Add<GUIManager>(Root, "GUI");
        var canvas = (RectTransform)gui.transform;
        // The canvas spans the screen and its centre sits at half the screen size, for example
        // (960, 540) on a 1920 by 1080 screen.
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        GameObject g = gui.gameObject;

        var normalMode = Add<NormalMode>(g, "NormalMode");
        gui.normalMode = normalMode;
        normalMode.coinsText = Label(normalMode.gameObject, "TextCoins");
        normalMode.crystalsText = Label(normalMode.gameObject, "TextCrystals");
        normalMode.levelText = Label(normalMode.gameObject, "TextLevel");
        var bankButton = ButtonAt(normalMode.gameObject, "ButtonBank", gui.ShowBankWithGold);
        // The indicator lives under the bank button and shows the count that
        // GUIManager.UpdateIndicators passes to it.
        gui.bankButtonIndicator = Add<ButtonIndicator>(bankButton.gameObject, "Indicator");
        var indicator = gui.bankButtonIndicator;
        indicator.backgroundRed = Node(indicator.gameObject, "BackgroundRed");
        indicator.backgroundGreen = Node(indicator.gameObject, "BackgroundGreen");
        indicator.contentAlert = Node(indicator.gameObject, "ContentAlert");
        indicator.contentCheck = Node(indicator.gameObject, "ContentCheck");
        indicator.contentNumber = Label(indicator.gameObject, "ContentNumber").gameObject;
        ButtonAt(normalMode.gameObject, "ButtonSuitcase", () => gui.showWindow("SuitcaseWindow"));
        ButtonAt(normalMode.gameObject, "ButtonAction25", () => gui.showWindow("Action25Window"));

        gui.timerIndicators = Node(g, "TimerIndicators");
        gui.safeAreaBottomPanel = Node(g, "SafeAreaBottomPanel");
        // These panels start hidden; GUIManager switches them on when needed.
        gui.advicePanel = Node(g, "AdvicePanel", false);
        gui.bottomPanel = Node(g, "BottomPanel", false);
        Add<Image>(gui.bottomPanel, "Icon");
        // No listener here: ShowBottomPanelForCropsAndAnimals clears this button's listeners and
        // sets its own each time it shows the panel.
        ButtonAt(gui.bottomPanel, "Button", null);
        gui.speedUpPanel = Node(g, "SpeedUpPanel", false);
        BuildShopCard(g);

        gui.backgroundOverlay = Node(g, "BackgroundOverlay", false);
        Sized(gui.backgroundOverlay.AddComponent<Image>(), Screen.width, Screen.height);
        // A tap on the overlay is forwarded to emptySpaceTap on the window held in
        // GUIManager.CurrentVisibleWindow.
        gui.backgroundOverlay.AddComponent<Button>().onClick.AddListener(() => gui.CurrentVisibleWindow.GetComponent<Window>().emptySpaceTap());

        BuildBankWindow(g);
        BuildBuyWindow(g);
        BuildLevelUpWindow(g);
        BuildAction25Window(g, gui);
        BuildSuitcaseWindow(g);
        var finalize = Window<FinalizeWindow>(g, "FinalizeWindow");
        // FinalizeWindow.Awake looks up ItemContainer and ItemContainer/Item, so the template must
        // exist under exactly these names.
        ItemTemplate(Node(finalize.gameObject, "ItemContainer"));
        BuildRockPlantWindow(g);
        Window<Window>(g, "Mine");
        Window<Window>(g, "StorageWindow");
        Window<Window>(g, "WorkshopWindow");

        // The tutorial popup covers the whole screen and starts hidden.
        gui.TutorialPopup = Sized(Add<Image>(g, "TutorialPopup"), Screen.width, Screen.height).gameObject;
        gui.TutorialPopup.SetActive(false);
        // ShowAnimTextMessage activates this label and hides it again after ANIM_TEXT_MESSAGE_TIME
        // seconds.
        gui.animTextMessage = Label(g, "AnimTextMessage");
        gui.animTextMessage.gameObject.SetActive(false);
        return gui;
    }

    static void BuildBankWindow(GameObject g)
    {
        var bank = Window<BankWindow>(g, "BankWindow");
        GameObject w = bank.gameObject;
        string[] tabs = { "Gold", "Crystals", "Vip", "Special" };
        for (int i = 0; i < tabs.Length; i++)
        {
            // Each lambda needs its own copy: a for loop shares one variable i, so capturing i
            // directly would make every tab button pass 4.
            int tab = i;
            ButtonAt(w, "Tab" + tabs[i] + "Passive", () => bank.SwitchTab(tab));
            Node(w, "Tab" + tabs[i] + "Active");
        }
        var rows = new[] { Node(w, "Content1"), Node(w, "Content2") };
        for (int i = 1; i <= 6; i++)
        {
            // Slots 1 to 3 go in Content1 and slots 4 to 6 in Content2, since (i - 1) / 3 is 0 for
            // i = 1..3 and 1 for i = 4..6.
            var slot = ButtonAt(rows[(i - 1) / 3], "Slot" + i, null).gameObject;
            Label(slot, "TextProduct/TextCount");
            Node(slot, "TextProduct/IconGold");
            Node(slot, "TextProduct/IconCrystals");
            Label(slot, "Price/TextPrice");
            slot.AddComponent<BankSlot>();
        }
        // The ad slot sits in the first row with only a count label and no price.
        Label(ButtonAt(rows[0], "SlotAd", null).gameObject, "TextProduct/TextCount");

        var vip = Node(w, "ContentVIP");
        for (int i = 1; i <= 2; i++)
        {
            var slot = ButtonAt(vip, "Slot" + i, null).gameObject;
            Label(slot, "Header");
            Label(slot, "Subheader");
            Add<Image>(slot, "Image");
            Label(slot, "Features/Feature1/Text1");
            Label(slot, "Features/Feature2/Text1");
            Label(slot, "Prices/Price/TextPrice");
            Label(slot, "Prices/Price/TextCurrency");
            Label(slot, "Prices/Period");
            Node(slot, "Check");
            Label(slot, "VIP_ActiveText");
            slot.AddComponent<BankVipSlot>();
        }

        var packs = Node(w, "ContentPacks");
        for (int i = 1; i <= 3; i++)
        {
            var slot = ButtonAt(packs, "Slot" + i, null).gameObject;
            Label(slot, "Header");
            Label(slot, "Subheader");
            for (int item = 1; item <= 4; item++)
            {
                // Items pair up into rows: (item + 1) / 2 puts items 1 and 2 in IconsRow1 and
                // items 3 and 4 in IconsRow2.
                Label(Add<Image>(slot, "Items/IconsRow" + ((item + 1) / 2) + "/Item" + item).gameObject, "TextCount");
            }
            foreach (var price in new[] { "Price", "PriceNew" })
            {
                Label(slot, price + "/TextPrice");
                Label(slot, price + "/TextCurrency");
            }
            // Crossing lands under the Price node made above, because Node reuses the parts of a
            // path that already exist.
            Node(slot, "Price/Crossing");
            Node(slot, "Done");
            for (int icon = 1; icon <= 5; icon++)
            {
                Node(slot, "icons/s_bank_icon_vip_ill" + icon);
            }
            slot.AddComponent<BankSpecialCard>();
        }
        // The timer becomes a fourth child of ContentPacks, placed after the three slots.
        Label(packs, "Timer/TextTimer");
        Label(w, "TextWait");
    }

    static void BuildBuyWindow(GameObject g)
    {
        var buy = Window<BuyWindow>(g, "BuyWindow");
        ItemTemplate(Node(buy.gameObject, "ItemContainer"));
        // The green button passes true and the close button passes false to the same onAction.
        Label(ButtonAt(buy.gameObject, "Buttons/GreenButton", () => buy.onAction(true)).gameObject, "Count");
        ButtonAt(buy.gameObject, "Buttons/VideoAdButton", buy.OnBuyForAd);
        ButtonAt(buy.gameObject, "Buttons/CloseButton", () => buy.onAction(false));
    }

    static void BuildLevelUpWindow(GameObject g)
    {
        var levelUp = Window<LevelUpWindow>(g, "LevelUpWindow");
        GameObject w = levelUp.gameObject;
        Label(w, "Level");
        Add<ScrollRect>(w, "ScrollView");
        Add<Scrollbar>(w, "ScrollView/ScrollbarHorizontal");
        // The item template sits inside the scroll view's content and carries an extra child named
        // LableNew.
        Node(ItemTemplate(Node(w, "ScrollView/Viewport/Content")), "LableNew");
        ButtonAt(w, "ButtonLeft", levelUp.ScrollToLeft);
        ButtonAt(w, "ButtonRight", levelUp.ScrollToRight);
    }

    static void BuildAction25Window(GameObject g, GUIManager gui)
    {
        var action = Window<Action25Window>(g, "Action25Window");
        Add<SkeletonGraphic>(action.gameObject, "Animation");
        Label(action.gameObject, "TextTimer");
        Node(action.gameObject, "Crystals");
        Node(action.gameObject, "Coins");
        ButtonAt(action.gameObject, "ButtonBank", action.GoToBankWindow);
    }

    static void BuildSuitcaseWindow(GameObject g)
    {
        var suitcase = Window<SuitcaseWindow>(g, "SuitcaseWindow");
        GameObject w = suitcase.gameObject;
        suitcase.timerLabel = Label(w, "TextTimer");
        suitcase.countLabel = Label(w, "TextCount");
        suitcase.lockImage = Node(w, "Lock");
        suitcase.progress = Add<ProgressBarBehaviour>(w, "Progress");
        // The suitcase window's fields are public, so they are assigned directly rather than
        // through Set.
        suitcase.buyButton = ButtonAt(w, "ButtonBuy", suitcase.BuySuitcase);
        suitcase.buyButtonLabel = Label(suitcase.buyButton.gameObject, "Text");
        suitcase.buyButtonDisabled = ButtonAt(w, "ButtonBuyDisabled", null);
        suitcase.buyButtonDisabledLabel = Label(suitcase.buyButtonDisabled.gameObject, "Text");
    }

    static void BuildRockPlantWindow(GameObject g)
    {
        // The object name differs from the class; GUIManager finds windows by object name, so this
        // one is shown as MineCombineWindow.
        var window = Window<RockPlantWindow>(g, "MineCombineWindow");
        GameObject w = window.gameObject;
        foreach (var text in new[] { "infoText", "infoTextReady", "timer", "finalizeCost", "timerReady" })
        {
            // Each label's node name equals the private field it fills, so one string serves both.
            Set(window, text, Label(w, text));
        }
        Set(window, "finalizeButton", ButtonAt(w, "finalizeButton", window.OnSpeedUp));
        Set(window, "toMineButton", ButtonAt(w, "toMineButton", window.OnMineClick));
    }

    static void BuildShopCard(GameObject g)
    {
        var card = Add<ShopCard>(g, "ShopCard");
        var info = Add<ShopInfoCard>(card.gameObject, "InfoCard");
        card.infoCard = info;
        var main = Add<CanvasGroup>(info.gameObject, "Main");
        var description = Add<CanvasGroup>(info.gameObject, "Description");
        // The description group starts hidden; the info and back buttons call ShowDescriptionPanel
        // and ShowMainPanel to switch between the groups.
        description.gameObject.SetActive(false);
        Set(info, "mainGroup", main);
        Set(info, "descriptionGroup", description);
        Set(info, "descriptionLabel", Label(description.gameObject, "TextDescription"));
        Set(info, "infoButton", ButtonAt(main.gameObject, "ButtonInfo", info.ShowDescriptionPanel).gameObject);
        ButtonAt(description.gameObject, "ButtonBack", info.ShowMainPanel);
    }

    static void RegisterPrefabs()
    {
        var hint = Prefab("HintPanel");
        Sized(hint.AddComponent<Image>(), 300, 120);
        Label(hint, "TextName");
        Label(hint, "TextDesc");

        var craft = Prefab("CraftPanel");
        craft.AddComponent<Button>();
        for (int i = 1; i <= 6; i++)
        {
            Add<Image>(craft, "Product" + i);
        }

        foreach (var name in new[] { "BedBuilding", "HeroBuilding", "AnimalBuilding", "MineBuilding" })
        {
            // These building kinds need only the base Building component.
            Prefab(name).AddComponent<Building>();
        }

        var tree = Prefab("TreeBuilding").AddComponent<TreeBuilding>();
        // The tree's stage objects are its children; Program finds the current stage as the first
        // active one.
        tree.stateOne = Node(tree.gameObject, "StateOne");
        tree.stateTwo = Node(tree.gameObject, "StateTwo");
        tree.stateThree = Node(tree.gameObject, "StateThree");
        tree.stateReady = Node(tree.gameObject, "StateReady");
        tree.stateDead = Node(tree.gameObject, "StateDead");

        var warehouse = Prefab("WarehouseBuilding");
        Node(warehouse, "ScaleObject/Building");
        for (int i = 2; i <= 5; i++)
        {
            Add<SkeletonAnimation>(warehouse, "ScaleObject/Building" + i);
        }
        // The script is added after its children exist, because AddComponent on an active object
        // runs Awake at once.
        warehouse.AddComponent<WarehouseBuilding>();

        var workshop = Prefab("WorkshopBuilding");
        Add<SkeletonAnimation>(workshop, "ScaleObject/Building");
        workshop.AddComponent<WorkshopBuilding>();

        var rockPlant = Prefab("RockPlantBuilding");
        var skeleton = Add<SkeletonAnimation>(rockPlant, "ScaleObject/Building");
        // The skeleton goes into the private field named animation.
        Set(rockPlant.AddComponent<RockPlantBuilding>(), "animation", skeleton);
    }

    static GameObject ItemTemplate(GameObject container)
    {
        // Every item template is a 100 by 100 image with a hint component and a Text child that
        // windows fill with counts.
        var item = Sized(Add<Image>(container, "Item"), 100, 100).gameObject;
        item.AddComponent<ItemWithHint>();
        Label(item, "Text");
        return item;
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // The prefab object has no parent, so destroying Root does not remove it.
        Resources.Register(name, prefab);
        return prefab;
    }

    static T Window<T>(GameObject gui, string name) where T : Window
    {
        // Windows are 800 by 500 and start inactive until showWindow activates them.
        var window = Sized(Add<T>(gui, name), 800, 500);
        window.gameObject.SetActive(false);
        return window;
    }

    /// <summary>
    /// The child at the path under parent, made with the path's missing parts.
    /// </summary>
    static GameObject Node(GameObject parent, string path, bool active = true)
    {
        Transform current = parent.transform;
        // Existing parts are reused, so paths like Prices/Price/TextPrice and
        // Prices/Price/TextCurrency share their parent nodes.
        foreach (var name in path.Split('/'))
        {
            Transform child = current.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                // Passing false keeps the new child's local position values instead of adjusting
                // them to hold a world position.
                child.SetParent(current, false);
            }
            current = child;
        }
        // Only the last node gets the active flag, while parts created on the way stay active.
        // Calling this again with the default reactivates an existing node.
        current.gameObject.SetActive(active);
        return current.gameObject;
    }

    static T Add<T>(GameObject parent, string path) where T : Component
    {
        return Node(parent, path).AddComponent<T>();
    }

    static Text Label(GameObject parent, string path)
    {
        return Add<Text>(parent, path);
    }

    static Button ButtonAt(GameObject parent, string path, UnityAction onClick)
    {
        var button = Add<Button>(parent, path);
        // A null handler leaves the button with no listener, for buttons whose action is set
        // elsewhere or not needed.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static T Sized<T>(T component, float width, float height) where T : Component
    {
        ((RectTransform)component.transform).sizeDelta = new Vector2(width, height);
        return component;
    }

    /// <summary>
    /// Fills a private [SerializeField] as the inspector does.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a misspelled name, which makes SetValue throw. Private fields
        // declared only in a base class are not found, because the lookup is on the runtime type.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
