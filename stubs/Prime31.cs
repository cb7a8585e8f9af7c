// Stands in for Prime31's Google billing plug-in (GoogleIAB, GoogleIABManager's events, GooglePurchase,
// GoogleSkuInfo) and its MonoBehaviourGUI. Billing is supported but every purchase fails, unless a test
// called Stubs.Billing.ApproveNextPurchase. Events fire at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour { }
}

namespace Stubs
{
	public static class Billing
	{
		internal static bool Approved;

		// The next GoogleIAB.purchaseProduct succeeds.
		public static void ApproveNextPurchase() => Approved = true;
	}
}

public class GooglePurchase
{
	public string productId { get; internal set; }
}

public class GoogleSkuInfo
{
	public string productId { get; internal set; }
	public string price { get; internal set; }
}

// Every event the listeners subscribe to; the stand-in never fires the failures it has no cause for.
#pragma warning disable 67
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 67

	internal static void BillingSupported() => billingSupportedEvent?.Invoke();
	internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
	internal static void PurchaseSucceeded(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
	internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
	internal static void ConsumeSucceeded(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
}

public static class GoogleIAB
{
	public static void init(string publicKey) => GoogleIABManager.BillingSupported();

	// No purchases; a SKU priced "0.00" for each asked id.
	public static void queryInventory(string[] skus) => GoogleIABManager.InventorySucceeded(new List<GooglePurchase>(),
		skus.Select(id => new GoogleSkuInfo { productId = id, price = "0.00" }).ToList());

	public static void purchaseProduct(string sku)
	{
		if (!Stubs.Billing.Approved)
		{
			GoogleIABManager.PurchaseFailed("Billing stand-in: purchase refused");
			return;
		}
		Stubs.Billing.Approved = false;
		GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
	}

	public static void consumeProduct(string sku) => GoogleIABManager.ConsumeSucceeded(new GooglePurchase { productId = sku });
}
