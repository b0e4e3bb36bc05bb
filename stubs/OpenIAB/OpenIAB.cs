// Stand-in for the OpenIAB billing plug-in. It answers unpaid: no purchase goes through unless a test adds one with OpenIAB.AddPurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }
	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
	public static class OpenIAB_iOS { public const string STORE = "appstore"; }

	public class Purchase
	{
		public string Sku { get; private set; }
		public string OrderId { get; private set; }
		public Purchase(string sku) { Sku = sku; OrderId = "order." + sku; }
		public override string ToString() => "Purchase(" + Sku + ", " + OrderId + ")";
	}

	public class Inventory
	{
		readonly List<Purchase> purchases = new List<Purchase>();
		public Inventory(IEnumerable<string> skus) { foreach (string sku in skus) purchases.Add(new Purchase(sku)); }
		public bool HasPurchase(string sku) => purchases.Exists(p => p.Sku == sku);
		public override string ToString() => "Inventory(" + string.Join(", ", purchases.ConvertAll(p => p.Sku)) + ")";
	}

	public static class OpenIAB
	{
		static readonly List<string> owned = new List<string>();

		// Test hook: the store holds a purchase of this SKU from now on (purchaseProduct succeeds, the inventory holds it).
		public static void AddPurchase(string sku) { if (!owned.Contains(sku)) owned.Add(sku); }
		public static void Reset() => owned.Clear();

		/// <summary>
		/// Ignored, so no SKU is mapped to a store's own SKU as the plug-in does.
		/// </summary>
		public static void mapSku(string sku, string storeName, string storeSku) { }

		/// <summary>
		/// Reports billing supported at once, whatever the options; the plug-in searches the stores
		/// first and may raise billingNotSupportedEvent.
		/// </summary>
		public static void init(Options options)
		{
			Debug.Log("[OpenIAB] init: billing supported");
			OpenIABEventManager.billingSupportedEvent?.Invoke();
		}

		/// <summary>
		/// developerPayload is ignored and no store purchase screen opens.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (owned.Contains(sku))
			{
				Debug.Log("[OpenIAB] purchase " + sku + " succeeded");
				OpenIABEventManager.purchaseSucceededEvent?.Invoke(new Purchase(sku));
			}
			else
			{
				Debug.Log("[OpenIAB] purchase " + sku + " failed: not paid");
				OpenIABEventManager.purchaseFailedEvent?.Invoke(-1005, "Purchase not paid");
			}
		}

		public static void queryInventory(string[] skus)
		{
			var inventory = new Inventory(owned.FindAll(sku => Array.IndexOf(skus, sku) >= 0));
			Debug.Log("[OpenIAB] queryInventory: " + inventory);
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(inventory);
		}
	}
}

public static class OpenIABEventManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<OnePF.Purchase> purchaseSucceededEvent;
	public static Action<int, string> purchaseFailedEvent;
	public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
	public static Action<string> transactionRestoredEvent;
}
