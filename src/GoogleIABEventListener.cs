/*
 * Connects the game to the GoogleIAB billing plugin. The static entry points store callbacks on
 * the single instance and start plugin calls. Plugin events, subscribed in OnEnable, then answer
 * those calls. PrepareProductsList calls init. A billing-supported event queries inventory for
 * every shop ID, and the results are copied into the static Purchases and Skus lists before the
 * success callback runs. TryToPurchase records the product and its callbacks. On success, the shop
 * item is granted and, for consumables, a consume call is sent. The static methods go through
 * _instance, which is set in Awake, so the component must have awoken before any of them is
 * called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour
{
    private static GoogleIABEventListener _instance;
    public static List<GooglePurchase> Purchases;
    public static List<GoogleSkuInfo> Skus;
    private bool _isConsumable;
    /// <summary>
    /// The callbacks start as empty lambdas, so an event that arrives before a static method
    /// assigns them invokes nothing instead of throwing.
    /// </summary>
    private Action _productListReceived_onSuccess = () => { };
    private Action _productListReceived_onFail = () => { };
    private Action _tryToPurchase_OnSuccess = () => { };
    private Action _tryToPurchase_OnFail = () => { };
    /// <summary>
    /// One purchase is tracked at a time. A second TryToPurchase before the first is answered
    /// replaces the ID, the consumable flag and the callbacks that purchaseSucceededEvent reads.
    /// </summary>
    private string _purchasingItemId = string.Empty;

    private static string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        // Listen to all billing events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }


    void OnDisable()
    {
        // Remove all event handlers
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

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: "  + purchase);
    }

    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }


    public static void PrepareProductsList(Action onSuccess, Action onFail)
    {
        // The callbacks are stored before init, so the billing events raised as a result of init
        // find them in place.
        _instance._productListReceived_onSuccess = onSuccess;
        _instance._productListReceived_onFail = onFail;
        GoogleIAB.init(key);
    }

    #region GoogleIAB

    void billingSupportedEvent()
    {
        // Shop.GetAllIAPIDs supplies the queried IDs. The loop only builds a space-separated
        // string for the HUD log.
        String[] allIDs = Shop.GetAllIAPIDs();

        string log_ids = String.Empty;
        foreach (String id in allIDs)
            log_ids = log_ids + id + " ";
        HUDManager.AddLog("Products = " + log_ids);
        GoogleIAB.queryInventory(allIDs);
    }


    void billingNotSupportedEvent(string error)
    {
        // A missing billing service and a failed inventory query both end in the same fail
        // callback, so the caller cannot tell them apart.
        _productListReceived_onFail.Invoke();
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        HUDManager.AddLog("queryInventorySucceededEvent()");
        HUDManager.AddLog("purchases " + purchases.Count.ToString());
        HUDManager.AddLog("skus " + skus.Count.ToString());

        // New lists are built from the plugin's lists before the callback runs, so the callback
        // already sees the fresh Purchases and Skus.
        Purchases = new List<GooglePurchase>(purchases);
        Skus = new List<GoogleSkuInfo>(skus);
        _productListReceived_onSuccess.Invoke();
    }

    void queryInventoryFailedEvent(string error)
    {
        _productListReceived_onFail.Invoke();
    }
    #endregion


    public static void TryToPurchase(bool isConsumable,string productID, Action onSuccess, Action onFail)
    {
        _instance._isConsumable = isConsumable;
        _instance._purchasingItemId = productID;
        _instance._tryToPurchase_OnSuccess = onSuccess;
        _instance._tryToPurchase_OnFail = onFail;
        GoogleIAB.purchaseProduct(productID);
    }

    void purchaseFailedEvent(string error)
    {
        _tryToPurchase_OnFail.Invoke();
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // The item is found by the stored _purchasingItemId, not from the purchase argument. It is
        // granted before consume is requested, and the outcome of consume only reaches the logging
        // handlers.
        Shop.GetShopItem(_purchasingItemId).OnPurchase();
        if (_isConsumable)
            GoogleIAB.consumeProduct(_purchasingItemId);
        _tryToPurchase_OnSuccess.Invoke();
    }
}
