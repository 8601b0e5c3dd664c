/*
 * Drives the dig scene through scripted input and checks GameManager, its grid cells, the HUD and
 * saved data against the tutorial mine Tou_01 and the mine Mine_01. Most tests start with Dig,
 * which sets the mine fields on Helper.Data, runs an optional setup action, and only then loads
 * the scene. Setup has to run before the load because the scene reads saved keys and Helper.Data
 * values while it is built. Input goes in as string commands to GameRun.Run, and the log it
 * returns is searched for expected messages. Cells are addressed as (row, column), which matches
 * (Gm.x, Gm.y).
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalsaZa.DataManager;

/// <summary>Dig scene jobs 16-21 (GameManager and its grid) and the rules they rest on.</summary>
public class DigTests
{
    /// <summary>
    /// Each command is a 300-pixel swipe from a point at x 540, along one axis only, so each one
    /// names a single direction.
    /// </summary>
    const string Down = "swipe 540 1000 540 700", Up = "swipe 540 700 540 1000", Right = "swipe 540 1000 840 1000", Left = "swipe 540 1000 240 1000";
    /// <summary>
    /// The whole log line expected when an item or power-up is used with none owned; several tests
    /// look for it, then press the mini message action to open the power-up page.
    /// </summary>
    const string NoItem = "Message: آیتم نداری [خرید]";

    static GameManager Gm => GameManager._Instance;
    /// <summary>
    /// Cells are looked up by the object name "row_col" under Grid, so Cell(4, 5) finds "Grid/4_5".
    /// </summary>
    static GraidController Cell(int row, int col) => EngineLoop.Find("Grid/" + row + "_" + col).GetComponent<GraidController>();
    /// <summary>
    /// A path that finds nothing counts as off instead of throwing; an object that exists but is
    /// inactive in the hierarchy also counts as off.
    /// </summary>
    static bool On(string path) => EngineLoop.Find(path) != null && EngineLoop.Find(path).activeInHierarchy;
    static string Text(GameRun g, string path) => g.Get<Text>(path).text;
    /// <summary>
    /// Returns the current count, not the total ever earned, so a use shows up as a drop.
    /// </summary>
    static int Count(string currency) => ScrCurrencyManager.Instance.GetCurrency(currency).nowCount;
    /// <summary>
    /// Counts non-overlapping occurrences: a log with two matches splits into three pieces, which
    /// gives 2, and a log with no match gives 1 - 1 = 0.
    /// </summary>
    static int Times(string log, string part) => log.Split(part).Length - 1;

    /// <summary>Area 0 open and mine entered (after set, e.g. a saved position "LastXMahdiyar_" + mine).</summary>
    static GameRun Dig(string mine = "Tou_01", Action set = null)
    {
        // Each test gets its own GameRun, disposed by the test's using, so scene and saved state
        // start fresh for each run.
        var g = new GameRun();
        Helper.Data.indexPlace = 0;
        Helper.Data.nameHafarie = mine;
        // The mine name must match an Underground.NameMine member, or Enum.Parse throws before the
        // scene loads.
        Helper.Data.indexMine = (int)Enum.Parse<Underground.NameMine>(mine);
        // Runs after the mine fields are set and before the load, so setup code can use
        // Helper.Data.indexMine and write keys the scene reads while it builds.
        set?.Invoke();
        g.Load(Helper.Data.hafarieNameScene);
        // A short wait lets the scene finish building its grid before the test reads cells.
        g.Run("wait 0.1");
        return g;
    }

    /// <summary>
    /// Returns a closure instead of writing at once, so Dig can run it at the right moment and
    /// tests can chain it with other setup in one lambda.
    /// </summary>
    static Action At(int row, int col, string mine = "Tou_01") => () =>
    {
        // The row is stored under the X key and the column under the Y key, so At(7, 4) starts the
        // player on row 7, column 4.
        DataManager.SetInt("LastXMahdiyar_" + mine, row);
        DataManager.SetInt("LastYMahdiyar_" + mine, col);
    };

    /// <summary>A tap on a grid cell's screen point.</summary>
    static string Tap(int row, int col)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Cell(row, col).transform.position);
        // Screen coordinates are rounded to whole pixels and formatted with the invariant culture,
        // so no culture-specific separator gets into the command.
        return FormattableString.Invariant($"tap {p.x:0} {p.y:0}");
    }

    // ---- 16. enter ----
    [Fact]
    public void PlayTheTutorialMineFromTheMenuBuildsItsMapAtTheDoor()
    {
        using var g = new GameRun(Helper.Data.mainMenuNameScene);
        // Buys the first mine with coins before pressing Play, which is the path a new player
        // takes from the menu.
        g.Run("press Canvas/Areas/Area0", "wait 2", "press Canvas/Menu/Minies", "press Canvas/MineSelector/Items/Mine0/BuyCoin",
            "press Canvas/MineSelector/Items/Mine0/Play", "wait 2");
        Assert.Equal(Helper.Data.hafarieNameScene, SceneManager.GetActiveScene().name);
        // Tou_01 builds 64 cells, which is why rows and columns up to 7 can be used in the tests
        // below.
        Assert.Equal(64, Gm.Graids.Length);
        Assert.Equal((1, 3), (Gm.x, Gm.y));
        Assert.True(Cell(1, 3).On && Cell(1, 3).srDoor.enabled);
        // Marks the cell above the door as one that cannot be destroyed; the next test expects a
        // message when it is dug.
        Assert.True(Cell(0, 3).dontDestory);
        Assert.False(Cell(3, 6).AllowOn);
        Assert.Equal(10, Cell(6, 6).indexReward);
        Assert.True(On("Enemies/KharPosht_0") && Cell(4, 3).On && Cell(4, 5).On);
        // HUD counters are read as displayed strings, in the order Inventory, Item, Enemy, Mine.
        Assert.Equal(new[] { "1", "16", "1", "1" }, new[] { "Inventory", "Item", "Enemy", "Mine" }.Select(c => Text(g, "Canvas/Hud/" + c + "/Count")));
        Assert.True(Gm.Toutorial && On("Canvas/Tutorial"));
        Assert.False(On("Canvas/Hud/Exit"));
    }

    [Fact]
    public void AnotherMineIsNoTutorialAndShowsItsExit()
    {
        using var g = Dig("Mine_01");
        Assert.False(Gm.Toutorial || On("Canvas/Tutorial"));
        Assert.True(On("Canvas/Hud/Exit"));
        Assert.Equal("17", Text(g, "Canvas/Hud/Item/Count"));
        Assert.Equal(48, Gm.Graids.Length);
    }

    // ---- 17. dig and move ----
    [Fact]
    public void SwipesDigWalkClimbAndFallThroughDugCells()
    {
        using var g = Dig();
        // The Up swipe from the door hits the cell that cannot be destroyed, so only the Left dig
        // spends O2, leaving 97 of 100.
        string log = g.Run(Up, Left, "wait 1");
        Assert.Contains("Message: غیر قابل تخریبه", log);
        Assert.Equal((1, 2), (Gm.x, Gm.y));
        Assert.Equal(97, Helper.Data.nowO2);
        g.Run(Down, "wait 1", Down, "wait 1", Down, "wait 1", Up, "wait 1");
        Assert.Equal((1, 2), (Gm.x, Gm.y));
        // The three Downs open two cells, and the final Up climbs back; together the four moves
        // cost 6 more O2, down to 91.
        Assert.True(Cell(2, 2).On && Cell(3, 2).On);
        Assert.Equal(91, Helper.Data.nowO2);
        // Walking Right onto the dug cell and back Left leaves O2 unchanged; after the extra wait
        // the player has fallen down the dug shaft to (3, 2) without spending O2.
        g.Run(Right, "wait 1", Left);
        Assert.Equal((1, 2), (Gm.x, Gm.y));
        g.Run("wait 2");
        Assert.Equal((3, 2), (Gm.x, Gm.y));
        Assert.Equal(Cell(3, 2).transform.position.y, Gm.mahdiYar.position.y, 3);
        Assert.Equal(91, Helper.Data.nowO2);
    }

    [Fact]
    public void O2CostGrowsWithDepth()
    {
        using (var g = Dig())
        {
            g.Run(Left, "wait 1");
            // The expected value is written as its parts: 2 plus 1 on row 1, against 2 plus 1.6 on
            // row 7, so only the second part depends on depth.
            Assert.Equal(100 - 2 - 1, Helper.Data.nowO2, 3);
        }
        using (var g = Dig(set: At(7, 4)))
        {
            g.Run(Left, "wait 1");
            Assert.Equal(100 - 2 - 1.6f, Helper.Data.nowO2, 3);
        }
    }

    [Fact]
    public void DiggingIsSlowerDeeperAndFasterWithColang()
    {
        using (var g = Dig(set: At(1, 3)))
        {
            // At row 1 the cell below opens within 0.15 s; at row 6 it needs between 0.15 and 0.45
            // s, and setting COLANG0 to 1 brings it back under 0.15 s.
            g.Run(Down, "wait 0.15");
            Assert.True(Cell(2, 3).On);
        }
        using (var g = Dig(set: At(6, 3)))
        {
            g.Run(Down, "wait 0.15");
            Assert.False(Cell(7, 3).On);
            g.Run("wait 0.3");
            Assert.True(Cell(7, 3).On);
        }
        using (var g = Dig(set: () => { At(6, 3)(); DataManager.SetFloat("COLANG0", 1); }))
        {
            g.Run(Down, "wait 0.15");
            Assert.True(Cell(7, 3).On);
        }
    }

    [Fact]
    public void RockNeedsDynamiteAndNoO2StopsDigging()
    {
        // Starts right above the rock at (3, 6) with only 3 O2; ShowDynamit is set to 1.
        using var g = Dig(set: () => { At(2, 6)(); DataManager.SetInt("ShowDynamit", 1); Helper.Data.nowO2 = 3; });
        string log = g.Run(Down);
        // The rock message must appear exactly once for a single swipe.
        Assert.Equal(1, Times(log, "Message: فقط با دینامیت"));
        Assert.False(Cell(3, 6).On);
        log = g.Run(Left, "wait 1");
        Assert.Equal((2, 5), (Gm.x, Gm.y));
        // The single dig to (2, 5) uses up the remaining O2, so it reaches 0 and raises the
        // warning.
        Assert.Equal(0, Helper.Data.nowO2);
        Assert.Contains("Message (Amazing): " + Fa.faConvert("هشدار"), log);
        log = g.Run(Left, "press Canvas/MessageMini/Panel/Action");
        // With no O2 the next dig is refused with an energy message, and its action leads to the
        // no-item message because no item is owned.
        Assert.Contains("Message: انرژی نداری [پرش کن ]", log);
        Assert.Contains(NoItem, log);
        Assert.Equal((2, 5), (Gm.x, Gm.y));
        // Walking back into an already open cell still works at zero O2.
        g.Run(Right, "wait 1");
        Assert.Equal((2, 6), (Gm.x, Gm.y));
    }

    [Fact]
    public void LightDrainsAndTheArrowShowsTheNearestDoor()
    {
        // Light starts at 1.5, so two moves empty it and the HUD bar drops to zero.
        using var g = Dig("Mine_01", () => Helper.Data.nowLigth = 1.5f);
        g.Run(Right, "wait 1", Right, "wait 1");
        Assert.Equal(0, Helper.Data.nowLigth);
        Assert.Equal(0, g.Get<Image>("Canvas/Hud/Light").fillAmount);
        Assert.False(On("Arrow"));
        g.Run(Down, "wait 1", Down, "wait 1");
        Assert.True(On("Arrow"));
        // The arrow stays off near the surface and turns on after two Downs; its target is the
        // door cell "1_3".
        Assert.Equal("1_3", g.Get<ArrowHelp_Controller>("Arrow").nowTarget.name);
    }

    // ---- 18. rewards ----
    [Fact]
    public void RewardsGoIntoTheBagAndRaiseTheCounters()
    {
        using var g = Dig();
        g.Run(Right, "wait 2");
        // Digging (1, 4) puts its reward in the bag, which goes from 1 to 2, lowers the item
        // counter from 16 to 14, and clears the cell's reward index.
        Assert.Equal(2, InventoryController.Instance.nowCount);
        Assert.Equal("14", Text(g, "Canvas/Hud/Item/Count"));
        Assert.Equal(0, Cell(1, 4).indexReward);
        g.Run(Right, "wait 1", Right, "wait 2");
        Assert.Equal(3, InventoryController.Instance.nowCount);
        Assert.Equal("14", Text(g, "Canvas/Hud/Item/Count"));
    }

    [Fact]
    public void AFullBagKeepsTheRewardAndBagSizeGrowsWithBAG()
    {
        // One stack of 9 in a bag of capacity 10.
        Action full = () => DataManager.SetString("InventoryBag", "[{\"indexReward\":5,\"count\":9}]");
        using (var g = Dig(set: full))
        {
            Assert.Equal(10, InventoryController.Instance.capecity);
            Assert.Contains("Message: کیف پره", g.Run(Right, "wait 2"));
            Assert.Equal(9, InventoryController.Instance.nowCount);
            // With a full bag the reward stays in the cell and the item counter stays at 16.
            Assert.Equal(2, Cell(1, 4).indexReward);
            Assert.Equal("16", Text(g, "Canvas/Hud/Item/Count"));
        }
        using (var g = Dig(set: () => { full(); DataManager.SetFloat("BAG0", 1); }))
        {
            Assert.Equal(11, InventoryController.Instance.capecity);
            g.Run(Right, "wait 2");
            // With BAG0 at 1 the capacity is 11, and the same dig takes the count from 9 to 11, so
            // the reward at (1, 4) adds 2, which does not fit the first bag.
            Assert.Equal(11, InventoryController.Instance.nowCount);
        }
    }

    [Fact]
    public void HpCellRefillsHealth()
    {
        using var g = Dig(set: () => { At(4, 1)(); Helper.Data.nowHp = 2; });
        g.Run(Down, "wait 1", Down, "wait 1");
        // Health goes from 2 to 5, and the cell's reward is cleared.
        Assert.Equal(5, Helper.Data.nowHp);
        Assert.Equal(0, Cell(5, 1).indexReward);
    }

    [Fact]
    public void AMainItemCountsAFoundMineAndOpensTheTutorialExit()
    {
        using var g = Dig(set: At(5, 6));
        string log = g.Run(Down, "wait 1", Down, "wait 1");
        Assert.Contains("Message (Happy): " + Fa.faConvert("آفرین"), log);
        Assert.Equal(1, g.Get<Image>("Canvas/Hud/Mine/Bar").fillAmount);
        // Reaching the main item leaves O2 at 0 and light at 50 after rounding; the exit only
        // shows after the later move to (7, 7).
        Assert.Equal((0, 50), (Helper.Data.nowO2, Mathf.Round(Helper.Data.nowLigth)));
        Assert.False(On("Canvas/Hud/Exit"));
        ScrCurrencyManager.Instance.AddCurrency(5, 1);
        g.Run("press Canvas/PowerUps/O2", Right, "wait 1", Down, "wait 1", Down, "wait 1");
        Assert.Equal((7, 7), (Gm.x, Gm.y));
        Assert.True(On("Canvas/Hud/Exit"));
        // The found mine is also recorded as one unit of the tuturial currency.
        Assert.Equal(1, Count("tuturial"));
    }

    // ---- 19. enemies ----
    [Fact]
    public void TheEnemyPatrolsDugCellsAndItsTouchEndsTheGame()
    {
        using var g = Dig(set: () => { At(4, 2)(); Helper.Data.nowHp = 2; });
        Transform enemy = EngineLoop.Find("Enemies/KharPosht_0").transform;
        g.Run("wait 1");
        // After 1 s the enemy stands within 0.2 units left of cell (4, 5) and has not touched the
        // player yet.
        Assert.InRange(enemy.position.x - Cell(4, 5).transform.position.x, -0.2f, 0);
        Assert.Equal(2, Helper.Data.nowHp);
        g.Run("wait 2.5");
        Assert.Equal(1, Helper.Data.nowHp);
        // After its touch the player's health is 1, and the enemy is back between (4, 2) minus 0.5
        // and (4, 3).
        Assert.InRange(enemy.position.x, Cell(4, 2).transform.position.x - 0.5f, Cell(4, 3).transform.position.x);
        g.Run("wait 6.5");
        Assert.Equal(0, Helper.Data.nowHp);
        // A second touch brings health to 0 and sets the death flag; 4 s later the game returns to
        // the menu and saves the player's position as (1, 1).
        Assert.True(Gm.MahdiyarAni.GetBool(Helper.Data.dead_Bool));
        g.Run("wait 4");
        Assert.Equal(Helper.Data.mainMenuNameScene, SceneManager.GetActiveScene().name);
        Assert.Equal((1, 1), (DataManager.GetInt("LastXMahdiyar_Tou_01"), DataManager.GetInt("LastYMahdiyar_Tou_01")));
    }

    [Fact]
    public void AnEnemyOpensOnlyTheDiggableCellsBesideItInItsOwnRow()
    {
        // Tou_01's enemy (row 4, column 4) gets stone on its right, and a second enemy stands in the first column.
        using var g = Dig(set: () =>
        {
            // Map data is indexed by column, then row: map[5].row[4] is cell (4, 5) and
            // map[0].row[6] is cell (6, 0), the same cells the older save writes below.
            Model.Map map = Array.Find(Resources.Load<Underground>("Underground").Maps, m => m.name == "Tou_01");
            map.map[5].row[4].numberPlace = 2;
            map.map[0].row[6].numberReward = 8;
        });
        Assert.True(Cell(4, 3).On && Cell(6, 1).On && On("Enemies/KharPosht_1"));
        // The stone at (4, 5) keeps that side closed while (4, 3) opens; the added enemy at (6, 0)
        // opens only (6, 1).
        Assert.False(Cell(4, 5).On);

        // An older save, kept cell by cell, is built the same way.
        DataManager.SetInt("Tou_01", 1);
        // The older save stores one GraidReward key per cell, holding the same value 8 that the
        // asset edit uses, and the reload must open the same cells.
        foreach (string cell in new[] { "4_4", "6_0" }) DataManager.SetInt("GraidReward_" + Helper.Data.indexMine + "_" + cell, 8);
        g.Load(Helper.Data.hafarieNameScene);
        Assert.True(Cell(4, 3).On && Cell(6, 1).On && On("Enemies/KharPosht_1"));
        Assert.False(Cell(4, 5).On);
    }

    // ---- 20. power-ups ----
    [Fact]
    public void DynamiteBlastsANeighbourAndKillsTheEnemyNextToIt()
    {
        using var g = Dig(set: () => { At(3, 5)(); DataManager.SetInt("Currency_dynamite", 1); });
        g.Run("press Canvas/PowerUps/Dynamite");
        // The dynamite count drops as soon as the button is pressed, before any target is chosen.
        Assert.Equal(0, Count("dynamite"));
        Assert.Equal(GameManager.StateGame.selectDynamit, Gm.stateGame);
        // Markers appear on the neighbouring cells (4, 5), (2, 5) and (3, 6).
        Assert.True(Cell(4, 5).srDynamit.enabled && Cell(2, 5).srDynamit.enabled && Cell(3, 6).srDynamit.enabled);
        // The tap turns the cell's world position into a screen tap.
        g.Run(Tap(4, 5), "wait 0.1");
        Assert.Equal(GameManager.StateGame.normal, Gm.stateGame);
        Assert.False(Cell(4, 5).srDynamit.enabled);
        Animator blast = g.Get<Animator>("Effects/Dynamit");
        Assert.True(blast.GetBool("Open") && blast.transform.position == Cell(4, 5).transform.position);
        Assert.False(On("Enemies/KharPosht_0"));
        // The blast kills the enemy, clears the enemy's cell (4, 4), and fills the enemy bar.
        Assert.Equal(0, Cell(4, 4).indexReward);
        Assert.Equal(1, g.Get<Image>("Canvas/Hud/Enemy/Bar").fillAmount);
        Assert.Contains(NoItem, g.Run("press Canvas/PowerUps/Dynamite"));
        g.Run("press Canvas/MessageMini/Panel/Action");
        Assert.True(On("Canvas/PowerUpPage"));
    }

    [Fact]
    public void LightO2HealthAndDoorSpendTheirItems()
    {
        using var g = Dig(set: () =>
        {
            // One unit of each of the four items; LIGTH0 at 0.5 raises maximum light, and O2 and
            // health start low.
            foreach (string c in new[] { "light", "fire", "health", "door" }) DataManager.SetInt("Currency_" + c, 1);
            DataManager.SetFloat("LIGTH0", 0.5f);
            Helper.Data.nowO2 = 40;
            Helper.Data.nowHp = 2;
        });
        g.Run(Right, "wait 2");
        // GoUp stays disabled until the door power-up places a door on the player's cell (1, 4).
        Assert.False(g.Get<Button>("Canvas/Hud/GoUp").interactable);
        g.Run("press Canvas/PowerUps/O2", "press Canvas/PowerUps/Light", "press Canvas/PowerUps/Health", "press Canvas/PowerUps/Door");
        // The presses fill O2 to 100, light to 150 and health to 5, and each of the four counts
        // drops to 0.
        Assert.Equal((100f, 150f, 5f), (Helper.Data.nowO2, Mathf.Round(Helper.Data.nowLigth), Helper.Data.nowHp));
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { "light", "fire", "health", "door" }.Select(Count));
        Assert.True(Cell(1, 4).srDoor.enabled && g.Get<Button>("Canvas/Hud/GoUp").interactable);
        ScrCurrencyManager.Instance.AddCurrency(18, 1);
        // With light already full the press only shows a message and the added unit stays at 1.
        Assert.Contains("Message: روشنایی شما پر است", g.Run("press Canvas/PowerUps/Light"));
        Assert.Equal(1, Count("light"));
        Assert.Contains(NoItem, g.Run("press Canvas/PowerUps/O2"));
        // The power-up page opens only through the message action, not with the message itself.
        Assert.False(On("Canvas/PowerUpPage"));
        g.Run("press Canvas/MessageMini/Panel/Action");
        Assert.True(On("Canvas/PowerUpPage"));
    }

    // ---- 21. leave ----
    [Fact]
    public void LeavingSavesTheMineAndTheBagReachesTheStoreRoom()
    {
        using var g = Dig("Mine_01", () => { At(7, 3, "Mine_01")(); DataManager.SetInt("firstTu", 1); });
        // Moves from (7, 3) to the door and leaves through Exit; firstTu is set to 1 first.
        g.Run(Right, "wait 1", Up, "wait 1", Up, "wait 2", "press Canvas/Hud/Exit", "wait 2");
        Assert.Equal(Helper.Data.mainMenuNameScene, SceneManager.GetActiveScene().name);
        Assert.Equal(1, Count("Min_01"));
        var store = EngineLoop.Find("World/Area0/StoreRoom0").GetComponent<StoreRoomController>();
        // The bag is emptied into area 0's store room (5 gold) and saved as an empty list.
        Assert.Equal(5, store.GetCurrency(new ScrCurrencyManager.CurrencyName { index = ScrCurrencyManager.Instance.GetCurrency("Gold").index }));
        Assert.Equal("[]", DataManager.GetString("InventoryBag"));

        g.Load(Helper.Data.hafarieNameScene);
        // Reloading resumes at the door (6, 4) with the dug cells still open and (5, 4) still
        // closed.
        Assert.Equal((6, 4), (Gm.x, Gm.y));
        Assert.True(Cell(7, 4).On && Cell(7, 3).On && !Cell(5, 4).On);
        Assert.True(Cell(6, 4).srDoor.enabled);
        Assert.Equal("12", Text(g, "Canvas/Hud/Item/Count"));
        Assert.Equal(1, g.Get<Image>("Canvas/Hud/Mine/Bar").fillAmount);
    }

    [Fact]
    public void TheSavedMapKeepsABlastedRockOpen()
    {
        using var g = Dig(set: () => { At(2, 6)(); DataManager.SetInt("ShowDynamit", 1); DataManager.SetInt("Currency_dynamite", 1); });
        g.Run("press Canvas/PowerUps/Dynamite", Tap(3, 6), "wait 0.5");
        // After the blast the rock cell is open, can be entered, and its rock sprite is hidden.
        Assert.True(Cell(3, 6).On && Cell(3, 6).AllowOn && !Cell(3, 6).srOtherType.enabled);
        g.Run(Down, "wait 1", Up, "wait 1", "press Canvas/Hud/GoUp", "wait 2");
        Assert.Equal(Helper.Data.mainMenuNameScene, SceneManager.GetActiveScene().name);

        g.Load(Helper.Data.hafarieNameScene);
        Assert.Equal((2, 6), (Gm.x, Gm.y));
        // After leaving through GoUp and reloading, the blasted cell is still open and can be
        // entered, so Down moves into it.
        Assert.True(Cell(3, 6).On && Cell(3, 6).AllowOn);
        g.Run(Down, "wait 1");
        Assert.Equal((3, 6), (Gm.x, Gm.y));
    }
}
