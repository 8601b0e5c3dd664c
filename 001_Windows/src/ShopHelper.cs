/*
 * Handles in-app purchases through MyketIAB. Init must run first: it initializes the plugin,
 * rebuilds the product ID list from items, and queries inventory and SKU details. A purchase flows
 * from BuyItem to ItemProduct.Buy to PurchaseProduct. The consume handlers then consume the
 * product and, on success, show a message, add the reward currency and report revenue to
 * analytics.
 */
using System;
using System.Collections.Generic;
using MyketPlugin;
using UnityEngine;

public class ShopHelper : MonoBehaviour
{
    private readonly List<string> itemsList = new List<string>();
    [SerializeField] private StoreType storeType;
    public ItemProduct[] items;
    private ItemProduct nowItem;


    #region INAPP

    private const string myketKey = "YOUR_MYKET_PUBLIC_KEY";

    [SerializeField] private MyketIABEventListener myketListener;

    #endregion

    /// <summary>
    /// Detaching makes the listener a root object, so its active state no longer depends on this
    /// object's hierarchy.
    /// </summary>
    private void Awake()
    {
        myketListener.transform.parent = null;
        myketListener.gameObject.SetActive(true);
    }

    public void BuyItem(int _index)
    {
        // There is no bounds check, so an index outside items throws.
        items[_index].Buy();
    }

    public void BuyItem(string _ProductID)
    {
        // Scans from the end and buys every item with a matching ID; if nothing matches, nothing
        // happens.
        for (int i = items.Length - 1; i >= 0; i--)
            if (_ProductID == items[i].productID)
                BuyItem(i);
    }


    public ItemProduct FindReward(string _ProductID)
    {
        // Scanning backwards returns the last matching entry in items, or null when none matches.
        for (int i = items.Length - 1; i >= 0; i--)
            if (_ProductID == items[i].productID)
                return items[i];

        return null;
    }

    public void PurchaseProduct(string obj, ScrCurrencyManager.CurrencyNeeded reward)
    {
        MyketIAB.purchaseProduct(obj);
    }

    public void Init()
    {
        MyketIAB.init(myketKey);
        // Clearing the list first stops repeated Init calls from adding duplicate IDs to the
        // query.
        itemsList.Clear();
        for (int i = 0; i < items.Length; i++)
            itemsList.Add(items[i].productID);
        MyketIAB.enableLogging(true);
        MyketIAB.queryInventory(itemsList.ToArray());
        MyketIAB.querySkuDetails(itemsList.ToArray());
    }


    public void OnMyketConsumePurchase(MyketPurchase purchase)
    {
        MyketIAB.consumeProduct(purchase.ProductId);
    }

    public void OnMyketConsumeSuccessful(MyketPurchase purchase)
    {
        // Every item that shares the purchased ID is processed, so duplicate IDs grant the reward
        // more than once.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].productID == purchase.ProductId)
            {
                // reward.index 1 shows the diamond message and 0 the coin message; other indexes
                // still add currency but show no message.
                if (items[i].reward.index == 1)
                {
                    ScrMessageController.Instance.ShowMessage(System.Collections.Fa.faConvert("پرداخت"),
                        System.Collections.Fa.faConvert($"شما {items[i].reward.count}الماس دریافت کردید"),
                        ScrMessageController.type.Happy);
                }

                if (items[i].reward.index == 0)
                {
                    ScrMessageController.Instance.ShowMessage(System.Collections.Fa.faConvert("پرداخت"),
                        System.Collections.Fa.faConvert($"شما {items[i].reward.count} سکه دریافت کردید"),
                        ScrMessageController.type.Happy);
                }

                ScrCurrencyManager.Instance.AddCurrency(items[i].reward.index, items[i].reward.count);
                // realPrice is an int, so the division truncates; for example, 25000 becomes 25.
                GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", items[i].realPrice / 1000,
                    items[i].productID, items[i].reward.count.ToString(), "Gem");
                ir.metrix.unity.Metrix.NewRevenue("YOUR_METRIX_REVENUE_SLUG", items[i].realPrice, 0, items[i].productID);
            }
        }
    }

    public void OnMyketError(string obj)
    {
        ScrMessageController.Instance.ShowMessage("پرداخت", "مشکلی در پرداخت پیدا شد!",
            ScrMessageController.type.Nervous);
    }

    public void Unbind()
    {
        MyketIAB.unbindService();
    }

    private enum StoreType
    {
        CafeBazaar,
        Myket,
        PlayStore
    }

    [Serializable]
    public class ItemProduct
    {
        public string productID;
        public ScrCurrencyManager.CurrencyNeeded reward;
        public int realPrice;
        private ShopHelper shopHelper;

        public void Buy()
        {
            // The ShopHelper is looked up lazily and then cached; FindObjectOfType returns one
            // active ShopHelper in the scene.
            if (shopHelper == null)
                shopHelper = FindObjectOfType<ShopHelper>();
            shopHelper.PurchaseProduct(productID, reward);
        }
    }
}
