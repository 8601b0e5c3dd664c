/*
 * Runs a production building that turns items taken from the map's store room into another item
 * over time. It loads its tier index, upgrade total, purchase flag and input and output counts
 * from DataManager, and stays disabled until bought. Items are loaded through AddItemForMake,
 * converted when the current tier calls SetReward, and returned to the store room by Removal.
 * After each change, ChekWork sets whether the tier is working. Standing in the trigger opens the
 * detail page wired to these methods, and the shared upgrade panel handles the first purchase,
 * in-tier upgrades and tier purchases.
 */
using UnityEngine;
using ZalsaZa.DataManager;
using UnityEngine.Events;

public class FactoryController : MonoBehaviour
{
    public string nameShow;

    [Foldout("Mine Param", true)]
    public FactoryLevelController[] factoryLvls;

    /// <summary>
    /// Persisted as 1 or 0 under "BuyTower_" plus the name. While false, the component is disabled
    /// and firstTower is shown.
    /// </summary>
    bool buyTower;
    public Sprite iconFirstTower;
    public GameObject firstTower;

    /// <summary>
    /// Counts the first purchase and every upgrade. It is shown as the level on the upgrade panel.
    /// </summary>
    int sumLevel;

    [Foldout("Currency", true)]
    public ScrCurrencyManager.CurrencyName CurrencyNeeded;


    [Foldout("Show Panel ", true)]
    public Transform panelPosition;

    [Foldout("Trigger", true)]
    public TriggerCode trigger;

    [Foldout("Tocuh", true)]
    bool allowtouch;
    public TouchItemController touch;

    [Foldout("Item", true)]
    public ScrCurrencyManager.CurrencyName typeItemNeeded;
    /// <summary>
    /// Both icons are looked up from the currency manager in Init.
    /// </summary>
    Sprite iconItemNeeded;
    public ScrCurrencyManager.CurrencyName typeItemMake;
    Sprite iconItemMaked;

    /// <summary>
    /// One limit shared by the loaded input (countItemForMake) and the finished output
    /// (countReadyItem).
    /// </summary>
    public int capecityItem;
    /// <summary>
    /// Overwritten in Init with the made currency's timeNeedTomake, so the inspector value is not
    /// kept.
    /// </summary>
    public float timeNeedTomakeItem;
    /// <summary>
    /// Finished items waiting for Removal to send them to the store room.
    /// </summary>
    public int countReadyItem;
    /// <summary>
    /// Input items already withdrawn from the store room and waiting to be converted.
    /// </summary>
    public int countItemForMake;

    /// <summary>
    /// Stored copies of the two counters, written only by Save.
    /// </summary>
    int saveCountReadyItem { get { return DataManager.GetInt("CountReadyItem_" + transform.name, 0); } set { DataManager.SetInt("CountReadyItem_" + transform.name, value); } }
    int saveCountItemForMake { get { return DataManager.GetInt("countItemForMake_" + transform.name, 0); } set { DataManager.SetInt("countItemForMake_" + transform.name, value); } }
    int _levelTower { get { return DataManager.GetInt("LevelTower_" + transform.name, 0); } set { DataManager.SetInt("LevelTower_" + transform.name, value); } }


    int countLvls;

    public int levelTower;

    /// <summary>
    /// True only while the player is inside the trigger of a bought factory. Update and the count
    /// changes refresh the detail page only then.
    /// </summary>
    bool openPanel;

    /// <summary>
    /// Loads the saved tier and initialises immediately.
    /// </summary>
    private void Awake()
    {
        levelTower = _levelTower;
        countLvls = factoryLvls.Length;
        Init();
    }

    private void Update()
    {
        // The tier ticks every frame. Before purchase, Init sets enabled to false, so Update does
        // not run.
        factoryLvls[levelTower].Update();
        if (openPanel)
        {
            ScrMainMenuController.Instance.pageDetail.SetProgesBar(factoryLvls[levelTower].countPercentage);
        }
    }

    private void OnDisable()
    {
        Save();
    }

    /// <summary>
    /// Unity passes true when pausing, which saves. On resume, Awake re-runs the whole Init from
    /// storage.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (!focus)
        {
            Awake();
        }
        else
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    #region Buy

    /// <summary>
    /// Restores counters, purchase state and tier from storage, starts the tier if bought, and sets
    /// the working flag from the restored counts.
    /// </summary>
    public void Init()
    {
        levelTower = DataManager.GetInt("LevelTower_" + this.name, 0);

        sumLevel = DataManager.GetInt("sumLevel" + this.name, 0);

       
        trigger.Init(OnTrigerEnter, OnTrigerExit);

        countItemForMake = saveCountItemForMake;

        countReadyItem = saveCountReadyItem;

        // Production time comes from the made item's currency entry.
        timeNeedTomakeItem = ScrCurrencyManager.Instance.GetCurrency(typeItemMake).timeNeedTomake;

        buyTower = (DataManager.GetInt("BuyTower_" + transform.name, 0) == 1);
        // Disabling the component stops Update, so an unbought factory's tier never ticks.
        enabled = buyTower;
        #region Set Param
        // SetLevel runs before capacity is read. The loop then switches every tier off until On
        // below.
        factoryLvls[levelTower].SetLevel();

        capecityItem = factoryLvls[levelTower].capecityItem;
        for (int i = 0; i < countLvls; i++)
        {
            factoryLvls[i].Off();
            factoryLvls[i].countLevels = factoryLvls[i].levels.Length;
        }
        #endregion

        if (!buyTower)
        {
            firstTower.SetActive(true);
        }
        else
        {

            // Resumes the tier with the saved remaining time. If the key is missing, the current
            // Time.time is the default.
            factoryLvls[levelTower].On(transform.name, timeNeedTomakeItem, SetReward, DataManager.GetFloat("timeIsLeftFactory_" + transform.name, Time.time));
            firstTower.SetActive(false);
        }

        iconItemNeeded = ScrCurrencyManager.Instance.GetCurrency(typeItemNeeded).sprite;
        iconItemMaked = ScrCurrencyManager.Instance.GetCurrency(typeItemMake).sprite;
        // Sets working from the restored counts before the player interacts.
        ChekWork();

        touch.AddEvent(ShowUpgradePanel);
    }

    /// <summary>
    /// Chooses one of four panel layouts: first purchase, next tier, final tier, or in-tier
    /// upgrade. Every layout is ignored while the player is outside the trigger.
    /// </summary>
    public void ShowUpgradePanel()
    {
        if (!allowtouch) return;
        if (!buyTower)
        {

            // For an unbought factory, the current speed and capacity show 0, the next values come
            // from the current tier (speeds cast to int), and the price is its priceBuy.count.
            ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                iconFirstTower,
                sumLevel,
                true, //lastLevelComplite
                0,
                (int)factoryLvls[levelTower].speedMakeOn,
                (int)factoryLvls[levelTower].speedMakeMaxOn,
                0,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityMaxItem,
                factoryLvls[levelTower].priceBuy.count,
                BuyFirstTower, 0, true);
        }
        else
        {
            // Same tier logic as the car: an exhausted tier offers the next tier's purchase, and
            // the final tier repeats its own values.
            if (factoryLvls[levelTower].lastLevel)
            {
                if (levelTower < countLvls - 1)
                {
                    ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                        factoryLvls[levelTower].icon,
                         sumLevel,
                        true, //lastLevelComplite
                        factoryLvls[levelTower].speedMakeOn,
                        factoryLvls[levelTower + 1].speedMakeOn,
                        factoryLvls[levelTower + 1].speedMakeMaxOn,
                        factoryLvls[levelTower].capecityItem,
                        factoryLvls[levelTower + 1].capecityItem,
                        factoryLvls[levelTower + 1].capecityMaxItem,
                        factoryLvls[levelTower + 1].priceBuy.count,
                        UpgradeByCoin, 1,true);
                }
                else
                {
                    ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                        factoryLvls[levelTower].icon,
                        sumLevel,
                        true, //lastLevelComplite
                        factoryLvls[levelTower].speedMakeOn,
                        factoryLvls[levelTower].speedMakeOn,
                        factoryLvls[levelTower].speedMakeOn,
                        factoryLvls[levelTower].capecityItem,
                        factoryLvls[levelTower].capecityItem,
                        factoryLvls[levelTower].capecityItem,
                        factoryLvls[levelTower].priceUpgrade,
                        UpgradeByCoin, 1);
                }
            }
            else
            {
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow,
                        factoryLvls[levelTower].icon,
                        sumLevel,
                        false, //lastLevelComplite
                        factoryLvls[levelTower].speedMakeOn,
                        factoryLvls[levelTower].speedMakeUpgradeOn,
                        factoryLvls[levelTower].speedMakeMaxOn,
                        factoryLvls[levelTower].capecityItem,
                        factoryLvls[levelTower].capecityUpgradeItem,
                        factoryLvls[levelTower].capecityMaxItem,
                        factoryLvls[levelTower].priceUpgrade, 
                        UpgradeByCoin, 
                        (factoryLvls[levelTower].nowlevel + 1) * 1.0f / factoryLvls[levelTower].countLevels, true);
            }
        }
    }

    /// <summary>
    /// Upgrades inside the tier, or buys the next tier with the same check, spend and restart order
    /// as the car.
    /// </summary>
    private void UpgradeByCoin()
    {
        if (!factoryLvls[levelTower].lastLevel)
        {

            // The success callback also records an "Upgrade:" design event in GameAnalytics and
            // Metrix, then saves.
            factoryLvls[levelTower].Upgrade(CurrencyNeeded, () => 
            {
                 sumLevel++;
                 ShowUpgradePanel();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"Upgrade:{nameShow}", 1);
                ir.metrix.unity.Metrix.NewEvent($"Upgrade:{nameShow}");
                SaveParameter();
            });
        }
        else
        {
            // The check uses the next tier's priceBuy, and the spend after the increment reads the
            // same price.
            if (ScrCurrencyManager.Instance.ChekCount(factoryLvls[levelTower + 1].priceBuy))
            {
                factoryLvls[levelTower].Off();
                levelTower++;
                sumLevel++;
                ScrCurrencyManager.Instance.UseCurrency(factoryLvls[levelTower].priceBuy);
                factoryLvls[levelTower].On(transform.name, timeNeedTomakeItem, SetReward);

                ScrMainMenuController.Instance.unLockShowPanel.Show(factoryLvls[levelTower].icon);

                ShowUpgradePanel();

                SaveParameter();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"Upgrade:{nameShow}", 1);
                ir.metrix.unity.Metrix.NewEvent($"Upgrade:{nameShow}");
            }
            else
            {
                ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری","خرید سکه", delegate 
                {
                    ScrCurrencyManager.Instance.GetCurrency(ScrCurrencyManager.CurrencyName.COIN).noCurrency.Invoke();
                });
            }
        }
        // Runs after every branch, including a refused purchase, so capacity, page and saved
        // parameters stay in step.
        capecityItem = factoryLvls[levelTower].capecityItem;
        SetPanel();
        SaveParameter();
    }

    /// <summary>
    /// First purchase, using the current tier's priceBuy.
    /// </summary>
    private void BuyFirstTower()
    {
        if (ScrCurrencyManager.Instance.ChekCount(factoryLvls[levelTower].priceBuy))
        {
            sumLevel++;
            ScrCurrencyManager.Instance.UseCurrency(factoryLvls[levelTower].priceBuy);
            buyTower = true;
            enabled = true;
            firstTower.SetActive(false);
            // The player is already standing in the trigger, so this opens the detail page now.
            // ShowUpgradePanel then shows the in-tier layout because buyTower is already true.
            OnTrigerEnter();
            ShowUpgradePanel();
            ScrMainMenuController.Instance.unLockShowPanel.Show(factoryLvls[levelTower].icon);
            factoryLvls[levelTower].On(transform.name, timeNeedTomakeItem, SetReward);
            SaveParameter();
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", delegate
            {
                ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency.Invoke();
            });
        }

        SaveParameter();
    }

    /// <summary>
    /// Moves up to _count input items from the store room into the factory. It returns the part
    /// that did not fit, or -1 if nothing could be taken.
    /// </summary>
    public int AddItemForMake(int _count)
    {
        int now = countItemForMake;
        int max = ScrMainMenuController.Instance.nowmap.storeRoom.GetCurrency(typeItemNeeded);
        // Clamped to the store room's stock. With no stock, _count becomes 0, which later yields
        // -1.
        _count = _count >= max? max : _count;
        int cantUse = 0;
        countItemForMake += _count;
        // Example: capacity 5, loaded 3, request 4 gives 7, so cantUse is 2 and the count stays at
        // 5.
        if(countItemForMake > capecityItem)
        {
            cantUse = countItemForMake - capecityItem;
            countItemForMake = capecityItem;
        }
        // Only the amount that actually entered (5 - 3 = 2 in the example) is withdrawn from the
        // store room.
        ScrMainMenuController.Instance.nowmap.storeRoom.UseCurrency(typeItemNeeded, countItemForMake - now);
        ChekWork();
        if (openPanel)
        {
            SetPanel();
        }
        return _count == 0 ? -1 : cantUse;
    }

    /// <summary>
    /// Single-item button handler. A positive result reports full capacity and offers the upgrade
    /// panel. A negative result reports that the store room has none.
    /// </summary>
    public void AddItemForMake1()
    {
        int cantUse = AddItemForMake(1);
        if (cantUse > 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("ظرفیت ساخت  تکمیل است", "ارتقا", ShowUpgradePanel);
        }
        else if(cantUse < 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتم در انبار موجود نیست","", null);
        }
    }

    /// <summary>
    /// Returns up to _count loaded items to the store room. It reports how many could not be
    /// removed because fewer were loaded.
    /// </summary>
    public int RemoveItemForMake(int _count)
    {
        int now = countItemForMake;
        int cantRemove = 0;

        int max = ScrMainMenuController.Instance.nowmap.storeRoom.GetCapecity();
        // The request is capped at the value of the store room's GetCapecity.
        _count = _count > max ? max : _count;
        countItemForMake -= _count;

        // Example: loaded 1, remove 3 gives -2, so cantRemove is 2, the count is 0, and 1 item
        // goes back.
        if(countItemForMake < 0)
        {
            cantRemove = countItemForMake * -1;
            countItemForMake = 0;
        }
        ScrMainMenuController.Instance.nowmap.storeRoom.AddCurrency(typeItemNeeded, now - countItemForMake);

        if (openPanel)
        {
            SetPanel();
        }
        ChekWork();
        return cantRemove;
    }

    public void RemoveItemForMake1()
    {
        if (RemoveItemForMake(1) > 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("محصولی در ساختمان وجود ندارد", "", null);
        }
    }

    /// <summary>
    /// Tier callback that converts _count units. The amount is limited by the loaded input and by
    /// free output space.
    /// </summary>
    private void SetReward(int _count)
    {
        if (_count == 0 || countItemForMake == 0)
            return;

        // Example: _count 3, loaded 2, ready 4, capacity 5. The count becomes 2, then 1 because
        // 4+2 exceeds 5. That leaves 1 loaded and 5 ready, and ChekWork then stops the tier.
        int count = _count > countItemForMake ? countItemForMake : _count;

        if (countReadyItem + count > capecityItem)
        {
            count = capecityItem - countReadyItem;
        }

        countItemForMake -= count;

        countReadyItem += count;

        ChekWork();

        if (openPanel)
        {
            SetPanel();
        }
    }

    /// <summary>
    /// Sends finished items to the store room. AddCurrency's return value is the number it did not
    /// accept.
    /// </summary>
    private void Removal()
    {
        if (countReadyItem == 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتمی برای ارسال به انبار وجود ندارد", "", null);
            return;
        }

        int cantRemove = ScrMainMenuController.Instance.nowmap.storeRoom.AddCurrency(typeItemMake, countReadyItem);

        // Nothing was accepted. The full message is shown, the flight animation carries 0 items,
        // and countReadyItem is unchanged.
        if (countReadyItem - cantRemove == 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("انبار پر است", "ارتقا ظرفیت", ScrMainMenuController.Instance.nowmap.storeRoom.ShowUpgradePanel);
            ScrMainMenuController.Instance.nowmap.addItem.Add(countReadyItem - cantRemove, transform.position, ScrMainMenuController.Instance.nowmap.storeRoom.transform.position, iconItemMaked);
            SetPanel();
            ChekWork();
        }
        else if (cantRemove > 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("انبار پر است", "ارتقا ظرفیت", ScrMainMenuController.Instance.nowmap.storeRoom.ShowUpgradePanel);
            ScrMainMenuController.Instance.nowmap.addItem.Add(countReadyItem - cantRemove, transform.position, ScrMainMenuController.Instance.nowmap.storeRoom.transform.position, iconItemMaked);
            countReadyItem = cantRemove;
            SetPanel();
            ChekWork();
        }
        else
        {
            // Everything was accepted, so cantRemove is 0 and countReadyItem becomes 0.
            ScrMainMenuController.Instance.nowmap.addItem.Add(countReadyItem - cantRemove, transform.position, ScrMainMenuController.Instance.nowmap.storeRoom.transform.position, iconItemMaked);
            countReadyItem = cantRemove;
            SetPanel();
            ChekWork();
        }
    }

   
    #endregion

    #region Trigger

    public void OnTrigerEnter()
    {
        // Touch is allowed before purchase so the buy panel can open. The detail page is wired
        // only for a bought factory.
        allowtouch = true;
        if (!buyTower)
            return;
        openPanel = true;
        ScrMainMenuController.Instance.pageDetail.InitFixedParam(panelPosition, iconItemNeeded, AddItemForMake1, RemoveItemForMake1, iconItemMaked, Removal,ShowUpgradePanel,typeItemNeeded, nameShow);

        SetPanel();
    }

    public void OnTrigerExit()
    {
        allowtouch = false;
        if (!buyTower)
            return;
        openPanel = false;
        ScrMainMenuController.Instance.pageDetail.Disable();
    }

    #endregion

    /// <summary>
    /// The tier runs only while there is loaded input and free output space.
    /// </summary>
    private void ChekWork()
    {
        if (countItemForMake > 0 && countReadyItem < capecityItem)
        {
            factoryLvls[levelTower].working = true;
        }
        else
        {
            factoryLvls[levelTower].working = false;
        }
    }

    private void SetPanel()
    {
        // Capacity is passed twice, as the limit for the input and for the output.
        ScrMainMenuController.Instance.pageDetail.InitParam(capecityItem, countItemForMake, countReadyItem, capecityItem);
    }

    #region Save
    private void Save()
    {
        // The tier is notified through OnDisable before its working flag and remaining time are
        // stored.
        factoryLvls[levelTower].OnDisable();
        saveCountItemForMake = countItemForMake;
        saveCountReadyItem = countReadyItem;
        SaveParameter();
        // Remaining time is kept only while working. Otherwise 0 is stored.
        if (factoryLvls[levelTower].working)
            DataManager.SetFloat("timeIsLeftFactory_" + transform.name, factoryLvls[levelTower].timeIsLeft);
        else
            DataManager.SetFloat("timeIsLeftFactory_" + transform.name, 0);
    }

    /// <summary>
    /// Saves the tier index, purchase flag and sumLevel only. Purchases and upgrades call it, while
    /// Save also stores the counters.
    /// </summary>
    private void SaveParameter()
    {
        _levelTower = levelTower;
        DataManager.SetInt("BuyTower_" + this.name, buyTower ? 1 : 0);
        DataManager.SetInt("sumLevel" + this.name, sumLevel);
    }
    #endregion

    #region Set Param
    /// <summary>
    /// Editor menu action. Capacity starts at 2 and rises by one per sub-level across all tiers,
    /// and the price is capacity times 2000, so 4000, 6000 and so on.
    /// </summary>
    [ContextMenu("SetParam_Main_01")]
    void SetParam()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 2000 ;
                capecity++;
            }
        }
    }

    /// <summary>
    /// Same capacity sequence with a price of capacity times 5000.
    /// </summary>
    [ContextMenu("SetParam_Second_01")]
    void SetParam_02()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 5000;
                capecity++;
            }
        }
    }

    /// <summary>
    /// Same capacity sequence with a price of capacity times 7000.
    /// </summary>
    [ContextMenu("SetParam_Main_02")]
    void SetParam_Main_02()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 7000;
                capecity++;
            }
        }
    }
    /// <summary>
    /// Same capacity sequence with a price of capacity times 10000.
    /// </summary>
    [ContextMenu("SetParam_Second_02")]
    void SetParam_Second_02()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 10000;
                capecity++;
            }
        }
    }


    /// <summary>
    /// Same capacity sequence with a price of capacity times 12000.
    /// </summary>
    [ContextMenu("SetParam_Main_03")]
    void SetParam_Main_03()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 12000;
                capecity++;
            }
        }
    }
    /// <summary>
    /// Same capacity sequence with a price of capacity times 15000.
    /// </summary>
    [ContextMenu("SetParam_Second_03")]
    void SetParam_Second_03()
    {
        int capecity = 2;

        for (int j = 0; j < factoryLvls.Length; j++)
        {
            for (int i = 0; i < factoryLvls[j].levels.Length; i++)
            {
                factoryLvls[j].levels[i].capecityItem = capecity;
                factoryLvls[j].levels[i].priceUpgrade = capecity * 15000;
                capecity++;
            }
        }
    }
    #endregion
}
