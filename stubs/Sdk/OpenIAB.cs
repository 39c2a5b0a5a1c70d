// Stand-in for the OpenIAB billing plug-in (OnePF): only what the shop calls. Every call is logged;
// nothing is shown or sent and nothing is ever paid. init reaches the store, every purchase fails
// as not paid (or as unmapped), a restore succeeds with nothing restored.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB
	{
		const int ERROR_NOT_PAID = 1, ERROR_UNMAPPED_SKU = 2;

		/// <summary>The mapped SKUs: store name, then the game's SKU to the store's.</summary>
		static readonly Dictionary<string, Dictionary<string, string>> skus = new Dictionary<string, Dictionary<string, string>>();

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log("OpenIAB.mapSku(" + sku + ", " + storeName + ", " + storeSku + ")");
			if (!skus.ContainsKey(storeName)) skus[storeName] = new Dictionary<string, string>();
			skus[storeName][sku] = storeSku;
		}

		public static void init(Options options)
		{
			Debug.Log("OpenIAB.init(" + options + ")");
			// The event is raised at once inside init, so only handlers added before the call see
			// it; the plug-in raises it later, when the store's billing service answers.
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("OpenIAB.purchaseProduct(" + sku + ", \"" + developerPayload + "\")");
			foreach (var store in skus.Values) {
				if (store.ContainsKey(sku)) {
					// No store screen opens; the plug-in starts the store's purchase flow and
					// raises the result when it ends.
					OpenIABEventManager.RaisePurchaseFailed(ERROR_NOT_PAID, "not paid: " + sku);
					return;
				}
			}
			OpenIABEventManager.RaisePurchaseFailed(ERROR_UNMAPPED_SKU, "unmapped SKU: " + sku);
		}

		public static void restoreTransactions()
		{
			Debug.Log("OpenIAB.restoreTransactions()");
			// No transactionRestoredEvent comes before it, as if the account owned nothing.
			OpenIABEventManager.RaiseRestoreSucceeded();
		}
	}

	public static class OpenIAB_iOS
	{
		public const string STORE = "ios";
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "google";
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public class Options
	{
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys;
		public string[] availableStoreNames;

		public override string ToString()
		{
			return "checkInventory=" + checkInventory + ", verifyMode=" + verifyMode
				+ ", storeKeys=[" + (storeKeys == null ? "" : string.Join(", ", storeKeys.Keys)) + "]"
				+ ", availableStoreNames=[" + (availableStoreNames == null ? "" : string.Join(", ", availableStoreNames)) + "]";
		}
	}

	public class Purchase
	{
		public string Sku;

		public Purchase(string sku) { Sku = sku; }
		public override string ToString() { return "Purchase " + Sku; }
	}

	public class Inventory { }

#pragma warning disable 67 // declared for the shop's handlers; the stand-in never raises them (it never pays)
	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> restoreFailedEvent;
		public static event Action<string> transactionRestoredEvent;

		internal static void RaiseBillingSupported()
		{
			Debug.Log("OpenIABEventManager.billingSupportedEvent()");
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void RaisePurchaseFailed(int errorCode, string errorMessage)
		{
			Debug.Log("OpenIABEventManager.purchaseFailedEvent(" + errorCode + ", " + errorMessage + ")");
			if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, errorMessage);
		}

		internal static void RaiseRestoreSucceeded()
		{
			Debug.Log("OpenIABEventManager.restoreSucceededEvent()");
			if (restoreSucceededEvent != null) restoreSucceededEvent();
		}
	}
#pragma warning restore 67
}
