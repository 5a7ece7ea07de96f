// Stand-in for the Prime31 Google Play billing plug-in. Billing is not rebuilt: this store
// answers unpaid. Only a test's own call may hand it an owned purchase or raise a success event,
// the way the store's side would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
        }

        public string productId;
        public string purchaseToken;
        public GooglePurchaseState purchaseState;

        public override string ToString()
        {
            return productId + " " + purchaseState;
        }
    }

    public class GoogleSkuInfo
    {
        public string productId;
    }

    public static class GoogleIAB
    {
        // The purchases the store holds for this player; nothing is owned unless a test adds it.
        public static List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

        public static void init(string publicKey)
        {
            // The stub raises billingSupportedEvent at once, inside init, and ignores the key. The
            // plug-in answers later through its manager, once the store has replied.
            GoogleIABManager.billingSupported();
        }

        /// <summary>
        /// Does nothing here; the plug-in turns its native logging on or off.
        /// </summary>
        public static void enableLogging(bool shouldEnable)
        {
        }

        public static void queryInventory(string[] skus)
        {
            // Answers within the call, from ownedPurchases only, and lists every asked sku as
            // found. The plug-in asks the store and answers later.
            GoogleIABManager.queryInventorySucceeded(ownedPurchases.Where(p => skus.Contains(p.productId)).ToList(), skus.Select(sku => new GoogleSkuInfo { productId = sku }).ToList());
        }

        public static void purchaseProduct(string sku)
        {
            GoogleIABManager.purchaseFailed("Purchase of " + sku + " was not paid", 1);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = ownedPurchases.FirstOrDefault(p => p.productId == sku);
            if (purchase == null)
            {
                GoogleIABManager.consumePurchaseFailed(sku + " is not owned");
                return;
            }
            ownedPurchases.Remove(purchase);
            GoogleIABManager.consumePurchaseSucceeded(purchase);
        }
    }

    /// <summary>
    /// The store's answers. Each method raises its event, as the store's side would.
    /// </summary>
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        public static void billingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        public static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        public static void purchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        public static void purchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
        }

        public static void consumePurchaseSucceeded(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
        }

        public static void consumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
        }
    }
}
