using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalsaZa.DataManager;

/// <summary>Main menu jobs 10-15: store room, factory, work tower, car and selling, tutorials, rate page.</summary>
public class BuildingsTests
{
    const string Menu = Helper.Data.mainMenuNameScene;
    // Screen x of the buildings of an area (x pixel = 540 + 192 * world x); y 960 is the ground.
    const string StoreTap = "tap 118 960", FactoryTap = "tap 386 960", TowerTap = "tap 694 960", CarTap = "tap 962 960";
    const string Detail = "Canvas/PageDetail/", Upgrade = "Canvas/UpgradePage/", Sell = "Canvas/SellPage/";

    static ScrCurrencyManager Wallet => ScrCurrencyManager.Instance;
    static StoreRoomController Store => ScrMainMenuController.Instance.nowmap.storeRoom;
    static int Coins => Wallet.GetCurrency("COIN").nowCount;
    static int Gems => Wallet.GetCurrency("GEM").nowCount;
    static string Text(GameRun g, string path) => g.Get<Text>(path).text;
    static bool On(string path) => EngineLoop.Find(path) != null && EngineLoop.Find(path).activeInHierarchy;

    /// <summary>How many of the named item the open area's store room holds.</summary>
    static int Stored(string name)
    {
        int index = Currencies.Index(name), n = 0;
        foreach (StoreRoomController.Item item in Store.Items) if (item.type.index == index) n += item.count;
        return n;
    }

    static void Fill(string name, int count)
    {
        Store.AddCurrency(new ScrCurrencyManager.CurrencyNeeded { index = Currencies.Index(name), count = count });
    }

    /// <summary>The saved "last time" of a building, seconds ago (its clock starts 2017-01-01 08:00 UTC).</summary>
    static void ClosedFor(string building, double seconds)
    {
        double now = (DateTime.UtcNow - new DateTime(2017, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        DataManager.SetString("LastSetTime_" + building, (now - seconds).ToString());
    }

    /// <summary>The main menu from the start, area 0 entered from the selector.</summary>
    static GameRun Area0(Action before = null)
    {
        var g = new GameRun();
        before?.Invoke();
        g.Load(Menu);
        g.Run("press Canvas/Areas/Area0", "wait 2");
        return g;
    }

    // ---- 10. store room ----
    [Fact]
    public void StoreRoomStocksOnceShowsItsCapacityAndUpgradesToTheNextBuilding()
    {
        using var g = Area0(() => DataManager.SetInt("Currency_COIN", 1500));
        Assert.Equal(5, Stored("Coal"));
        Assert.Equal(3, Stored("Copper"));
        g.Run(StoreTap, "wait 3", StoreTap);
        Assert.Equal("8/20", Text(g, "Canvas/StoreRoomDetail/Bar/Now/Value"));
        Assert.Equal("100", Text(g, "Canvas/UpgradeStoreRoomPage/Upgrade/Price"));
        g.Run("press Canvas/UpgradeStoreRoomPage/Upgrade", "press Canvas/UpgradeStoreRoomPage/Upgrade");
        Assert.Equal(1200, Coins);
        Assert.Equal("8/40", Text(g, "Canvas/StoreRoomDetail/Bar/Now/Value"));
        Assert.Equal("3", Text(g, "Canvas/UpgradeStoreRoomPage/Level"));
        Assert.False(On("Canvas/UpgradeStoreRoomPage/Upgrade"));
        Assert.Equal("1000", Text(g, "Canvas/UpgradeStoreRoomPage/Buy/Price"));

        g.Run("press Canvas/UpgradeStoreRoomPage/Buy");
        Assert.Equal(200, Coins);
        Assert.True(On("Canvas/Unlock"));
        Assert.Equal("StoreRoom0_L1", g.Get<Image>("Canvas/Unlock/Image").sprite.name);
        Assert.True(On("World/Area0/StoreRoom0/L1"));
        Assert.False(On("World/Area0/StoreRoom0/L0"));
        Assert.Equal("8/50", Text(g, "Canvas/StoreRoomDetail/Bar/Now/Value"));
        g.Run("press Canvas/Unlock/Close");
        Assert.False(On("Canvas/Unlock"));

        // 400 coins for the next step, 200 held: nothing is spent.
        Assert.Contains("Message: سکه کافی نداری", g.Run("press Canvas/UpgradeStoreRoomPage/Upgrade"));
        Assert.Equal(200, Coins);

        // A later visit keeps building, level and stock, and does not stock again.
        g.Load(Menu);
        g.Run("wait 1");
        Assert.Equal(50, Store.capecity);
        Assert.Equal(8, Store.nowCount);
    }

    // ---- 11. factory ----
    [Fact]
    public void FactoryIsBoughtFedFromTheStoreRoomMakesItemsAndSendsThemBack()
    {
        using var g = Area0(() => DataManager.SetInt("Currency_COIN", 1000));
        g.Run(FactoryTap, "wait 3", FactoryTap);
        Assert.Equal("100", Text(g, Upgrade + "Buy/Price"));
        g.Run("press " + Upgrade + "Buy");
        Assert.Equal(900, Coins);
        Assert.Equal("Factory0_L0", g.Get<Image>("Canvas/Unlock/Image").sprite.name);
        Assert.True(On(Detail + "Needed/Add"));

        // Held +: coal goes from the store room into the factory, one each 0.1 s.
        g.Run("hold " + Detail + "Needed/Add 0.25");
        Assert.Equal("3", Text(g, Detail + "Needed/Count"));
        Assert.Equal("2", Text(g, Detail + "StoreRoom/Count"));
        Assert.Equal(2, Stored("Coal"));

        // Iron takes 30 s at the first level.
        g.Run("wait 31");
        Assert.Equal("1", Text(g, Detail + "Maked/Count"));
        Assert.Equal("2", Text(g, Detail + "Needed/Count"));
        g.Run("press " + Detail + "Maked/Removal");
        Assert.Equal(1, Stored("Iron"));
        Assert.Equal("0", Text(g, Detail + "Maked/Count"));
        Assert.Equal(1, EngineLoop.Find("World/Area0/AddItem/Pool").transform.childCount);
        Assert.Contains("Message: آیتمی برای ارسال به انبار وجود ندارد", g.Run("press " + Detail + "Maked/Removal"));

        // Held -: the coal goes back, and past the last one the factory says it has none.
        Assert.Contains("Message: محصولی در ساختمان وجود ندارد", g.Run("hold " + Detail + "Needed/Remove 0.35"));
        Assert.Equal("0", Text(g, Detail + "Needed/Count"));
        Assert.Equal(4, Stored("Coal"));

        // Upgrade: 50 coins, room for 8 instead of 5.
        Assert.Equal("50", Text(g, Upgrade + "Upgrade/Price"));
        g.Run("press " + Upgrade + "Upgrade");
        Assert.Equal(850, Coins);
        Assert.Equal("2", Text(g, Upgrade + "Level"));
        Assert.Equal("8/11", Text(g, Upgrade + "Capecity/Now/Value"));
    }

    [Fact]
    public void FactoryMakesForTheTimeClosedAndSendsOnlyWhatTheStoreRoomHolds()
    {
        using var g = Area0(() =>
        {
            DataManager.SetInt("BuyTower_Factory0", 1);
            DataManager.SetInt("countItemForMake_Factory0", 5);
            DataManager.SetFloat("timeIsLeftFactory_Factory0", 30);
            ClosedFor("Factory0", 100);
        });
        // Closed 100 s with a fresh iron begun, at 30 s an iron: 3 made from the 5 coal given.
        g.Run(FactoryTap, "wait 3");
        Assert.Equal("3", Text(g, Detail + "Maked/Count"));
        Assert.Equal("2", Text(g, Detail + "Needed/Count"));

        // The store room holds 8 of 20: with 11 more, one iron fits.
        Fill("Coal", 11);
        Assert.Contains("Message: انبار پر است", g.Run("press " + Detail + "Maked/Removal"));
        Assert.Equal(1, Stored("Iron"));
        Assert.Equal("2", Text(g, Detail + "Maked/Count"));
        Assert.Contains("Message: انبار پر است", g.Run("press " + Detail + "Maked/Removal"));
        Assert.Equal(1, Stored("Iron"));
        Assert.Equal("2", Text(g, Detail + "Maked/Count"));
        // Nor can coal go back into a full store room.
        g.Run("hold " + Detail + "Needed/Remove 0.05");
        Assert.Equal("2", Text(g, Detail + "Needed/Count"));
        Assert.Equal(20, Store.nowCount);

        // Too few coins for the next factory step.
        g.Run(FactoryTap);
        Assert.Contains("Message: سکه کافی نداری", g.Run("press " + Upgrade + "Upgrade"));
    }

    [Fact]
    public void AFasterFactoryMakesAtItsOwnSpeedAndTheNextTowerStartsEmpty()
    {
        using var g = Area0(() =>
        {
            DataManager.SetInt("Currency_COIN", 1000);
            DataManager.SetInt("SetFirst_StoreRoom0", 1);
            DataManager.SetString("StoreRoom_StoreRoom0", "[]");
            DataManager.SetInt("BuyTower_Factory0", 1);
            DataManager.SetInt("levels_Factory0_L0", 2);
            DataManager.SetInt("countItemForMake_Factory0", 10);
            DataManager.SetFloat("timeIsLeftFactory_Factory0", 15);
            ClosedFor("Factory0", 70);
        });
        // The last step makes twice as fast: an iron each 15 s, so 4 in the 70 s closed.
        g.Run(FactoryTap, "wait 3");
        Assert.Equal("4", Text(g, Detail + "Maked/Count"));
        Assert.Contains("Message: آیتم در انبار موجود نیست", g.Run("press " + Detail + "Needed/Add"));

        // The next tower, bought 100 s after the last save, has made nothing yet.
        ClosedFor("Factory0", 100);
        g.Run(FactoryTap, "press " + Upgrade + "Buy");
        Assert.Equal(800, Coins);
        Assert.Equal("4", Text(g, Detail + "Maked/Count"));
    }

    // ---- 12. work tower ----
    [Fact]
    public void WorkTowerIsBoughtOnceAMineIsFoundMakesCopperAndNeedsMoreMinesToGrow()
    {
        using var g = Area0(() => DataManager.SetInt("Currency_COIN", 5000));
        g.Run(TowerTap, "wait 3", TowerTap);
        Assert.False(On(Upgrade + "Buy"));
        Assert.Equal("0/1", Text(g, Upgrade + "ChekMine/Count"));
        Assert.Contains("Message: معدن بیشتری باید پیدا کنی", g.Run("press " + Upgrade + "ChekMine"));

        // One mine found (as the dig scene saves it), on the next visit.
        Wallet.AddCurrency("Min_01", 1);
        g.Load(Menu);
        g.Run("wait 1", TowerTap, "wait 3", TowerTap);
        Assert.Equal("200", Text(g, Upgrade + "Buy/Price"));
        g.Run("press " + Upgrade + "Buy");
        Assert.Equal(4800, Coins);
        Assert.Equal("WorkTower0_L", g.Get<Image>("Canvas/Unlock/Image").sprite.name);
        Assert.False(On(Detail + "Needed"));

        // A new tower has made nothing yet; copper takes 20 s.
        Assert.Equal("0", Text(g, Detail + "Maked/Count"));
        g.Run("wait 19");
        Assert.Equal("0", Text(g, Detail + "Maked/Count"));
        g.Run("wait 2", "press " + Detail + "Maked/Removal");
        Assert.Equal(4, Stored("Copper"));

        // The next level needs two mines.
        Assert.Equal("1/2", Text(g, Upgrade + "ChekMine/Count"));
        Assert.False(On(Upgrade + "Upgrade"));
    }

    [Fact]
    public void WorkTowerMakesForTheTimeClosedAndSendsOnlyWhatTheStoreRoomHolds()
    {
        using var g = Area0(() =>
        {
            DataManager.SetInt("Currency_Min_01", 2);
            DataManager.SetInt("Currency_COIN", 1000);
            DataManager.SetInt("BuyTower_WorkTower0", 1);
            ClosedFor("WorkTower0", 45);
        });
        // 45 s closed at 20 s a copper: 2, its whole room.
        g.Run(TowerTap, "wait 3");
        Assert.Equal("2", Text(g, Detail + "Maked/Count"));
        Fill("Coal", 11);
        Assert.Contains("Message: انبار پر است", g.Run("press " + Detail + "Maked/Removal"));
        Assert.Equal(4, Stored("Copper"));
        Assert.Equal("1", Text(g, Detail + "Maked/Count"));
        Assert.Contains("Message: انبار پر است", g.Run("press " + Detail + "Maked/Removal"));
        Assert.Equal("1", Text(g, Detail + "Maked/Count"));

        // Two mines: the upgrade is offered, and costs 1000 coins.
        g.Run(TowerTap);
        Assert.Equal("1000", Text(g, Upgrade + "Upgrade/Price"));
        g.Run("press " + Upgrade + "Upgrade");
        Assert.Equal(0, Coins);
        Assert.Equal("4/6", Text(g, Upgrade + "Capecity/Now/Value"));
        Assert.Equal("2/3", Text(g, Upgrade + "ChekMine/Count"));
    }

    // ---- 13. car ----
    [Fact]
    public void CarSellsStoreRoomItemsWithinItsCapacityTravelsAndBringsCoins()
    {
        using var g = Area0();
        g.Run("press Canvas/CarBar/Open");
        Assert.Equal("5", Text(g, Sell + "Capecity"));
        Assert.Equal(System.Collections.Fa.faConvert("زغال سنگ"), Text(g, Sell + "Items/Item0/Name"));
        Assert.Equal("5", Text(g, Sell + "Items/Item0/Available"));
        Assert.Equal("3", Text(g, Sell + "Items/Item1/Available"));
        Assert.False(On(Sell + "Items/Item2"));

        g.Run("hold " + Sell + "Items/Item0/Add 0.35", "press " + Sell + "Items/Item1/Add");
        Assert.Contains("Message: .ماشین جا نداره", g.Run("press " + Sell + "Items/Item1/Add"));
        g.Run("wait 1");
        Assert.Equal("4", Text(g, Sell + "Items/Item0/Ready"));
        Assert.Equal("1", Text(g, Sell + "Items/Item1/Ready"));
        Assert.Equal("5/5", Text(g, Sell + "Progress/Value"));
        Assert.Equal("30", Text(g, Sell + "Sum"));

        g.Run("press " + Sell + "SendCar", "wait 10.5");
        Assert.False(On("Canvas/SellPage"));
        Assert.Equal(1, Stored("Coal"));
        Assert.Equal(2, Stored("Copper"));
        Assert.Equal("01:49", Text(g, "Canvas/CarBar/Time"));
        Assert.Equal(System.Collections.Fa.faConvert("رایگان"), Text(g, "Canvas/CarBar/FastTravel/Price"));

        // The first speed-up is free.
        g.Run("press Canvas/CarBar/FastTravel", "wait 2");
        Assert.Equal(0, Gems);
        Assert.Equal(1, DataManager.GetInt("CarTou"));
        Assert.True(On("Canvas/CarBar/Reward"));
        Assert.Equal("30", Text(g, "Canvas/CarBar/Reward/Coin"));
        g.Run("press Canvas/CarBar/Open", "wait 2");
        Assert.Equal(30, Coins);
        Assert.Equal("30", DataManager.GetString("NumberSumCoin"));
        Assert.False(On("Canvas/CarBar/Reward"));

        // A second speed-up in the same visit is priced and takes gems.
        Wallet.AddCurrency("GEM", 5);
        g.Run("press Canvas/CarBar/Open", "press " + Sell + "Items/Item0/Add", "press " + Sell + "SendCar", "wait 1");
        Assert.Equal("2", Text(g, "Canvas/CarBar/FastTravel/Price"));
        g.Run("press Canvas/CarBar/FastTravel", "wait 2");
        Assert.Equal(3, Gems);
    }

    [Fact]
    public void CarSpeedUpCostsGemsPerMinuteOnceFreeAndTheCarGrowsByLevels()
    {
        using var g = Area0(() =>
        {
            DataManager.SetInt("CarTou", 1);
            DataManager.SetInt("Currency_GEM", 1);
            DataManager.SetInt("Currency_COIN", 5300);
            DataManager.SetInt("Currency_Athar_01", 3);
        });
        // Area 1 entered and left: its car woke last, yet the speed-up goes to area 0's car.
        g.Run("press Canvas/Menu/Back", "wait 2", "press Canvas/Areas/Area1/Buy", "press Canvas/Areas/Area1", "wait 2",
            "press Canvas/Menu/Back", "wait 2", "press Canvas/Areas/Area0", "wait 2");
        g.Run("press Canvas/CarBar/Open", "press " + Sell + "Items/Item0/Add", "press " + Sell + "SendCar", "wait 1");
        // 1:59 left: two minutes at one gem each.
        Assert.Equal("2", Text(g, "Canvas/CarBar/FastTravel/Price"));
        Assert.Contains("Message: الماس کافی نداری", g.Run("press Canvas/CarBar/FastTravel"));
        Assert.Equal(1, Gems);
        Wallet.AddCurrency("GEM", 1);
        g.Run("press Canvas/CarBar/FastTravel", "wait 2");
        Assert.Equal(0, Gems);
        Assert.True(On("Canvas/CarBar/Reward"));

        g.Run(CarTap, "wait 3", CarTap);
        Assert.Equal("0", Text(g, Upgrade + "Level"));
        Assert.Equal("100", Text(g, Upgrade + "Upgrade/Price"));
        g.Run("press " + Upgrade + "Upgrade");
        Assert.Equal("1", Text(g, Upgrade + "Level"));
        Assert.Equal("8/11", Text(g, Upgrade + "Capecity/Now/Value"));
        g.Run("press " + Upgrade + "Upgrade");
        // Last step of the first car: the next car is bought.
        Assert.Equal(0, Coins);
        Assert.Equal("2 K", Text(g, Upgrade + "Buy/Price"));
        Assert.Contains("Message: سکه کافی نداری", g.Run("press " + Upgrade + "Buy"));
    }

    // ---- 14. tutorials ----
    [Fact]
    public void TutorialsShowOnceTheirNeedsAreMetAndHideWithAGemWhenDone()
    {
        using var g = Area0(() => DataManager.SetInt("Currency_COIN", 1000));
        string[] arrows = { "Canvas/Tutorials/Tu_Factory/Arrow", "Canvas/Tutorials/Tu_Sell/Arrow", "Canvas/Tutorials/Tu_WorkTower/Arrow" };
        foreach (string a in arrows) Assert.False(On(a));
        // Each tutorial listens once: the factory's and the sell page's to the tutorial mine.
        Assert.Equal(2, Wallet.GetCurrency("tuturial").setAllShowCurrency.GetInvocationList().Length);
        // The tutorial mine done, and a mine found.
        Wallet.AddCurrency("tuturial", 1);
        Wallet.AddCurrency("Min_01", 1);
        foreach (string a in arrows) Assert.True(On(a));

        g.Run(FactoryTap, "wait 3", FactoryTap, "press " + Upgrade + "Buy", "press " + Upgrade + "Close", "press Canvas/Unlock/Close");
        Assert.False(On(arrows[0]));
        Assert.Equal(1, Gems);
        g.Run("press Canvas/CarBar/Open", "press " + Sell + "Items/Item0/Add", "press " + Sell + "Close");
        Assert.False(On(arrows[1]));
        g.Run(TowerTap, "wait 3", TowerTap);
        Assert.False(On(arrows[2]));
        Assert.Equal(3, Gems);

        // Done once: hidden on the next visit, no second reward.
        g.Load(Menu);
        g.Run("wait 1", "press Canvas/CarBar/Open", "press " + Sell + "Items/Item0/Add");
        foreach (string a in arrows) Assert.False(On(a));
        Assert.Equal(3, Gems);
    }

    // ---- 15. rate ----
    [Fact]
    public void RatePageOpensAfterFiveMainMenuVisitsAndRatingOffAndroidSaysSo()
    {
        using var g = new GameRun(Menu);
        for (int visit = 2; visit <= 5; visit++)
        {
            Assert.False(On("Canvas/Rate"));
            g.Load(Menu);
        }
        Assert.False(On("Canvas/Rate"));
        g.Load(Menu);
        Assert.True(On("Canvas/Rate"));
        Assert.Contains("bazaar or myket nasb nist!", g.Run("press Canvas/Rate/Rate"));
    }
}
