/*
 * Drives the main menu scene through GameRun and checks what a player sees and what is saved. Each
 * test seeds saved values with DataManager before Load, or adds currencies through
 * ScrCurrencyManager on a menu already running. It then types press, tap and wait commands and
 * reads objects by their scene path, checking sprites, texts, animator flags and Helper.Data
 * fields. On treats a missing object the same as an inactive one. Messages the game prints come
 * back from Run as lines starting with "Message:", so they are checked with Contains.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalsaZa.DataManager;

/// <summary>Main menu jobs 3-9: areas, walking, bars, gift bag, inventory, items, mine select.</summary>
public class MainMenuTests
{
    const string Menu = Helper.Data.mainMenuNameScene;

    static ScrCurrencyManager.Currency Cur(string name) => ScrCurrencyManager.Instance.GetCurrency(name);
    static void Add(string name, int count) => ScrCurrencyManager.Instance.AddCurrency(name, count);
    /// <summary>
    /// The &amp;&amp; short-circuits, so a path that finds nothing reads as off instead of
    /// throwing.
    /// </summary>
    static bool On(string path) => EngineLoop.Find(path) != null && EngineLoop.Find(path).activeInHierarchy;
    static string Text(GameRun g, string path) => g.Get<Text>(path).text;
    static string Sprite(GameRun g, string path) => g.Get<Image>(path).sprite.name;

    /// <summary>The main menu loaded with area place open, as on the way back from the dig scene.</summary>
    static GameRun InArea(GameRun g, int place)
    {
        // indexPlace is set before Load so the menu opens straight into that area. The half-second
        // wait lets the scene finish opening before commands are typed.
        Helper.Data.indexPlace = place;
        g.Load(Menu);
        g.Run("wait 0.5");
        return g;
    }

    // ---- 3. areas ----
    [Fact]
    public void AreaOpensByNeedsThenPriceAndIsEnteredAndLeft()
    {
        using var g = new GameRun(Menu);
        Assert.False(On("Canvas/Areas/Area0/Lock"));
        Assert.Equal("Area0_On", Sprite(g, "Canvas/Areas/Area0/Icon"));
        Assert.True(On("Canvas/Areas/Area1/Lock"));
        Assert.False(On("Canvas/Areas/Area1/Buy"));
        // Area1 is locked and offers no Buy, so pressing it does not enter it, and indexPlace
        // keeps the -1 of a fresh run.
        g.Run("press Canvas/Areas/Area1", "wait 1");
        Assert.Equal(-1, Helper.Data.indexPlace);

        // Three area-0 relics and exactly the 5000-coin price make Area1 buyable. After entering
        // Area0 and pressing Back, the list shows the price as 5 K and a lit relic mark, but Area1
        // stays locked until bought.
        Add("Athar_01", 3);
        Add("COIN", 5000);
        g.Run("press Canvas/Areas/Area0", "wait 1", "press Canvas/Menu/Back", "wait 1");
        Assert.True(On("Canvas/Areas"));
        Assert.False(On("World/Area0"));
        Assert.False(On("Canvas/Menu/Back"));
        Assert.Equal("5 K", Text(g, "Canvas/Areas/Area1/Buy/Label"));
        Assert.Equal("Athar_On", Sprite(g, "Canvas/Areas/Area1/Athar2"));
        Assert.True(On("Canvas/Areas/Area1/Lock"));

        // Buying spends all 5000 coins, leaving 0, and removes both the lock and the Buy button.
        // Only then does pressing Area1 enter it, set indexPlace to 1 and hide the area list.
        g.Run("press Canvas/Areas/Area1/Buy");
        Assert.Equal(0, Cur("COIN").nowCount);
        Assert.False(On("Canvas/Areas/Area1/Lock"));
        Assert.False(On("Canvas/Areas/Area1/Buy"));
        g.Run("press Canvas/Areas/Area1", "wait 1");
        Assert.Equal(1, Helper.Data.indexPlace);
        Assert.True(On("World/Area1"));
        Assert.False(On("Canvas/Areas"));
    }

    [Fact]
    public void AreaStaysLockedWhileRelicsOrCoinsAreShort()
    {
        using var g = new GameRun();
        // These values are saved before Load so the menu reads them at start. Three area-0 relics
        // offer Area1's price, two area-1 relics fall one short for Area2, and 4999 coins is one
        // below the 5000 price.
        DataManager.SetInt("Currency_Athar_02", 2);
        DataManager.SetInt("Currency_Athar_01", 3);
        DataManager.SetInt("Currency_COIN", 4999);
        g.Load(Menu);
        // Two of three relics: the indicators count them, no price is offered.
        Assert.Equal("Athar_On", Sprite(g, "Canvas/Areas/Area2/Athar1"));
        Assert.Equal("Athar_Off", Sprite(g, "Canvas/Areas/Area2/Athar2"));
        Assert.False(On("Canvas/Areas/Area2/Buy"));
        // Relics enough but one coin short: buying takes nothing and opens nothing.
        g.Run("press Canvas/Areas/Area1/Buy");
        Assert.Equal(4999, Cur("COIN").nowCount);
        Assert.True(On("Canvas/Areas/Area1/Lock"));
        Assert.True(On("Canvas/Areas/Area1/Buy"));
    }

    // ---- 4. walk ----
    [Fact]
    public void TapWalksToBuildingWhichOpensItsPanelsWhileNear()
    {
        using var g = new GameRun(Menu);
        // Area0 is entered first so the world and the character exist.
        g.Run("press Canvas/Areas/Area0", "wait 1");
        Transform mahdiyar = EngineLoop.Find("World/Mahdiyar").transform;
        Animator storeDetail = g.Get<Animator>("Canvas/StoreRoomDetail");

        // A tap on the store room (world x -2.2) from afar: walks left, no upgrade page yet.
        g.Run("tap 118 960");
        Assert.True(mahdiyar.localScale.x < 0);
        Assert.False(On("Canvas/UpgradeStoreRoomPage"));
        // After 1.5 s the walk has ended within 0.1 of x -2.2, and arriving raises the detail
        // panel's Show flag. The same tap, now made from nearby, opens the upgrade page instead of
        // walking.
        g.Run("wait 1.5");
        Assert.InRange(mahdiyar.position.x, -2.3f, -2.1f);
        Assert.True(storeDetail.GetBool("Show"));
        g.Run("tap 118 960");
        Assert.True(On("Canvas/UpgradeStoreRoomPage"));

        // A tap past the right edge: faces right, stops at limitX, the store room's panel closes.
        g.Run("press Canvas/UpgradeStoreRoomPage/Close", "tap 1080 960", "wait 3");
        Assert.True(mahdiyar.localScale.x > 0);
        Assert.InRange(mahdiyar.position.x, 2.4f, 2.5f);
        Assert.False(storeDetail.GetBool("Show"));
    }

    // ---- 5. bars ----
    [Fact]
    public void FillHealthCostsCoinsOnlyBelowFull()
    {
        using var g = new GameRun();
        // FristInit marks the first launch as past, so the saved HP of 2 is loaded instead of a
        // full bar. The 1999 coins cover exactly one refill.
        DataManager.SetInt("FristInit", 1);
        DataManager.SetFloat("HP", 2);
        DataManager.SetInt("Currency_COIN", 1999);
        g.Load(Menu);
        Assert.Equal(2, Helper.Data.nowHp);
        // The bar fill is the HP fraction, 2 / countHp, compared to three decimals.
        Assert.Equal(2 / Helper.Data.countHp, g.Get<Image>("Canvas/Bars/HP").fillAmount, 3);
        // One refill sets nowHp to countHp, fills the bar, saves HP and takes 1000 coins (1999 to
        // 999). A second press at full health only prints the "your health is full" message and
        // takes nothing.
        g.Run("press Canvas/Bars/FillHP");
        Assert.Equal(Helper.Data.countHp, Helper.Data.nowHp);
        Assert.Equal(1, g.Get<Image>("Canvas/Bars/HP").fillAmount);
        Assert.Equal(Helper.Data.countHp, DataManager.GetFloat("HP"));
        Assert.Equal(999, Cur("COIN").nowCount);
        Assert.Contains("Message: سلامتی شما پر است", g.Run("press Canvas/Bars/FillHP"));
        Assert.Equal(999, Cur("COIN").nowCount);

        // With HP 1 and 999 coins, below the 1000 price, the refill is refused with the "not
        // enough coins" message and HP stays at 1. The message's button then opens the shop.
        DataManager.SetFloat("HP", 1);
        g.Load(Menu);
        Assert.Contains("Message: سکه کافی نداری [خرید سکه]", g.Run("press Canvas/Bars/FillHP"));
        Assert.Equal(1, Helper.Data.nowHp);
        g.Run("press Canvas/MessageMini/Panel/Button");
        Assert.True(On("Canvas/Shop"));
    }

    [Fact]
    public void HealthIsFullOnFirstLaunchThenLoadedAndRefilledWhenSpent()
    {
        using var g = new GameRun();
        // Without FristInit the saved 2 is ignored and HP starts full. That first load also marks
        // the launch as done, so the next load reads the saved 3.
        DataManager.SetFloat("HP", 2);
        g.Load(Menu);
        Assert.Equal(Helper.Data.countHp, Helper.Data.nowHp);
        DataManager.SetFloat("HP", 3);
        g.Load(Menu);
        Assert.Equal(3, Helper.Data.nowHp);
        // A saved 0 counts as spent: HP is refilled to countHp and Reset is saved as 1.
        DataManager.SetFloat("HP", 0);
        g.Load(Menu);
        Assert.Equal(Helper.Data.countHp, Helper.Data.nowHp);
        Assert.Equal(1, DataManager.GetInt("Reset"));
    }

    [Fact]
    public void OxygenRefillsForTheTimeClosedThenPerFrameAndFasterForAGem()
    {
        using var g = new GameRun();
        // Seconds are counted from the fixed start used here, as the save stores them. nowO2_Area0
        // holds when area 0 was closed, 200 s ago, with 10 oxygen left.
        double now = (DateTime.UtcNow - new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        DataManager.SetFloat("CountnowO2_Area0", 10);
        DataManager.SetFloat("nowO2_Area0", (float)(now - 200));
        g.Load(Menu);
        g.Run("press Canvas/Areas/Area0", "wait 0.6");
        // 200 s closed at 0.2 a second; the time is saved as a float, to 32 s.
        float o2 = Helper.Data.nowO2;
        // 10 + 200 × 0.2 = 50. Saving the time as a float can shift the elapsed time by up to 16
        // s, which is ±3.2 oxygen, so the range is 46.5 to 53.5.
        Assert.InRange(o2, 46.5f, 53.5f);
        // Light is set to 50 so its refill can be read too. Over 5 s both bars gain 1, the same
        // 0.2 a second while the game is open.
        Helper.Data.nowLigth = 50;
        g.Run("wait 5");
        Assert.Equal(o2 + 1, Helper.Data.nowO2, 0.1f);
        Assert.Equal(51, Helper.Data.nowLigth, 0.1f);
        Assert.True(g.Get<Animator>("Canvas/Bars/O2Button").GetBool("Show"));

        // The first ByGem press has no gem to spend, so the page stays open. With one gem the
        // press spends it, closes the page and adds about 20 in the following second.
        g.Run("press Canvas/Bars/O2Button", "press Canvas/O2Page/ByGem");
        Assert.True(On("Canvas/O2Page"));
        Add("GEM", 1);
        g.Run("press Canvas/O2Page/ByGem");
        Assert.Equal(0, Cur("GEM").nowCount);
        Assert.False(On("Canvas/O2Page"));
        o2 = Helper.Data.nowO2;
        g.Run("wait 1");
        Assert.Equal(o2 + 20, Helper.Data.nowO2, 0.5f);
        // Within 10 of full the speed-up ends.
        g.Run("wait 3");
        // From about 71, the fast rate reaches 90 within a second, and then only the slow refill
        // runs. That is why the value lands between 90 and 91.5 and allowSpeedUpO2 is cleared.
        Assert.InRange(Helper.Data.nowO2, 90f, 91.5f);
        Assert.False(g.Get<ScrMainMenuController>("MainMenu").allowSpeedUpO2);
    }

    [Fact]
    public void OxygenSpeedUpByVideoSpendsACredit()
    {
        using var g = new GameRun(Menu);
        g.Run("press Canvas/Bars/O2Button");
        // With no Video credit the press only asks whether to watch a video and leaves the page
        // open. With one credit it spends the credit, allows the speed-up and closes the page.
        Assert.Contains("Message: ویدیو میبنی؟ [میبینم]", g.Run("press Canvas/O2Page/ByVideo"));
        Assert.True(On("Canvas/O2Page"));
        Add("Video", 1);
        g.Run("press Canvas/O2Page/ByVideo");
        Assert.Equal(0, Cur("Video").nowCount);
        Assert.True(g.Get<ScrMainMenuController>("MainMenu").allowSpeedUpO2);
        Assert.False(On("Canvas/O2Page"));
    }

    // ---- 6. gift bag ----
    [Fact]
    public void GiftsAddTheirCurrencyAndCloseTheBag()
    {
        using var g = new GameRun(Menu);
        // Pressing SmallCoin sets the bag's Count label to +100. Together with Coin, the gifts
        // come to 600 coins.
        g.Run("press Canvas/Bag/Coin", "press Canvas/Bag/SmallCoin");
        Assert.Equal("+100", Text(g, "Canvas/Bag/Count"));
        // Athar0 and Athar2 give the first and third relics, so Athar_02 stays 0. Once the gifts
        // are taken the bag is no longer interactable and its Open flag is down.
        g.Run("press Canvas/Bag/Gem", "press Canvas/Bag/Athar0", "press Canvas/Bag/Athar2");
        Assert.Equal(600, Cur("COIN").nowCount);
        Assert.Equal(5, Cur("GEM").nowCount);
        Assert.Equal(1, Cur("Athar_01").nowCount);
        Assert.Equal(0, Cur("Athar_02").nowCount);
        Assert.Equal(1, Cur("Athar_03").nowCount);
        Assert.False(g.Get<Button>("Canvas/Bag").interactable);
        Assert.False(g.Get<Animator>("Canvas/Bag").GetBool("Open"));
    }

    // ---- 7. inventory ----
    [Fact]
    public void InventoryShowsFoundRelicsAndEachInfo()
    {
        using var g = new GameRun();
        // With two area-0 relics found, the first two slots show relic icons and the third shows
        // the empty icon. Each Info button still opens a message titled with its relic number,
        // converted by Fa.faConvert as the screen shows it.
        DataManager.SetInt("Currency_Athar_01", 2);
        g.Load(Menu);
        g.Run("press Canvas/Areas/Area0", "wait 1", "press Canvas/Menu/Invertory");
        Assert.True(On("Canvas/Invertory"));
        Assert.Equal("Athar_0_0", Sprite(g, "Canvas/Invertory/Item0/Icon"));
        Assert.Equal("Athar_0_1", Sprite(g, "Canvas/Invertory/Item1/Icon"));
        Assert.Equal("Athar_Empty", Sprite(g, "Canvas/Invertory/Item2/Icon"));
        g.Run("press Canvas/Invertory/Item2/Info");
        Assert.Equal(System.Collections.Fa.faConvert("اثر 3"), Text(g, "Canvas/Message/Panel/Title"));
        g.Run("press Canvas/Invertory/Item1/Info");
        Assert.Equal(System.Collections.Fa.faConvert("اثر 2"), Text(g, "Canvas/Message/Panel/Title"));
    }

    // ---- 8. items and power-ups ----
    [Fact]
    public void ItemsAreBoughtUpgradedAndAPocketSelected()
    {
        using var g = new GameRun();
        // 1000 coins pay exactly for the 400 Heart level plus the 600 Pocket1. Pocket0 starts
        // owned at level 1 and selected.
        DataManager.SetInt("Currency_COIN", 1000);
        g.Load(Menu);
        g.Run("press Canvas/Areas/Area0", "wait 1", "press Canvas/Menu/Items");
        Assert.Equal("1", Text(g, "Canvas/Items/Pocket0/Level"));
        Assert.True(On("Canvas/Items/Pocket0/Selected"));
        Assert.Equal("0", Text(g, "Canvas/Items/Pocket1/Level"));
        Assert.Equal("600", Text(g, "Canvas/Items/Pocket1/Price"));
        Assert.Equal("400", Text(g, "Canvas/Items/Heart/Price"));

        // An unbought pocket can't be selected.
        g.Run("press Canvas/Items/Pocket1/Select");
        Assert.True(On("Canvas/Items/Pocket0/Selected"));
        // Heart reaches level 2 and its next price rises to 600. The 600 coins left buy Pocket1,
        // which, once owned, can be selected: this moves the mark and sets indexpocket to 1.
        g.Run("press Canvas/Items/Heart/Upgrade");
        Assert.Equal("2", Text(g, "Canvas/Items/Heart/Level"));
        Assert.Equal("600", Text(g, "Canvas/Items/Heart/Price"));
        g.Run("press Canvas/Items/Pocket1/Upgrade", "press Canvas/Items/Pocket1/Select");
        Assert.Equal(0, Cur("COIN").nowCount);
        Assert.Equal("1", Text(g, "Canvas/Items/Pocket1/Level"));
        Assert.True(On("Canvas/Items/Pocket1/Selected"));
        Assert.False(On("Canvas/Items/Pocket0/Selected"));
        Assert.Equal(1, Helper.Data.indexpocket);
        // No coins left: the next level is not bought.
        g.Run("press Canvas/Items/Heart/Upgrade");
        Assert.Equal("2", Text(g, "Canvas/Items/Heart/Level"));
    }

    [Fact]
    public void PowerUpLevelTakesEffectAtOnceAndCostsTenTimesMorePerArea()
    {
        // In area 0 with 200 coins, POWER level 2 costs all of them. The saved POWER0 becomes 0.25
        // and FillcountO2 becomes 125, that is 100 × 1.25, without a reload.
        using var g = InArea(new GameRun(), 0);
        Add("COIN", 200);
        g.Run("press Canvas/Menu/PowerUps");
        Assert.Equal("200", Text(g, "Canvas/PowerUps/POWER/Price"));
        g.Run("press Canvas/PowerUps/POWER/Upgrade");
        Assert.Equal(0, Cur("COIN").nowCount);
        Assert.Equal("2", Text(g, "Canvas/PowerUps/POWER/Level"));
        Assert.Equal(0.25f, DataManager.GetFloat("POWER0"));
        Assert.Equal(125, Helper.Data.FillcountO2);
        // With nothing left, the BAG upgrade is refused with the coin message and stays at level
        // 1.
        Assert.Contains("Message: سکه کافی نداری [خرید سکه]", g.Run("press Canvas/PowerUps/BAG/Upgrade"));
        Assert.Equal("1", Text(g, "Canvas/PowerUps/BAG/Level"));

        g.Run("press Canvas/PowerUps/Close");
        // In area 1 the next BAG level costs 2 K. FillcountO2 is back to 100 there, because the
        // POWER level was saved under area 0's key.
        InArea(g, 1).Run("press Canvas/Menu/PowerUps");
        Assert.Equal("2 K", Text(g, "Canvas/PowerUps/BAG/Price"));
        Assert.Equal(100, Helper.Data.FillcountO2);
    }

    // ---- 9. mine select ----
    [Fact]
    public void MineRowsShowProgressAndAFreeMineIsBoughtAndPlayed()
    {
        // Before the tutorial is done only the first mine row is listed. Its mine counter starts
        // at zero out of the map's mine count, read from the Underground resource.
        using var g = InArea(new GameRun(), 0);
        g.Run("press Canvas/Menu/Minies");
        Assert.True(On("Canvas/MineSelector/Items/Mine0"));
        Assert.False(On("Canvas/MineSelector/Items/Mine1"));
        Assert.Equal("1", Text(g, "Canvas/MineSelector/Items/Mine0/Level"));
        Model.Map map = Resources.Load<Underground>("Underground").FindMap("Tou_01");
        Assert.Equal("0/" + map.mine, Text(g, "Canvas/MineSelector/Items/Mine0/Mine/Number"));
        Assert.False(On("Canvas/MineSelector/Items/Mine0/Play"));
        // Mine0 shows no Play until bought. Its BuyCoin press saves isBuy_Tou_01 with no coins on
        // hand.
        g.Run("press Canvas/MineSelector/Items/Mine0/BuyCoin");
        Assert.Equal(1, DataManager.GetInt("isBuy_Tou_01"));

        // On a later visit the tutorial's mine is still listed, and all once the tutorial is done.
        g.Load(Menu);
        g.Run("press Canvas/Menu/Minies");
        Assert.True(On("Canvas/MineSelector/Items/Mine0/Play"));
        Assert.False(On("Canvas/MineSelector/Items/Mine1"));
        // The tutorial flag is kept as a currency. Reopening the selector after adding it lists
        // Mine1 with its 300-coin price.
        Add("tuturial", 1);
        g.Run("press Canvas/MineSelector/Close", "press Canvas/Menu/Minies");
        Assert.Equal("300", Text(g, "Canvas/MineSelector/Items/Mine1/BuyCoin/Price"));

        // Play switches to the dig scene and stores the mine's name in Helper.Data.nameHafarie.
        g.Run("press Canvas/MineSelector/Items/Mine0/Play", "wait 1");
        Assert.Equal(Helper.Data.hafarieNameScene, SceneManager.GetActiveScene().name);
        Assert.Equal("Tou_01", Helper.Data.nameHafarie);
    }

    [Fact]
    public void MinesShortOfCoinsGemsOrVideosSayWhatIsShort()
    {
        using var g = InArea(new GameRun(), 0);
        Add("tuturial", 1);
        // 299 coins is one short of Mine1's 300, so the message appears and nothing is taken.
        Add("COIN", 299);
        g.Run("press Canvas/Menu/Minies");
        Assert.Contains("Message: سکه کافی نداری [خرید سکه]", g.Run("press Canvas/MineSelector/Items/Mine1/BuyCoin"));
        Assert.Equal(299, Cur("COIN").nowCount);

        // Area 1's first mine costs 5 gems. With 4 the gem message appears and its button opens
        // the shop; the fifth gem then buys the mine, leaving 0 gems and showing Play.
        InArea(g, 1);
        Add("GEM", 4);
        g.Run("press Canvas/Menu/Minies");
        Assert.Equal("5", Text(g, "Canvas/MineSelector/Items/Mine0/BuyGem/Price"));
        Assert.Contains("Message: الماس کافی نداری [خرید الماس]", g.Run("press Canvas/MineSelector/Items/Mine0/BuyGem"));
        g.Run("press Canvas/MessageMini/Panel/Button");
        Assert.True(On("Canvas/Shop"));
        Add("GEM", 1);
        g.Run("press Canvas/MineSelector/Items/Mine0/BuyGem");
        Assert.Equal(0, Cur("GEM").nowCount);
        Assert.True(On("Canvas/MineSelector/Items/Mine0/Play"));

        // Area 2's first mine asks for videos: with no credits the video message appears, and
        // three credits buy it, saving isBuy_Mine_03.
        InArea(g, 2);
        g.Run("press Canvas/Menu/Minies");
        Assert.Contains("Message: ویدیو کافی نداری [ویدیو میبینم]", g.Run("press Canvas/MineSelector/Items/Mine0/BuyVideo"));
        Add("Video", 3);
        g.Run("press Canvas/MineSelector/Items/Mine0/BuyVideo");
        Assert.Equal(0, Cur("Video").nowCount);
        Assert.Equal(1, DataManager.GetInt("isBuy_Mine_03"));
    }
}
