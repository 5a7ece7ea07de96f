/*
 * Sits between the game and the payment processor. It creates an AndroidPayment, wires the
 * processor's three callbacks to its own handlers, and forwards queries and purchases. A
 * successful purchase of any product sets UserModel.NoAds and shows a toast, and errors are shown
 * as toasts unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Dragon.Models;
using Dragon.Utillities;

public class PaymentListener
{
    private IPayment mPaymentProcessor;

    public PaymentListener()
    {
        mPaymentProcessor = new AndroidPayment();
        if (mPaymentProcessor != null)
        {
            mPaymentProcessor.purchaseSuccessCallback = PurchaseSuccess;
            mPaymentProcessor.showPaymentErrorCallback = PaymentError;
            mPaymentProcessor.queryListProductCallback = ListProductQueryDone;
        }
    }

    public void QueryProduct()
    {
        Debug.Log("------ Query iap products");
        if (mPaymentProcessor != null)
        {
            mPaymentProcessor.QueryListProduct();
        }
        else
        {
            Debug.Log("------ No payment processor");
        }
    }

    public void PurchaseProduct(string productId)
    {
        if (mPaymentProcessor != null)
        {
            Debug.Log("PaymentListener -> PurchaseProduct="+productId);
            mPaymentProcessor.MakePayment(productId);
        }
        else
        {
            Debug.Log("------ No payment processor");
        }
    }

    public void ListProductQueryDone(List<IapItem> lstIap)
    {
        Debug.Log("----------- Receive list iap product:" + lstIap.Count);
    }

    //Xong thanh toan
    public void PurchaseSuccess(string productId, string token)
    {
        // productId and token are only logged; NoAds is set whichever product was bought.
        Debug.Log("------- Payment ok: " + productId);       
        string string_show_txt = "Ads removed, thank you for purchasing!";
        UserModel.getInstanse().NoAds = true;

        ShowPanelMessage(string_show_txt);
    }

    public void PaymentError(string errorMsg)
    {
        ShowPanelMessage(errorMsg);
    }

    private void ShowPanelMessage(string message)
    {
        Util.ToastMsg(message, 2f, false);
    }

    /// <summary>
    /// Undoes the processor's plugin event subscriptions, after which the processor stops receiving
    /// billing events.
    /// </summary>
    public void RemoveIapEventListener()
    {
        Debug.Log("------ Remove iap event listener");
        if (mPaymentProcessor != null)
        {
            mPaymentProcessor.RemovePaymentEventListener();
        }
    }

    /// <summary>
    /// Passes through the processor's product id list.
    /// </summary>
    public string[] Sorting()
    {
        return mPaymentProcessor.Sorting();
    }
}
