/*
 * Checks shared screen parts through the scenes that use them. These are Persian shaping with
 * Fa.faConvert and WordSpliter, money text from Convertor, counters and fill bars on the sell
 * page, mine rows, store room and dig HUD, the reward notification window, and Amplify Color
 * volume triggers. Each test opens a GameRun, usually on the main menu or the dig scene, and saves
 * values first wherever a screen reads them at load. It then compares texts, fill amounts and
 * flags after typed commands, and InArea opens the menu straight into one area.
 */
using System.Collections;
using System.Linq;
using IGP_UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalsaZa.Consts;
using ZalsaZa.DataManager;

/// <summary>Jobs 30-31: Persian text, money format, counters and bars, hold buttons, the reward
/// notification window (through the screens that use them) and the Amplify Color volumes.</summary>
public class ScreenPartsTests
{
    const string Menu = Helper.Data.mainMenuNameScene;

    static bool On(string path) => EngineLoop.Find(path) != null && EngineLoop.Find(path).activeInHierarchy;
    static string Text(GameRun g, string path) => g.Get<Text>(path).text;
    static float Fill(GameRun g, string path) => g.Get<Image>(path).fillAmount;

    static GameRun InArea(int place)
    {
        var g = new GameRun();
        Helper.Data.indexPlace = place;
        g.Load(Menu);
        g.Run("wait 0.5");
        return g;
    }

    // ---- 30. Persian text ----
    [Fact]
    public void PersianTextIsShapedAndOrderedAsThePreShapedStringsInTheFiles()
    {
        using var g = new GameRun(Menu);
        // A message shaped on its way to the screen (lam-alef joined to the letter before it).
        g.Run("press Canvas/Bars/FillHP");
        // At full health, FillHP shows the health-full message. The label holds it shaped and with
        // its words in reverse order.
        Assert.Equal("ﺖﺳﺍ ﺮﭘ ﺎﻤﺷ ﯽﺘﻣﻼﺳ", Text(g, "Canvas/MessageMini/Panel/Text"));

        // The strings the files hold already shaped (UpgradePageController, SelectMineController, ChekVersion, GameCenter).
        Assert.Equal("ﺪﯾﺪﺟ ﻥﺎﻤﺘﺧﺎﺳ", Fa.faConvert("ساختمان جدید"));
        Assert.Equal("ﻥﺎﮕﯾﺍﺭ", Fa.faConvert("رایگان"));
        Assert.Equal(" ﺪﯿﻨﮐ ﺩﻮﻠﻧﺍﺩ ﺍﺭ ﻪﻣﺎﻧﺮﺑ ﻪﺨﺴﻧ ﻦﯾﺮﺧﺁ ﺎﻔﻄﻟ", Fa.faConvert("لطفا آخرین نسخه برنامه را دانلود کنید "));
        Assert.Equal("ﺪﺷ ﺖﺒﺛ ﺖﻌﯿﻘﻓﻮﻣ ﺎﺑ ﺕﺎﯿﻠﻤﻋ", Fa.faConvert("عملیات با موفقیعت ثبت شد"));
        // Digits keep their order, each line on its own, shaped text stays as it is.
        Assert.Equal("ﻪﮑﺳ 5000 ﺎﻤﺷ", Fa.faConvert("شما 5000 سکه"));
        Assert.Equal("ﺪﯾﺪﺟ ﻥﺎﻤﺘﺧﺎﺳ\n2 ﺎﻘﺗﺭﺍ", Fa.faConvert("ساختمان جدید\nارتقا 2"));
        Assert.Equal("ﺎﻘﺗﺭﺍ", Fa.faConvert("ﺎﻘﺗﺭﺍ"));
        // Rows: as WordSpliter's own example says.
        Assert.Equal("e \nc d \na b ", new WordSpliter().SplitTheWord("a b c d e", 2));
    }

    [Fact]
    public void MoneyIsShownInThousandsAndMillionsAboveTheirBounds()
    {
        using var g = new GameRun(Menu);
        // Counts are set directly on the running menu, and the HUD labels follow them.
        ScrCurrencyManager.Instance.GetCurrency("COIN").nowCount = 1550;
        ScrCurrencyManager.Instance.GetCurrency("GEM").nowCount = 2500000;
        Assert.Equal("1.5 K", Text(g, "Canvas/HUD/COIN/Count"));
        Assert.Equal("2.5 M", Text(g, "Canvas/HUD/GEM/Count"));
        // Each unit applies only above its bound: 1000 stays plain and 1,000,000 reads as 1000 K.
        // Fractions are cut rather than rounded, so 1550 gives 1.5 K and 1099 gives 1 K.
        Assert.Equal("1000", Convertor.ConvertIntToMoney(1000));
        Assert.Equal("1000 K", Convertor.ConvertIntToMoney(1000000));
        Assert.Equal("1 K", Convertor.ConvertIntToMoney(1099));
    }

    // ---- counters and bars ----
    [Fact]
    public void SellRowFeedsWhileItsButtonIsHeldAndTheSumCountsUp()
    {
        using var g = InArea(0);
        // Item0 has five in stock: three moved to ready leave two available and progress at 3/5.
        g.Run("press Canvas/CarBar/Open", "hold Canvas/SellPage/Items/Item0/Add 0.3");
        // Once at the touch, then every 0.1 s while held (in whole frames): three.
        Assert.Equal("3", Text(g, "Canvas/SellPage/Items/Item0/Ready"));
        Assert.Equal("2", Text(g, "Canvas/SellPage/Items/Item0/Available"));
        Assert.Equal("3/5", Text(g, "Canvas/SellPage/Progress/Value"));
        // Just after the hold the sum is still counting up, somewhere from 1 to 14. Two seconds
        // later it has reached 15 while ready is unchanged, and Remove takes one back.
        int sum = int.Parse(Text(g, "Canvas/SellPage/Sum"));
        Assert.InRange(sum, 1, 14);
        g.Run("wait 2");
        Assert.Equal("3", Text(g, "Canvas/SellPage/Items/Item0/Ready"));
        Assert.Equal("15", Text(g, "Canvas/SellPage/Sum"));
        g.Run("press Canvas/SellPage/Items/Item0/Remove");
        Assert.Equal("2", Text(g, "Canvas/SellPage/Items/Item0/Ready"));
    }

    [Fact]
    public void MineRowCountsAndFillsItsBars()
    {
        using var g = new GameRun();
        // Saved per mine before Load: 4 of 16 items and 1 of 1 mines found.
        DataManager.SetInt("CurrentItem_Tou_01", 4);
        DataManager.SetInt("CurrentMine_Tou_01", 1);
        Helper.Data.indexPlace = 0;
        g.Load(Menu);
        g.Run("wait 0.5", "press Canvas/Menu/Minies");
        const string row = "Canvas/MineSelector/Items/Mine0/";
        Assert.Equal("4/16", Text(g, row + "Item/Number"));
        // A partly filled bar shows neither the full nor the empty mark. The full mine bar shows
        // only the full mark.
        Assert.Equal(0.25f, Fill(g, row + "Item"));
        Assert.False(g.Get<Image>(row + "Item/Full").enabled || g.Get<Image>(row + "Item/Empty").enabled);
        Assert.Equal("1/1", Text(g, row + "Mine/Number"));
        Assert.Equal(1f, Fill(g, row + "Mine"));
        Assert.True(g.Get<Image>(row + "Mine/Full").enabled);
        Assert.False(g.Get<Image>(row + "Mine/Empty").enabled);
        // 5 of 19 found: the bar moves there at one full bar per second.
        g.Run("wait 0.1");
        Assert.InRange(Fill(g, row + "Progress"), 0.05f, 0.2f);
        g.Run("wait 1");
        // 5 / 19 ≈ 0.263, shown as 26 percent.
        Assert.Equal(5f / 19f, Fill(g, row + "Progress"), 3);
        Assert.Equal("26", Text(g, row + "Progress/Percent"));
    }

    [Fact]
    public void StoreRoomBarsCompareTheStockAndTheUpgradedCapacity()
    {
        using var g = InArea(0);
        // The tap walks to the store room. Two seconds later its detail panel shows stock 8
        // against capacity 20, a fill of 0.4, and the upgrade bar at 20/20.
        g.Run("tap 118 960", "wait 2");
        Assert.Equal("8/20", Text(g, "Canvas/StoreRoomDetail/Bar/Now/Value"));
        Assert.Equal(0.4f, Fill(g, "Canvas/StoreRoomDetail/Bar/Now"), 3);
        Assert.Equal("20/20", Text(g, "Canvas/StoreRoomDetail/Bar/Upgrade/Value"));
        // A second tap from nearby opens the upgrade page. Its title is the shaped word for
        // upgrade, and its capacity bars read 0.5 now and 0.75 after the upgrade.
        g.Run("tap 118 960");
        Assert.Equal("ﺎﻘﺗﺭﺍ", Text(g, "Canvas/UpgradeStoreRoomPage/Title"));
        Assert.Equal(0.5f, Fill(g, "Canvas/UpgradeStoreRoomPage/Capecity/Now"), 3);
        Assert.Equal(0.75f, Fill(g, "Canvas/UpgradeStoreRoomPage/Capecity/Upgrade"), 3);
    }

    [Fact]
    public void DigCountersShowWhatIsLeftAndEachChange()
    {
        using var g = new GameRun();
        // With 3 of 16 items found, 13 are left, and the bar stands at 3/16.
        DataManager.SetInt("CurrentItem_Tou_01", 3);
        DataManager.SetInt("CurrentMine_Tou_01", 1);
        g.Load(Helper.Data.hafarieNameScene);
        g.Run("wait 1");
        Assert.Equal("13", Text(g, "Canvas/Hud/Item/Count"));
        Assert.Equal(3f / 16f, Fill(g, "Canvas/Hud/Item/Bar"));
        Assert.False(g.Get<Animator>("Canvas/Hud/Item").GetBool("Show"));
        // All found: no count, the full mark, the button off.
        Assert.Equal("", Text(g, "Canvas/Hud/Mine/Count"));
        Assert.True(g.Get<Image>("Canvas/Hud/Mine/Full").enabled);
        Assert.False(g.Get<Button>("Canvas/Hud/Mine/Icon").interactable);

        // A swipe down and then one to the right dig up two items. The count drops to 11, Less
        // shows 2 and the Show flag rises.
        g.Run("swipe 540 1000 540 700", "wait 3", "swipe 540 1000 740 1000", "wait 3");
        Assert.Equal("11", Text(g, "Canvas/Hud/Item/Count"));
        Assert.Equal("2", Text(g, "Canvas/Hud/Item/Less"));
        Assert.True(g.Get<Animator>("Canvas/Hud/Item").GetBool("Show"));
    }

    // ---- reward notification window ----
    [Fact]
    public void RewardNotificationShowsGoldOrDiamondColouredBySignAndGoesAboveY500()
    {
        using var g = new GameRun(Menu);
        UIWindow_00_Notification window = g.Get<UIWindow_00_Notification>("Canvas/Notification");
        // The call's four numbers are type, amount, crystals and sign, in the order the Vector4
        // calls below use. Type 0 shows the gold panel, and a positive sign colours 250 green.
        string shown = g.Run("call Canvas/Notification UIWindow_00_Notification.ShowRewardAdd 0,250,0,1", "show Canvas/Notification");
        Assert.Contains("Gold [Image", shown);
        Assert.DoesNotContain("Diamond", shown);
        Assert.Contains("Value [Text \"250\" color=RGBA(0.000, 0.500, 0.000, 1.000)]", shown);

        // Gold with crystals shows the diamond panel; a negative amount is red.
        int called = 0;
        // The callback has run once by the time ShowRewardAdd returns. Gold with 3 crystals shows
        // the diamond panel with the crystal count, and the -1 sign colours the value red.
        window.ShowRewardAdd(new Vector4((int)E_TypeResourche.Gold, 100, 3, -1), () => called++);
        Assert.Equal(1, called);
        Assert.False(On("Canvas/Notification/Gold"));
        Assert.Equal("3", Text(g, "Canvas/Notification/Diamond/Crystal"));
        Assert.Equal(new Color(0.8f, 0, 0, 1), g.Get<Text>("Canvas/Notification/Value").color);

        window.ShowRewardAdd(new Vector4((int)E_TypeResourche.Diamond, 7, 0, 1));
        Assert.True(On("Canvas/Notification/Diamond"));
        Assert.Equal("7", Text(g, "Canvas/Notification/Value"));
        Assert.Equal(new Color(0, 0.5f, 0, 1), g.Get<Text>("Canvas/Notification/Value").color);

        // The window stays while it is below y 500. Once moved to 500 it is destroyed within 0.1
        // s, which Unity's == null comparison reports.
        g.Run("wait 0.1");
        Assert.True(window != null);
        window.transform.localPosition = new Vector3(0, 500, 0);
        g.Run("wait 0.1");
        Assert.True(window == null);
    }

    // ---- 31. Amplify Color volumes ----
    [Fact]
    public void DigCameraLeavesTheSurfaceVolumeForTheDeepOneAsItGoesDown()
    {
        using var g = new GameRun(Helper.Data.hafarieNameScene);
        g.Run("wait 1");
        AmplifyColorEffect effect = g.Get<AmplifyColorEffect>("Main Camera");
        // The camera starts inside the Surface volume only. Five downward swipes take it below y
        // -1.5 and into Deep, and the effect logs leaving one volume and entering the other.
        Assert.Equal(new[] { "Surface" }, effect.EnteredVolumes.Select(v => v.name));
        for (int i = 0; i < 5; i++) g.Run("swipe 540 1000 540 700", "wait 3");
        Assert.True(Camera.main.transform.position.y < -1.5f);
        Assert.Equal(new[] { "Deep" }, effect.EnteredVolumes.Select(v => v.name));
        Assert.Contains("AmplifyColor: Main Camera left Surface", g.Log);
        Assert.Contains("AmplifyColor: Main Camera entered Deep", g.Log);
    }

    [Fact]
    public void VolumesTellOnlyAnEffectThatUsesVolumesOnTheirLayer()
    {
        using var g = new GameRun();
        // Built by hand: the proxy tracks the target for the effect, and the volume's trigger box
        // sits at x 5.
        GameObject effectObj = new GameObject("Effect");
        AmplifyColorEffect effect = effectObj.AddComponent<AmplifyColorEffect>();
        effect.UseVolumes = true;
        GameObject target = new GameObject("Target");
        AmplifyColorTriggerProxy2D proxy = new GameObject("Proxy").AddComponent<AmplifyColorTriggerProxy2D>();
        proxy.Reference = target.transform;
        proxy.OwnerEffect = effect;
        GameObject volumeObj = new GameObject("Volume2D");
        AmplifyColorVolume2D volume = volumeObj.AddComponent<AmplifyColorVolume2D>();
        volumeObj.GetComponent<BoxCollider2D>().isTrigger = true;
        volumeObj.transform.position = new Vector3(5, 0, 0);

        // Moving the target into the box adds the volume to EnteredVolumes after a frame; moving
        // it back to the origin removes it.
        target.transform.position = new Vector3(5, 0, 0);
        g.Run("wait 0.1");
        Assert.Equal(new AmplifyColorVolumeBase[] { volume }, effect.EnteredVolumes);
        target.transform.position = Vector3.zero;
        g.Run("wait 0.1");
        Assert.Empty(effect.EnteredVolumes);

        // A volume on a layer outside the mask, or an effect without volumes, is not told.
        volumeObj.layer = 3;
        // The mask keeps every layer except 3, so the volume on layer 3 is skipped.
        effect.VolumeCollisionMask = ~(1 << 3);
        target.transform.position = new Vector3(5, 0, 0);
        g.Run("wait 0.1");
        Assert.Empty(effect.EnteredVolumes);
        // The target moves out first so the next move is a fresh entry, this time with the layer
        // allowed but UseVolumes off.
        target.transform.position = Vector3.zero;
        volumeObj.layer = 0;
        effect.UseVolumes = false;
        g.Run("wait 0.1");
        target.transform.position = new Vector3(5, 0, 0);
        g.Run("wait 0.1");
        Assert.Empty(effect.EnteredVolumes);
    }
}
