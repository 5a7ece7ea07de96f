/*
 * Wraps the GoogleIAB plugin behind IPayment. The constructor subscribes to its billing events and
 * starts initialization, and the handlers turn plugin results into the callbacks set on the base
 * class. A purchase runs MakePayment, then an inventory query, then either a consume followed by a
 * purchase (if the product is already owned) or a purchase directly. purchasingProductId carries
 * the product in flight across those asynchronous events. An empty purchasingProductId means the
 * inventory result came from QueryListProduct, which only restores the owned state into
 * UserModel.NoAds. Product queries made before billing support is reported are deferred until
 * billingSupportedEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Dragon.Utillities;
using Dragon.Models;

public class AndroidPayment : IPayment
{
    public string PRODUCT_PACKAGE_REMOVEADS = "removead";
    /// <summary>
    /// Product being bought; empty means no purchase is in progress. MakePayment sets it, and only
    /// purchase success or failure clears it, so the inventory and consume handlers branch on it.
    /// </summary>
    private string purchasingProductId = string.Empty;

    private bool mSupportIap;
    /// <summary>
    /// Set when QueryListProduct runs before billing support is known, so billingSupportedEvent can
    /// replay the query.
    /// </summary>
    private bool pendingQueryProduct;

    /// <summary>
    /// The nine subscriptions here are undone one for one in RemovePaymentEventListener. Because
    /// the events are static, they keep a reference to this instance until they are removed.
    /// </summary>
    public AndroidPayment()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        var key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        GoogleIAB.init(key);
        GoogleIAB.enableLogging(true);
    }

    public override string[] Sorting()
    {
        string[] productIdList = new string[] { PRODUCT_PACKAGE_REMOVEADS };
        return productIdList;
    }

    public override void RemovePaymentEventListener()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Does not buy directly: it queries inventory for this one id, and
    /// queryInventorySucceededEvent decides between consuming and purchasing.
    /// </summary>
    public override void MakePayment(string productId)
    {
        Debug.Log("--------------- Make payment: " + productId);
        purchasingProductId = productId;
        string[] productIdList = new string[] { productId };
        GoogleIAB.queryInventory(productIdList);
    }

    /// <summary>
    /// Without billing support yet, it only marks the query as pending; billingSupportedEvent
    /// clears the flag and calls back in here once support is confirmed.
    /// </summary>
    public override void QueryListProduct()
    {
        Debug.Log("mSupportIap---" + mSupportIap);
        if (!mSupportIap)
        {
            pendingQueryProduct = true;
        }
        else
        {
            string[] productIdList = new string[] { PRODUCT_PACKAGE_REMOVEADS };
            GoogleIAB.queryInventory(productIdList);
        }
    }

    private void billingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
        mSupportIap = true;

        Debug.Log("pendingQueryProduct---" + pendingQueryProduct);

        if (pendingQueryProduct)
        {
            pendingQueryProduct = false;
            QueryListProduct();
        }
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("queryInventorySucceededEvent");
		// An empty id means this result answers QueryListProduct, so it only looks for an owned
		// Constants.PRODUCT_ID purchase in Purchased state and persists NoAds. This path never
		// sets NoAds back to false.
		if (purchasingProductId.Equals (string.Empty)) 
        {
            Debug.Log("1111111111111111111");
            for (int i = 0; i < purchases.Count; i++)
            {
				if ((purchases[i].productId.Equals(Constants.PRODUCT_ID)) && 
					(purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased))
                {
                    //App is already purchased
					UserModel.getInstanse().NoAds = true;
                    break;
                }
            }            
        } else 
        {
             Debug.Log("2222222222222222");
            // Purchase flow: if any returned purchase has the pending id, in any state, it is
            // consumed first, and consumePurchaseSucceededEvent then starts the actual purchase.
            bool exitProduct = false;
            foreach (GooglePurchase gp in purchases)
            {
                if (gp.productId.Equals(purchasingProductId))
                {
                    exitProduct = true;
                    break;
                }
            }
            if (exitProduct)
            {
                Debug.Log("------ consume product:" + purchasingProductId);
                //Device already purchased product. Consume it now
                GoogleIAB.consumeProduct(purchasingProductId);
            } else 
            {
                Debug.Log("------ purchase product:" + purchasingProductId);
                GoogleIAB.purchaseProduct(purchasingProductId);
            }
        }
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
        // Failures from plain queries and from purchase-flow queries go through the same error
        // callback; purchasingProductId is left as it was.
        if (showPaymentErrorCallback != null) showPaymentErrorCallback(error);
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {      
        Debug.Log("purchaseSucceededEvent: " + purchase);             
		// Clears the in-flight id before notifying, so a later inventory result is handled as a
		// plain query.
		purchasingProductId = string.Empty;
        string productId = purchase.productId;
        if (purchaseSuccessCallback != null) purchaseSuccessCallback(productId, purchase.purchaseToken);
    }

    private void purchaseFailedEvent(string error, int code)
    {
        Debug.Log("purchaseFailedEvent: " + error);
		purchasingProductId = string.Empty;
        if (showPaymentErrorCallback != null) showPaymentErrorCallback(error);
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		// A non-empty id means this consume was the first step of MakePayment, so the purchase
		// follows. With no purchase pending, the consume itself is reported as a success.
		if (purchasingProductId.Equals (string.Empty)) {
			if (purchaseSuccessCallback != null)
				purchaseSuccessCallback (purchase.productId, purchase.purchaseToken);
		} else {
			GoogleIAB.purchaseProduct (purchase.productId);
		}
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
        // Prefixes the plugin error for display; purchasingProductId stays set after a failed
        // consume.
        if (showPaymentErrorCallback != null) showPaymentErrorCallback("Error in processing payment:" + error);
    }
}
