/*
 * Controls one shop entry for a skin. refresh reads the selected skin, the bought flag and the
 * coin balance from PlayerPrefs and shows one of four button states. Buying with coins deducts the
 * price parsed from the price label, marks the skin bought and selected, and asks the Shop to
 * refresh every entry; buying with money passes the skin ID to the Shop. While the static
 * doRemoteRefresh flag is set, every entry refreshes each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceTag : MonoBehaviour {
    /// <summary>
    /// Used as the suffix of the BoughtSkin_ key and as the value stored in SelectedSkin.
    /// </summary>
    public int skinID;
    public Text priceTag;
    public Text priceTagMoney;
    public GameObject buyButton;
    public GameObject buyButtonNoCash;
    public GameObject buyButtonMoney;
    public GameObject buyButtonMoneyNoCash;
    public GameObject selectButton;
    public GameObject selectedButton;
    public Text myCoinsText;
    /// <summary>
    /// Shared by every PriceTag; while true all of them refresh every frame, and only Start clears
    /// it.
    /// </summary>
    public static bool doRemoteRefresh = false;
    public Shop shop;
    private int myCoins;

	// Use this for initialization
	void Start () {
        doRemoteRefresh = false;
        myCoins = PlayerPrefs.GetInt("Coins");
        refresh();
	}
	
	// Update is called once per frame
	void Update () {
        if (doRemoteRefresh) {
            refresh();
        }
	}

    public void refresh() {
        // GetInt returns 0 when the key is missing, so before any choice skin 0 counts as
        // selected.
        int selectedSkinAux = PlayerPrefs.GetInt("SelectedSkin");
        myCoins = PlayerPrefs.GetInt("Coins");
        Debug.Log("Refreshing skin " + skinID);

        // Selected is checked before bought, so the selected skin shows only the selected button
        // even though it is also bought.
        if (skinID == selectedSkinAux) {
            Debug.Log(skinID + " is selected");
            buyButton.SetActive(false);
            buyButtonNoCash.SetActive(false);
            buyButtonMoney.SetActive(false);
            buyButtonMoneyNoCash.SetActive(false);
            selectButton.SetActive(false);
            selectedButton.SetActive(true);
            priceTag.gameObject.SetActive(false);
            priceTagMoney.gameObject.SetActive(false);
        } else if (PlayerPrefs.GetInt("BoughtSkin_" + skinID) != 0) {
            Debug.Log(skinID + " is bought");
            buyButton.SetActive(false);
            buyButtonNoCash.SetActive(false);
            buyButtonMoney.SetActive(false);
            buyButtonMoneyNoCash.SetActive(false);
            selectButton.SetActive(true);
            selectedButton.SetActive(false);
            priceTag.gameObject.SetActive(false);
            priceTagMoney.gameObject.SetActive(false);
        } else if (int.Parse(priceTag.text) <= myCoins) {
            Debug.Log(skinID + " is not bought but affordable: Price: " + priceTag.text + ", Coins: " + myCoins);
            buyButton.SetActive(true);
            buyButtonNoCash.SetActive(false);
            // The money purchase button is shown in both unbought states, whatever the coin
            // balance.
            buyButtonMoney.SetActive(true);
            buyButtonMoneyNoCash.SetActive(false);
            selectButton.SetActive(false);
            selectedButton.SetActive(false);
            priceTag.gameObject.SetActive(true);
            priceTagMoney.gameObject.SetActive(false);
        } else if (int.Parse(priceTag.text) > myCoins) {
            Debug.Log(skinID + " is not bought and not affordable: Price: " + priceTag.text + ", Coins: " + myCoins);
            buyButton.SetActive(false);
            buyButtonNoCash.SetActive(true);
            buyButtonMoney.SetActive(true);
            buyButtonMoneyNoCash.SetActive(false);
            selectButton.SetActive(false);
            selectedButton.SetActive(false);
            priceTag.gameObject.SetActive(true);
            priceTagMoney.gameObject.SetActive(false);
        }
    }

    public void buyWithCoins() {
        // Compares against the balance cached at the last Start or refresh.
        if (int.Parse(priceTag.text) <= myCoins) {
            // Deducts from the stored balance, then reloads the cache and the coin label from it.
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - int.Parse(priceTag.text));
            myCoins = PlayerPrefs.GetInt("Coins");
            myCoinsText.text = myCoins.ToString();
            PlayerPrefs.SetInt("BoughtSkin_" + skinID, 1);
            // A coin purchase also selects the new skin, so after refreshAll this entry shows as
            // selected.
            PlayerPrefs.SetInt("SelectedSkin", skinID);
            shop.refreshAll();
        }
    }

    public void buyWithMoney() {
        Debug.Log("Buying with money.");
        // The Shop handles the money purchase; nothing is written to PlayerPrefs here.
        shop.buySkin(skinID);
    }

    public void selectSkin() {
        PlayerPrefs.SetInt("SelectedSkin", skinID);
        shop.refreshAll();
    }
}
