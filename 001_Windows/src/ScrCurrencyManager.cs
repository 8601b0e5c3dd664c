/*
 * The wallet: a table of currencies (coins, gems, power-ups, found mines, relics, the items the
 * buildings make...). The table is inspector data and a currency's place in Currencyies is its
 * index. Each count is saved in DataManager under "Currency_<name>"; every change refreshes the
 * currency's count labels and raises its setAllShowCurrency. noCurrency is what the "not enough"
 * messages' buttons run: by default it opens the shop page.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZalsaZa.DataManager;

public class ScrCurrencyManager : MonoBehaviour
{
    private static ScrCurrencyManager _instance;
    /// <summary>
    /// Finds the wallet by a scene search when it is asked for before Awake has run.
    /// </summary>
    public static ScrCurrencyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrCurrencyManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The array order is each currency's index. CurrencyName.COIN uses index 0, so the coin must
    /// be the first entry.
    /// </summary>
    public Currency[] Currencyies;
    public GameObject shopPage;

    [Serializable]
    public class Currency
    {
        /// <summary>
        /// Filled in Awake from the array position. Hidden from the inspector, so it is not edited
        /// there.
        /// </summary>
        [HideInInspector] public int index;
        public string name;
        public string persianName;
        public Sprite sprite;
        public float price;
        public float timeNeedTomake;
        public Text[] showCount;
        /// <summary>
        /// Not serialized, so it is null at load. Awake sets it to OpenShop unless other code
        /// assigned it earlier.
        /// </summary>
        [NonSerialized] public UnityAction noCurrency;
        [NonSerialized] public UnityAction setAllShowCurrency;

        /// <summary>
        /// There is no cache: every read goes to DataManager. The key is built from name, so two
        /// currencies with the same name share one count, and renaming a currency starts it again
        /// at 0.
        /// </summary>
        public int nowCount
        {
            get
            {
                return DataManager.GetInt("Currency_" + name, 0);
            }
            set
            {
                // SetInt also records the key as an int in DataManager's index, which keeps it in
                // the exported save.
                DataManager.SetInt("Currency_" + name, value);
                SetAllShow();
            }
        }
        /// <summary>
        /// Also run by Awake, so the labels show the saved counts when the scene starts.
        /// </summary>
        public void SetAllShow()
        {
            for (int i = 0; showCount != null && i < showCount.Length; i++)
                showCount[i].text = Convertor.ConvertIntToMoney(nowCount);
            if (setAllShowCurrency != null)
                setAllShowCurrency();
        }
    }

    [Serializable]
    public class CurrencyNeeded
    {
        public int index;
        public int count;
    }

    [Serializable]
    public class CurrencyName
    {
        public int index;
        /// <summary>
        /// Returns a new object on each access, so changing its index does not affect later uses.
        /// </summary>
        public static CurrencyName COIN { get { return new CurrencyName() { index = 0 }; } }
    }

    /// <summary>
    /// Looked up through ToString, so each member's name must equal a Currency name. Otherwise
    /// GetCurrency returns null, and Chek, Use and Add throw when they read nowCount.
    /// </summary>
    public enum nameCurrencyRun
    {
        COIN
    }

    void Awake()
    {
        _instance = this;
        for (int i = 0; i < Currencyies.Length; i++)
        {
            Currencyies[i].index = i;
            if (Currencyies[i].noCurrency == null)
                Currencyies[i].noCurrency = OpenShop;
            Currencyies[i].SetAllShow();
        }
    }

    void OpenShop()
    {
        shopPage.SetActive(true);
    }

    #region Find
    public Currency GetCurrency(int _index)
    {
        // Not bounds-checked: an index outside the table throws.
        return Currencyies[_index];
    }
    public Currency GetCurrency(string _name)
    {
        // Linear search by name. The first match wins, and null is returned when no currency has
        // that name.
        for (int i = 0; i < Currencyies.Length; i++)
            if (Currencyies[i].name == _name)
                return Currencyies[i];
        return null;
    }
    public Currency GetCurrency(CurrencyName _currency)
    {
        return GetCurrency(_currency.index);
    }
    public Currency GetCurrency(CurrencyNeeded _currency)
    {
        return GetCurrency(_currency.index);
    }
    public Currency GetCurrency(nameCurrencyRun _currency)
    {
        return GetCurrency(_currency.ToString());
    }
    #endregion

    #region Chek
    bool Chek(Currency _currency, int _count)
    {
        // Inclusive: holding exactly _count passes.
        return _currency.nowCount >= _count;
    }
    public bool ChekCount(int _index, int _count)
    {
        return Chek(GetCurrency(_index), _count);
    }
    public bool ChekCount(string _name, int _count)
    {
        return Chek(GetCurrency(_name), _count);
    }
    public bool ChekCount(nameCurrencyRun _name, int _count)
    {
        return Chek(GetCurrency(_name), _count);
    }
    /// <summary>
    /// _orEqual: holding exactly the count is enough (true, as every caller has it) or more is needed.
    /// </summary>
    public bool ChekCount(CurrencyNeeded _currency, bool _orEqual = true)
    {
        // Example: a count of 5 with _orEqual false checks for 6, so at least one more than the
        // count is required.
        return _orEqual ? ChekCount(_currency.index, _currency.count) : ChekCount(_currency.index, _currency.count + 1);
    }
    public bool ChekCount(CurrencyNeeded[] _currencies)
    {
        // Every entry must pass, and each uses the inclusive check. An empty array returns true.
        for (int i = 0; i < _currencies.Length; i++)
            if (!ChekCount(_currencies[i]))
                return false;
        return true;
    }
    #endregion

    #region Use
    void Use(Currency _currency, int _count)
    {
        // No check against the current count: subtracting more than is held stores a negative
        // number. ChekCount comes first when that matters.
        _currency.nowCount -= _count;
    }
    public void UseCurrency(int _index, int _count)
    {
        Use(GetCurrency(_index), _count);
    }
    public void UseCurrency(string _name, int _count)
    {
        Use(GetCurrency(_name), _count);
    }
    public void UseCurrency(nameCurrencyRun _name, int _count)
    {
        Use(GetCurrency(_name), _count);
    }
    public void UseCurrency(CurrencyNeeded _currency)
    {
        Use(GetCurrency(_currency.index), _currency.count);
    }
    #endregion

    #region Add
    void Add(Currency _currency, int _count)
    {
        // A negative _count lowers the total the same way Use does.
        _currency.nowCount += _count;
    }
    public void AddCurrency(int _index, int _count)
    {
        Add(GetCurrency(_index), _count);
    }
    public void AddCurrency(string _name, int _count)
    {
        Add(GetCurrency(_name), _count);
    }
    public void AddCurrency(nameCurrencyRun _name, int _count)
    {
        Add(GetCurrency(_name), _count);
    }
    public void AddCurrency(CurrencyName _currency, int _count)
    {
        Add(GetCurrency(_currency.index), _count);
    }
    #endregion

    #region Count
    public int CountCurrency(CurrencyName _currency)
    {
        return GetCurrency(_currency.index).nowCount;
    }
    public int CountCurrency(CurrencyNeeded _currency)
    {
        return GetCurrency(_currency.index).nowCount;
    }
    #endregion
}
