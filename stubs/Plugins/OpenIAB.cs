// Stands in for OpenIAB (OnePF): a store that answers unpaid (billing supported, empty inventory, every purchase fails); only a test's own call completes a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public class Options
    {
        public bool checkInventory = true;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; internal set; }

        public string DeveloperPayload { get; internal set; }
    }

    public class Inventory
    {
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }

        public Purchase GetPurchase(string sku)
        {
            Purchase purchase;
            return purchases.TryGetValue(sku, out purchase) ? purchase : null;
        }
    }

    // The store's answers arrive as in OpenIAB: on a later frame, through this object's static events.
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;

        static readonly List<Action> answers = new List<Action>();
        static OpenIABEventManager instance;

        static void Post(Action answer)
        {
            if (instance == null)
            {
                answers.Clear();
                GameObject go = new GameObject("OpenIABEventManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<OpenIABEventManager>();
            }
            answers.Add(answer);
        }

        void Update()
        {
            foreach (Action answer in answers.ToArray())
            {
                answers.Remove(answer);
                answer();
            }
        }

        internal static void BillingSupported() { Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }

        internal static void QueryInventorySucceeded(Inventory inventory) { Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }); }

        internal static void PurchaseSucceeded(Purchase purchase) { Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }); }

        internal static void PurchaseFailed(int errorCode, string error) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error); }); }
    }

    public static class OpenIAB
    {
        /// <summary>
        /// Does nothing here; OpenIAB records the mapping from sku to the store's own sku for that
        /// store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        /// <summary>
        /// Ignores options, so store keys, inventory checking and verify mode have no effect; only
        /// billingSupportedEvent is raised, through the event manager.
        /// </summary>
        public static void init(Options options)
        {
            OpenIABEventManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            OpenIABEventManager.QueryInventorySucceeded(new Inventory());
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            OpenIABEventManager.PurchaseFailed(6, "Purchase not paid: " + sku);
        }

        /// <summary>
        /// Does nothing and raises no event here; OpenIAB consumes the purchase and reports the
        /// result through its consume events.
        /// </summary>
        public static void consumeProduct(Purchase purchase)
        {
        }

        // Test only: the store reports the purchase of sku with that developer payload (on the next frame).
        public static void CompletePurchaseForTest(string sku, string developerPayload)
        {
            OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku, DeveloperPayload = developerPayload });
        }
    }
}
