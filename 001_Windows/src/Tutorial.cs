/*
 * Shows the itemOn objects and hides the itemOff objects while the neededToShow currency
 * requirements are met, until a saved "ShowTu_" plus object name flag reaches 1. Start subscribes
 * Chek to each needed currency's setAllShowCurrency event so visibility refreshes on changes.
 * OnDisable unsubscribes and clears the guard so the next enable subscribes again. Hide completes
 * the tutorial only while the requirements hold.
 */
using UnityEngine;
using ZalsaZa.DataManager;

public class Tutorial : MonoBehaviour {

    public ScrCurrencyManager.CurrencyNeeded[] neededToShow;
    public ScrCurrencyManager.CurrencyName currency;
    public GameObject[] itemOn, itemOff;
    bool addEvent, chek;
    /// <summary>
    /// On the first activation OnEnable runs before Unity's Start, so setup happens here and the
    /// later Start call returns early because chek is set.
    /// </summary>
    private void OnEnable()
    {
        if(!chek)
            Start();
    }
    void Start()
    {
        if(chek)
            return;
        // Once the flag is saved, nothing is subscribed and only itemOn is switched off.
        if(DataManager.GetInt("ShowTu_" + name, 0) != 1)
        {
            Chek();
            for (int i = neededToShow.Length - 1; i > -1; i--)
                ScrCurrencyManager.Instance.Currencyies[neededToShow[i].index].setAllShowCurrency += Chek;
            addEvent = true;
        }
        else
            for (int i = itemOn.Length - 1; i > -1; i--)
                itemOn[i].SetActive(false);
        chek = true;
    }
    private void OnDisable()
    {
        if(addEvent)
        {
            for (int i = neededToShow.Length - 1; i > -1; i--)
                ScrCurrencyManager.Instance.Currencyies[neededToShow[i].index].setAllShowCurrency -= Chek;
            addEvent = false;
        }
        chek = false;
    }
    void Chek()
    {
        if (DataManager.GetInt("ShowTu_" + name, 0) != 1)
            Show(ScrCurrencyManager.Instance.ChekCount(neededToShow));
    }
    void Show(bool _type)
    {
        if(name == "Tou_01")
            print(_type);
        // itemOff always takes the opposite state of itemOn.
        for (int i = itemOn.Length - 1; i > -1; i--) itemOn[i].SetActive(_type);
        for (int i = itemOff.Length - 1; i > -1; i--) itemOff[i].SetActive(!_type);
    }
    public void Hide()
    {
        // Calls made after the flag is saved, or while the requirements are unmet, do nothing, so
        // the single reward of 1 in currency is granted only once.
        if (DataManager.GetInt("ShowTu_" + name, 0) != 1 && ScrCurrencyManager.Instance.ChekCount(neededToShow))
        {
            Show(false);
            DataManager.SetInt("ShowTu_" + name, 1);
            ScrCurrencyManager.Instance.AddCurrency(currency.index, 1);
            if (addEvent)
            {
                for (int i = neededToShow.Length - 1; i > -1; i--)
                    ScrCurrencyManager.Instance.Currencyies[neededToShow[i].index].setAllShowCurrency -= Chek;
                addEvent = false;
            }
        }
    }
}
