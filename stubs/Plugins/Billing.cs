// Stand-in for Google Play billing (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate, GoogleProductTemplate). Answers come on a later frame, as the phone's do.
// No purchase is ever paid here: only a test's own call to SetTestAnswer makes a SKU paid or
// already owned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, string SKU = null)
	{
		this.response = response;
		this.message = message;
		// The purchase JSON holds only productId, while the store's real purchase data also
		// carries fields such as orderId and purchaseToken.
		if(SKU != null) purchase = new GooglePurchaseTemplate { SKU = SKU, originalJson = "{\"productId\":\"" + SKU + "\"}" };
	}

	public bool isSuccess { get { return response == 0; } }
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string originalJson;
}

public class GoogleProductTemplate
{
	public string title;
	public string originalJson;
}

public class BillingInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public BillingInventory inventory = new BillingInventory();
	List<string> products = new List<string>();
	Dictionary<string, bool> testAnswers = new Dictionary<string, bool>();

	/// <summary>For tests only: the next purchases of SKU are paid, or answer that it is already owned.</summary>
	public void SetTestAnswer(string SKU, bool paid)
	{
		testAnswers[SKU] = paid;
	}

	public void addProduct(string SKU) { products.Add(SKU); }

	public void loadStore()
	{
		Engine.Later(() => Answer(ActionBillingSetupFinished, new BillingResult(0, "Setup successful.")));
	}

	public void retrieveProducDetails()
	{
		Engine.Later(() =>
		{
			foreach(string SKU in products) inventory.products.Add(new GoogleProductTemplate { title = SKU, originalJson = "{\"productId\":\"" + SKU + "\"}" });
			Answer(ActionRetrieveProducsFinished, new BillingResult(0, "Inventory refresh successful."));
		});
	}

	public void purchase(string SKU)
	{
		Console.WriteLine("[Billing] purchase screen for " + SKU);
		Engine.Later(() =>
		{
			BillingResult result = new BillingResult(1, "User canceled: not paid", SKU);
			if(testAnswers.TryGetValue(SKU, out bool paid)) result = paid ? new BillingResult(0, "Purchase successful", SKU) : new BillingResult(7, "Item Already Owned", SKU);
			Console.WriteLine("[Billing] " + SKU + ": " + result.message);
			Answer(ActionProductPurchased, result);
		});
	}

	public void consume(string SKU)
	{
		Engine.Later(() =>
		{
			testAnswers.Remove(SKU);
			Console.WriteLine("[Billing] " + SKU + " consumed");
			Answer(ActionProductConsumed, new BillingResult(0, "Successful consume", SKU));
		});
	}

	static void Answer(Action<BillingResult> listeners, BillingResult result)
	{
		if(listeners != null) listeners(result);
	}

	internal static void ClearListeners()
	{
		ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
	}
}
