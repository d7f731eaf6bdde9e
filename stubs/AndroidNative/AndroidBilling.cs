// Stand-in for the Android billing plug-in (AndroidInAppPurchaseManager and its templates):
// connecting and product retrieval succeed; the inventory owns nothing; every purchase answers
// unpaid. The callbacks are plain static delegates, raised only by the store.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingResult
{
	public const int OK = 0, USER_CANCELED = 1;
	public int Response { get; private set; }
	public string Message { get; private set; }
	public GooglePurchaseTemplate Purchase { get; private set; }
	public bool IsSuccess { get { return Response == OK; } }

	public BillingResult (int response, string message, GooglePurchaseTemplate purchase = null)
	{
		Response = response;
		Message = message;
		Purchase = purchase;
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string SKU, Title, Description, LocalizedPrice, PriceCurrencyCode;
	public float Price;
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate> ();
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate> ();
}

public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings ();
	public string base64EncodedPublicKey;
}

public class AndroidInAppPurchaseManager
{
	public static Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
	public static AndroidInAppPurchaseManager Client { get; private set; }

	readonly List<string> skus = new List<string> ();
	public readonly AndroidInventory Inventory = new AndroidInventory ();

	static AndroidInAppPurchaseManager ()
	{
		Client = new AndroidInAppPurchaseManager ();
		Player.Resetting += () => {
			Client = new AndroidInAppPurchaseManager ();
			ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
		};
	}

	public void AddProduct (string sku) { skus.Add (sku); }

	public void Connect ()
	{
		Debug.Log ("[Billing] connected");
		if (ActionBillingSetupFinished != null)
			ActionBillingSetupFinished (new BillingResult (BillingResult.OK, "Setup successful."));
	}

	public void RetrieveProducDetails ()
	{
		foreach (string sku in skus)
			if (!Inventory.Products.Exists (p => p.SKU == sku))
				Inventory.Products.Add (new GoogleProductTemplate { SKU = sku, Title = sku, Description = string.Empty });
		Debug.Log ("[Billing] products loaded: " + string.Join (", ", skus));
		if (ActionRetrieveProducsFinished != null)
			ActionRetrieveProducsFinished (new BillingResult (BillingResult.OK, "Products loaded."));
	}

	public void Purchase (string sku)
	{
		Debug.Log ("[Billing] purchase of " + sku + ": not paid");
		if (ActionProductPurchased != null)
			ActionProductPurchased (new BillingResult (BillingResult.USER_CANCELED, "Payment was not completed.", new GooglePurchaseTemplate { SKU = sku }));
	}

	public void Consume (string sku)
	{
		Inventory.Purchases.RemoveAll (p => p.SKU == sku);
		Debug.Log ("[Billing] consumed " + sku);
		if (ActionProductConsumed != null)
			ActionProductConsumed (new BillingResult (BillingResult.OK, "Consumed.", new GooglePurchaseTemplate { SKU = sku }));
	}
}
