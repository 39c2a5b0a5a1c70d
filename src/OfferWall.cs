/*
 * Shows one interstitial from a randomly chosen network at start, then initialises the Supersonic
 * offerwall with the device identifier as user id. While enabled it listens to Supersonic
 * offerwall events and records each in a status string that is drawn only in debug mode. When the
 * wall closes it requests credits; the credited event adds the award to the static credits total
 * and raises offerwallClosed, which OfferWallActivator polls to apply the coins and reset both
 * values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OfferWall : MonoBehaviour
{
	public static bool offerwallClosed;
	public static int credits=0;
	public static bool isInitialized = false;

	private string status = "nothing";
	void OnGUI()
	{
		if(Rules.debugModeOn == true){
		GUILayout.Label("\nOfferwall status: " + status);
		}
	}


	private string uniqueUserId = string.Empty;

		void Start(){
					// The upper bound is excluded, so randNo is 1 or 2 and each branch runs about
					// half the time.
					int randNo = UnityEngine.Random.Range(1,3);
					if(randNo==1){
						StartApp.StartAppWrapper.init();
						StartApp.StartAppWrapper.loadAd();
						StartApp.StartAppWrapper.showAd();
					}
					else{
						AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						AndroidJavaObject objActivity= jclass.GetStatic<AndroidJavaObject>("currentActivity");
						AndroidJavaClass jclass1= new AndroidJavaClass("io.display.unity3dplugin.ShowAds");
						jclass1.CallStatic("ShowAds",objActivity,"YOUR_DISPLAYIO_APP_ID","YOUR_DISPLAYIO_PLACEMENT_ID");
					}	

			if(generateUniqueUserId()){
				Supersonic.Agent.initOfferwall("YOUR_SUPERSONIC_APP_KEY", uniqueUserId);
			}
		}
			
	void Update(){
	}

	public void getOfferWallCredits(){
		Supersonic.Agent.getOfferwallCredits();
	}

	/// <summary>
	/// OnDisable removes exactly this set of handlers, so disabling and re-enabling the object
	/// never leaves a handler subscribed twice.
	/// </summary>
	void OnEnable()
	{
		SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
		SupersonicEvents.onOfferwallInitFailEvent += OfferwallInitFailEvent;
		SupersonicEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
		SupersonicEvents.onOfferwallShowFailEvent += OfferwallShowFailEvent;
		SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
		SupersonicEvents.onGetOfferwallCreditsFailEvent += GetOfferwallCreditsFailEvent;
		SupersonicEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
	}

	void OnDisable()
	{
		SupersonicEvents.onOfferwallInitSuccessEvent -= OfferwallInitSuccessEvent;
		SupersonicEvents.onOfferwallInitFailEvent -= OfferwallInitFailEvent;
		SupersonicEvents.onOfferwallOpenedEvent -= OfferwallOpenedEvent;
		SupersonicEvents.onOfferwallShowFailEvent -= OfferwallShowFailEvent;
		SupersonicEvents.onOfferwallAdCreditedEvent -= OfferwallAdCreditedEvent;
		SupersonicEvents.onGetOfferwallCreditsFailEvent -= GetOfferwallCreditsFailEvent;
		SupersonicEvents.onOfferwallClosedEvent -= OfferwallClosedEvent;
	}

	void OfferwallInitSuccessEvent()
	{
		isInitialized = true;
		status = "init success";
	}
	
	void OfferwallInitFailEvent(SupersonicError desc)
	{
		status = "init fail: " + desc.getDescription();
	}
	
	void OfferwallOpenedEvent()
	{
		status = "offerwall openned";
	}
		
	void OfferwallShowFailEvent(SupersonicError desc)
	{	
		status = "show fail: " + desc.getDescription();
	}
	
	void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
	{
		status = "I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + ", totalCredits = " + dict["totalCredits"];
		// Raised here rather than in OfferwallClosedEvent, so OfferWallActivator applies coins
		// only once an award has been reported.
		offerwallClosed = true;
		// Adds, so a second award before the coins are updated is kept. int.Parse throws on a
		// non-integer value.
		credits += int.Parse(dict["credits"].ToString());
	}
	
	void GetOfferwallCreditsFailEvent(SupersonicError desc)
	{
		
		status = "Failed to get credits: " + desc.getDescription();
	}
	
	/// <summary>
	/// Closing only requests credits; the award itself is handled in OfferwallAdCreditedEvent.
	/// </summary>
	void OfferwallClosedEvent()
	{
		getOfferWallCredits();
	}

	/// <summary>
	/// Always returns true, so Start initialises the offerwall every time.
	/// </summary>
	public bool generateUniqueUserId(){
		this.uniqueUserId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		return true;
	
	}

}
