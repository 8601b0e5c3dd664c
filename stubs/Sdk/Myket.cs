// Stand-in for the Myket in-app billing Unity plugin (namespace MyketPlugin). Product queries
// succeed; a purchase answers unpaid (purchaseFailedEvent with a message) unless MyketIAB.Paid is
// set, which only tests do; then the purchase succeeds and consumeProduct consumes it. Results
// come through MyketIABEventManager's static events; MyketIABEventListener logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyketPlugin
{
    public static class MyketIAB
    {
        // For tests only: no setting, environment variable or argument sets it.
        public static bool Paid;

        static bool bound;
        static bool logging;
        /// <summary>
        /// Ownership lives only in this list for the life of the process, whereas the real store
        /// keeps purchases on its side, so they survive a restart.
        /// </summary>
        static readonly List<MyketPurchase> owned = new List<MyketPurchase>();

        public static void init(string publicKey)
        {
            Log("init");
            // Binding succeeds at once and billing is always reported as supported, with publicKey
            // unused, whereas the real plugin connects to the Myket app's billing service and can
            // report billing as not supported.
            bound = true;
            MyketIABEventManager.RaiseBillingSupported();
        }

        public static void unbindService()
        {
            Log("unbindService");
            bound = false;
        }

        public static void enableLogging(bool enable)
        {
            logging = enable;
        }

        public static void queryInventory(string[] skus)
        {
            Log("queryInventory " + string.Join(",", skus));
            if (!bound)
            {
                MyketIABEventManager.RaiseQueryInventoryFailed("Billing service is not bound");
                return;
            }

            var purchases = owned.FindAll(p => Array.IndexOf(skus, p.ProductId) >= 0);
            // Sku details carry only the product id, with no title, price or description as real
            // sku details have.
            MyketIABEventManager.RaiseQueryInventorySucceeded(purchases, SkuInfos(skus));
        }

        public static void querySkuDetails(string[] skus)
        {
            Log("querySkuDetails " + string.Join(",", skus));
            if (!bound)
            {
                MyketIABEventManager.RaiseQuerySkuDetailsFailed("Billing service is not bound");
                return;
            }

            MyketIABEventManager.RaiseQuerySkuDetailsSucceeded(SkuInfos(skus));
        }

        public static void purchaseProduct(string sku)
        {
            Log("purchaseProduct " + sku);
            if (!bound)
                MyketIABEventManager.RaisePurchaseFailed("Billing service is not bound");
            else if (!Paid)
                MyketIABEventManager.RaisePurchaseFailed($"Payment for {sku} was not completed");
            else
            {
                var purchase = new MyketPurchase(sku);
                owned.Add(purchase);
                MyketIABEventManager.RaisePurchaseSucceeded(purchase);
            }
        }

        public static void consumeProduct(string sku)
        {
            Log("consumeProduct " + sku);
            var purchase = owned.Find(p => p.ProductId == sku);
            if (!bound)
                MyketIABEventManager.RaiseConsumeFailed("Billing service is not bound");
            else if (purchase == null)
                MyketIABEventManager.RaiseConsumeFailed($"Item {sku} is not owned");
            else
            {
                owned.Remove(purchase);
                MyketIABEventManager.RaiseConsumeSucceeded(purchase);
            }
        }

        static List<MyketSkuInfo> SkuInfos(string[] skus)
        {
            var infos = new List<MyketSkuInfo>();
            foreach (var sku in skus)
                infos.Add(new MyketSkuInfo(sku));
            return infos;
        }

        static void Log(string text)
        {
            if (logging)
                Console.WriteLine("MyketIAB: " + text);
        }
    }

    public static class MyketIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<List<MyketPurchase>, List<MyketSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<List<MyketSkuInfo>> querySkuDetailsSucceededEvent;
        public static event Action<string> querySkuDetailsFailedEvent;
        public static event Action<MyketPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<MyketPurchase> consumeSucceededEvent;
        public static event Action<string> consumeFailedEvent;

        internal static void RaiseBillingSupported() => billingSupportedEvent?.Invoke();
        internal static void RaiseQueryInventorySucceeded(List<MyketPurchase> p, List<MyketSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
        internal static void RaiseQueryInventoryFailed(string error) => queryInventoryFailedEvent?.Invoke(error);
        internal static void RaiseQuerySkuDetailsSucceeded(List<MyketSkuInfo> s) => querySkuDetailsSucceededEvent?.Invoke(s);
        internal static void RaiseQuerySkuDetailsFailed(string error) => querySkuDetailsFailedEvent?.Invoke(error);
        internal static void RaisePurchaseSucceeded(MyketPurchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void RaisePurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
        internal static void RaiseConsumeSucceeded(MyketPurchase p) => consumeSucceededEvent?.Invoke(p);
        internal static void RaiseConsumeFailed(string error) => consumeFailedEvent?.Invoke(error);
    }

    // Logs every billing event while enabled, as the plugin's sample listener does.
    public class MyketIABEventListener : MonoBehaviour
    {
        void OnEnable()
        {
            MyketIABEventManager.billingSupportedEvent += billingSupported;
            MyketIABEventManager.queryInventorySucceededEvent += queryInventorySucceeded;
            MyketIABEventManager.queryInventoryFailedEvent += queryInventoryFailed;
            MyketIABEventManager.querySkuDetailsSucceededEvent += querySkuDetailsSucceeded;
            MyketIABEventManager.querySkuDetailsFailedEvent += querySkuDetailsFailed;
            MyketIABEventManager.purchaseSucceededEvent += purchaseSucceeded;
            MyketIABEventManager.purchaseFailedEvent += purchaseFailed;
            MyketIABEventManager.consumeSucceededEvent += consumeSucceeded;
            MyketIABEventManager.consumeFailedEvent += consumeFailed;
        }

        void OnDisable()
        {
            MyketIABEventManager.billingSupportedEvent -= billingSupported;
            MyketIABEventManager.queryInventorySucceededEvent -= queryInventorySucceeded;
            MyketIABEventManager.queryInventoryFailedEvent -= queryInventoryFailed;
            MyketIABEventManager.querySkuDetailsSucceededEvent -= querySkuDetailsSucceeded;
            MyketIABEventManager.querySkuDetailsFailedEvent -= querySkuDetailsFailed;
            MyketIABEventManager.purchaseSucceededEvent -= purchaseSucceeded;
            MyketIABEventManager.purchaseFailedEvent -= purchaseFailed;
            MyketIABEventManager.consumeSucceededEvent -= consumeSucceeded;
            MyketIABEventManager.consumeFailedEvent -= consumeFailed;
        }

        void billingSupported() => Debug.Log("billingSupportedEvent");
        void queryInventorySucceeded(List<MyketPurchase> purchases, List<MyketSkuInfo> skus) => Debug.Log($"queryInventorySucceededEvent: {purchases.Count} purchases, {skus.Count} skus");
        void queryInventoryFailed(string error) => Debug.Log("queryInventoryFailedEvent: " + error);
        void querySkuDetailsSucceeded(List<MyketSkuInfo> skus) => Debug.Log($"querySkuDetailsSucceededEvent: {skus.Count} skus");
        void querySkuDetailsFailed(string error) => Debug.Log("querySkuDetailsFailedEvent: " + error);
        void purchaseSucceeded(MyketPurchase purchase) => Debug.Log("purchaseSucceededEvent: " + purchase);
        void purchaseFailed(string error) => Debug.Log("purchaseFailedEvent: " + error);
        void consumeSucceeded(MyketPurchase purchase) => Debug.Log("consumeSucceededEvent: " + purchase);
        void consumeFailed(string error) => Debug.Log("consumeFailedEvent: " + error);
    }

    public class MyketPurchase
    {
        public string ProductId { get; private set; }

        public MyketPurchase(string productId)
        {
            ProductId = productId;
        }

        public override string ToString() => $"<MyketPurchase> ProductId: {ProductId}";
    }

    public class MyketSkuInfo
    {
        public string ProductId { get; private set; }

        public MyketSkuInfo(string productId)
        {
            ProductId = productId;
        }

        public override string ToString() => $"<MyketSkuInfo> ProductId: {ProductId}";
    }
}
