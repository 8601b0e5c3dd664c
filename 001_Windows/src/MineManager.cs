/*
 * Holds the list of purchasable mines, restores each one's bought flag on Awake and hands the list
 * to the main menu's mine selector. Each Mine buys itself by checking and spending its price and
 * persisting the purchase under a key built from its mine type; if funds are short it shows a
 * prompt that matches the price's currency. Playing a mine records the chosen type and, once the
 * loading screen closes, loads the scene named by Helper.Data.hafarieNameScene.
 */
using ZalsaZa.DataManager;
using System;
using UnityEngine;

using UnityEngine.SceneManagement;

public class MineManager : MonoBehaviour
{
    public Mine[] minies;
    private int countMine;

    private void Awake()
    {
        countMine = minies.Length;
        for (int i = 0; i < countMine; i++)
        {
            minies[i].Load();
        }
    }

    [Serializable]
    public class Mine
    {
        public string name;
        public Underground.NameMine mineType;
        public ScrCurrencyManager.CurrencyNeeded price;
        [HideInInspector] public bool isBuy;

        public void Load()
        {
            // A stored 1 means bought; any other value or a missing key means not bought.
            isBuy = DataManager.GetInt("isBuy_" + mineType.ToString(), 0) == 1;
        }

        public void BuyMine(SelectMineController _itemShow)
        {
            // The purchase is persisted and the selector item updated only after the price has
            // been spent, and analytics events are sent last.
            if (ScrCurrencyManager.Instance.ChekCount(price, true))
            {
                ScrCurrencyManager.Instance.UseCurrency(price);
                DataManager.SetInt("isBuy_" + mineType.ToString(), 1);
                isBuy = true;
                _itemShow.SetBuy(this, false);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Mine:Buy_" + mineType.ToString(), 1f);
                ir.metrix.unity.Metrix.NewEvent("Mine:Buy_" + mineType.ToString());
            }
            else
            {
                // The prompt depends on the price's currency index: 0 invokes the coin currency's
                // noCurrency action, 1 that of currency 1, and 17 offers a video; any other index
                // shows nothing.
                switch (price.index)
                {
                    case 0:
                        ScrMessageMiniController.Instance.ShowMessage("سکه کافی نداری", "خرید سکه", () =>
                        {
                            ScrCurrencyManager.Instance.GetCurrency(ScrCurrencyManager.CurrencyName.COIN).noCurrency.Invoke();
                        });
                        break;
                    case 1:
                        ScrMessageMiniController.Instance.ShowMessage("الماس کافی نداری", "خرید الماس", () =>
                        {
                            ScrCurrencyManager.Instance.GetCurrency(1).noCurrency.Invoke();
                        });
                        break;
                    case 17:
                        ScrMessageMiniController.Instance.ShowMessage("ویدیو کافی نداری", "ویدیو میبینم", ScrMainMenuController.Instance.ShowVideo);
                        break;
                    default:
                        break;
                }
            }
        }

        public void Play()
        {
            Helper.Data.indexMine = (int)mineType;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Mine:Play_" + mineType.ToString(), 1f);
            ir.metrix.unity.Metrix.NewEvent("Mine:Play_" + mineType.ToString());
            // The mine name and the scene load run inside the Close callback, so they happen only
            // once the loading screen reports that it has closed.
            ScrLoadingManager.Instance.Close(() =>
            {
                Helper.Data.nameHafarie = mineType.ToString();
                SceneManager.LoadScene(Helper.Data.hafarieNameScene);
            });
        }
    }

    public void ShowSelectMinePanel()
    {
        ScrMainMenuController.Instance.mineSelector.Init(minies);
    }
}
