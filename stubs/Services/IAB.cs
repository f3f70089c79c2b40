// Stand-in for the game's Google Play billing wrapper (IAB_Manager, IABInventory, GoogleIABAgent, GoogleIABReceipt).
// There is no store: a purchase always ends unpaid. Only test code raises OnPurchaseCompleted.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IABInventory
{
	public string sku;
}

public class GoogleIABReceipt
{
	public string sku;
}

public static class GoogleIABAgent
{
	// Plain delegate fields (not events), so that tests can raise them.
	public static Action<GoogleIABReceipt> OnPurchaseCompleted;
	public static Action<string, string> OnPurchaseFailed;
	public static Action<string> OnPurchaseCancelled;
}

public class IAB_Manager : MonoBehaviour
{
	public static IAB_Manager Instance;

	public List<IABInventory> Items = new List<IABInventory> { new IABInventory { sku = "premium" } };

	void Awake()
	{
		Instance = this;
	}

	public IABInventory GetItem(string sku)
	{
		return Items.Find(i => i.sku == sku);
	}

	// The rule: a known item's purchase is cancelled (no store takes the payment), an unknown one fails.
	public void PurchaseItem(string sku)
	{
		if (GetItem(sku) != null) GoogleIABAgent.OnPurchaseCancelled?.Invoke(sku);
		else GoogleIABAgent.OnPurchaseFailed?.Invoke(sku, "Item not available: " + sku);
	}
}
