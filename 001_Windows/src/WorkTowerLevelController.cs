/*
 * Runs a timed work tower whose countdown speed comes from the level's speedMake. Setting working
 * switches the animator and particles on or off. Update subtracts unscaled time times speedMakeOn
 * from timeIsLeft and pays reward(1) when it runs out. On stores the callback, save-slot name and
 * duration, reads the level, and compares the current time, in seconds since a fixed UTC epoch,
 * with the stored time to pay offline rewards. SaveData writes both the level and the time, so
 * every On or LoadData restarts the offline clock.
 */
using ZalsaZa.DataManager;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class WorkTowerLevelController {
    public string name;
    string nameSaveTime;
    bool isWorking;
    [HideInInspector]
    public bool lastLevel;
    public Sprite icon;
    public GameObject item;
    int _nowLevel;

    [Foldout("Show Working", true)]
    public ParticleSystem particle;
    public Animator ani;
    public ScrCurrencyManager.CurrencyNeeded needToBuy;
    public ScrCurrencyManager.CurrencyNeeded priceBuy;
    [Foldout("Levels", false)]
    public LevelDetailWorkTower[] levels;
    [HideInInspector]
    int _CountLevel;

    [HideInInspector]
    public float countPercentage;
    [HideInInspector]
    public float timeNeedToMake;
    [HideInInspector]
    public float timeIsLeft;

    public bool working {
        get {
            return isWorking;
        }
        set {

            if ((isWorking = value)) {
                if (ani != null)
                    ani.enabled = true;
                if (particle != null)
                    particle.Play();
            } else {
                if (ani != null)
                    ani.enabled = false;
                if (particle != null)
                    if (particle.isPlaying)
                        particle.Stop();
            }
        }
    }
    System.Action<int> reward;
    /// <summary>
    /// Returns the same level entry as itemNeeded.
    /// </summary>
    public ScrCurrencyManager.CurrencyNeeded needToBuyLevel {
        get {
            return levels[nowlevel].neededItemForUpgrade;
        }
    }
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
    public ScrCurrencyManager.CurrencyNeeded itemNeeded {
        get {
            return levels[nowlevel].neededItemForUpgrade;
        }
    }
    [HideInInspector]
    public float speedMakeOn {
        get {
            return levels[nowlevel].speedMake;
        }

    }
    [HideInInspector]
    public float speedMakeUpgradeOn {
        get {
            return levels[nowlevel + 1].speedMake;
        }

    }
    [HideInInspector]
    public float speedMakeMaxOn {
        get {
            return levels[countLevels - 1].speedMake;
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
    /// Lazy fill, so reading before any set still gives levels.Length.
    /// </summary>
    public int countLevels {
        get {
            if (_CountLevel == 0)
                _CountLevel = levels.Length;
            return _CountLevel;
        }
        set {
            _CountLevel = value;
        }
    }
    public void Update() {
        CalculateWork();
    }

    public void OnDisable() {
        SaveData();
    }
    void CalculateWork() {
        if (!working) {
            timeIsLeft = timeNeedToMake;
            countPercentage = 0;
            return;
        }
        // Speed scales the countdown here, not the duration; speedMakeOn 2 with timeNeedToMake 10
        // finishes in 5 real seconds.
        timeIsLeft -= Time.unscaledDeltaTime * speedMakeOn;
        if (timeIsLeft <= 0) {
            timeIsLeft = timeNeedToMake;
            working = false;
            reward(1);
        }
        countPercentage = 1 - (timeIsLeft / timeNeedToMake);
    }

    /// <summary>
    /// Resets the countdown and reads the stored level first, so LoadData's reward uses that
    /// level's speed.
    /// </summary>
    public void On(string _name, float _timeNeedTomake ,System.Action<int> _reward) {
        nameSaveTime = _name;
        reward = _reward;
        timeNeedToMake = _timeNeedTomake;
        item.SetActive(true);
        working = false;
        timeIsLeft = timeNeedToMake;

        countLevels = levels.Length;
        nowlevel = DataManager.GetInt("levels_" + name, 0);
        // Pays for the time since the stored time, though working stays false here.
        LoadData();
    }
    public bool On(string _name, float _timeNeedTomake, float _timeIsLeft, System.Action<int> _reward) {
        nameSaveTime = _name;
        reward = _reward;
        timeNeedToMake = _timeNeedTomake;
        item.SetActive(true);

        countLevels = levels.Length;
        nowlevel = DataManager.GetInt("levels_" + name, 0);
        ChekLastLevel();
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        // A missing time is stored as now, so the first diff is 0.
        if (DataManager.GetString("LastSetTime_" + nameSaveTime, "") == string.Empty)
            DataManager.SetString("LastSetTime_" + nameSaveTime, timestamp.ToString(CultureInfo.InvariantCulture));
        int diff = (int)(timestamp - double.Parse(DataManager.GetString("LastSetTime_" + nameSaveTime, ""), CultureInfo.InvariantCulture));
        SaveData();
        // Example: diff 100, speed 2 and timeNeedToMake 50 give reward(4); working and timeIsLeft
        // keep their earlier values.
        if (diff > _timeIsLeft) {
            reward((int)(diff * speedMakeOn / timeNeedToMake));
        } else {
            // Example: _timeIsLeft 40 and diff 15 leave 25 seconds and start work.
            timeIsLeft = _timeIsLeft - diff;
            working = true;
        }
        return working;
    }

    /// <summary>
    /// Reloads only the level from DataManager.
    /// </summary>
    public void SetLevel() {
        nowlevel = DataManager.GetInt("levels_" + name, 0);
    }
    public void Off() {
        item.SetActive(false);
        working = false;
    }
    /// <summary>
    /// Both keys are written together, so the saved level and time always match the moment of the
    /// call.
    /// </summary>
    void SaveData() {
        DataManager.SetInt("levels_" + name, nowlevel);
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        DataManager.SetString("LastSetTime_" + nameSaveTime, timestamp.ToString(CultureInfo.InvariantCulture));
    }
    /// <summary>
    /// Pays for elapsed time whether or not the tower is working.
    /// </summary>
    public void LoadData() {
        ChekLastLevel();
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        if (DataManager.GetString("LastSetTime_" + nameSaveTime, "") == string.Empty)
            DataManager.SetString("LastSetTime_" + nameSaveTime, timestamp.ToString(CultureInfo.InvariantCulture));
        int diff = (int)(timestamp - double.Parse(DataManager.GetString("LastSetTime_" + nameSaveTime, ""), CultureInfo.InvariantCulture));
        SaveData();
        // A negative diff means the clock is behind the saved time, so no reward is paid.
        if (diff < 0)
            return;
        reward((int)(diff * speedMakeOn / timeNeedToMake));
    }
    public void ItemMake() {
    }
    /// <summary>
    /// When funds are short this overload does nothing.
    /// </summary>
    public void Upgrade(ScrCurrencyManager.CurrencyName _typeCurrency, UnityAction _trueEvent) {
        if (ScrCurrencyManager.Instance.ChekCount(_typeCurrency.index, priceUpgrade)) {
            ScrCurrencyManager.Instance.UseCurrency(_typeCurrency.index, priceUpgrade);
            nowlevel++;
            _trueEvent(); ChekLastLevel();
        }
    }
    /// <summary>
    /// Only the index of _typeCurrency is used; the amount checked and spent is priceUpgrade. When
    /// funds are short, a mini message offers noCurrency on the COIN currency.
    /// </summary>
    public void Upgrade(ScrCurrencyManager.CurrencyNeeded _typeCurrency, UnityAction _trueEvent) {
        if (ScrCurrencyManager.Instance.ChekCount(_typeCurrency.index, priceUpgrade)) {
            ScrCurrencyManager.Instance.UseCurrency(_typeCurrency.index, priceUpgrade);
            nowlevel++;

            _trueEvent(); ChekLastLevel();
            return;
        } else
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", () => {
                ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency();
                return;
            });

    }
    public void ChekLastLevel() {

        // True only when nowlevel is the last index of levels.
        lastLevel = nowlevel == levels.Length - 1;

    }
}
