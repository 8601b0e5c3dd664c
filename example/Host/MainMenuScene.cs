// The "MainMenu" scene, as its scene file would hold it: the main menu controller with three areas
// (each a MapManager with its store room, factory, work tower, car and mines, and their level
// data), the wallet with the shared currency table, the walking character, the UI pages, the online
// parts, the shop and ads, and the button bindings the scene made to the game's public methods.
using System;
using System.Collections;
using System.Reflection;
using MyketPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;
using Need = ScrCurrencyManager.CurrencyNeeded;
using Cur = ScrCurrencyManager.CurrencyName;

/// <summary>
/// Builds the whole main menu scene in code: it creates every root object, adds the components and
/// fills in their fields. Build is the one public entry point. The private helpers below create one
/// area, page or widget each and return what they made, so Build can link the pieces together.
/// </summary>
public static class MainMenuScene
{
    // Places in the shared currency table (Currencies.cs), found by name.
    static readonly int COIN = Currencies.Index("COIN"), GEM = Currencies.Index("GEM"), COAL = Currencies.Index("Coal"),
        COPPER = Currencies.Index("Copper"), IRON = Currencies.Index("Iron"), SILVER = Currencies.Index("Silver"),
        GOLD = Currencies.Index("Gold"), VIDEO = Currencies.Index("Video"), TUTURIAL = Currencies.Index("tuturial"),
        MIN_01 = Currencies.Index("Min_01"), ATHAR_01 = Currencies.Index("Athar_01");

    // Per area: price multiplier, what opens it (relics, "Athar"), its price, factory input/output,
    // work tower output, first stock of the store room, and its mines (type, price).
    static readonly int[] Mult = { 1, 5, 20 };
    static readonly Need[] OpenNeed = { N(ATHAR_01, 0), N(ATHAR_01, 3), N(ATHAR_01 + 1, 3) };
    /// <summary>
    /// Coin price of each area: area 0 costs nothing, area 1 costs 5000 and area 2 costs 20000.
    /// </summary>
    static readonly Need[] AreaPrice = { N(COIN, 0), N(COIN, 5000), N(COIN, 20000) };
    /// <summary>
    /// Read at the same area index, these form a chain: area 0's factory turns coal into iron, area
    /// 1's turns iron into silver, and area 2's turns silver into gold. The work towers make
    /// copper, iron and silver.
    /// </summary>
    static readonly int[] FactoryIn = { COAL, IRON, SILVER }, FactoryOut = { IRON, SILVER, GOLD }, TowerOut = { COPPER, IRON, SILVER };
    /// <summary>
    /// Area 0's store room starts with 5 coal and 3 copper. Area 1's starts with 5 iron and area
    /// 2's with 3 silver.
    /// </summary>
    static readonly Need[][] FirstStock = { new[] { N(COAL, 5), N(COPPER, 3) }, new[] { N(IRON, 5) }, new[] { N(SILVER, 3) } };
    static readonly Underground.NameMine[][] MineTypes =
    {
        new[] { Underground.NameMine.Tou_01, Underground.NameMine.Mine_01 },
        new[] { Underground.NameMine.Mine_02 }, new[] { Underground.NameMine.Mine_03 },
    };
    /// <summary>
    /// Area 0's first mine is free and its second costs 300 coins. Area 2's mine is paid for with 3
    /// of the video currency instead of coins.
    /// </summary>
    static readonly Need[][] MinePrices = { new[] { N(COIN, 0), N(COIN, 300) }, new[] { N(GEM, 5) }, new[] { N(VIDEO, 3) } };

    // World x of the buildings; the screen shows world x from -2.8 to 2.8 (x pixel = 540 + 192 x).
    const float StoreX = -2.2f, FactoryX = -0.8f, TowerX = 0.8f, CarX = 2.2f;

    /// <summary>
    /// Short builders for the currency records: N makes an amount of the currency at a table index,
    /// and C names a currency by its index.
    /// </summary>
    static Need N(int index, int count) { return new Need { index = index, count = count }; }
    static Cur C(int index) { return new Cur { index = index }; }
    /// <summary>
    /// Every visible string written into the game's fields goes through Fa.faConvert first.
    /// </summary>
    static string F(string s) { return Fa.faConvert(s); }

    /// <summary>
    /// Builds the scene. Roots: MainCamera, Canvas (the UI), Managers (Currency, Inventory, Input,
    /// Touch, Sound, GameCenter, Shop, ChekVersion), MainMenu (ScrMainMenuController), World
    /// (Mahdiyar and Area0..2 with their buildings).
    /// </summary>
    public static void Build()
    {
        // B.Obj gets its component types as extra arguments. Here the camera is added in the same
        // call.
        GameObject camera = B.Obj("MainCamera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        // The canvas root comes before the managers: roots are torn down in this order when the
        // scene is left, so the tutorials' and power-up rows' OnDisable still reach the wallet.
        GameObject canvas = B.Obj("Canvas");
        GameObject managers = B.Obj("Managers");
        // Every manager is a child of the one "Managers" root, so they are torn down together with
        // it.
        ScrCurrencyManager wallet = B.Add<ScrCurrencyManager>(managers, "Currency");
        InventoryController bag = B.Add<InventoryController>(managers, "Inventory");
        B.Add<InputManager>(managers, "Input");
        TouchManager touch = B.Add<TouchManager>(managers, "Touch");
        ScrSoundController sound = B.Add<ScrSoundController>(managers, "Sound");
        // The sound controller plays through an AudioSource placed on its own object.
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.clips = B.SoundClips();
        GameCenter gameCenter = B.Add<GameCenter>(managers, "GameCenter");
        ShopHelper shop = B.Add<ShopHelper>(managers, "Shop");
        ChekVersion chekVersion = B.Add<ChekVersion>(managers, "ChekVersion");

        // The menu controller is its own root, separate from Canvas and World.
        GameObject menuRoot = B.Obj("MainMenu", null, typeof(ScrMainMenuController));
        ScrMainMenuController menu = menuRoot.GetComponent<ScrMainMenuController>();
        menu.showLogs = true;
        GameObject world = B.Obj("World");
        Transform ui = canvas.transform;

        // ---- wallet, HUD and messages ----
        wallet.Currencyies = Currencies.Table();
        Transform hud = Node("HUD", ui);
        foreach (int i in new[] { COIN, GEM, VIDEO })
        {
            Image icon = B.Image(wallet.Currencyies[i].name, hud, wallet.Currencyies[i].sprite);
            // Each currency gets one count label, held in an array.
            wallet.Currencyies[i].showCount = new[] { B.Text("Count", icon.transform) };
        }
        Transform coinHud = hud.GetChild(0), gemHud = hud.GetChild(1);

        ScrMessageMiniController mini = B.Add<ScrMessageMiniController>(ui, "MessageMini");
        // Both message boxes keep their panel inactive at first.
        mini.panel = Panel("Panel", mini.transform, false);
        mini.message_txt = B.Text("Text", mini.panel.transform);
        mini.action_btn = B.Button("Button", mini.panel.transform);
        mini.action_txt = B.Text("Text", mini.action_btn.transform);
        ScrMessageController message = B.Add<ScrMessageController>(ui, "Message");
        message.panel = Panel("Panel", message.transform, false);
        message.title_txt = B.Text("Title", message.panel.transform);
        message.message_txt = B.Text("Text", message.panel.transform);
        message.type_img = B.Image("Type", message.panel.transform);
        message.close_btn = B.Button("Close", message.panel.transform);
        message.typeSprites = new[] { B.Sprite("Normal"), B.Sprite("Happy"), B.Sprite("Amazing"), B.Sprite("Nervous") };

        // ---- area selector: Canvas/Areas/AreaN (enter), .../Buy (price label), .../Lock, Athar0..2 ----
        GameObject selector = Panel("Areas", ui, true);
        menu.selectorPlace = selector;
        menu.Mines = new ScrMainMenuController.Mine[3];

        // ---- bars ----
        Transform bars = Node("Bars", ui);
        menu.showHp = B.Image("HP", bars);
        menu.fullHp_btn = B.Button("FillHP", bars, null, F("پر کردن سلامتی"));
        menu.showO2 = B.Image("O2", bars);
        menu.showLigth = B.Image("Light", bars);
        menu.fillO2_Page = Panel("O2Page", ui, false);
        // Opening the O2 page is wired straight to SetActive. The gem and video buttons below call
        // the menu's speed-up methods and carry the label "1".
        Button o2Button = B.Button("O2Button", bars, () => menu.fillO2_Page.SetActive(true));
        menu.fillO2_Ani = o2Button.gameObject.AddComponent<Animator>();
        B.Button("ByGem", menu.fillO2_Page.transform, menu.SpeedUpO2ByGem, "1");
        B.Button("ByVideo", menu.fillO2_Page.transform, menu.SpeedUpO2ByVideo, "1");
        Close(menu.fillO2_Page.transform);

        // ---- gift bag ----
        menu.bag_btn = B.Button("Bag", ui);
        Transform bagT = menu.bag_btn.transform;
        menu.bag_ani = bagT.gameObject.AddComponent<Animator>();
        menu.bagCountGift_txt = B.Text("Count", bagT);
        // Amounts handed out by the gift bag's coin, small-coin and gem buttons.
        menu.countCoinGift = 500;
        menu.countSmallCoinGift = 100;
        menu.countGemGift = 5;
        B.Button("Coin", bagT, menu.GiveCoinGiftBag);
        B.Button("SmallCoin", bagT, menu.GiveSmallCoinGiftBag);
        B.Button("Gem", bagT, menu.GiveGemGiftBag);
        for (int i = 0; i < 3; i++)
        {
            // The copy gives each closure its own value. The loop variable i is one variable
            // shared by all iterations, so closing over it would hand every button the final 3.
            int index = i;
            B.Button("Athar" + i, bagT, () => menu.GiveAtharGiftBag(index));
        }

        // ---- menu buttons (area view) ----
        Transform buttons = Node("Menu", ui);
        B.Button("Back", buttons, menu.BackToSelectPlace);
        B.Button("Minies", buttons, menu.ShowMinies);
        B.Button("Invertory", buttons, menu.ShowInvertory);

        // ---- inventory page ----
        menu.invertoryPanel = Panel("Invertory", ui, false);
        // Three rows, matching the three relic items that each area defines in Area.
        menu.invertoryItem = new ScrMainMenuController.InvertoryShow[3];
        for (int i = 0; i < 3; i++)
        {
            Transform row = Node("Item" + i, menu.invertoryPanel.transform);
            menu.invertoryItem[i] = new ScrMainMenuController.InvertoryShow
            {
                nameShow_txt = B.Text("Name", row),
                showSprite_img = B.Image("Icon", row),
                info_btn = B.Button("Info", row),
            };
        }
        Close(menu.invertoryPanel.transform);

        // ---- health / O2 / pocket items of the open area: Canvas/Items/<Heart|O2|Pocket0..2> ----
        GameObject itemsPage = Panel("Items", ui, false);
        B.Button("Items", buttons, () => itemsPage.SetActive(true));
        Close(itemsPage.transform);
        // Five rows: Heart, O2 and three pockets. AreaSelector reads them by these positions (0
        // heart, 1 O2, 2 to 4 pockets). Every area's items point at the same row widgets.
        ItemUi[] itemUis = new ItemUi[5];
        string[] itemRows = { "Heart", "O2", "Pocket0", "Pocket1", "Pocket2" };
        for (int i = 0; i < 5; i++) itemUis[i] = new ItemUi(Node(itemRows[i], itemsPage.transform));

        // ---- power-ups (BAG, POWER, LIGTH, COLANG): Canvas/PowerUps/<name>/Upgrade ----
        GameObject powerUps = Panel("PowerUps", ui, false);
        B.Button("PowerUps", buttons, () => powerUps.SetActive(true));
        Close(powerUps.transform);
        // Each call makes four levels. BAG, for instance, gets counts 0, 2, 4 and 6 for 200, 400,
        // 600 and 800 coins.
        LevelUp(powerUps.transform, "BAG", 0, 2);
        LevelUp(powerUps.transform, "POWER", 0, 0.25f);
        LevelUp(powerUps.transform, "LIGTH", 0, 0.25f);
        LevelUp(powerUps.transform, "COLANG", 0, 0.2f);

        // ---- building pages ----
        menu.pageDetail = DetailPage(ui);
        // The same builder makes two upgrade pages, one for factories and one for store rooms.
        menu.upgradeFactoryPanel = UpgradePage("UpgradePage", ui);
        menu.upgradeStoreRoomPanel = UpgradePage("UpgradeStoreRoomPage", ui);

        UnlockNewItemController unlock = B.Add<UnlockNewItemController>(ui, "Unlock");
        // The unlock popup starts hidden, and its image is held to at most 300 by 300.
        unlock.img = B.Obj("Image", unlock.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        unlock.btn = B.Button("Close", unlock.transform);
        unlock.maxSize = new Vector2Int(300, 300);
        unlock.gameObject.SetActive(false);
        menu.unLockShowPanel = unlock;

        // The store room detail widget has its own animator and a compare bar. Its Upgrade button
        // calls the widget's ShowUpgradePanel.
        ShowCapecityStoreRoom storeDetail = B.Add<ShowCapecityStoreRoom>(ui, "StoreRoomDetail");
        storeDetail.anim = storeDetail.gameObject.AddComponent<Animator>();
        storeDetail.progesBar = Compare("Bar", storeDetail.transform);
        B.Button("Upgrade", storeDetail.transform, storeDetail.ShowUpgradePanel);
        menu.storeRoomDetail = storeDetail;

        menu.mineSelector = MineSelector(ui);
        menu.sellPage = SellPage(ui, out ItemSellController firstSellRow);
        // The coin HUD icon is passed in as the target for the car bar's coins.
        menu.progesBarCar = CarBar(ui, coinHud);

        AddItemManager giveItem = B.Add<AddItemManager>(ui, "GiveItem");
        // The pool's prefab is kept under the canvas root.
        giveItem.items = Pool("Pool", giveItem.transform, canvas, typeof(Image));
        menu.giveItemUI = giveItem;
        menu.gemLoactionHUD = gemHud;
        menu.inventory = bag;

        menu.pageRate = Panel("Rate", ui, false);
        B.Button("Rate", menu.pageRate.transform, menu.RateCafeBazar);
        Close(menu.pageRate.transform);

        // ---- tutorials: Canvas/Tutorials/<name>/Arrow ----
        Transform tutorials = Node("Tutorials", ui);
        menu.upgradeFactoryPanel.tutorial = MakeTutorial(tutorials, "Tu_Factory", N(TUTURIAL, 1));
        firstSellRow.tutorial = MakeTutorial(tutorials, "Tu_Sell", N(TUTURIAL, 1));
        Tutorial towerTutorial = MakeTutorial(tutorials, "Tu_WorkTower", N(MIN_01, 1));

        // ---- ground: a tap on it walks the character and lets the buildings see the touch ----
        GameObject ground = B.Obj("Ground", ui, typeof(Image));
        // Index 0 makes the ground the first child of the canvas. UGUI draws it beneath every
        // later sibling, and a raycast hits those siblings before it.
        ground.transform.SetSiblingIndex(0);
        // Both calls run on pointer-down, the touch manager first and then the menu.
        B.Trigger(ground, EventTriggerType.PointerDown, e => { touch.SetClick(); menu.Click(); });

        // ---- character ----
        Transform mahdiyar = Node("Mahdiyar", world.transform);
        mahdiyar.position = Vector3.zero;
        // A trigger collider plus a kinematic Rigidbody2D with zero gravity. The body lets the 2D
        // trigger events with the building zones fire without the character falling or being
        // pushed.
        mahdiyar.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 1f);
        mahdiyar.GetComponent<BoxCollider2D>().isTrigger = true;
        Rigidbody2D body = mahdiyar.gameObject.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.gravityScale = 0;
        menu.mahdiyar = mahdiyar;
        menu.mahdiyarAni = mahdiyar.gameObject.AddComponent<Animator>();
        menu.targetMahdiyar = Vector2.zero;
        menu.speedMove = 3;
        menu.limitX = new Vector2(-2.5f, 2.5f);

        // ---- areas ----
        for (int a = 0; a < 3; a++)
        {
            // Each area gets its world part first, then its selector entry, which holds that
            // MapManager.
            MapManager map = Area(a, world.transform, towerTutorial);
            menu.Mines[a] = AreaSelector(a, selector.transform, menu, map, itemUis);
        }
        // The area view's buttons show and hide with the open area (MapManager.SetItem).
        string[] areaButtons = { "Back", "Minies", "Invertory", "Items", "PowerUps" };
        // This list replaces the one-element itemShow that Area sets. Each area now shows or hides
        // its map plus the five view buttons.
        foreach (ScrMainMenuController.Mine mine in menu.Mines)
        {
            var show = new System.Collections.Generic.List<GameObject> { mine.map.gameObject };
            foreach (string n in areaButtons) show.Add(buttons.Find(n).gameObject);
            mine.map.itemShow = show.ToArray();
        }
        // The view buttons start hidden, because no area is open yet.
        foreach (string n in areaButtons) buttons.Find(n).gameObject.SetActive(false);

        // These two calls must run before the covers list below, because they assign lbpanel, the
        // authentication panels and shopPage, all of which the list reads.
        Online(ui, gameCenter, buttons);
        Shop(ui, shop, wallet, buttons);

        // A rewarded video grants 1 of the video currency. That is the currency that pays for area
        // 2's mine and the O2 speed-up by video.
        RewardVideo video = B.Button("Video", buttons).gameObject.AddComponent<RewardVideo>();
        video.playVideo = video.GetComponent<Button>();
        video.reward = N(VIDEO, 1);
        B.Add<BannerAds>(ui, "Banner").postion = BannerAds.PostionBanner.POSITION_BOTTOM;

        chekVersion.gameName = "MineGame";
        // The update panel has two button layouts, TwoButton (update or cancel) and OneButton
        // (update only). Both hang under one hidden panel.
        chekVersion.panel = Panel("UpdatePanel", ui, false);
        chekVersion.message_txt = B.Text("Message", chekVersion.panel.transform);
        chekVersion.twoButton = Node("TwoButton", chekVersion.panel.transform).gameObject;
        chekVersion.update_btn = B.Button("Update", chekVersion.twoButton.transform);
        chekVersion.cancel_btn = B.Button("Cancel", chekVersion.twoButton.transform);
        chekVersion.oneButton = Node("OneButton", chekVersion.panel.transform).gameObject;
        chekVersion.updateSingle_btn = B.Button("Update", chekVersion.oneButton.transform);

        // The engine's input module: a tap reaches the ground unless a page covers it.
        ground.AddComponent<ScreenTouch>().covers = new[] { selector, menu.invertoryPanel, itemsPage, powerUps, menu.fillO2_Page,
            menu.upgradeFactoryPanel.gameObject, menu.upgradeStoreRoomPanel.gameObject, unlock.gameObject,
            menu.mineSelector.gameObject, menu.sellPage.gameObject, menu.pageRate, wallet.shopPage,
            gameCenter.lbpanel, gameCenter.authentication.selectPanel, gameCenter.authentication.logInPanel,
            gameCenter.authentication.registerInPanel, chekVersion.panel, message.panel };

        // Tutorials are optional (null-checked): the rows, pages and towers without one keep none.
        foreach (GameObject root in new[] { camera, managers, menuRoot, world, canvas })
        {
            Placeholders.Fill(root, "tutorial");
        }
        // Switches the roots on in the listed order. SetActive(true) leaves an already active root
        // as it is.
        foreach (GameObject root in new[] { camera, canvas, managers, menuRoot, world })
        {
            root.SetActive(true);
        }
    }

    // ---- the world part of an area: World/AreaN with StoreRoomN, FactoryN, WorkTowerN, CarN, MinesN ----
    static MapManager Area(int a, Transform world, Tutorial towerTutorial)
    {
        int m = Mult[a];
        MapManager map = B.Add<MapManager>(world, "Area" + a);
        map.gameObject.SetActive(false);
        map.itemShow = new[] { map.gameObject };
        // The area's relic currency, ATHAR_01 + a. Area a + 1 is opened with it (see OpenNeed).
        map.typeInvertory = C(ATHAR_01 + a);
        map.items = new ScrMainMenuController.InvertoryItem[3];
        for (int i = 0; i < 3; i++)
        {
            map.items[i] = new ScrMainMenuController.InvertoryItem
            {
                name = F("اثر " + (i + 1)),
                empety = B.Sprite("Athar_Empty"),
                fill = B.Sprite("Athar_" + a + "_" + i),
                detail = F("یادگاری از معدنچیان قدیم این منطقه"),
            };
        }

        // Building returns the component and hands back the zone's trigger, which is stored on the
        // building on the next lines.
        StoreRoomController store = Building<StoreRoomController>("StoreRoom" + a, map.transform, StoreX, out TriggerCode st);
        map.storeRoom = store;
        store.trigger = st;
        store.touch = store.GetComponent<TouchItemController>();
        store.nameShow = F("انبار");
        store.Items = new System.Collections.Generic.List<StoreRoomController.Item>();
        store.CurrencyNeeded = C(COIN);
        store.pageTarget = Node("Panel", store.transform);
        // The array from FirstStock is assigned as it is, so the same Need records are shared with
        // the static table.
        store.currencies = FirstStock[a];
        store.factoryLvls = new StoreRoomLevelController[2];
        for (int l = 0; l < 2; l++)
        {
            Transform item = Node("L" + l, store.transform);
            ScrProgessBarInScene bar = B.Add<ScrProgessBarInScene>(item, "Bar");
            bar.fill_img = bar.gameObject.AddComponent<Image>();
            // For area 0 (m = 1), level object L1 costs 1000 coins to buy. Its steps cost 400, 500
            // and 700 to upgrade and hold 50, 60 and 70 items.
            store.factoryLvls[l] = new StoreRoomLevelController
            {
                name = store.name + "_L" + l,
                icon = B.Sprite(store.name + "_L" + l),
                item = item.gameObject,
                progessBar = bar,
                buyPrice = N(COIN, 500 * (l + 1) * m),
                levels = new[]
                {
                    new LevelDetailStoreRoom { priceUpgrade = (100 + 300 * l) * m, capecityItem = 20 + 30 * l },
                    new LevelDetailStoreRoom { priceUpgrade = (200 + 300 * l) * m, capecityItem = 30 + 30 * l },
                    new LevelDetailStoreRoom { priceUpgrade = (400 + 300 * l) * m, capecityItem = 40 + 30 * l },
                },
            };
        }

        FactoryController factory = Building<FactoryController>("Factory" + a, map.transform, FactoryX, out TriggerCode ft);
        map.factory = factory;
        factory.trigger = ft;
        factory.touch = factory.GetComponent<TouchItemController>();
        factory.nameShow = F("کارخانه");
        factory.CurrencyNeeded = C(COIN);
        factory.typeItemNeeded = C(FactoryIn[a]);
        factory.typeItemMake = C(FactoryOut[a]);
        factory.iconFirstTower = B.Sprite(factory.name + "_First");
        factory.firstTower = Node("FirstTower", factory.transform).gameObject;
        factory.panelPosition = Node("Panel", factory.transform);
        // Two level objects with a 100 * m buy price and 50 * m step prices. For area 1, L1 costs
        // 1000, and its steps cost 1000, 1250 and 1500.
        factory.factoryLvls = Levels(factory.transform, factory.name, 2, 100 * m, 50 * m, 5);

        WorkTowerController tower = Building<WorkTowerController>("WorkTower" + a, map.transform, TowerX, out TriggerCode tt);
        tower.trigger = tt;
        tower.touch = tower.GetComponent<TouchItemController>();
        // Only area 0's tower gets the tutorial, since one tutorial object is shared.
        tower.tutorial = a == 0 ? towerTutorial : null;
        tower.nameShow = F("برج کار");
        tower.itemSprite = B.Sprite(tower.name + "_Item");
        tower.iconFirstTower = B.Sprite(tower.name + "_First");
        tower.firstTower = Node("FirstTower", tower.transform).gameObject;
        tower.panelPosition = Node("Panel", tower.transform);
        tower.CurrencyNeeded = C(COIN);
        tower.typeItemMake = C(TowerOut[a]);
        // The tower has one level object, bought with 1 of the area's mine currency plus 200 * m
        // coins. Its three upgrades need 2, 3 and 4 of that currency plus 1000, 2000 and 3000 * m
        // coins.
        tower.factoryLvls = new WorkTowerLevelController
        {
            name = tower.name + "_L",
            icon = B.Sprite(tower.name + "_L"),
            item = Node("L", tower.transform).gameObject,
            needToBuy = N(MIN_01 + a, 1),
            priceBuy = N(COIN, 200 * m),
            levels = new[]
            {
                new LevelDetailWorkTower { priceUpgrade = 1000 * m, neededItemForUpgrade = N(MIN_01 + a, 2), speedMake = 1, capecityItem = 2 },
                new LevelDetailWorkTower { priceUpgrade = 2000 * m, neededItemForUpgrade = N(MIN_01 + a, 3), speedMake = 1.5f, capecityItem = 4 },
                new LevelDetailWorkTower { priceUpgrade = 3000 * m, neededItemForUpgrade = N(MIN_01 + a, 4), speedMake = 2, capecityItem = 6 },
            },
        };

        CarController car = Building<CarController>("Car" + a, map.transform, CarX, out TriggerCode ct);
        map.car = car;
        car.trigger = ct;
        car.touch = car.GetComponent<TouchItemController>();
        car.nameShow = F("ماشین");
        car.CurrencyNeeded = C(COIN);
        // The car pays out coins, and its levels are also priced in coins.
        car.typeGift = C(COIN);
        car.anim = car.gameObject.AddComponent<Animator>();
        car.levels = Levels(car.transform, car.name, 2, 1000 * m, 100 * m, 5);

        MineManager mines = B.Add<MineManager>(map.transform, "Mines" + a);
        map.mine = mines;
        // The array is sized from MineTypes, and MinePrices is read at the same indexes, so the
        // two tables must stay the same shape.
        mines.minies = new MineManager.Mine[MineTypes[a].Length];
        for (int i = 0; i < mines.minies.Length; i++)
        {
            mines.minies[i] = new MineManager.Mine { name = MineTypes[a][i].ToString(), mineType = MineTypes[a][i], price = MinePrices[a][i] };
        }

        AddItemManager addItem = B.Add<AddItemManager>(map.transform, "AddItem");
        // The world pool uses SpriteRenderer icons and keeps its prefab under the area's own
        // object. The canvas pools use Image.
        addItem.items = Pool("Pool", addItem.transform, map.gameObject, typeof(SpriteRenderer));
        map.addItem = addItem;
        return map;
    }

    // A building at x: T, its touch box (TouchItemController + BoxCollider2D) and a child "Zone"
    // with the trigger the character walks into.
    static T Building<T>(string name, Transform parent, float x, out TriggerCode trigger) where T : Component
    {
        GameObject go = B.Obj(name, parent, typeof(TouchItemController), typeof(T));
        // Sets the building's world x. Its y and z are 0, the same y as the character.
        go.transform.position = new Vector3(x, 0, 0);
        // The code takes the BoxCollider2D from the object without adding one. The type arguments
        // passed to B.Obj are expected to bring it.
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(0.6f, 1.6f);
        box.isTrigger = true;
        GameObject zone = B.Obj("Zone", go.transform, typeof(BoxCollider2D), typeof(TriggerCode));
        zone.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 2f);
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        trigger = zone.GetComponent<TriggerCode>();
        // The component is returned, and the zone's TriggerCode leaves through the out parameter.
        return go.GetComponent<T>();
    }

    // Factory or car levels: each level object <owner>/L<n> with three steps (price, speed, capacity).
    static FactoryLevelController[] Levels(Transform owner, string name, int count, int buy, int price, int capecity)
    {
        var levels = new FactoryLevelController[count];
        for (int l = 0; l < count; l++)
        {
            levels[l] = new FactoryLevelController
            {
                name = name + "_L" + l,
                icon = B.Sprite(name + "_L" + l),
                item = Node("L" + l, owner).gameObject,
                priceBuy = N(COIN, buy * (l + 1)),
                levels = new LevelDetail[3],
            };
            for (int s = 0; s < 3; s++)
            {
                int step = l * 3 + s;
                levels[l].levels[s] = new LevelDetail { priceUpgrade = price * (step + 1), speedMake = 1 + 0.5f * step, capecityItem = capecity + 3 * step };
            }
        }
        return levels;
    }

    // ---- the selector entry of an area and its ScrMainMenuController.Mine ----
    static ScrMainMenuController.Mine AreaSelector(int a, Transform selector, ScrMainMenuController menu, MapManager map, ItemUi[] itemUis)
    {
        // The Lock overlay lies over the area's button: a press reaches it only while the area is open.
        Button enter = B.Button("Area" + a, selector, () => { if (!menu.Mines[a].lockArea.activeSelf) menu.LoadPlace(a); });
        Transform t = enter.transform;
        var mine = new ScrMainMenuController.Mine
        {
            name = "Place" + a,
            needOpenArea = OpenNeed[a],
            priceBuy = AreaPrice[a],
            lockArea = Node("Lock", t).gameObject,
            map = map,
            itemArea = new[] { TwoState("Icon", t, "Area" + a) },
            showCountAthar = new ScrMainMenuController.TrueAndFalseItem[3],
        };
        // The Buy button starts with an empty label and calls BuyArea with this area's index.
        mine.buyArea = B.Button("Buy", t, () => menu.BuyArea(a), "").gameObject;
        // Three relic counters on the entry, using the sprites Athar_On and Athar_Off.
        for (int i = 0; i < 3; i++) mine.showCountAthar[i] = TwoState("Athar" + i, t, "Athar");
        int m = Mult[a];
        // The rows are shared, but each area gets its own Item record. For area 1, the heart costs
        // 1000, 2000 and 3000 coins for counts 5, 7 and 10.
        mine.heart = itemUis[0].Item("Heart", new[] { 5, 7, 10 }, 200 * m);
        mine.o2 = itemUis[1].Item("O2", new[] { 100, 150, 200 }, 200 * m);
        mine.pockets = new ScrMainMenuController.Item[3];
        // Pocket i costs 300 * (i + 1) * m per level step. Pocket 2 of area 1 costs 4500, 9000 and
        // 13500 coins.
        for (int i = 0; i < 3; i++) mine.pockets[i] = itemUis[2 + i].Item(i.ToString(), new[] { 10, 15, 20 }, 300 * (i + 1) * m);
        return mine;
    }

    /// <summary>
    /// An image that switches between the sprite names with _On and _Off added to the given name.
    /// </summary>
    static ScrMainMenuController.TrueAndFalseItem TwoState(string name, Transform parent, string sprite)
    {
        return new ScrMainMenuController.TrueAndFalseItem
        {
            item = B.Image(name, parent),
            trueSprite = B.Sprite(sprite + "_On"),
            falseSprite = B.Sprite(sprite + "_Off"),
        };
    }

    // One row of the items page, shared by the areas (one is open at a time).
    class ItemUi
    {
        readonly Image bar, mark;
        readonly Text price, level;
        readonly Button upgrade, select;

        public ItemUi(Transform row)
        {
            bar = B.Image("Bar", row, null, 0);
            price = B.Text("Price", row);
            level = B.Text("Level", row);
            upgrade = B.Button("Upgrade", row);
            select = B.Button("Select", row);
            mark = B.Image("Selected", row);
        }

        /// <summary>
        /// Level i costs price0 * (i + 1) coins. One price is made for each count, so the two
        /// arrays always have the same length.
        /// </summary>
        public ScrMainMenuController.Item Item(string name, int[] counts, int price0)
        {
            var needs = new Need[counts.Length];
            for (int i = 0; i < needs.Length; i++) needs[i] = N(COIN, price0 * (i + 1));
            return new ScrMainMenuController.Item
            {
                name = name, counts = counts, currencyneded = needs, progessBarImg = bar, priceTxt = price,
                lvlTxt = level, upgradeBtn = upgrade, selectBtn = select, selectShowImg = mark,
            };
        }
    }

    /// <summary>
    /// One power-up row, keyed by its name. Level i counts start + i * step and costs 200 + 200 * i
    /// coins. POWER, for instance, gets 0, 0.25, 0.5 and 0.75.
    /// </summary>
    static void LevelUp(Transform page, string key, float start, float step)
    {
        ItemLevelUpController row = B.Add<ItemLevelUpController>(page, key);
        row.DataManagerName = key;
        row.typePrice = C(COIN);
        row.upgrade_btn = B.Button("Upgrade", row.transform);
        row.fillImg = B.Image("Bar", row.transform, null, 0);
        row.showPrice = B.Text("Price", row.transform);
        row.showLvl = B.Text("Level", row.transform);
        row.startCount = start;
        row.stepCount = step;
        row.levels = new ItemLevelUpController.item[4];
        for (int i = 0; i < 4; i++) row.levels[i] = new ItemLevelUpController.item { count = start + i * step, price = 200 + 200 * i };
    }

    // ---- pages ----
    static StateItemPageController DetailPage(Transform ui)
    {
        StateItemPageController page = B.Add<StateItemPageController>(ui, "PageDetail");
        Transform t = page.transform;
        page.anim = page.gameObject.AddComponent<Animator>();
        page.nameTower = B.Text("Name", t);
        page.progessBar = B.Image("Progress", t, null, 0);
        B.Button("OpenPage", t, page.OpenPage);
        page.itemShowStoreRoom = Node("StoreRoom", t).gameObject;
        page.showCountIteemInStoreRoom_txt = B.Text("Count", page.itemShowStoreRoom.transform);
        page.itemNeededShow = Node("Needed", t).gameObject;
        Transform need = page.itemNeededShow.transform;
        page.iconItem_img = B.Image("Icon", need);
        page.countCapecity = SpeedBar("Capecity", need);
        page.countItem_txt = B.Text("Count", need);
        page.addItem_btn = Hold("Add", need);
        page.removeItem_btn = Hold("Remove", need);
        Transform made = Node("Maked", t);
        page.iconItemMaked_img = B.Image("Icon", made);
        page.countCapecityMaked = SpeedBar("Capecity", made);
        page.countItemMaked_txt = B.Text("Count", made);
        page.removal_btn = B.Button("Removal", made);
        page.item_shows = B.Image("Ready", made);
        // itemShow and item_shows refer to the same Ready badge, once as a GameObject and once as
        // an Image.
        page.itemShow = page.item_shows.gameObject;
        page.item_shows_txt = B.Text("Text", page.item_shows.transform, F("آماده"));
        page.activeColor = Color.white;
        page.disableColor = Color.gray;
        return page;
    }

    /// <summary>
    /// Starts hidden. Its Close button calls the page's own Hide instead of the generic Close
    /// helper.
    /// </summary>
    static UpgradePageController UpgradePage(string name, Transform ui)
    {
        UpgradePageController page = B.Add<UpgradePageController>(ui, name);
        Transform t = page.transform;
        page.name_txt = B.Text("Name", t);
        page.level_txt = B.Text("Level", t);
        page.btn_text = B.Text("Title", t);
        page.iconBuild = B.Image("Icon", t);
        page.progesbarLevel_img = B.Image("LevelBar", t, null, 0);
        page.enable = Compare("Enable", t);
        page.capecity = Compare("Capecity", t);
        page.chekMine_btn = B.Button("ChekMine", t);
        page.countMine_txt = B.Text("Count", page.chekMine_btn.transform);
        page.buyNewTower_btn = B.Button("Buy", t);
        page.buyPrice_txt = B.Text("Price", page.buyNewTower_btn.transform);
        page.upgrade_btn = B.Button("Upgrade", t);
        page.upgradePrice_txt = B.Text("Price", page.upgrade_btn.transform);
        B.Button("Close", t, page.Hide);
        page.gameObject.SetActive(false);
        return page;
    }

    static SelectMineManager MineSelector(Transform ui)
    {
        SelectMineManager selector = B.Add<SelectMineManager>(ui, "MineSelector");
        // Carries 1 of the tutorial currency, the same amount that the factory and sell tutorials
        // use.
        selector.notShowOtherMine = N(TUTURIAL, 1);
        selector.itemPool = Node("Items", selector.transform);
        // Three mine rows. Each can be bought with coins, gems or a video, and each has four
        // number bars.
        for (int i = 0; i < 3; i++)
        {
            SelectMineController row = B.Add<SelectMineController>(selector.itemPool, "Mine" + i);
            Transform t = row.transform;
            row.level_txt = B.Text("Level", t);
            row.progesBar = SpeedBar("Progress", t);
            row.inventory = NumberBar("Inventory", t);
            row.mine = NumberBar("Mine", t);
            row.enemy = NumberBar("Enemy", t);
            row.item = NumberBar("Item", t);
            row.play_btn = B.Button("Play", t);
            row.lockItem = Node("Lock", t).gameObject;
            row.buyCoin_btn = B.Button("BuyCoin", t);
            row.priceBuyCoin_txt = B.Text("Price", row.buyCoin_btn.transform);
            row.buyGem_btn = B.Button("BuyGem", t);
            row.priceBuyGem_txt = B.Text("Price", row.buyGem_btn.transform);
            row.buyVideo_btn = B.Button("BuyVideo", t);
            row.priceBuyVideo_txt = B.Text("Price", row.buyVideo_btn.transform);
        }
        Close(selector.transform);
        selector.gameObject.SetActive(false);
        return selector;
    }

    /// <summary>
    /// Six sell rows, whose first row goes out through first. The page starts hidden.
    /// </summary>
    static SellPageManager SellPage(Transform ui, out ItemSellController first)
    {
        SellPageManager page = B.Add<SellPageManager>(ui, "SellPage");
        Transform t = page.transform;
        page.icon = B.Image("Icon", t);
        page.capecityCount_txt = B.Text("Capecity", t);
        page.progesBar = ProgesItem("Progress", t);
        // The total price label is a TextChangeBySpeed that has a Text added to its own object.
        page.sumPrice_txt = B.Add<TextChangeBySpeed>(t, "Sum");
        page.sumPrice_txt.txt = page.sumPrice_txt.gameObject.AddComponent<Text>();
        page.upgrade_btn = B.Button("Upgrade", t);
        page.sendCar_btn = B.Button("SendCar", t);
        page.falseSprite = B.Sprite("SendCar_Off");
        page.trueSprite = B.Sprite("SendCar_On");
        Transform rows = Node("Items", t);
        // One row for every kind a store room can hold (the ores).
        page.itemsShow = new ItemSellController[6];
        for (int i = 0; i < page.itemsShow.Length; i++)
        {
            ItemSellController row = B.Add<ItemSellController>(rows, "Item" + i);
            row.iconItem_img = B.Image("Icon", row.transform);
            row.activeColor = Color.white;
            row.disableColor = Color.gray;
            row.name_txt = B.Text("Name", row.transform);
            row.countAvailableItem_txt = B.Text("Available", row.transform);
            row.countItemReadyForSell_txt = B.Text("Ready", row.transform);
            row.priceItem_txt = B.Text("Price", row.transform);
            row.add_btn = Hold("Add", row.transform);
            row.remove_btn = Hold("Remove", row.transform);
            page.itemsShow[i] = row;
        }
        first = page.itemsShow[0];
        Close(t);
        page.gameObject.SetActive(false);
        return page;
    }

    static ProgessBarCar CarBar(Transform ui, Transform coinHud)
    {
        ProgessBarCar bar = B.Add<ProgessBarCar>(ui, "CarBar");
        Transform t = bar.transform;
        bar.progesBar = B.Image("Bar", t).transform;
        // The mini car's end point is a child of the bar, "End". The car's count bubble is a child
        // of the mini car.
        bar.miniCarTargetPos = Node("End", bar.progesBar);
        bar.miniCar = B.Image("MiniCar", t).transform;
        bar.showCountItem = Node("Count", bar.miniCar).gameObject;
        bar.showCoin_txt = B.Text("Text", bar.showCountItem.transform);
        bar.car_img = B.Image("Car", t);
        bar.goCarSprite = B.Sprite("Car_Go");
        bar.backCarSprite = B.Sprite("Car_Back");
        bar.timeShow_txt = B.Text("Time", t, "00:00");
        bar.showSellPage_btn = B.Button("Open", t);
        bar.showReward = Node("Reward", t).gameObject;
        bar.showCoin2_txt = B.Text("Coin", bar.showReward.transform);
        bar.fastTravel_btn = B.Button("FastTravel", t);
        bar.priceFastTravel_txt = B.Text("Price", bar.fastTravel_btn.transform);
        // Fast travel is priced in gems.
        bar.typeCurrency = N(GEM, 1);
        bar.coinSfx = bar.gameObject.AddComponent<AudioSource>();
        bar.targetCoin = coinHud;
        bar.coins = Pool("Coins", t, ui.gameObject, typeof(Image));
        return bar;
    }

    // A pool of flying icons (MoveMentController + the given renderer); its prefab lies under
    // root's hidden "_prefabs".
    static ObjectPoolController Pool(string name, Transform parent, GameObject root, Type renderer)
    {
        // The prefab is named after the parent and the pool, for example "GiveItem_Pool" or
        // "CarBar_Coins". Each area's "AddItem_Pool" is held under that area's own root.
        ObjectPoolController pool = B.Add<ObjectPoolController>(parent, name);
        pool.prefab = B.Obj(parent.name + "_" + name, B.PrefabHolder(root), renderer, typeof(MoveMentController));
        return pool;
    }

    static Tutorial MakeTutorial(Transform parent, string name, Need need)
    {
        Tutorial tutorial = B.Add<Tutorial>(parent, name);
        // One need decides when the tutorial shows. It shows its arrow and hides nothing.
        tutorial.neededToShow = new[] { need };
        tutorial.currency = C(GEM);
        tutorial.itemOn = new[] { B.Image("Arrow", tutorial.transform).gameObject };
        tutorial.itemOff = new GameObject[0];
        return tutorial;
    }

    // ---- online: Canvas/Auth, Canvas/LeaderBoard ----
    static void Online(Transform ui, GameCenter center, Transform buttons)
    {
        AuthenticationController auth = B.Add<AuthenticationController>(ui, "Auth");
        center.authentication = auth;
        auth.selectPanel = Panel("Select", auth.transform, false);
        auth.selectLogInBtn = B.Button("LogIn", auth.selectPanel.transform);
        auth.selectRegisterInBtn = B.Button("Register", auth.selectPanel.transform);
        auth.logInPanel = Panel("LogIn", auth.transform, false);
        auth.logInIf = B.Add<InputField>(auth.logInPanel.transform, "User");
        auth.logInPass = B.Add<InputField>(auth.logInPanel.transform, "Pass");
        auth.logInBtn = B.Button("Ok", auth.logInPanel.transform);
        auth.registerInPanel = Panel("Register", auth.transform, false);
        auth.registerInIf = B.Add<InputField>(auth.registerInPanel.transform, "User");
        auth.registerInPass = B.Add<InputField>(auth.registerInPanel.transform, "Pass");
        auth.registerInBtn = B.Button("Ok", auth.registerInPanel.transform);
        // Each of the three auth panels closes through auth.Hide instead of the Close helper.
        foreach (GameObject panel in new[] { auth.selectPanel, auth.logInPanel, auth.registerInPanel })
        {
            B.Button("Close", panel.transform, auth.Hide);
        }

        center.lbpanel = Panel("LeaderBoard", ui, false);
        Transform lb = center.lbpanel.transform;
        center.countShow = 10;
        // The table the scores go to: the one LeaderBordController reads.
        center.gameName = "ObnezoDig";
        center.categories = new CategoryLBController[3];
        // Four limits give three category ranges: 0 to 1000, 1000 to 10000, and 10000 to
        // 1000000000, the last also marked unlimited.
        int[] limits = { 0, 1000, 10000, 1000000000 };
        for (int i = 0; i < 3; i++)
        {
            GameObject cat = B.Obj("Category" + i, lb, typeof(Image), typeof(Button), typeof(Animator), typeof(CategoryLBController));
            CategoryLBController c = cat.GetComponent<CategoryLBController>();
            c.min = limits[i];
            c.max = limits[i + 1];
            // Only category 2, the top range, is unlimited.
            c.unlimited = i == 2;
            c.text = B.Text("Text", cat.transform);
            center.categories[i] = c;
        }
        center.lbParent = Node("Users", lb);
        center.changePageAnimator = center.lbParent.gameObject.AddComponent<Animator>();
        // ShowLimit fills up to countShow / 2 rows before the player's own row and as many after it.
        center.lbUsers = new ScoreShowController[center.countShow + 1];
        for (int i = 0; i < center.lbUsers.Length; i++) center.lbUsers[i] = ScoreRow("User" + i, center.lbParent);
        center.scoreShow = ScoreRow("Me", lb);
        center.showMyRank = B.Button("MyRank", lb, center.ShowLimit);
        center.showBestRank = B.Button("BestRank", lb, center.ShowTop);
        Close(lb);
        center.loadingPanel = Panel("Loading", ui, false);
        B.Button("LeaderBoard", buttons, center.Show);
        B.Button("CloudSave", buttons, center.SaveData);
        B.Button("CloudLoad", buttons, center.LoadData);

        // The board keeps its own countShow of 10, separate from the one on GameCenter.
        LeaderBordController board = B.Add<LeaderBordController>(lb, "Board");
        board.countShow = 10;
        board.parentShow = Node("List", board.transform);
        B.Add<UserShowLBController>(board.parentShow, "User");
        board.ifLogIn = B.Add<InputField>(board.transform, "LogIn");

        LeaderboardBtnManager tabs = B.Add<LeaderboardBtnManager>(lb, "Tabs");
        tabs.buttons = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // A per-iteration copy so each tab's closure passes its own id.
            int id = i;
            LeaderboardBtn tab = B.Add<LeaderboardBtn>(tabs.transform, "Tab" + i);
            tab.BtnID = i;
            Panel("Panel", tab.transform, true);
            B.Button("Button", tab.transform, () => tabs.ButtonClick(id));
            tabs.buttons[i] = tab.gameObject;
        }
    }

    static ScoreShowController ScoreRow(string name, Transform parent)
    {
        GameObject go = B.Obj(name, parent, typeof(Image), typeof(ScoreShowController));
        ScoreShowController row = go.GetComponent<ScoreShowController>();
        row.backImg = go.GetComponent<Image>();
        row.rankTxt = B.Text("Rank", go.transform);
        row.userNameTxt = B.Text("Name", go.transform);
        row.scoreTxt = B.Text("Score", go.transform);
        row.defaultColor = Color.white;
        row.selectedColor = Color.yellow;
        return row;
    }

    // ---- shop: Canvas/Shop/<product> buys by index; the billing events reach ShopHelper ----
    static void Shop(Transform ui, ShopHelper shop, ScrCurrencyManager wallet, Transform buttons)
    {
        // Three products bought by array index. By realPrice, a gem costs 1000 in the 10-gem pack
        // and 800 in the 50-gem pack.
        shop.items = new[]
        {
            new ShopHelper.ItemProduct { productID = "gem_10", reward = N(GEM, 10), realPrice = 10000 },
            new ShopHelper.ItemProduct { productID = "gem_50", reward = N(GEM, 50), realPrice = 40000 },
            new ShopHelper.ItemProduct { productID = "coin_5000", reward = N(COIN, 5000), realPrice = 10000 },
        };
        MyketIABEventListener listener = B.Add<MyketIABEventListener>(shop.transform, "MyketListener");
        listener.gameObject.SetActive(false);
        // Sets the non-public instance field by name. If ShopHelper has no field called
        // myketListener, GetField returns null and SetValue throws.
        typeof(ShopHelper).GetField("myketListener", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shop, listener);

        wallet.shopPage = Panel("Shop", ui, false);
        // The shop page gets an EnableDisable. shop.Init is the only listener on its enable event,
        // and the disable event gets an empty UnityEvent.
        EnableDisable onOpen = wallet.shopPage.AddComponent<EnableDisable>();
        onOpen.enableEvent = new UnityEngine.Events.UnityEvent();
        onOpen.enableEvent.AddListener(shop.Init);
        onOpen.disableEvent = new UnityEngine.Events.UnityEvent();
        for (int i = 0; i < shop.items.Length; i++)
        {
            int index = i;
            B.Button(shop.items[i].productID, wallet.shopPage.transform, () => shop.BuyItem(index));
        }
        Close(wallet.shopPage.transform);
        B.Button("Shop", buttons, () => wallet.shopPage.SetActive(true));

        // The plugin's events are static: each handler drops itself once its shop is gone.
        Action<MyketPurchase> bought = null, consumed = null;
        Action<string> failed = null;
        bought = p => { if (shop == null) MyketIABEventManager.purchaseSucceededEvent -= bought; else shop.OnMyketConsumePurchase(p); };
        consumed = p => { if (shop == null) MyketIABEventManager.consumeSucceededEvent -= consumed; else shop.OnMyketConsumeSuccessful(p); };
        // One handler serves both failure events. Once the shop is gone, it removes itself from
        // both.
        failed = e =>
        {
            if (shop != null) { shop.OnMyketError(e); return; }
            MyketIABEventManager.purchaseFailedEvent -= failed;
            MyketIABEventManager.consumeFailedEvent -= failed;
        };
        MyketIABEventManager.purchaseSucceededEvent += bought;
        MyketIABEventManager.consumeSucceededEvent += consumed;
        MyketIABEventManager.purchaseFailedEvent += failed;
        MyketIABEventManager.consumeFailedEvent += failed;
    }

    // ---- small parts ----
    static Transform Node(string name, Transform parent)
    {
        return B.Obj(name, parent).transform;
    }

    /// <summary>
    /// A panel is an Image object whose active state is set on creation.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject go = B.Image(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The page is captured by the closure, so the button hides the page it was made under.
    /// </summary>
    static void Close(Transform page)
    {
        B.Button("Close", page, () => page.gameObject.SetActive(false));
    }

    /// <summary>
    /// A hold button with an Image on its own object, white when active and gray when disabled.
    /// </summary>
    static HoldController Hold(string name, Transform parent)
    {
        HoldController hold = B.Add<HoldController>(parent, name);
        hold.img = hold.gameObject.AddComponent<Image>();
        hold.activeColor = Color.white;
        hold.disableColor = Color.gray;
        return hold;
    }

    /// <summary>
    /// Starts empty (fillAmount 0) with a fill speed of 1 and a percent label.
    /// </summary>
    static progesBarBySpeedFill SpeedBar(string name, Transform parent)
    {
        progesBarBySpeedFill bar = B.Add<progesBarBySpeedFill>(parent, name);
        bar.show_img = bar.gameObject.AddComponent<Image>();
        bar.show_img.fillAmount = 0;
        bar.showCount = B.Text("Percent", bar.transform);
        bar.speedFill = 1;
        return bar;
    }

    static ItemProgesController ProgesItem(string name, Transform parent)
    {
        ItemProgesController bar = B.Add<ItemProgesController>(parent, name);
        bar.fill_img = bar.gameObject.AddComponent<Image>();
        bar.value_txt = B.Text("Value", bar.transform);
        return bar;
    }

    /// <summary>
    /// Two item bars side by side, one for the current value ("Now") and one for the value after
    /// upgrading.
    /// </summary>
    static ProgesBarUpgradePanelController Compare(string name, Transform parent)
    {
        ProgesBarUpgradePanelController bar = B.Add<ProgesBarUpgradePanelController>(parent, name);
        bar.nowCount = ProgesItem("Now", bar.transform);
        bar.upgradeCount = ProgesItem("Upgrade", bar.transform);
        return bar;
    }

    /// <summary>
    /// A bar with a number label and separate images for the full and empty states.
    /// </summary>
    static ProgessBarByNumber NumberBar(string name, Transform parent)
    {
        ProgessBarByNumber bar = B.Add<ProgessBarByNumber>(parent, name);
        bar.progesBar_img = bar.gameObject.AddComponent<Image>();
        bar.number_txt = B.Text("Number", bar.transform);
        bar.full_show = B.Image("Full", bar.transform);
        bar.empety_show = B.Image("Empty", bar.transform);
        return bar;
    }
}
