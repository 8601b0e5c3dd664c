/*
 * Holds the upgradeable capacity levels of a store room. LevelDetailStoreRoom gives each level's
 * upgrade price and item capacity. StoreRoomLevelController keeps the current level, saved in
 * DataManager under "levelsStoreRoom_" plus name. On activates the item and loads the level,
 * Upgrade spends the current price and advances the level, and SetProgessBar shows a count as a
 * fraction of the current capacity.
 */
using ZalsaZa.DataManager;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class LevelDetailStoreRoom {
    public int priceUpgrade;
    public int capecityItem;
}
[Serializable]
public class StoreRoomLevelController {
    public string name;
    [HideInInspector]
    public bool lastLevel;
    public Sprite icon;
    public GameObject item;
    public ScrProgessBarInScene progessBar;
    int _nowLevel;
    [Header("-> Levels")]
    public LevelDetailStoreRoom[] levels;
    public ScrCurrencyManager.CurrencyNeeded buyPrice;
    [HideInInspector]
    public int countLevels;
    /// <summary>
    /// The setter refreshes lastLevel on every change.
    /// </summary>
    [HideInInspector]
    public int nowlevel {
        get { return _nowLevel; }
        set { _nowLevel = value; ChekLastLevel(); }
    }
    [HideInInspector]
    public int priceUpgrade {
        get {
            return levels[nowlevel].priceUpgrade;
        }
    }


    [HideInInspector]
    public int capecityItem {
        get {
            return levels[nowlevel].capecityItem;
        }

    }
    [HideInInspector]
    public int capecityUpgradeItem {
        get {
            // Reads the next level, so it is only valid while lastLevel is false.
            return levels[nowlevel + 1].capecityItem;
        }

    }
    [HideInInspector]
    public int capecityMaxItem {
        get {
            return levels[countLevels - 1].capecityItem;
        }


    }
    /// <summary>
    /// Saves the level; the owner must call this, since the class is not a MonoBehaviour.
    /// </summary>
    public void OnDisable() {
        SaveData();
    }
    public void On() {
        item.SetActive(true);

        LoadData();
    }
    public void Off() {
        item.SetActive(false);
    }
    void SaveData() {
        DataManager.SetInt("levelsStoreRoom_" + name, nowlevel);
    }
    void LoadData() {
        countLevels = levels.Length;
        nowlevel = DataManager.GetInt("levelsStoreRoom_" + name, 0);
        ChekLastLevel();
    }
    public void Upgrade(ScrCurrencyManager.CurrencyName _typeCurrency, UnityAction _trueEvent) {
        if (ScrCurrencyManager.Instance.ChekCount(_typeCurrency.index, priceUpgrade)) {
            ScrCurrencyManager.Instance.UseCurrency(_typeCurrency.index, priceUpgrade);
            nowlevel++;
            _trueEvent(); ChekLastLevel();
        }
        else
        {
            // The message action calls noCurrency on the COIN currency.
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", () => {
            ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency();
            return;
            });
        }
    }
    public void ChekLastLevel() {
        lastLevel = nowlevel == levels.Length - 1;
    }
    public void SetProgessBar(int _count) {
        // The float cast avoids integer division; 30 items in a capacity of 120 give 0.25.
        progessBar.SetCount((float)_count / capecityItem);

    }
}
