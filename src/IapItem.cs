/*
 * Plain product record filled by the constructor; mBonus has no constructor parameter and stays
 * empty unless it is set afterwards.
 */
using UnityEngine;

public class IapItem
{
    public string mProductId = string.Empty;
    public string mTitle = string.Empty;
    public string mDescription = string.Empty;
    public string mPrice = string.Empty;
    public string mBonus = string.Empty;

    public IapItem(string productId, string title, string desc, string strPrice)
    {
        mProductId = productId;
        mTitle = title;
        mDescription = desc;
        mPrice = strPrice;
    }
}
