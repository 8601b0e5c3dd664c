/*
 * Shows and sells upgrade levels for one power-up in each place. The level is loaded from
 * DataManager under "Level_" plus DataManagerName plus Helper.Data.indexPlace. The button shows
 * the current level's price scaled by 10 to the power indexPlace, and Upgrade spends that price,
 * raises the level, saves, and logs GameAnalytics and Metrix events. Save also stores the level's
 * count under DataManagerName plus indexPlace and asks the main menu to refresh its parameters.
 */
using GameAnalyticsSDK;
using ZalsaZa.DataManager;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemLevelUpController : MonoBehaviour
{
    public string DataManagerName = "nameVar";
    public Button upgrade_btn;
    public ScrCurrencyManager.CurrencyName typePrice;
    public Image fillImg;
    public Text showPrice;
    public Text showLvl;
    int nowLevel;
    public item[] levels;
    private float countLvls;
    public float startCount;
    public float stepCount;
    private void OnEnable()
    {
         nowLevel = DataManager.GetInt("Level_" + DataManagerName + Helper.Data.indexPlace, 0);
        countLvls = levels.Length;
        SetShow();
    }
    private void OnDisable()
    {
        Save();
    }
    /// <summary>
    /// A true argument saves; a false one reloads the level and redraws through OnEnable.
    /// </summary>
    private void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            Save();
        }
        else
        {
            OnEnable();
        }
    }
    public void SetShow()
    {
        // At the last level, the button loses its listeners so clicks do nothing, and the bar is
        // shown full.
        if(nowLevel+1>=countLvls)
        {
            showPrice.text = "تکمیل".faConvert();
            upgrade_btn.onClick.RemoveAllListeners();
            fillImg.fillAmount = 1;
        }
        else
        {
            // Example: price 400 with indexPlace 2 shows 40000.
            showPrice.text =(Convertor.ConvertIntToMoney(levels[nowLevel].price*(int)(Mathf.Pow(10,Helper.Data.indexPlace))));
            upgrade_btn.onClick.RemoveAllListeners();
            upgrade_btn.onClick.AddListener(Upgrade);
            // countLvls is a float, so this is a fraction; level 3 of 10 gives 0.3.
            fillImg.fillAmount =nowLevel/countLvls;
        }
        showLvl.text = 
            (nowLevel + 1).ToString();
    }
    void Upgrade()
    {
        if(ScrCurrencyManager.Instance.ChekCount(typePrice.index, levels[nowLevel].price*(int)(Mathf.Pow (10,Helper.Data.indexPlace))))
        {
            ScrCurrencyManager.Instance.UseCurrency(typePrice.index, levels[nowLevel].price *(int)(Mathf.Pow(10, Helper.Data.indexPlace)));
            // Steps up one level, or jumps to countLvls when already at the last index.
            nowLevel = (int)( nowLevel >= countLvls - 1 ? countLvls: 
                nowLevel + 1);
            
            SetShow();
            Save();
            GameAnalytics.NewDesignEvent("PowerUps:"+DataManagerName, 1f);
            ir.metrix.unity.Metrix.NewEvent("PowerUps:" + DataManagerName);
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری",
                "خرید سکه", () => {
                ScrCurrencyManager.Instance.GetCurrency("COIN").noCurrency();
                return;
            });
        }
    }
    void Save()
    {
        DataManager.SetInt("Level_" + DataManagerName + Helper.Data.indexPlace, nowLevel);
        DataManager.SetFloat(DataManagerName + Helper.Data.indexPlace, levels[nowLevel].count);
        ScrMainMenuController.Instance.SetParam();
    }
    [ContextMenu("Reset")]
    public void ResetData()
    {
        DataManager.SetInt("Level_" + DataManagerName + Helper.Data.indexPlace, 0);
        print("Reset");
    }
    [ContextMenu("SetParam")]
    void SetParam()
    {
        // Editor helper: prices become 200, 400, 600 and so on, and each count is startCount plus
        // index times stepCount.
        int i = 0;
        for(int j =0;j<levels.Length;j++)
        {
            levels[j].price = i * 200 + 200;
            levels[j].count = startCount + i*stepCount;
            i++;
        }
    }
    [System.Serializable]
    public class item
    {
        public float count;
        public int price;
    }
    

}
