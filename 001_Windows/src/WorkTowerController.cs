/*
 * Runs one production building whose bought flag, total level and ready-item count are saved in
 * DataManager under keys built from the GameObject name, while factoryLvls does the producing with
 * SetReward passed to its On method as the callback that adds items. Items pile up in
 * countReadyItem up to capecityItem, and ChekWork switches production off when full and on when
 * there is room. Entering the trigger zone enables taps that open the buy or upgrade panel and,
 * once bought, a detail page whose button calls Removal to move the pile to the map's store room.
 * Purchases and upgrades spend currency, refresh the panels and save through SaveParam.
 */
using GameAnalyticsSDK;
using ir.metrix.unity;
using UnityEngine;
using UnityEngine.Events;

public class WorkTowerController : MonoBehaviour
{
    public string nameShow;
	[Foldout("Mine Param", true)]
    public Sprite itemSprite;
    public WorkTowerLevelController factoryLvls;

    /// <summary>
    /// False keeps firstTower shown, the component disabled and the detail page closed.
    /// </summary>
    bool buyTower;
	public Sprite iconFirstTower;
    public GameObject firstTower;
    /// <summary>
    /// Number of purchases and upgrades made, shown on the upgrade panel and saved under "sumLevel"
    /// plus the object name.
    /// </summary>
    int sumLevel;
    /// <summary>
    /// Owned amount of the currency factoryLvls.needToBuy, read only in Init and compared with
    /// required counts to set the panel's disable flag.
    /// </summary>
    int countMine;
    public ScrCurrencyManager.CurrencyName CurrencyNeeded;

    [Foldout("Show Panel ", true)]
    public Transform panelPosition;

    [Foldout("Trigger", true)]
    public TriggerCode trigger;

    [Foldout("Tocuh", true)]
    bool allowtouch;
    public TouchItemController touch;
    public Tutorial tutorial;


    [Foldout("Item", true)]
    public ScrCurrencyManager.CurrencyName typeItemMake;
    Sprite iconItemMaked;
    public int capecityItem;
    float timeNeedTomakeItem;
    /// <summary>
    /// Finished items waiting for the store room; SetReward never raises it past capecityItem.
    /// </summary>
    public int countReadyItem;
    /// <summary>
    /// True while the detail page shows this tower, so Update and SetReward keep it refreshed.
    /// </summary>
    bool openPanel;

    /// <summary>
    /// Keyed by the GameObject name, so towers sharing a name share this saved count.
    /// </summary>
    int saveCountReadyItem
    {
        get { return ZalsaZa.DataManager.DataManager.GetInt("CountReadyItem_" + name,0); }
        set { ZalsaZa.DataManager.DataManager.SetInt("CountReadyItem_" + name, value); }
    }

    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        // Drives the level controller every frame; while the detail page is open its production
        // percentage feeds the progress bar.
        factoryLvls.Update();

        if (openPanel)
        {
            ScrMainMenuController.Instance.pageDetail.SetProgesBar(factoryLvls.countPercentage);
        }
    }

    private void OnDisable()
    {
        Save();
    }
    /// <summary>
    /// Unity passes true when the app pauses, so this saves on pause and runs Start, and so Init,
    /// again on resume.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (!focus)
            Start();
        else
            Save();
    }
    
    /// <summary>
    /// capecityItem is copied from factoryLvls only after SetLevel has run, and ChekWork comes last
    /// so it compares the loaded ready count with that capacity.
    /// </summary>
    public void Init()
    {
        sumLevel = ZalsaZa.DataManager.DataManager.GetInt("sumLevel" + name, 0);

        trigger.Init(OnTrigerEnter, OnTrigerExit);

        countReadyItem = saveCountReadyItem;
        timeNeedTomakeItem = ScrCurrencyManager.Instance.GetCurrency(typeItemMake).timeNeedTomake;
        countMine = ScrCurrencyManager.Instance.GetCurrency(factoryLvls.needToBuy).nowCount;

        // A stored 1 means bought; any other value counts as not bought.
        buyTower = ZalsaZa.DataManager.DataManager.GetInt("BuyTower_" + name, 0) == 1 ? true : false;

        // Disabling the component stops Update, so an unbought tower does not drive factoryLvls.
        enabled = buyTower;
        factoryLvls.SetLevel();
        capecityItem = factoryLvls.capecityItem;

        if (!buyTower)
        {
            firstTower.SetActive(true);
            factoryLvls.Off();
        }
        else
        {
            factoryLvls.On(name, timeNeedTomakeItem, SetReward);
            firstTower.SetActive(false);
        }

        iconItemMaked = ScrCurrencyManager.Instance.GetCurrency(typeItemMake).sprite;
        ChekWork();
        touch.AddEvent(ShowUpgradePanel);
    }

    /// <summary>
    /// Picks one of three layouts. Unbought: buy price, progress 0 and a disable flag set when
    /// countMine is below needToBuy.count, so 3 owned of 5 needed disables the button and shows
    /// "3/5". Last level: current speed and capacity fill all three slots and progress is 1.
    /// Otherwise current, next and max values with progress (nowlevel+1)/countLevels, so level
    /// index 2 of 5 gives 0.6.
    /// </summary>
    public void ShowUpgradePanel()
    {
        if (!allowtouch) return;

        if (tutorial != null) tutorial.Hide();

        if (!buyTower)
        {
            bool disable = !(countMine >= factoryLvls.needToBuy.count);
        
            ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow, iconFirstTower, sumLevel, true,
                        0, (int)factoryLvls.speedMakeOn, (int)factoryLvls.speedMakeMaxOn
                        , 0, factoryLvls.capecityItem, factoryLvls.capecityMaxItem,
                        factoryLvls.priceBuy.count, BuyFirstTower, 0, true, disable, countMine.ToString()+"/"+ factoryLvls.needToBuy.count.ToString());
        }
        else
        {
            if (factoryLvls.lastLevel)
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow, factoryLvls.icon, sumLevel, true
                       , (int)factoryLvls.speedMakeOn, (int)factoryLvls.speedMakeOn, (int)factoryLvls.speedMakeOn
                       , factoryLvls.capecityItem, factoryLvls.capecityItem, factoryLvls.capecityItem,
                        factoryLvls.priceUpgrade, UpgradeByCoin, 1);
            else
            {
                bool disable = !(countMine >= factoryLvls.needToBuyLevel.count);
                ScrMainMenuController.Instance.upgradeFactoryPanel.Show(nameShow, factoryLvls.icon, sumLevel, false
                        , (int)factoryLvls.speedMakeOn, (int)factoryLvls.speedMakeUpgradeOn, (int)factoryLvls.speedMakeMaxOn
                        , factoryLvls.capecityItem, factoryLvls.capecityUpgradeItem, factoryLvls.capecityMaxItem,
                        factoryLvls.priceUpgrade, UpgradeByCoin, (factoryLvls.nowlevel+1) * 1f / factoryLvls.countLevels,
                        true, disable,countMine.ToString()+"/"+  factoryLvls.itemNeeded.count.ToString());
            }
        }
    }
    
    /// <summary>
    /// Below the last level the spending and level change are left to factoryLvls.Upgrade, whose
    /// callback raises sumLevel, redraws the panel and logs the event to GameAnalytics and Metrix.
    /// At the last level it charges priceBuy instead and restarts production with Off then On.
    /// Capacity, the detail page and saved params are refreshed afterwards even when the purchase
    /// fails.
    /// </summary>
    void UpgradeByCoin()
    {
        if (!factoryLvls.lastLevel)
        {
            factoryLvls.Upgrade(CurrencyNeeded, delegate {
                sumLevel++;
                ShowUpgradePanel();
                GameAnalytics.NewDesignEvent("Upgrade:WorkTower_" + name, 1);
                Metrix.NewEvent("Upgrade:WorkTower_" + name);
            });
        }
        else
        {
            if (ScrCurrencyManager.Instance.ChekCount(factoryLvls.priceBuy, true))
            {
                factoryLvls.Off();
                sumLevel++;
                ScrCurrencyManager.Instance.UseCurrency(factoryLvls.priceBuy);
                factoryLvls .On(name, timeNeedTomakeItem, SetReward);

                ScrMainMenuController.Instance.unLockShowPanel.Show(factoryLvls.icon);

                ShowUpgradePanel();

                GameAnalytics.NewDesignEvent("Upgrade:WorkTower_" + name, 1);
                Metrix.NewEvent("Upgrade:WorkTower_" + name);
            }
            else
            {
                // On a shortfall the message's button invokes the coin currency's noCurrency
                // event.
                ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", delegate {
                    ScrCurrencyManager.Instance.GetCurrency(ScrCurrencyManager.CurrencyName.COIN).noCurrency.Invoke();
                });
            }
        }

        // Recopied because an upgrade may change factoryLvls.capecityItem; SetReward and ChekWork
        // read this copy.
        capecityItem = factoryLvls.capecityItem;
        SetPanel();
        SaveParam();
    }

    /// <summary>
    /// Spends priceBuy, marks the tower bought and enables it, then calls OnTrigerEnter so the
    /// detail page opens at once, since the panel could only be opened while allowtouch was set.
    /// SaveParam runs whether or not the purchase succeeded.
    /// </summary>
    void BuyFirstTower()
    {
        if (ScrCurrencyManager.Instance.ChekCount(factoryLvls.priceBuy, true))
        {
            ScrCurrencyManager.Instance.UseCurrency(factoryLvls.priceBuy);
            sumLevel++;
            factoryLvls .On(name, timeNeedTomakeItem, SetReward);
            buyTower = true;
            enabled = true;
            firstTower.SetActive(false);
            OnTrigerEnter();
            ShowUpgradePanel();
            ScrMainMenuController.Instance.unLockShowPanel.Show(factoryLvls.icon);

            factoryLvls.On(name, timeNeedTomakeItem, SetReward);
            ChekWork();
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", delegate {
                ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency.Invoke();
            });
        }

        SaveParam();
    }

    /// <summary>
    /// Clamps at capacity: with capecityItem 6, countReadyItem 5 and _count 3, only 1 is added, the
    /// pile reaches 6 and ChekWork stops production.
    /// </summary>
    void SetReward(int _count)
    {
        if (_count == 0) return;

        int count = _count;

        if(countReadyItem + count > capecityItem)
        {
            count = capecityItem - countReadyItem;
        }

        countReadyItem += count;

        ChekWork();

        if (openPanel)
            SetPanel();
    }
    
    /// <summary>
    /// Treats AddCurrency's result as the number that did not fit. With 5 ready and 2 left over it
    /// shows the full-store message, animates 3 items from this tower to the store room and leaves
    /// 2 ready; if all 5 are left over it only shows the message and keeps the pile.
    /// </summary>
    void Removal()
    {
        if (countReadyItem == 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتمی برای ارسال به انبار وجود ندارد");
            return;
        }

        int cantRemove =  ScrMainMenuController.Instance.nowmap .storeRoom.AddCurrency(typeItemMake, countReadyItem);

        if(countReadyItem - cantRemove == 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("انبار پر است", "ارتقا ظرفیت",
                ScrMainMenuController.Instance.nowmap.storeRoom.ShowUpgradePanel);
            return;
        }
        else if(cantRemove > 0)
        {
            ScrMessageMiniController.Instance.ShowMessage("انبار پر است", "ارتقا ظرفیت",
                ScrMainMenuController.Instance.nowmap.storeRoom.ShowUpgradePanel);
        }

        ScrMainMenuController.Instance.nowmap.addItem.Add(countReadyItem - cantRemove
            , transform.position, ScrMainMenuController.Instance.nowmap.storeRoom.transform.position, iconItemMaked);

        // Keeping the leftover means items that did not fit stay here rather than being lost.
        countReadyItem = cantRemove;
        SetPanel();
        ChekWork();
    }
    
    /// <summary>
    /// Taps are allowed before purchase so the buy panel can open; the detail page, with Removal as
    /// its button action, is set up only for a bought tower.
    /// </summary>
    public void OnTrigerEnter()
    {
        allowtouch = true;

        if (!buyTower) return;

        openPanel = true;
        ScrMainMenuController.Instance.pageDetail.InitFixedParam(panelPosition, iconItemMaked, itemSprite, Removal);
        SetPanel();
    }

    /// <summary>
    /// Mirrors OnTrigerEnter: blocks taps and closes the detail page only for a bought tower.
    /// </summary>
    public void OnTrigerExit()
    {
        allowtouch = false;

        if (!buyTower) return;

        openPanel = false;
        ScrMainMenuController.Instance.pageDetail.Disable();
    }
    
    /// <summary>
    /// Production runs only while there is room, so a capacity of 0 keeps it off.
    /// </summary>
    void ChekWork()
    {
        if (countReadyItem < capecityItem) factoryLvls.working = true;
        else factoryLvls.working = false;
    }

    void SetPanel()
    {
        ScrMainMenuController.Instance.pageDetail.InitParam(countReadyItem, capecityItem, nameShow, ShowUpgradePanel);
    }
    
    /// <summary>
    /// Called from OnDisable and on pause; factoryLvls saves its own state first, then the ready
    /// count is stored.
    /// </summary>
    void Save()
    {
        factoryLvls.OnDisable();

        saveCountReadyItem = countReadyItem;
    }

    /// <summary>
    /// Writes the bought flag and total level; the ready count is left to Save.
    /// </summary>
    void SaveParam()
    {
        ZalsaZa.DataManager.DataManager.SetInt("BuyTower_" + name, buyTower ? 1 : 0);
        ZalsaZa.DataManager.DataManager.SetInt("sumLevel" + name, sumLevel);
    }

    /// <summary>
    /// Run from the Inspector context menu to overwrite every level: index i gets price (i+1)*1000,
    /// capacity 2(i+1) and needs i+2 items, so index 2 gets 3000, 6 and 4.
    /// </summary>
    [ContextMenu("SetParam")]
    void SetParam()
    {
        int count = 0;

        for(int i= 0; i < factoryLvls.levels.Length; i++)
        {
            count++;

            factoryLvls.levels[i].priceUpgrade = count * 1000;
            factoryLvls.levels[i].capecityItem = 2 * count;
            factoryLvls.levels[i].neededItemForUpgrade.count = count + 1;
        }
        
    }

    /// <summary>
    /// Same as SetParam but prices step by 10000, so index 2 costs 30000.
    /// </summary>
    [ContextMenu("SetParam_02")]
    void SetParam_02()
    {
        int count = 0;

        for (int i = 0; i < factoryLvls.levels.Length; i++)
        {
            count++;

            factoryLvls.levels[i].priceUpgrade = count * 10000;
            factoryLvls.levels[i].capecityItem = 2 * count;
            factoryLvls.levels[i].neededItemForUpgrade.count = count + 1;
        }
        
    }

    /// <summary>
    /// Multiplies the buy price and every upgrade price by 10; running it twice multiplies them by
    /// 100.
    /// </summary>
    [ContextMenu("Price X 10")]
    void PriceX10()
    {
        factoryLvls.priceBuy.count *= 10;

        for (int i = 0; i < factoryLvls.levels.Length; i++)
        {
            factoryLvls.levels[i].priceUpgrade *= 10;
        }
    }
}
