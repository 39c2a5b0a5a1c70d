/*
 * Sets up install tracking at start and, unless the AdsRemoved preference is nonzero, shows one
 * startup ad from a randomly chosen network. After that, other code can ask for another AdBuddiz
 * ad by setting the static showAdNow flag, which Update clears and acts on at the next frame,
 * again only while ads are not removed. In debug mode the status text is drawn on screen.
 */
using UnityEngine;
using System;

public class Interintestinal : MonoBehaviour  {

	public static int singleplayerWinCounter;
	public static int multiplayerCounter;
	public static int endlessCounter;

	private string status = string.Empty;

	public static bool showAdNow=false;
		
	void OnGUI(){
		if(Rules.debugModeOn == true){
			GUILayout.Label("\n\n\nInterstitial ADs: " + status);
		}
	}

	void Start () {

		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.setIsDebug(true);
		
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
				
				if(PlayerPrefs.GetInt("AdsRemoved") == 0){
					AdBuddizBinding.SetAndroidPublisherKey ("YOUR_ADBUDDIZ_PUBLISHER_KEY");

					// Random.Range with int arguments excludes the upper bound, so randNo is 1, 2
					// or 3, each with about a third of the chance.
					int randNo = UnityEngine.Random.Range(1,4);
					if(randNo==1){
						StartApp.StartAppWrapper.init();
						StartApp.StartAppWrapper.loadAd();
						StartApp.StartAppWrapper.showAd();
					}
					else if(randNo==2){
						AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						AndroidJavaObject objActivity= jclass.GetStatic<AndroidJavaObject>("currentActivity");
						AndroidJavaClass jclass1= new AndroidJavaClass("io.display.unity3dplugin.ShowAds");
						jclass1.CallStatic("ShowAds",objActivity,"YOUR_DISPLAYIO_APP_ID","YOUR_DISPLAYIO_PLACEMENT_ID");
					}
					else{
						AdBuddizBinding.CacheAds();
						AdBuddizBinding.ShowAd();
					}
				}
	}

	void Update(){
		if(showAdNow==true && PlayerPrefs.GetInt("AdsRemoved") == 0){
			showAdNow=false;
			showAD();
		}

	}

	public void showAD(){
		AdBuddizBinding.ShowAd();
	}
}
