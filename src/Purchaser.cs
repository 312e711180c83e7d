/*
 * Runs in-app purchases through Store and keeps a bought flag for each product in PlayerPrefs.
 * BuyProductID posts PurchaseStart, then waits for Store's callback. On success it saves the flag
 * under KeyBoughtPrefix plus the product id, then posts PurchaseFinish with the result. IsBought
 * reads that flag back for the remove-ads and coin queries. Instance is set in Awake, so callers
 * need this behaviour to have awoken first.
 */
using System;
using Billing;
using UnityEngine;

/// <summary>
/// In-app purchases through the store: posts PurchaseStart, then PurchaseFinish with the result,
/// and remembers what was bought.
/// </summary>
public class Purchaser : MonoBehaviour
{
    public class PurchaseFinishEventData
    {
        public bool success;
        public string productId;
    }

    public const string ProductRemoveAds = "remove_ads";
    private static readonly string[] ProductPackageCoins =
    {
        "com.dalvanix.brick.id_package_coin1_new",
        "com.dalvanix.brick.id_package_coin2_new",
        "com.dalvanix.brick.id_package_coin3_new"
    };
    private const string KeyBoughtPrefix = "Purchaser_KeyBought_";

    public static Purchaser Instance { get; private set; }

    #region GameManager Method

    private void Awake()
    {
        Instance = this;
    }

    #endregion

    #region Public Method

    public bool IsBoughtRemoveAds()
    {
        return IsBought(ProductRemoveAds);
    }

    public bool IsBoughtAnyPackageCoin()
    {
        // True when any one of the three coin products has its flag saved.
        return Array.Exists(ProductPackageCoins, IsBought);
    }

    public string GetLocalizePriceString(string productId)
    {
        return Store.GetLocalizedPrice(productId);
    }

    public void BuyProductID(string productId)
    {
        EventCtrl.Instance.PostEvent(EventName.PurchaseStart, this);
        Store.Purchase(this, productId, success =>
        {
            if (success)
            {
                // Only a paid purchase writes the flag; a failed one leaves any earlier flag in
                // place, and PurchaseFinish is posted either way.
                PlayerPrefs.SetInt(KeyBoughtPrefix + productId, 1);
            }
            EventCtrl.Instance.PostEvent(EventName.PurchaseFinish, this,
                new PurchaseFinishEventData { success = success, productId = productId });
        });
    }

    #endregion

    #region Private Method

    private bool IsBought(string productId)
    {
        return PlayerPrefs.GetInt(KeyBoughtPrefix + productId, 0) == 1;
    }

    #endregion
}
