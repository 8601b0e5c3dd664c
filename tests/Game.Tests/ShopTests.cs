/*
 * Drives the game from the main menu scene through a GameRun harness that presses UI paths, calls
 * methods by name and returns the log text, then checks log lines, currency counts and UI state.
 * The shop tests use the static MyketIAB.Paid flag to choose between the failed-payment path and
 * the paid, consumed-purchase path, and the paid test resets it in a finally block. The video test
 * clears a static listener list on Adivery by reflection before loading, so handlers from earlier
 * runs cannot add credits. Exact log-line counts prove that an event fired a set number of times.
 */
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using AdiveryUnity;
using MyketPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 27-29: the shop (Myket billing stand-in), rewarded video and banner (Adivery), analytics events.</summary>
public class ShopTests
{
    const string Menu = Helper.Data.mainMenuNameScene;

    /// <summary>
    /// Reads the live count of a named currency from the singleton manager; totals such as 50 gems
    /// after one gem_50 purchase imply each new run starts with none.
    /// </summary>
    static int Count(string name) => ScrCurrencyManager.Instance.GetCurrency(name).nowCount;
    /// <summary>
    /// True only when the object exists and is active in the hierarchy, so an inactive panel counts
    /// as off.
    /// </summary>
    static bool On(string path) => EngineLoop.Find(path) != null && EngineLoop.Find(path).activeInHierarchy;
    static string Text(GameRun g, string path) => g.Get<Text>(path).text;
    /// <summary>
    /// Escaping makes characters such as ':' and '.' match literally; the result is the number of
    /// non-overlapping matches in the log.
    /// </summary>
    static int Times(string log, string text) => Regex.Matches(log, Regex.Escape(text)).Count;

    // ---- 27. shop ----
    [Fact]
    public void ShopQueriesItsProductsAndAnUnpaidPurchaseShowsThePaymentProblem()
    {
        using var g = new GameRun(Menu);
        // Purchases fail unless Paid is set, so a value left true by another test would show up
        // here.
        Assert.False(MyketIAB.Paid);
        string log = g.Run("press Canvas/Menu/Shop");
        Assert.Contains("queryInventory gem_10,gem_50,coin_5000", log);
        Assert.Contains("querySkuDetailsSucceededEvent: 3 skus", log);

        log = g.Run("press Canvas/Shop/gem_10");
        Assert.Contains("purchaseProduct gem_10", log);
        Assert.True(On("Canvas/Message/Panel"));
        Assert.Equal("مشکلی در پرداخت پیدا شد!", Text(g, "Canvas/Message/Panel/Text"));
        Assert.Equal("Nervous", g.Get<Image>("Canvas/Message/Panel/Type").sprite.name);

        g.Run("press Canvas/Message/Panel/Close");
        // Calling BuyItem directly takes the same failing path as the shop button.
        log = g.Run("call Managers/Shop ShopHelper.BuyItem coin_5000");
        Assert.Contains("purchaseProduct coin_5000", log);
        Assert.True(On("Canvas/Message/Panel"));
        Assert.Equal(0, Count("GEM"));
        // g.Log covers the whole run, so no business event may appear for either unpaid purchase.
        Assert.DoesNotContain("business event", g.Log);
    }

    [Fact]
    public void APaidPurchaseIsConsumedAndAddsItsRewardOnceWithTheBusinessEvents()
    {
        using var g = new GameRun(Menu);
        string log;
        // Paid is static and shared, so the finally restores it even if Run throws.
        MyketIAB.Paid = true;
        try
        {
            log = g.Run("press Canvas/Menu/Shop", "call Managers/Shop ShopHelper.BuyItem gem_50", "press Canvas/Shop/coin_5000");
        }
        finally
        {
            MyketIAB.Paid = false;
        }
        Assert.Equal(50, Count("GEM"));
        Assert.Equal(5000, Count("COIN"));
        Assert.Contains("consumeProduct gem_50", log);
        // Each paid purchase sends exactly one event to each analytics service, with its own
        // amount format.
        Assert.Equal(1, Times(log, "GameAnalytics: business event currency USD amount 40 itemType gem_50 itemId 50 cartType Gem"));
        Assert.Equal(1, Times(log, "Metrix: revenue YOUR_METRIX_REVENUE_SLUG amount 40000 currency 0 orderId gem_50"));
        Assert.Equal(1, Times(log, "itemType coin_5000 itemId 5000"));
        // The message shows the result of the last purchase, passed through Fa.faConvert as the
        // game does.
        Assert.Equal(Fa.faConvert("شما 5000 سکه دریافت کردید"), Text(g, "Canvas/Message/Panel/Text"));
        Assert.Equal("Happy", g.Get<Image>("Canvas/Message/Panel/Type").sprite.name);
    }

    // ---- 28. rewarded video and banner ----
    [Fact]
    public void VideoButtonAsksThenShowsTheAdAndItsRewardedCloseAddsOneCreditOnce()
    {
        // Listeners that earlier runs' scenes left in the SDK stand-in (the harness drops objects without OnDestroy).
        ((IList)typeof(Adivery).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        using var g = new GameRun(Menu);
        // The menu loaded again (as after a dig): the first scene's button must not add credits too.
        g.Run("wait 0.5");
        // A second menu load leaves the first scene's button alive; the single credit checked
        // below shows only one handler adds.
        g.Load(Menu);
        g.Run("wait 0.5", "press Canvas/Menu/Video");
        Assert.Equal(Fa.faConvert("ویدیو میبنی؟"), Text(g, "Canvas/MessageMini/Panel/Text"));
        Assert.Equal(0, Count("Video"));

        string log = g.Run("press Canvas/MessageMini/Panel/Button");
        Assert.Contains("rewarded ad YOUR_REWARDED_PLACEMENT_ID shown and closed", log);
        Assert.Equal(1, Count("Video"));
        // The same close once more adds nothing; the next show adds again.
        RewardVideo video = g.Get<RewardVideo>("Canvas/Menu/Video");
        // Replays the rewarded close for the same placement; the count stays at 1, so each show is
        // credited once.
        video.OnRewardedClosed(null, new AdiveryReward(video.rewardedPlacement, true));
        Assert.Equal(1, Count("Video"));
        g.Run("press Canvas/Menu/Video", "press Canvas/MessageMini/Panel/Button");
        Assert.Equal(2, Count("Video"));

        // GiveReward and the ready listener each add one credit, taking 2 to 4, and each logs
        // Video:GiveGift once.
        log = g.Run("call MainMenu ScrMainMenuController.GiveReward", "call MainMenu ScrMainMenuController.OnRewardReadyListener done");
        Assert.Equal(4, Count("Video"));
        Assert.Equal(2, Times(log, "Metrix: event Video:GiveGift"));
    }

    [Fact]
    public void BannerLoadsAndShowsWithTheMenuAndHidesWhenTheMenuGoes()
    {
        using var g = new GameRun(Menu);
        // Loading the menu both loads and shows the banner before anything hides it.
        Assert.Contains("Adivery: banner YOUR_BANNER_ID (type 0, position 1) loaded", g.Log);
        Assert.Contains("Adivery: banner YOUR_BANNER_ID shown", g.Log);
        Assert.DoesNotContain("hidden", g.Log);
        // Leaving the menu for another scene hides the banner.
        g.Load(Helper.Data.hafarieNameScene);
        Assert.Contains("Adivery: banner YOUR_BANNER_ID hidden", g.Log);
    }

    // ---- 29. analytics ----
    [Fact]
    public void EventsReachGameAnalyticsAndMetrixWithTheNamesTheCodeBuilds()
    {
        using var g = new GameRun(Menu);
        // Picks the first area, opens the mine list, then buys and plays the first mine, waiting
        // for scene changes.
        string log = g.Run("press Canvas/Areas/Area0", "wait 2", "press Canvas/Menu/Minies",
            "press Canvas/MineSelector/Items/Mine0/BuyCoin", "press Canvas/MineSelector/Items/Mine0/Play", "wait 1");
        foreach (string e in new[] { "Place:Place_0", "Mine:Buy_Tou_01", "Mine:Play_Tou_01" })
        {
            Assert.Contains("GameAnalytics: design event " + e + " value 1", log);
            Assert.Contains("Metrix: event " + e, log);
        }
        // Play sends it from the menu's mine list and again from the dig scene's GameManager.
        Assert.Equal(2, Times(log, "Metrix: event Mine:Play_Tou_01"));
    }
}
