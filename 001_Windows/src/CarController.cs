/*
 * Runs a delivery car that works through an array of FactoryLevelController tiers. It restores the
 * tier index, upgrade total, pending payout and remaining trip time from DataManager under keys
 * ending in the object's name, and writes them back on disable, pause and quit. Each frame it
 * copies the current tier's progress and remaining time to the main menu's car progress bar, then
 * ticks that tier. SendItemForCity starts a trip carrying a payout, SetReward is handed to the
 * tier's On as the end-of-trip callback, and ShowSellPage then pays the stored amount out or opens
 * the sell page. Upgrades go through the shared upgrade panel, either inside a tier or by buying
 * the next tier.
 */
using UnityEngine;
using ZalsaZa.DataManager;
using UnityEngine.Events;

public class CarController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several cars in a scene it refers to whichever one ran Awake last.
    /// </summary>
    public static CarController Instance;

    /// <summary>
    /// Stays false until Start has run once. Unity calls OnEnable before Start, so the first enable
    /// is skipped, and later re-enables re-run Start and therefore Init.
    /// </summary>
    bool set;

    public string nameShow;

    /// <summary>
    /// Currency handed to the tier's Upgrade for in-tier upgrades.
    /// </summary>
    public ScrCurrencyManager.CurrencyName CurrencyNeeded;
    /// <summary>
    /// Currency credited with sumPriceMoveItem when ShowSellPage collects a finished trip.
    /// </summary>
    public ScrCurrencyManager.CurrencyName typeGift;

    public Animator anim;

    [Header("-> Level")]
    public FactoryLevelController[] levels;
    /// <summary>
    /// The key is "LevelTower_" plus the GameObject name, with 0 as the default. this.name in Init
    /// and Save resolves to the same GameObject name, so all three read and write one key.
    /// </summary>
    private int _levelTower { get { return DataManager.GetInt("LevelTower_" + transform.name, 0); } set { DataManager.SetInt("LevelTower_" + transform.name, value); } }

    /// <summary>
    /// Counts every upgrade step across all tiers. It is shown as the level on the upgrade panel.
    /// </summary>
    private int sumLevel;
    /// <summary>
    /// Payout carried by the current or last trip until it is collected. A value of 0 means nothing
    /// is pending.
    /// </summary>
    private int sumPriceMoveItem;

    [Header("Trigger")]
    public TriggerCode trigger;

    [Header("Tocuh")]
    bool allowtouch;
    public TouchItemController touch;

    /// <summary>
    /// Only used by Init to resume a trip. A saved 0 means no trip was running.
    /// </summary>
    float timeIsLeft;

    int countLvls;

    /// <summary>
    /// Index into levels. The inspector value is overwritten in Awake and Init from saved data.
    /// </summary>
    public int levelTower;
    /// <summary>
    /// Capacity of the current sub-level, passed to the sell page. It is refreshed in Init and
    /// after every UpgradeByCoin call.
    /// </summary>
    int capecityCar;


    private void Awake()
    {
        // Loads the tier before any Start runs, because Update indexes levels with it.
        Instance = this;
        levelTower = _levelTower;
        countLvls = levels.Length;
    }

    public void Start()
    {
        // Hides fast travel and clears the timer text before Init decides whether a saved trip
        // resumes.
        ScrMainMenuController.Instance.progesBarCar.ShowFastTravel(false);
        ScrMainMenuController.Instance.progesBarCar.timeShow_txt.text = "00:00";
        Init();
        set = true;
    }

    public void OnEnable()
    {
        if (set)
        {
            Start();
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting takes the same path as disabling, so the tier is stopped and state is saved.
        OnDisable();
    }

    private void Update()
    {
        // The bar is only fed while a trip runs. The tier's own Update below is called every frame
        // regardless.
        if (levels[levelTower].working)
        {
            ScrMainMenuController.Instance.progesBarCar.Value = levels[levelTower].countPercentage;
            ScrMainMenuController.Instance.progesBarCar.SetTime((int)levels[levelTower].timeIsLeft);
        }
        levels[levelTower].Update();
       
    }

    /// <summary>
    /// Unity passes true when the app is paused, so the tier is stopped and state saved. On resume,
    /// only Awake runs, which reloads levelTower from storage and recounts the tiers.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            levels[levelTower].OnDisable();
            Save();
        }
        else
        {
            Awake();
        }
    }

    private void OnDisable()
    {
        levels[levelTower].OnDisable();
        Save();
    }

    #region Buy

    /// <summary>
    /// Rebuilds all runtime state from storage, wires the trigger, and resumes or restarts the
    /// current tier. Start calls it on first start and on every later re-enable.
    /// </summary>
    public void Init()
    {
       
        levelTower = DataManager.GetInt("LevelTower_" + this.name, 0);

        sumLevel = DataManager.GetInt("sumLevelCar" + this.name, 0);

        trigger.Init(OnTrigerEnter, OnTrigerExit);
        sumPriceMoveItem = DataManager.GetInt("countPriceMoveItem_" + transform.name, 0);
        timeIsLeft = DataManager.GetFloat("timeIsLeft_" + transform.name, 0);

        // Capacity is read from the current tier after SetLevel. The loop below then switches
        // every tier off, including this one, until On below.
        levels[levelTower].SetLevel();
        capecityCar = levels[levelTower].capecityItem;
        for ( int i = 0 ; i < countLvls  ; i++)
        {
            levels[i].Off();
            levels[i].countLevels = levels[i].levels.Length;
        }

        // Trip length is Helper.Data.timeNeedToBackCar divided by the tier's speedMakeOn, so 60
        // with speed 2 gives 30. This overload receives the saved timeIsLeft and returns whether a
        // trip is resumed. If so, fast travel and the payout are shown.
        if (levels[levelTower].On(transform.name, Helper.Data.timeNeedToBackCar / levels[levelTower].speedMakeOn, timeIsLeft, SetReward))
        {
            
            ScrMainMenuController.Instance.progesBarCar.SetShowReward(false);
            ScrMainMenuController.Instance.progesBarCar.ShowFastTravel(true);

            ScrMainMenuController.Instance.progesBarCar.showCoin_txt.text = sumPriceMoveItem.ToString();
            ScrMainMenuController.Instance.progesBarCar.showCoin2_txt.text = sumPriceMoveItem.ToString();
        }
        else
        {
            ScrMainMenuController.Instance.progesBarCar.ShowFastTravel(false);
            // No trip to resume, so the saved time is dropped and the tier is started without it.
            // The reward icon still appears if an earlier payout was never collected.
            timeIsLeft = 0;
            levels[levelTower].On(transform.name, Helper.Data.timeNeedToBackCar / levels[levelTower].speedMakeOn, SetReward);
            ScrMainMenuController.Instance.progesBarCar.SetShowReward(sumPriceMoveItem > 0);
        }

        // Touching the car routes to ShowUpgradePanel, which still requires allowtouch.
        touch.AddEvent(ShowUpgradePanel);
    }

    /// <summary>
    /// Same three panel layouts as ShowUpgradePanel, but it skips the allowtouch check. Its confirm
    /// action upgrades, reopens this panel, and then runs ShowSellPage on the map's car.
    /// </summary>
    public void ShowUpgradePanelForce()
    {
        // lastLevel means the current tier has no sub-level left. The offer is then the next tier
        // at its priceBuy.count, or, on the final tier, the current values repeated as current,
        // next and max.
        if (levels[levelTower].lastLevel)
        {
            if (levelTower < countLvls - 1)
            {
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    true, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower + 1].speedMakeOn,
                    levels[levelTower + 1].speedMakeMaxOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower + 1].capecityItem,
                    levels[levelTower + 1].capecityMaxItem,
                    levels[levelTower + 1].priceBuy.count,
                    () => { UpgradeByCoin(); ShowUpgradePanelForce(); ScrMainMenuController.Instance.nowmap.car.ShowSellPage() ; }, 1,
                    true);
            }
            else
            {
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    true, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityItem,
                    levels[levelTower].priceUpgrade,
                    () => { UpgradeByCoin(); ShowUpgradePanelForce(); ScrMainMenuController.Instance.nowmap.car.ShowSellPage(); }, 1);
            }
        }
        else
        {
            // The last argument is the fraction of sub-levels reached. For example, nowlevel 2
            // with 5 levels gives (2+1)/5 = 0.6.
            ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    false, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeUpgradeOn,
                    levels[levelTower].speedMakeMaxOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityUpgradeItem,
                    levels[levelTower].capecityMaxItem,
                    levels[levelTower].priceUpgrade,
                    () => { UpgradeByCoin(); ShowUpgradePanelForce(); ScrMainMenuController.Instance.nowmap.car.ShowSellPage(); },
                    (levels[levelTower].nowlevel + 1) * 1.0f / levels[levelTower].countLevels ,true );
        }
    }

    /// <summary>
    /// Opens the upgrade panel only while the player is inside the trigger. The layouts match
    /// ShowUpgradePanelForce, with UpgradeByCoin as the confirm action.
    /// </summary>
    public void ShowUpgradePanel()
    {
        if (!allowtouch) return;

        if (levels[levelTower].lastLevel)
        {
            if (levelTower < countLvls - 1)
            {
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    true, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower + 1].speedMakeOn,
                    levels[levelTower + 1].speedMakeMaxOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower + 1].capecityItem,
                    levels[levelTower + 1].capecityMaxItem,
                    levels[levelTower + 1].priceBuy.count,
                    UpgradeByCoin, 1 ,true);
            }
            else
            {
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    true, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityItem,
                    levels[levelTower].priceUpgrade,
                    UpgradeByCoin, 1);
            }
        }
        else
        {
            ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                    levels[levelTower].icon,
                    sumLevel,
                    false, //lastLevelComplite
                    levels[levelTower].speedMakeOn,
                    levels[levelTower].speedMakeUpgradeOn,
                    levels[levelTower].speedMakeMaxOn,
                    levels[levelTower].capecityItem,
                    levels[levelTower].capecityUpgradeItem,
                    levels[levelTower].capecityMaxItem,
                    levels[levelTower].priceUpgrade, 
                    UpgradeByCoin, 
                    (levels[levelTower].nowlevel + 1) * 1.0f / levels[levelTower].countLevels ,true);
        }
    }

    /// <summary>
    /// Upgrades inside the current tier, or buys the next tier once the current one is at its last
    /// sub-level.
    /// </summary>
    private void UpgradeByCoin()
    {
        if(!levels[levelTower].lastLevel)
        {

            // The tier performs the in-tier purchase. The callback adds to sumLevel and redraws
            // the panel.
            levels[levelTower].Upgrade(CurrencyNeeded, () => { sumLevel++; ShowUpgradePanel();  });
            
        }
        else
        {
            // Affordability is checked against the next tier's priceBuy before anything changes.
            if(ScrCurrencyManager.Instance.ChekCount(levels[levelTower+1].priceBuy))
            {
                // Order matters: the old tier is switched off before the index moves. After the
                // increment, levels[levelTower].priceBuy is the same price that was just checked,
                // so that is the amount spent.
                levels[levelTower].Off();
                levelTower++;
                sumLevel++;
                ScrMainMenuController.Instance.unLockShowPanel.Show(levels[levelTower].icon);
                ScrCurrencyManager.Instance.UseCurrency(levels[levelTower].priceBuy);
                levels[levelTower].On(transform.name, Helper.Data.timeNeedToBackCar / levels[levelTower].speedMakeOn, SetReward);

                ShowUpgradePanel();
            }
            else
            {
                ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری","خرید سکه", delegate 
                { 
                    ScrCurrencyManager.Instance.GetCurrency(ScrCurrencyManager.CurrencyName.COIN).noCurrency.Invoke();
                });
            }
        }

        // Runs on every branch, including a failed purchase, so capecityCar always matches the
        // current sub-level.
        capecityCar = levels[levelTower].capecityItem;
    }

    #endregion

    /// <summary>
    /// Starts a trip: stores the payout, resets both timers to the full duration, clears any
    /// speed-up and closes the car animation.
    /// </summary>
    public void SendItemForCity(int _sumPrice)
    {
        levels[levelTower].speedUp = false;
        sumPriceMoveItem = _sumPrice;
        levels[levelTower].timeIsLeft = levels[levelTower].timeNeedToMake = Helper.Data.timeNeedToBackCar / levels[levelTower].speedMakeOn;
        levels[levelTower].working = true;
        anim.SetBool("Open", false);
        ScrMainMenuController.Instance.progesBarCar.ShowFastTravel(true);
        ScrMainMenuController.Instance.progesBarCar.showCoin_txt.text = sumPriceMoveItem.ToString();
        ScrMainMenuController.Instance.progesBarCar.showCoin2_txt.text = sumPriceMoveItem.ToString();
    }

    public void ShowSellPage()
    {
        // Nothing happens while a trip is running.
        if (levels[levelTower].working == true) return;
        // A pending payout is credited as typeGift and cleared. Only with nothing pending does the
        // sell page open with the car's capacity.
        if (sumPriceMoveItem > 0)
        {
            ScrMainMenuController.Instance.progesBarCar.SetShowReward(false);
            ScrMainMenuController.Instance.progesBarCar.AddCoint(typeGift, sumPriceMoveItem);
            sumPriceMoveItem = 0;
        }
        else
        {
            ScrMainMenuController.Instance.sellPage.Show(capecityCar, levels[levelTower].icon);
        }
    }

    /// <summary>
    /// End-of-trip callback from the tier. The _count argument is not used.
    /// </summary>
    private void SetReward(int _count)
    {
        levels[levelTower].working = false;
        anim.SetBool("Open", true);
        ScrMainMenuController.Instance.progesBarCar.ShowFastTravel(false);
        // The payout stays in sumPriceMoveItem until ShowSellPage collects it. Here only the
        // reward icon and amount are shown.
        if (sumPriceMoveItem > 0)
        {
            ScrMainMenuController.Instance.progesBarCar.SetShowReward(true);
            ScrMainMenuController.Instance.progesBarCar.showCoin2_txt.text = sumPriceMoveItem.ToString();
        }
        ScrMainMenuController.Instance.progesBarCar.SetTime((int)levels[levelTower].timeIsLeft);
        levels[levelTower].speedUp = false;
        ScrMainMenuController.Instance.progesBarCar.Value = 0;
        ScrMainMenuController.Instance.progesBarCar.timeShow_txt.text = "00:00";
    }

    public void OnTrigerEnter()
    {
        allowtouch = true;
    }

    public void OnTrigerExit()
    {
        allowtouch = false;
    }

    public void FastTravel()
    {
        // The flag stays set until SendItemForCity or SetReward clears it.
        levels[levelTower].speedUp = true;
    }

    private void Save()
    {
        DataManager.SetInt("LevelTower_" + this.name, levelTower);
        DataManager.SetInt("sumLevelCar" + this.name, sumLevel);
        DataManager.SetInt("countPriceMoveItem_" + transform.name, sumPriceMoveItem);
        // Remaining time is stored only while a trip runs. Otherwise 0 is stored so the next Init
        // starts fresh.
        if (levels[levelTower].working)
            DataManager.SetFloat("timeIsLeft_" + transform.name,levels[levelTower].timeIsLeft );
        else
            DataManager.SetFloat("timeIsLeft_" + transform.name, 0 );
    }

    /// <summary>
    /// Editor menu action. The counter runs across all tiers. Tier 0, level 0 gets price 200 and
    /// capacity 5. If tier 0 has three levels, tier 1's first level gets count 3, so 300+200+100 =
    /// 600 and capacity 4*2+3 = 11.
    /// </summary>
    [ContextMenu("SetParam")]
    void SetParam()
    {
        int count = 0;

        for (int j = 0; j < levels.Length; j++)
        {
            for (int i = 0; i < levels[j].levels.Length; i++)
            {
                levels[j].levels[i].priceUpgrade = count * 100 + 200 + j * 100;
                levels[j].levels[i].capecityItem = (count + 1) * 2 + 3;
                count++;
            }
        }
    }

    /// <summary>
    /// Same fill as SetParam with prices multiplied by 10, so the first level costs 2000.
    /// </summary>
    [ContextMenu("SetParam_02")]
    void SetParam_02()
    {
        int count = 0;

        for (int j = 0; j < levels.Length; j++)
        {
            for (int i = 0; i < levels[j].levels.Length; i++)
            {
                levels[j].levels[i].priceUpgrade = (count * 100 + 200 + j * 100) * 10;
                levels[j].levels[i].capecityItem = (count + 1) * 2 + 3;
                count++;
            }
        }
    }

    /// <summary>
    /// Multiplies every tier's purchase price and every sub-level's upgrade price by 10 on each
    /// run.
    /// </summary>
    [ContextMenu("Price X 10")]
    void PriceX10()
    {
        for (int j = 0; j < levels.Length; j++)
        {
            levels[j].priceBuy.count = levels[j].priceBuy.count * 10;
            for (int i = 0; i < levels[j].levels.Length; i++)
            {
                levels[j].levels[i].priceUpgrade = levels[j].levels[i].priceUpgrade * 10;
            }
        }
    }
}
