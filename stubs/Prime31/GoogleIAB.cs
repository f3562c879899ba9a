// Stand-in for the Prime31 Google IAB (In-App Billing) plugin: GoogleIAB, GoogleIABManager's events, GooglePurchase and
// GoogleSkuInfo. It answers as a store where nothing is paid: init reports billing supported, a query returns the asked
// SKUs and no purchases, and every purchase fails. Only a test may make purchases succeed (GoogleIAB.TestPurchasesSucceed).
// Events are raised on the next frame, as the plugin's answers from Java arrive.
using System;
using System.Collections.Generic;

public class GooglePurchase {
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string packageName;
	public string orderId;
	public string productId;
	public string developerPayload;
	public string purchaseToken;
	public string signature;
	public string originalJson;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo {
	public string productId;
}

public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void billingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void purchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void purchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void consumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	internal static void consumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public static class GoogleIAB {
	// test hook: while true, purchases (and consuming them) succeed; false by default: every purchase fails
	public static bool TestPurchasesSucceed = false;
	static int orders;

	public static void init(string publicKey) {
		NativeBridge.Later(GoogleIABManager.billingSupported);
	}

	public static void setAutoVerifySignatures(bool shouldVerify) {
	}

	public static void queryInventory(string[] skus) {
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku });
		NativeBridge.Later(() => GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), infos));
	}

	static GooglePurchase purchase(string sku, string developerPayload) {
		return new GooglePurchase {
			productId = sku, developerPayload = developerPayload, orderId = "test." + (++orders),
			packageName = "", purchaseToken = "", signature = "", originalJson = "",
			purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
	}

	public static void purchaseProduct(string sku, string developerPayload) {
		if (TestPurchasesSucceed) {
			GooglePurchase bought = purchase(sku, developerPayload);
			NativeBridge.Later(() => GoogleIABManager.purchaseSucceeded(bought));
		} else {
			NativeBridge.Later(() => GoogleIABManager.purchaseFailed("Payment declined: " + sku + " was not paid"));
		}
	}

	public static void consumeProduct(string sku) {
		if (TestPurchasesSucceed) {
			GooglePurchase consumed = purchase(sku, "");
			NativeBridge.Later(() => GoogleIABManager.consumePurchaseSucceeded(consumed));
		} else {
			NativeBridge.Later(() => GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku));
		}
	}
}
