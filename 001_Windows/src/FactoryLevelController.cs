/*
 * Runs one upgradeable factory that makes an item on a timer. Setting working switches the
 * animator and particle effect on or off. Update counts timeIsLeft down in unscaled time, and when
 * it runs out it stops work, calls the reward callback with 1 and plays sfx. An On overload must
 * run before Update, because it stores the reward callback, the save-slot name and timeNeedToMake.
 * The level and last-seen time are saved through DataManager, and seconds elapsed since a fixed
 * UTC epoch are turned into offline rewards.
 */
using ZalsaZa.DataManager;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class FactoryLevelController {

    public string name;
    public string nameSaveTime;
    /// <summary>
    /// Backing field for working; set it only through working so the visuals follow.
    /// </summary>
    bool isWorking;
    [HideInInspector]
    public bool lastLevel;
    public Sprite icon;
    public GameObject item;
    int _nowLevel;
    public ScrSoundController.NameClip sfx;

    [Foldout("Show Working", true)]
    public ParticleSystem particle;
    public Animator ani;
    public ScrCurrencyManager.CurrencyNeeded priceBuy;
    [Foldout("Levels", false)]
    public LevelDetail[] levels;
    public bool speedUp;
    [HideInInspector]
    public int countLevels;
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

            // The assignment inside the condition stores value and then branches on it; when
            // stopping, the particle is stopped only if it is playing.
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
    public float speedMakeOn {
        get {
            return levels[nowlevel].speedMake;
        }

    }
    [HideInInspector]
    public float speedMakeUpgradeOn {
        // Reads the next level, so it is only valid while lastLevel is false.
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
        // unscaledDeltaTime keeps counting when Time.timeScale is 0; speedUp makes the countdown
        // 100 times faster.
        timeIsLeft -= Time.unscaledDeltaTime * (speedUp ? 100 : 1);
        if (timeIsLeft <= 0) {
            // The countdown is reset before reward runs, and working goes false, so the next cycle
            // waits for a new start.
            timeIsLeft = timeNeedToMake;
            working = false;
            reward(1);
            ScrSoundController.Instance.Play(sfx);
        }
        // Example: timeNeedToMake 10 and timeIsLeft 4 give 1 - 0.4 = 0.6.
        countPercentage = 1 - (timeIsLeft / timeNeedToMake);
    }

    /// <summary>
    /// Divides the duration by speedMakeOn of the level held before LoadData reloads it; for
    /// example, 60 at speed 2 gives 30. With working false, LoadData pays reward(0) but still
    /// refreshes the saved time.
    /// </summary>
    public void On(string _name, float _timeNeedTomake, System.Action<int> _reward) {
        nameSaveTime = _name;
        reward = _reward;
        timeNeedToMake = _timeNeedTomake / speedMakeOn;
        item.SetActive(true);
        working = false;
        LoadData();
    }
    /// <summary>
    /// Returns whether a cycle is still running after the time spent away has been applied.
    /// </summary>
    public bool On(string _name, float _timeNeedTomake, System.Action<int> _reward, float _timeIsLeft) {
        reward = _reward;
        nameSaveTime = _name;
        timeNeedToMake = _timeNeedTomake / speedMakeOn;
        item.SetActive(true);

        countLevels = levels.Length;
        ChekLastLevel();
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        // A missing time is stored as "0", so double.Parse never gets an empty string, and the
        // elapsed time then counts from the epoch itself.
        if (DataManager.GetString("LastSetTime_" + nameSaveTime, "") == string.Empty)
            DataManager.SetString("LastSetTime_" + nameSaveTime, "0");
        // Whole seconds since the last save, truncated by the int cast.
        int diff = (int)(timestamp - double.Parse(DataManager.GetString("LastSetTime_" + nameSaveTime, ""), CultureInfo.InvariantCulture));
        // Stores the current time before the branch, so the next read of the time key measures
        // from now.
        SaveData();
        // Example: timeNeedToMake 30 and diff 95 give reward(3) and stop work; timeIsLeft becomes
        // _timeIsLeft - 5.
        if (diff > timeNeedToMake) {
            reward((int)(diff / timeNeedToMake));
            working = false;
        } else {
            working = true;
        }
        // The int-by-float % gives a float remainder of the partial cycle.
        timeIsLeft = _timeIsLeft - diff % timeNeedToMake; ;
        Debug.Log(_timeIsLeft + "_______" + diff + "======" + (_timeIsLeft - diff));
        // Runs after SaveData, so its diff is near zero and its reward is floor(diff /
        // timeNeedToMake).
        LoadData();
        return working;
    }
    /// <summary>
    /// Unlike the overload above, it keeps the duration without dividing by speed and pays at most
    /// one reward.
    /// </summary>
    public bool On(string _name, float _timeNeedTomake, float _timeIsLeft, System.Action<int> _reward) {
        nameSaveTime = _name;
        reward = _reward;
        timeNeedToMake = _timeNeedTomake;
        item.SetActive(true);

        countLevels = levels.Length;
        ChekLastLevel();
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        if (DataManager.GetString("LastSetTime_" + nameSaveTime, "") == string.Empty)
            DataManager.SetString("LastSetTime_" + nameSaveTime, "0");
        int diff = (int)(timestamp - double.Parse(DataManager.GetString("LastSetTime_" + nameSaveTime, ""), CultureInfo.InvariantCulture));
        SaveData();
        // Example: _timeIsLeft 20 and diff 25 give reward(1) with timeIsLeft 0; diff 8 leaves 12
        // and keeps working.
        if (diff > _timeIsLeft) {
            reward(1);
            timeIsLeft = 0;
            working = false;
        } else {
            timeIsLeft = _timeIsLeft - diff;
            working = true;
        }
        return working;
    }

    public void Off() {
        item.SetActive(false);
        working = false;
    }
    /// <summary>
    /// Reloads only the level; it does not touch the time key or countLevels.
    /// </summary>
    public void SetLevel() {
        nowlevel = DataManager.GetInt("levels_" + name, 0);
    }
    /// <summary>
    /// The level key uses name and the time key uses nameSaveTime, so several factories can share a
    /// level but keep separate clocks.
    /// </summary>
    void SaveData() {
        DataManager.SetInt("levels_" + name, nowlevel);
        System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        DataManager.SetString("LastSetTime_" + nameSaveTime, timestamp.ToString(CultureInfo.InvariantCulture));
    }
    void LoadData() {
        countLevels = levels.Length;
        nowlevel = DataManager.GetInt("levels_" + name, 0);
        ChekLastLevel(); System.DateTime epochStart = new System.DateTime(2017, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        if (DataManager.GetString("LastSetTime_" + nameSaveTime, "") == string.Empty)
            DataManager.SetString("LastSetTime_" + nameSaveTime, "0");
        int diff = (int)(timestamp - double.Parse(DataManager.GetString("LastSetTime_" + nameSaveTime, ""), CultureInfo.InvariantCulture));
        SaveData();
        // A negative diff means the clock is behind the saved time, so no reward is paid.
        if (diff < 0)
            return;
        // Pays only while working; FloorToInt drops the partial cycle, so 70 s over a 30 s cycle
        // gives 2.
        reward(working ? Mathf.FloorToInt(diff / timeNeedToMake) : 0);
    }
    public void ItemMake() {
    }
    /// <summary>
    /// Checks and spends the current level's priceUpgrade, then raises the level and runs
    /// _trueEvent. When funds are short, it shows a mini message whose action calls noCurrency on
    /// the COIN currency.
    /// </summary>
    public void Upgrade(ScrCurrencyManager.CurrencyName _typeCurrency, UnityAction _trueEvent) {
        if (ScrCurrencyManager.Instance.ChekCount(_typeCurrency.index, priceUpgrade)) {
            ScrCurrencyManager.Instance.UseCurrency(_typeCurrency.index, priceUpgrade);
            nowlevel++;
            _trueEvent(); ChekLastLevel();
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", () => {
                ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency();
                return;
            });
        }
    }
    public void ChekLastLevel() {

        // True only when nowlevel is the last index of levels.
        lastLevel = nowlevel == levels.Length - 1;

    }

}
