/*
 * Shows the Supersonic offerwall behind a mask and, once OfferWall reports a credit, hides the
 * mask, adds the credits to the saved Coins value and refreshes the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferWallActivator : MonoBehaviour {
	public Text coinText;
	public GameObject mask;
	[HideInInspector]
	public Shop shop;

	void Start () {
		shop = (Shop)FindObjectOfType(typeof(Shop));
	}

	void Update () {
		if(OfferWall.offerwallClosed){
			hideMask();
		}
	}

	public void showOfferWall(){
		mask.SetActive(true);
		Supersonic.Agent.showOfferwall();
	}
		
		void hideMask(){
		mask.SetActive(false);
		
		PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins")+OfferWall.credits);
		coinText.text=PlayerPrefs.GetInt("Coins").ToString();
		
			shop.refreshAll();
		OfferWall.credits=0;
		OfferWall.offerwallClosed=false;
	}
}
