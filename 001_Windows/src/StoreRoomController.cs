/*
 * Runs a capacity-limited store room that holds counts of currency items, persists them as JSON
 * under keys built from the GameObject's name, and grows its capacity through the tower levels in
 * factoryLvls. Awake loads the saved items and current tower, switches only that tower on, takes
 * its capacity, wires the trigger and touch callbacks, then seeds the starting currencies once per
 * name. AddCurrency and UseCurrency keep nowCount equal to the sum of item counts and refresh the
 * tower's progress bar, and also the detail panel while the player is inside the trigger. Upgrades
 * either raise the level inside the current tower or buy the next tower.
 */
using Newtonsoft.Json;
using ZalsaZa.DataManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class StoreRoomController : MonoBehaviour
{
    #region Property

    /// <summary>
    /// One stored currency entry, identified by type.index; the icon is looked up live, and
    /// JsonIgnore keeps the sprite out of the saved JSON.
    /// </summary>
    [Serializable]
    public class Item
    {
        public ScrCurrencyManager.CurrencyName type;
        public string name;
        public int indexIcon;
        public int price;
        public int count;

        [JsonIgnore]
        public Sprite iconSprite
        {
            get
            {
                return
                ScrCurrencyManager.Instance.GetCurrency(indexIcon).sprite;
            }
        }
    }

    public string nameShow;

    /// <summary>
    /// Mirrors Items.Count; FindItem loops only up to it, so every change to Items must update it
    /// too.
    /// </summary>
    private int countItem;
    #endregion
    #region Public Field
    /// <summary>
    /// True while the player is inside the trigger; it gates detail-panel refreshes and the
    /// touch-opened upgrade panel.
    /// </summary>
    private bool allowtouch;
    public List<Item> Items;
    [Foldout("Levels")]
    public StoreRoomLevelController[] factoryLvls;
    public ScrCurrencyManager.CurrencyName CurrencyNeeded;
    private int sumLevel;
    private int countLevel;
    public int levelTower;
    public int capecity;
    public int nowCount;
    /// <summary>
    /// Scratch value shared by the add and use methods: the amount accepted when adding, the
    /// negative shortfall when using.
    /// </summary>
    private int leftOverCount;

    #endregion

    public Transform pageTarget;

    [Foldout("Trigger", true)]
    public TouchItemController touch;
    public TriggerCode trigger;

    [Foldout("Set First")]
    public ScrCurrencyManager.CurrencyNeeded[] currencies;
    #region Build In
    /// <summary>
    /// SetFirst must run before SetFristCount, because seeding through AddCurrency needs the loaded
    /// items, tower and capacity.
    /// </summary>
    void Awake()
    {
        SetFirst();
        SetFristCount();
    }

    /// <summary>
    /// Unity passes true on pause, so pausing saves and resuming reruns the Awake loading.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (!focus)
        {
            Awake();
        }
        else
        {
            SaveData();
        }
    }

    private void OnDisable()
    {
        SaveData();
    }

    #endregion

    #region Method
    public void SetFirst()
    {
        countLevel = factoryLvls.Length;
        countItem = Items.Count;
        // A stored sumLevel of 0, or a missing one, reads as 1.
        sumLevel = DataManager.GetInt("sumLevel" + name, 0) == 0 ? 1 : DataManager.GetInt("sumLevel" + name);
        // LoadData below replaces this with the value under LevelTower_, which is the key SaveData
        // writes.
        levelTower = DataManager.GetInt("NowLevel_" + name);
        LoadData();
        // Every tower is switched off and caches its level count before only the current tower is
        // switched on; levelTower must be a valid index into factoryLvls.
        for (int i = factoryLvls.Length - 1; i > -1; i--)
        {
            factoryLvls[i].Off();
            factoryLvls[i].countLevels = factoryLvls[i].levels.Length;
        }
        factoryLvls[levelTower].On();
        capecity = factoryLvls[levelTower].capecityItem;
        trigger.Init(OnTrigerEnter, OnTrigerExit);

        touch.AddEvent(ShowUpgradePanel2);
    }
    private void LoadData()
    {
        nowCount = 0;
        levelTower = DataManager.GetInt("LevelTower_" + name);
        sumLevel = DataManager.GetInt("sumLevel" + name, 0) == 0 ? 1 : DataManager.GetInt("sumLevel" + name);
        // An empty string means nothing has been saved yet, so the list starts empty; otherwise
        // the items are deserialised and nowCount is rebuilt as the sum of their counts, e.g.
        // entries of 3 and 4 give 7.
        if (DataManager.GetString("StoreRoom_" + name, "") != string.Empty)
        {
            Items = JsonConvert.DeserializeObject<List<Item>>(DataManager.GetString("StoreRoom_" + name));
            countItem = Items.Count;
            for (int i = 0; i < countItem; i++)
            {
                nowCount += Items[i].count;
            }
        }
        else
        {
            Items.Clear();
            Items = new List<Item>();
            countItem = 0;
        }
        factoryLvls[levelTower].SetProgessBar(nowCount);
    }

    /// <summary>
    /// Calls the current tower's OnDisable first, then writes the items, the tower index and the
    /// total level count under name-based keys.
    /// </summary>
    public void SaveData()
    {
        factoryLvls[levelTower].OnDisable();
        DataManager.SetString("StoreRoom_" + name, JsonConvert.SerializeObject(Items));
        DataManager.SetInt("LevelTower_" + name, levelTower);
        DataManager.SetInt("sumLevel" + name, sumLevel);
    }

    /// <summary>
    /// Replaces the whole list and recomputes nowCount from it without checking capacity, then
    /// saves immediately.
    /// </summary>
    public void SetNewItems(List<Item> _newItem)
    {
        Items = _newItem;
        nowCount = 0;
        countItem = Items.Count;
        for (int i = 0; i < countItem; i++)
        {
            nowCount += Items[i].count;
        }
        factoryLvls[levelTower].SetProgessBar(nowCount);

        if (allowtouch)
        {
            ScrMainMenuController.Instance.storeRoomDetail.SetValue(nowCount, capecity);
        }

        SaveData();
    }

    /// <summary>
    /// The type is not used; the check is only whether the amount fits the free space, e.g.
    /// nowCount 8, capacity 10 and 3 more gives false.
    /// </summary>
    public bool ChekCurrency(ScrCurrencyManager.CurrencyName _type, int _count)
    {
        if (nowCount + _count > capecity)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds as much as fits and returns the part that did not fit: with nowCount 8, capacity 10 and
    /// 5 offered, 2 are stored and 3 returned. A full room returns the whole amount, and an amount
    /// that fits returns 0.
    /// </summary>
    public int AddCurrency(ScrCurrencyManager.CurrencyName _type, int _count)
    {
        if (nowCount >= capecity)
        {
            return _count;
        }

        leftOverCount = _count;
        if (nowCount + _count > capecity)
        {
            leftOverCount = capecity - nowCount;
        }

        Item myItem = FindItem(_type);
        if (myItem != null)
        {
            myItem.count += leftOverCount;
            nowCount += leftOverCount;
        }
        else
        {
            // A new entry takes its icon index, display name and integer price from the currency
            // manager and is appended, with countItem kept in step.
            myItem = new Item();
            myItem.type = _type;

            nowCount += leftOverCount;
            myItem.count = leftOverCount;
            myItem.indexIcon = _type.index;
            myItem.name = ScrCurrencyManager.Instance.GetCurrency(_type).persianName;
            myItem.price = (int)ScrCurrencyManager.Instance.GetCurrency(_type).price;
            Items.Add(myItem);
            countItem++;
        }
        factoryLvls[levelTower].SetProgessBar(nowCount);

        if (allowtouch)
        {
            ScrMainMenuController.Instance.storeRoomDetail.SetValue(nowCount, capecity);
        }

        // leftOverCount equal to _count means everything fit, so nothing is returned.
        if (leftOverCount == _count)
        {
            return 0;
        }

        return (_count - leftOverCount);
    }

    /// <summary>
    /// Same as the other AddCurrency, but the type index and amount come from a CurrencyNeeded.
    /// </summary>
    public int AddCurrency(ScrCurrencyManager.CurrencyNeeded _type)
    {
        if (nowCount >= capecity)
        {
            return _type.count;
        }

        leftOverCount = _type.count;
        if (nowCount + _type.count > capecity)
        {
            leftOverCount = capecity - nowCount;
        }

        Item myItem = FindItem(_type);
        if (myItem != null)
        {
            myItem.count += leftOverCount;
            nowCount += leftOverCount;
        }
        else
        {
            myItem = new Item();
            // The stored type is built fresh from the needed index, so FindItem, which compares
            // only indices, finds it next time.
            myItem.type = new ScrCurrencyManager.CurrencyName();
            myItem.type.index = _type.index;

            nowCount += leftOverCount;
            myItem.count = leftOverCount;
            myItem.indexIcon = _type.index;
            myItem.name = ScrCurrencyManager.Instance.GetCurrency(_type).persianName;
            myItem.price = (int)ScrCurrencyManager.Instance.GetCurrency(_type).price;
            Items.Add(myItem);
            countItem++;
        }
        factoryLvls[levelTower].SetProgessBar(nowCount);

        if (allowtouch)
        {
            ScrMainMenuController.Instance.storeRoomDetail.SetValue(nowCount, capecity);
        }

        if (leftOverCount == _type.count)
        {
            print("Count=" + nowCount.ToString() + "  Capecity= " + capecity.ToString());
            return 0;
        }
        print("Count=" + nowCount.ToString() + "  Capecity= " + capecity.ToString());
        return (_type.count - leftOverCount);
    }

    public int GetCurrency(ScrCurrencyManager.CurrencyName _type)
    {
        Item myItem = FindItem(_type);
        return myItem == null ? 0 : myItem.count;
    }

    public int GetCapecity()
    {
        return (capecity - nowCount);
    }

    /// <summary>
    /// Removes up to _count of one type and returns what could not be removed: holding 3 and using
    /// 5 leaves 0, lowers nowCount by 3 and returns 2. An absent type returns the whole _count, and
    /// emptied entries stay in the list with count 0.
    /// </summary>
    public int UseCurrency(ScrCurrencyManager.CurrencyName _type, int _count)
    {
        leftOverCount = 0;
        Item mtItem = FindItem(_type);

        if (mtItem != null)
        {
            mtItem.count -= _count;
            // A negative count is the shortfall; it is kept in leftOverCount and added back, so
            // nowCount drops only by what was actually taken.
            if (mtItem.count < 0)
            {
                leftOverCount = mtItem.count;
                mtItem.count = 0;
            }
            nowCount -= (_count + leftOverCount);
            factoryLvls[levelTower].SetProgessBar(nowCount);
            if (allowtouch)
            {
                ScrMainMenuController.Instance.storeRoomDetail.SetValue(nowCount, capecity);
            }
            return Mathf.Abs(leftOverCount);
        }
        return _count;
    }

    /// <summary>
    /// Same as the other UseCurrency, with type and amount taken from a CurrencyNeeded.
    /// </summary>
    public int UseCurrency(ScrCurrencyManager.CurrencyNeeded _type)
    {
        leftOverCount = 0;
        Item mtItem = FindItem(_type);

        if (mtItem != null)
        {
            mtItem.count -= _type.count;
            if (mtItem.count < 0)
            {
                leftOverCount = mtItem.count;
                mtItem.count = 0;
            }
            nowCount -= (_type.count + leftOverCount);
            factoryLvls[levelTower].SetProgessBar(nowCount);
            if (allowtouch)
            {
                ScrMainMenuController.Instance.storeRoomDetail.SetValue(nowCount, capecity);
            }
            return Mathf.Abs(leftOverCount);
        }
        return _type.count;
    }

    /// <summary>
    /// Linear search by currency index that returns the first match, or null.
    /// </summary>
    private Item FindItem(ScrCurrencyManager.CurrencyName _type)
    {
        for (int i = 0; i < countItem; i++)
        {
            if (Items[i].type.index == _type.index)
            {
                return Items[i];
            }
        }

        return null;
    }

    private Item FindItem(ScrCurrencyManager.CurrencyNeeded _type)
    {
        for (int i = 0; i < countItem; i++)
        {
            if (Items[i].type.index == _type.index)
            {
                return Items[i];
            }
        }

        return null;
    }

    #endregion

    #region Events

    /// <summary>
    /// Entering the trigger enables touch handling and opens the detail panel at pageTarget with
    /// the current fill and capacity.
    /// </summary>
    public void OnTrigerEnter()
    {
        allowtouch = true;
        ScrMainMenuController.Instance.storeRoomDetail.SetValue(
            pageTarget,
            nowCount,
            capecity);

    }

    public void OnTrigerExit()
    {
        allowtouch = false;
        ScrMainMenuController.Instance.storeRoomDetail.Disable();
    }

    /// <summary>
    /// There are three cases. If the current tower's levels are done and another tower follows, the
    /// panel shows the next tower's capacities and buy price at full progress. If the last tower is
    /// done, it shows the current capacity three times and passes false where the other cases pass
    /// true. Otherwise it shows the next level's capacity with progress (nowlevel + 1) /
    /// countLevels, e.g. level 2 of 5 gives 0.6.
    /// </summary>
    public void ShowUpgradePanel()
    {
        print("ShowUpgradePanel");
        if (factoryLvls[levelTower].lastLevel)
        {
            if (levelTower < countLevel - 1)
            {
                ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                true,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower + 1].capecityItem,
                factoryLvls[levelTower + 1].capecityMaxItem,

                factoryLvls[levelTower + 1].buyPrice.count,
                UpgradeByCoin, 1, true, false
                );
            }
            else
            {
                ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                true,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityItem,

                factoryLvls[levelTower].priceUpgrade,
                UpgradeByCoin, 1, false, false
                );

            }

        }
        else
        {
            ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                false,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityUpgradeItem,
                factoryLvls[levelTower].capecityMaxItem,

                factoryLvls[levelTower].priceUpgrade,
                UpgradeByCoin, (factoryLvls[levelTower].nowlevel + 1) * 1f / factoryLvls[levelTower].countLevels, true, false
                );
        }


    }

    /// <summary>
    /// Touch-registered copy of ShowUpgradePanel that does nothing unless the player is inside the
    /// trigger.
    /// </summary>
    private void ShowUpgradePanel2()
    {
        print("ShowUpgradePanel2");
        if (!allowtouch)
        {
            return;
        }
        if (factoryLvls[levelTower].lastLevel)
        {
            if (levelTower < countLevel - 1)
            {
                ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                true,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower + 1].capecityItem,
                factoryLvls[levelTower + 1].capecityMaxItem,

                factoryLvls[levelTower + 1].buyPrice.count,
                UpgradeByCoin, 1, true, false
                );
            }
            else
            {
                ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                true,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityItem,

                factoryLvls[levelTower].priceUpgrade,
                UpgradeByCoin, 1, false, false
                );

            }

        }
        else
        {
            ScrMainMenuController.Instance.upgradeStoreRoomPanel.Show(
                nameShow,
                factoryLvls[levelTower].icon,
                sumLevel,
                false,
                factoryLvls[levelTower].capecityItem,
                factoryLvls[levelTower].capecityUpgradeItem,
                factoryLvls[levelTower].capecityMaxItem,

                factoryLvls[levelTower].priceUpgrade,
                UpgradeByCoin, (factoryLvls[levelTower].nowlevel + 1) * 1f / factoryLvls[levelTower].countLevels, true, false
                );
        }

    }

    /// <summary>
    /// Before a tower's last level, the tower's own Upgrade spends CurrencyNeeded and, on success,
    /// raises sumLevel and refreshes the panel. After it, the next tower is bought if enough of
    /// currency 0 is held for its buyPrice count: the old tower switches off, the index advances,
    /// the new tower starts at level 0 and the unlock panel shows its icon.
    /// </summary>
    private void UpgradeByCoin()
    {
        print("UpgradeByCoin");
        if (!factoryLvls[levelTower].lastLevel)
        {
            factoryLvls[levelTower].Upgrade(CurrencyNeeded, () =>
            {
                sumLevel++;
                ShowUpgradePanel();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Upgrade:StoreRoom_" + name, 1f);
                ir.metrix.unity.Metrix.NewEvent("Upgrade:StoreRoom_" + name);
            });

        }
        else
        {
            if (ScrCurrencyManager.Instance.ChekCount(0, factoryLvls[levelTower + 1].buyPrice.count))
            {
                ScrCurrencyManager.Instance.UseCurrency(factoryLvls[levelTower + 1].buyPrice);
                factoryLvls[levelTower].Off();
                levelTower++;
                sumLevel++;
                factoryLvls[levelTower].nowlevel = 0;
                factoryLvls[levelTower].On();
                ScrMainMenuController.Instance.unLockShowPanel.Show(factoryLvls[levelTower].icon);
                ShowUpgradePanel();

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Upgrade:StoreRoom_" + name, 1f);
                ir.metrix.unity.Metrix.NewEvent("Upgrade:StoreRoom_" + name);
            }
        }
        // Runs after either path, so capacity and progress follow whichever tower is now current.
        factoryLvls[levelTower].SetProgessBar(nowCount);
        capecity = factoryLvls[levelTower].capecityItem;

        if (allowtouch)
        {
            ScrMainMenuController.Instance.storeRoomDetail.SetValue(
                nowCount,
                capecity);
        }
    }

    #endregion


    #region Public Method
    /// <summary>
    /// Seeds the configured starting currencies once per store room name; any amount beyond
    /// capacity is dropped, because the return values are ignored.
    /// </summary>
    private void SetFristCount()
    {
        if (DataManager.GetInt("SetFirst_" + name, 0) != 1)
        {
            for (int i = 0; i < currencies.Length; i++)
            {
                AddCurrency(currencies[i]);
            }
            DataManager.SetInt("SetFirst_" + name, 1);
        }
    }

    /// <summary>
    /// Editor tool. With k as a level counter running across all towers and t as the tower index,
    /// it sets price to 200 + 100k + 100t and capacity to 5 + 5k; with three levels per tower, the
    /// second tower's first level (k 3, t 1) gets price 600 and capacity 20.
    /// </summary>
    [ContextMenu("SetParam")]
    private void SetParam()
    {
        int _indexPriceUpgrade = 0;
        int _indexPriceUpgradeField = 0;
        for (int i = 0; i < factoryLvls.Length; i++)
        {
            for (int j = 0; j < factoryLvls[i].levels.Length; j++)
            {
                factoryLvls[i].levels[j].priceUpgrade = (_indexPriceUpgrade * 100) + 200 + _indexPriceUpgradeField * 100;
                factoryLvls[i].levels[j].capecityItem = 5 + (_indexPriceUpgrade * 5);
                _indexPriceUpgrade++;
            }
            _indexPriceUpgradeField++;
        }
    }

    /// <summary>
    /// Same formula as SetParam with the price multiplied by 10, e.g. 200 becomes 2000; capacities
    /// are unchanged.
    /// </summary>
    [ContextMenu("SetParam_02")]
    private void SetParam_02()
    {
        int _indexPriceUpgrade = 0;
        int _indexPriceUpgradeField = 0;
        for (int i = 0; i < factoryLvls.Length; i++)
        {
            for (int j = 0; j < factoryLvls[i].levels.Length; j++)
            {
                factoryLvls[i].levels[j].priceUpgrade = ((_indexPriceUpgrade * 100) + 200 + _indexPriceUpgradeField * 100) * 10;
                factoryLvls[i].levels[j].capecityItem = 5 + (_indexPriceUpgrade * 5);
                _indexPriceUpgrade++;
            }
            _indexPriceUpgradeField++;
        }
    }

    /// <summary>
    /// Rewrites prices and capacities with exactly the SetParam formula.
    /// </summary>
    [ContextMenu("Reset Store Room")]
    private void ResetStoreRoom()
    {
        int _indexPriceUpgrade = 0;
        int _indexPriceUpgradeField = 0;
        for (int i = 0; i < factoryLvls.Length; i++)
        {
            for (int j = 0; j < factoryLvls[i].levels.Length; j++)
            {
                factoryLvls[i].levels[j].priceUpgrade = (_indexPriceUpgrade * 100) + 200 + _indexPriceUpgradeField * 100;
                factoryLvls[i].levels[j].capecityItem = 5 + (_indexPriceUpgrade * 5);
                _indexPriceUpgrade++;
            }
            _indexPriceUpgradeField++;
        }
    }

    /// <summary>
    /// Multiplies every tower buy price and every level upgrade price by 10; runs compound, so two
    /// runs give 100 times the starting values.
    /// </summary>
    [ContextMenu("Price X 10")]
    private void PriceX10()
    {
        for (int i = 0; i < factoryLvls.Length; i++)
        {
            factoryLvls[i].buyPrice.count = factoryLvls[i].buyPrice.count * 10;
            for (int j = 0; j < factoryLvls[i].levels.Length; j++)
            {
                factoryLvls[i].levels[j].priceUpgrade = factoryLvls[i].levels[j].priceUpgrade * 10;
            }
        }
    }

    #endregion
}
