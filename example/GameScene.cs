// The engine's part: builds the scene and the Resources prefabs as the game's scene files would,
// with the fields set, then activates the scene.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game in code: scene objects under one root, then screen and icon prefabs registered
/// in Resources by name. Program.Main calls Build once, before the first frame.
/// </summary>
public static class GameScene
{
    /// <summary>The fixed frame step, in seconds.</summary>
    public const float Step = 0.02f;

    public static void Build()
    {
        var scene = new GameObject("Scene");
        // Unity gives components under an inactive root no Awake or OnEnable until the root is
        // activated, so every field set below is in place before any of them runs.
        scene.SetActive(false);
        var root = scene.transform;

        Add<Inventory>("Inventory", root);
        Add<DailyRewardManager>("DailyRewardManager", root);

        var sfx = Add<SFXManager>("SFXManager", root);
        sfx.gameObject.AddComponent<AudioSource>();
        // Each clip is silent and only its length matters: 0.2 s makes 8820 samples at 44100 Hz.
        sfx.buttonSound = Clip("button", 0.2f);
        sfx.hackSound = Clip("hack", 0.3f);
        sfx.bombSounds = new[] { Clip("bomb1", 1f), Clip("bomb2", 1f) };
        sfx.bombDefusedSound = Clip("bomb defused", 1.5f);

        var menu = Add<MainMenuViewController>("MainMenu", root);
        menu.IsRootViewController = true;
        Toolbar(menu);
        // The speed labels start empty, and Program.Screen leaves out empty text, so they show
        // nothing until some text is set.
        menu.hackingSpeedLabel = Label(menu.transform, "");
        menu.hackManagerSpeedLabel = Label(menu.transform, "");
        menu.defuseSpeedLabel = Label(menu.transform, "");
        menu.defuseKitSpeedLabel = Label(menu.transform, "");
        menu.rateGameBtn = Btn(menu.transform, "Rate").gameObject;
        // Not kept in a field: the host's freecase command calls AdManager directly.
        Btn(menu.transform, "Free Case Video");
        var doubleButton = Btn(menu.transform, "Double Earnings Video");
        var durationButton = Btn(menu.transform, "");
        durationButton.gameObject.SetActive(false);

        var ads = Add<AdManager>("AdManager", root);
        ads.doubleEarningsButton = durationButton.gameObject;
        // The true argument takes in inactive children. durationButton was just hidden, so without
        // it the array would be empty and [0] would throw. Element 0 is the label Btn added.
        ads.durationText = durationButton.GetComponentsInChildren<Text>(true)[0];

        var toolbar = Add<BottomToolbar>("BottomToolbar", root);
        toolbar.stayOpen = true;
        toolbar.disableOtherUIElements = false;
        // Only Hack is kept in a field; the host's toolbar commands call OpenInventory, OpenPerks
        // and the rest directly, so the other four buttons are only listed.
        toolbar.hackBtn = Btn(toolbar.transform, "Hack");
        foreach (var title in new[] { "Inventory", "Perks", "Shop", "Ranks" })
        {
            Btn(toolbar.transform, title);
        }

        var ranks = Add<RanksViewController>("Ranks", root);
        Toolbar(ranks);
        ranks.currentRankImage = Add<Image>("CurrentRankImage", ranks.transform);
        ranks.currentRankName = Label(ranks.transform, "");
        ranks.nextRankImage = Add<Image>("NextRankImage", ranks.transform);
        ranks.nextRankName = Label(ranks.transform, "");
        ranks.moneyRequiredLabel = Label(ranks.transform, "");
        ranks.tapcountRequiredLabel = Label(ranks.transform, "");
        ranks.casesOpenedLabel = Label(ranks.transform, "");

        // Registered before activation, so every Resources name exists when the scene's components
        // first run.
        BuildPrefabs();
        scene.SetActive(true);
    }

    /// <summary>
    /// Each prefab root is made inactive and outside the scene, wired, then registered. Child
    /// prefabs such as CaseIcon are registered too and also stored in their screen's field.
    /// </summary>
    private static void BuildPrefabs()
    {
        var alert = Prefab<ZALVITIAAlertViewController>();
        // Not animated: an alert's animation would end the other screens' tweens, the reel's too.
        // It stays open until answered, whatever screen opens.
        alert.AnimateViewController = false;
        alert.stayOpen = true;
        alert.windowTitleLabel = Label(alert.transform, "");
        alert.textBody = Label(alert.transform, "");
        // The OK button gets a node of its own because Program.AlertButtons lists every Button
        // under the master button's parent. Close stays outside that node, and so out of the alert
        // N numbering.
        alert.masterButtonPrefab = Btn(Node("Buttons", alert.transform).transform, "OK");
        alert.closeBtn = Btn(alert.transform, "Close");
        Register(alert, "AlertViewController");

        var award = Prefab<ItemAwardView>();
        award.itemIcon = Icon<ItemIcon>(Node("Item", award.transform));
        Register(award, "ItemAwardView");

        var inventory = Prefab<InventoryViewController>();
        Toolbar(inventory);
        inventory.caseFilterButton = Toggle(inventory.transform, "Cases");
        inventory.skinFilterButton = Toggle(inventory.transform, "Skins");
        Btn(inventory.transform, "Case Shop");
        inventory.scrollView = Add<ScrollRect>("Scroll", inventory.transform);
        inventory.caseContent = Grid(inventory.scrollView.transform);
        inventory.skinContent = Grid(inventory.scrollView.transform);
        var caseIcon = Prefab<CaseIcon>();
        caseIcon.itemImage = Add<Image>("Image", caseIcon.transform);
        caseIcon.openCaseLabel = Label(caseIcon.transform, "");
        caseIcon.caseNameLabel = Label(caseIcon.transform, "");
        caseIcon.casePriceLabel = Label(caseIcon.transform, "");
        inventory.casIconPrefab = Register(caseIcon, "CaseIcon");
        // Prefab has already added the SkinIcon, so Icon finds it and only adds the image, labels
        // and ribbon.
        var skinIcon = Icon<SkinIcon>(Prefab<SkinIcon>().gameObject);
        skinIcon.priceLabel = Label(skinIcon.transform, "");
        inventory.skinIconPrefab = Register(skinIcon, "SkinIcon");
        Register(inventory, "InventoryViewController");

        var caseShop = Prefab<CaseShopViewController>();
        caseShop.content = Grid(caseShop.transform);
        var shopButton = Prefab<CaseShopButton>();
        shopButton.caseImage = Add<Image>("Image", shopButton.transform);
        shopButton.nameLabel = Label(shopButton.transform, "");
        shopButton.priceLabel = Label(shopButton.transform, "");
        caseShop.caseShopBtnPrefab = Register(shopButton, "CaseShopButton");
        Register(caseShop, "CaseShopViewController");

        BuildCaseOpening();

        var perks = Prefab<PerksViewController>();
        Toolbar(perks);
        // Array order is the index that the host's upgrade N uses: 0 HackSpeed to 3 DefuseKit.
        // Level i's value and price sit at index i of the two arrays. Level 0 is free, and its
        // value equals DataHolder's default for that step (0.05, 0, 1, 0).
        perks.perks = new[]
        {
            AddPerk(perks, Perk.PerkType.HackSpeed, new[] { 0.05f, 0.1f, 0.25f, 0.5f, 1f }, new[] { 0f, 5f, 15f, 40f, 100f }),
            AddPerk(perks, Perk.PerkType.HackManager, new[] { 0f, 0.01f, 0.05f, 0.1f, 0.25f }, new[] { 0f, 10f, 30f, 75f, 200f }),
            AddPerk(perks, Perk.PerkType.DefuseSpeed, new[] { 1f, 2f, 3.5f, 5f, 10f }, new[] { 0f, 5f, 15f, 40f, 100f }),
            AddPerk(perks, Perk.PerkType.DefuseKit, new[] { 0f, 0.05f, 0.1f, 0.25f, 0.5f }, new[] { 0f, 10f, 30f, 75f, 200f })
        };
        Register(perks, "PerksViewController");

        var shop = Prefab<ShopViewController>();
        Toolbar(shop);
        // Five money packs with no field. The host buys by index into Unibill's product list: 0 to
        // 4 here, and 5 for remove ads.
        foreach (var title in new[] { "$10", "$25", "$50", "$100", "$250" })
        {
            Btn(shop.transform, title);
        }
        shop.removeAdsButton = Btn(shop.transform, "Remove Ads").gameObject;
        Register(shop, "ShopViewController");

        var rate = Prefab<RateGameViewController>();
        // Not wired: the ratenow, later and never commands call the screen's methods directly.
        Label(rate.transform, "Enjoying the game? Please rate it!");
        Btn(rate.transform, "Rate");
        Btn(rate.transform, "Later");
        Btn(rate.transform, "Never");
        Register(rate, "RateGameViewController");

        var download = Prefab<DownloadVC>();
        download.downloadText = Label(download.transform, "Downloading...");
        download.descriptionText = Label(download.transform, "Getting the latest game data");
        Register(download, "DownloadVC");
    }

    /// <summary>
    /// The reel prefab: five pooled items on a strip, a pointer, an overlay holding the Open
    /// button, and a list of the case's contents.
    /// </summary>
    private static void BuildCaseOpening()
    {
        var opening = Prefab<CaseOpeningViewController>();
        // A fresh reel for every case: the screen is destroyed when it closes.
        opening.RemoveInstanceAfterClose = true;
        opening.gameObject.AddComponent<AudioSource>();
        opening.openingSound = Clip("case opening", 6f);
        opening.caseNameLabel = Label(opening.transform, "");
        var reel = Node("Reel", opening.transform);
        opening.upperContentContainer = reel.transform;
        opening.scroller = reel.AddComponent<ScrollRect>();
        // The array length and the loop bound are both 5 and must stay equal; otherwise slots stay
        // null or the loop runs past the array.
        opening.poolElements = new ScrollViewPoolElement[5];
        for (int i = 0; i < 5; i++)
        {
            var element = Add<ScrollViewPoolElement>("ReelItem", reel.transform);
            Icon<ItemIcon>(element.gameObject);
            ((RectTransform)element.transform).anchoredPosition = new Vector2(210f * i, 0f);
            opening.poolElements[i] = element;
        }
        opening.indicator = Add<ItemIndicator>("Pointer", opening.transform);
        // Items sit 210 apart, at x 0, 210, 420, 630 and 840, so the pointer at 420 lines up with
        // index 2, the middle one.
        opening.indicator.transform.localPosition = new Vector3(420f, 0f, 0f);
        opening.indicator.gameObject.SetActive(false);
        // The host's spin command is refused unless this overlay is active.
        opening.hideOverlay = Node("Overlay", opening.transform);
        Btn(opening.hideOverlay.transform, "Open");
        opening.collectionView = Add<CaseCollectionView>("Contents", opening.transform);
        opening.collectionView.contentContainer = Node("Items", opening.collectionView.transform).transform;
        // The ItemIcon prefab is built, filled by Icon, registered and handed to the collection
        // view in one expression.
        opening.collectionView.itemiconPrefab = Register(Icon<ItemIcon>(Prefab<ItemIcon>().gameObject), "ItemIcon");
        Register(opening, "CaseOpeningViewController");
    }

    /// <summary>
    /// A screen of the toolbar: it replaces the one open.
    /// </summary>
    private static void Toolbar<T>(FMGUIViewController<T> screen) where T : FMGUIViewController<T>, new()
    {
        screen.closeOtherActiveViewControllers = true;
    }

    /// <summary>
    /// Adds one perk under the perks screen, named after its type, with a label and an Upgrade
    /// button.
    /// </summary>
    private static Perk AddPerk(PerksViewController perks, Perk.PerkType type, float[] values, float[] prices)
    {
        var perk = Add<Perk>(type.ToString(), perks.transform);
        perk.perkType = type;
        perk.levelValues = values;
        perk.levelPrices = prices;
        Label(perk.transform, type.ToString());
        Btn(perk.transform, "Upgrade");
        return perk;
    }

    private static GameObject Node(string name, Transform parent)
    {
        var go = new GameObject(name);
        // With false, the new object keeps its local position, rotation and scale rather than its
        // world pose, so it sits at the parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    private static Text Label(Transform parent, string text)
    {
        var label = Add<Text>("Text", parent);
        label.text = text;
        return label;
    }

    private static Button Btn(Transform parent, string title)
    {
        // The object takes the title as its name and a child label repeats it; Program.Screen
        // prints that label in brackets.
        var button = Add<Button>(title, parent);
        Label(button.transform, title);
        return button;
    }

    private static Toggle Toggle(Transform parent, string title)
    {
        var toggle = Add<Toggle>(title, parent);
        Label(toggle.transform, title);
        return toggle;
    }

    /// <summary>A content rect of three columns.</summary>
    private static RectTransform Grid(Transform parent)
    {
        var grid = Add<AutoGridLayout>("Content", parent);
        // The column settings are private fields, so they are set by reflection. If either name
        // changes, GetField returns null and SetValue throws, stopping Build.
        typeof(AutoGridLayout).GetField("m_IsColumn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, true);
        typeof(AutoGridLayout).GetField("m_Column", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, 3);
        grid.rectTransform.sizeDelta = new Vector2(960f, 720f);
        return grid.rectTransform;
    }

    /// <summary>Gives an item icon its image, labels and rarity ribbon.</summary>
    private static T Icon<T>(GameObject go) where T : ItemIcon
    {
        // A component the object already has is kept, as Prefab<SkinIcon> leaves one; a new one is
        // added only when none is found.
        var icon = go.GetComponent<T>() ?? go.AddComponent<T>();
        // InitWithData writes to the labels and the ribbon, so an icon built without this method
        // would throw there.
        icon.itemImage = Add<Image>("Image", go.transform);
        icon.weaponTypeLabel = Label(go.transform, "");
        icon.skinNameLabel = Label(go.transform, "");
        icon.ribbonImage = Add<Image>("Ribbon", go.transform);
        return icon;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Samples are seconds times 44100, truncated: 1.5 s gives 66150 and 6 s gives 264600. One
        // channel, not streamed.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>A prefab's root, built inactive so that nothing runs before it is registered.</summary>
    private static T Prefab<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static T Register<T>(T prefab, string resourceName) where T : Component
    {
        Resources.Register(resourceName, prefab.gameObject);
        return prefab;
    }
}
