/*
 * Handles in-app purchases through OpenIAB and records what the player owns in PlayerPrefs. Start
 * shows the saved coin count, maps each skin and ad-removal SKU for the iOS and Google stores,
 * then calls OpenIAB.init. OnEnable subscribes the handlers to OpenIABEventManager events, and
 * OnDisable removes them. The billingSupported flag is set only by the billing events, and it
 * gates buySkin, removeAds and restorePurchase. Those calls show the mask, and a success or
 * failure handler hides it again. Purchase and restore handlers set BoughtSkin_n, SelectedSkin or
 * AdsRemoved, and refresh the price tags.
 */
using UnityEngine;
using OnePF;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shop : MonoBehaviour {

	public Text myCoinsText;
	private int myCoins;
	public PriceTag[] allSkins;
	public PriceTag skinButton;
	/// <summary>
	/// Latest billing step or event message, drawn on screen by OnGUI only while Rules.debugModeOn
	/// is set.
	/// </summary>
	private string status = string.Empty;
	private bool billingSupported;
	public static bool loadedFirstTime;
	public static bool firstTime = true;
	public GameObject removeAdsButton;
	public GameObject mask;

	void  OnGUI(){
		if (Rules.debugModeOn) {
			GUILayout.Label("In-app purchases status: " + status);
		}
	}


	/// <summary>
	/// Keeps the shop alive across scene loads, so it is not destroyed and unsubscribed, and
	/// billingSupported keeps its value.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad(this.transform.gameObject);
	}

	void Start () {

		status = "Mapping SKUs";

		// GetInt returns 0 when Coins has never been saved.
		myCoins = PlayerPrefs.GetInt ("Coins");
		myCoinsText.text = myCoins.ToString();

		// Each mapSku pairs an SKU name with that store's product id; both are the same string
		// here, first for iOS and then for Google Play.
		OpenIAB.mapSku("custom_skin01", OpenIAB_iOS.STORE, "custom_skin01");
		OpenIAB.mapSku("custom_skin02", OpenIAB_iOS.STORE, "custom_skin02");
		OpenIAB.mapSku("custom_skin03", OpenIAB_iOS.STORE, "custom_skin03");
		OpenIAB.mapSku("custom_skin04", OpenIAB_iOS.STORE, "custom_skin04");
		OpenIAB.mapSku("custom_skin05", OpenIAB_iOS.STORE, "custom_skin05");
		OpenIAB.mapSku("custom_skin06", OpenIAB_iOS.STORE, "custom_skin06");
		OpenIAB.mapSku("custom_skin07", OpenIAB_iOS.STORE, "custom_skin07");
		OpenIAB.mapSku("custom_skin08", OpenIAB_iOS.STORE, "custom_skin08");
		OpenIAB.mapSku("custom_skin09", OpenIAB_iOS.STORE, "custom_skin09");
		OpenIAB.mapSku("remove_ads01", OpenIAB_iOS.STORE, "remove_ads01");

		OpenIAB.mapSku("custom_skin01", OpenIAB_Android.STORE_GOOGLE, "custom_skin01");
		OpenIAB.mapSku("custom_skin02", OpenIAB_Android.STORE_GOOGLE, "custom_skin02");
		OpenIAB.mapSku("custom_skin03", OpenIAB_Android.STORE_GOOGLE, "custom_skin03");
		OpenIAB.mapSku("custom_skin04", OpenIAB_Android.STORE_GOOGLE, "custom_skin04");
		OpenIAB.mapSku("custom_skin05", OpenIAB_Android.STORE_GOOGLE, "custom_skin05");
		OpenIAB.mapSku("custom_skin06", OpenIAB_Android.STORE_GOOGLE, "custom_skin06");
		OpenIAB.mapSku("custom_skin07", OpenIAB_Android.STORE_GOOGLE, "custom_skin07");
		OpenIAB.mapSku("custom_skin08", OpenIAB_Android.STORE_GOOGLE, "custom_skin08");
		OpenIAB.mapSku("custom_skin09", OpenIAB_Android.STORE_GOOGLE, "custom_skin09");
		OpenIAB.mapSku("remove_ads01", OpenIAB_Android.STORE_GOOGLE, "remove_ads01");

		status = "Initializing shop...";
	
		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		// Only Google Play is listed as an available store, with its public key given under
		// VERIFY_EVERYTHING.
		Options options = new Options();

		// Disable inventory checking after purchase. 
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		// Add packages of the supported stores
		options.storeKeys = new Dictionary<string, string>(){{OpenIAB_Android.STORE_GOOGLE, base64EncodedPublicKey}};
		options.availableStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE};
		// The result arrives as billingSupportedEvent or billingNotSupportedEvent, which set
		// billingSupported; until then every purchase request is refused.
		OpenIAB.init(options);
	}
	
	void Update () {
	}

	/// <summary>
	/// Each += here has a matching -= in OnDisable, so re-enabling the object does not attach the
	/// handlers twice.
	/// </summary>
	void  OnEnable() {
		// Subscribe for all events related with purchase, etc 
		OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceededEvent;
		OpenIABEventManager.restoreFailedEvent += OnRestoreFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
	}
	
	void  OnDisable() {
		// Remove all event handlers
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceededEvent;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailedEvent;
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestoredEvent;
	}

	public void buySkin(int skinID){
		
		if (billingSupported) {
			// The mask stays active until a purchase success or failure handler turns it off.
			mask.SetActive(true);
			
			status = "purchaseEvent: Buying skin " + skinID.ToString(); 
			Debug.Log("purchaseEvent: Buying skin " + skinID.ToString());
			// Appends skinID to custom_skin0, so skinID 3 gives custom_skin03; only 1 to 9 match a
			// mapped SKU.
			OpenIAB.purchaseProduct("custom_skin0"+skinID.ToString(),string.Empty);
		} else {
			status = "purchaseFailedEvent: Not connected to a store.";
			Debug.Log("purchaseFailedEvent: Not connected to a store.");
		}
	}
	
	public void removeAds(){
		
		if (billingSupported) {
			mask.SetActive(true);
			
			status = "purchaseEvent: removing Ads"; 
			Debug.Log("purchaseEvent: removing Ads");
			OpenIAB.purchaseProduct("remove_ads01",string.Empty);
		} else {
			status = "restoreFailedEvent: Not connected to a store.";
			Debug.Log("restoreFailedEvent: Not connected to a store.");
		}
	}

	public void restorePurchase(){
		
		if (billingSupported) {
			mask.SetActive(true);
			
			status = "restoreEvent: restoreing purchases"; 
			Debug.Log("restoreEvent: restoreing purchases");
			// Restored items come in one at a time through OnTransactionRestoredEvent; the restore
			// succeeded or failed handler hides the mask.
			OpenIAB.restoreTransactions();
		} else {
			status = "restoreFailedEvent: Not connected to a store.";
			Debug.Log("restoreFailedEvent: Not connected to a store.");
		}
	}

	// Called when we have communication with the market 
	public void OnBillingSupportedEvent () {
		billingSupported = true;
		status = "billingSupportedEvent: Billing activated"; 
		Debug.Log("billingSupportedEvent: Billing Activated");
	}
	// Called when market is not available on the device 
	public void OnBillingNotSupportedEvent (string error) {
		billingSupported = false;
		status = "billingNotSupportedEvent: " + error; 
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	public void OnPurchaseSucceededEvent (Purchase purchase) {
		// Any SKU containing skin is read as a skin numbered by its last character, so
		// custom_skin07 gives 7. Every other SKU counts as the ad removal.
		if (purchase.Sku.Contains("skin")) {
			int skin = int.Parse (purchase.Sku.Substring (purchase.Sku.Length - 1));
			// Marks the skin as owned and selects it, then refreshAll updates the price tags from
			// these values.
			PlayerPrefs.SetInt ("BoughtSkin_" + skin, 1);
			PlayerPrefs.SetInt ("SelectedSkin", skin);

			refreshAll ();
		} else {
			PlayerPrefs.SetInt("AdsRemoved",1);
			// Hides the button through the static adsButton reference held by RemoveAdsEnabler.
			RemoveAdsEnabler.adsButton.SetActive(false);
		}

		status = "purchaseSucceededEvent: " + purchase.ToString(); 
		Debug.Log("purchaseSucceededEvent: " + purchase.ToString());
		mask.SetActive(false);
	}
	
	public void OnPurchaseFailedEvent (int errorCode, string errorMessage) {
		status = "purchaseFailedEvent: " + errorMessage; 
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		mask.SetActive(false);
	}
	
	public void OnRestoreSucceededEvent () {
		status = "restoreSucceededEvent: restore successful"; 
		Debug.Log("restoreSucceededEvent: restore successful");
		mask.SetActive(false);
	}
	
	public void OnRestoreFailedEvent (string error) {
		status = "restoreFailedEvent: " + error; 
		Debug.Log("restoreFailedEvent: " + error);
		mask.SetActive(false);
	}

	// Handling of restored non-consumable purchases
	public void OnTransactionRestoredEvent (string item) {

		// Decodes items the same way as a purchase, but ignores items that match neither skin nor
		// ads and leaves the mask alone.
		if (item.Contains("skin")) {
			int skin = int.Parse (item.Substring (item.Length - 1));
			PlayerPrefs.SetInt ("BoughtSkin_" + skin, 1);
			PlayerPrefs.SetInt ("SelectedSkin", skin);
			
			refreshAll ();
		} else if (item.Contains("ads")) {
			PlayerPrefs.SetInt("AdsRemoved",1);
			RemoveAdsEnabler.adsButton.SetActive(false);
		}
	}

	/// <summary>
	/// The inventory handlers only record status, since Start turns checkInventory off.
	/// </summary>
	public void OnQueryInventorySucceededEvent (Inventory inventory) {
		status = "OnQueryInventorySucceededEvent: " + inventory; 
	}
	
	public void OnQueryInventoryFailedEvent (string error) {
		status = "OnQueryInventoryFailedEvent: " + error; 
	}

	/// <summary>
	/// Calls refresh on every PriceTag in allSkins so each reflects the PlayerPrefs just written.
	/// </summary>
	public void refreshAll(){
		foreach (PriceTag skin in allSkins) {
			skin.refresh();
		}
	}
}
