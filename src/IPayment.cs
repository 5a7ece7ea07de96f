/*
 * Abstract payment contract. A store implementation invokes the three delegate fields, which the
 * caller assigns, to report product lists, completed purchases with their token, and errors.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IPayment
{
    public delegate void DelegateQueryProductDone(List<IapItem> lstItem);
    public DelegateQueryProductDone queryListProductCallback;

    public delegate void DelegatePurchaseSuccess(string productId, string token);
    public DelegatePurchaseSuccess purchaseSuccessCallback;

    public delegate void DelegateShowErrorPayment(string errorMsg);
    public DelegateShowErrorPayment showPaymentErrorCallback;

    public abstract string[] Sorting();
    public abstract void MakePayment(string productId);
    public abstract void QueryListProduct();
    public abstract void RemovePaymentEventListener();
}
