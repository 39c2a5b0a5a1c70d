// Stand-ins for the ad and install-tracking plug-ins the game calls: AdBuddiz (interstitials),
// StartApp (ads), AppsFlyer (install tracking) and Voluum (install and conversion reports).
// Each call is logged with its arguments; no ad is shown and nothing is sent.
using UnityEngine;

public static class AdBuddizBinding
{
	public static void SetAndroidPublisherKey(string publisherKey)
	{
		Debug.Log("AdBuddizBinding.SetAndroidPublisherKey(" + publisherKey + ")");
	}

	public static void CacheAds()
	{
		Debug.Log("AdBuddizBinding.CacheAds()");
	}

	public static void ShowAd()
	{
		Debug.Log("AdBuddizBinding.ShowAd()");
	}
}

namespace StartApp
{
	public static class StartAppWrapper
	{
		public static void init()
		{
			Debug.Log("StartAppWrapper.init()");
		}

		public static void loadAd()
		{
			Debug.Log("StartAppWrapper.loadAd()");
		}

		public static void showAd()
		{
			Debug.Log("StartAppWrapper.showAd()");
		}
	}
}

public static class AppsFlyer
{
	public static void init(string devKey)
	{
		Debug.Log("AppsFlyer.init(" + devKey + ")");
	}

	public static void setAppID(string appId)
	{
		Debug.Log("AppsFlyer.setAppID(" + appId + ")");
	}

	public static void setIsDebug(bool isDebug)
	{
		Debug.Log("AppsFlyer.setIsDebug(" + isDebug + ")");
	}

	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		Debug.Log("AppsFlyer.loadConversionData(" + callbackObject + ", " + callbackMethod + ", " + callbackFailedMethod + ")");
	}
}

public class VoluumBinding
{
	public void ReportInstall()
	{
		Debug.Log("VoluumBinding.ReportInstall()");
	}

	public void ReportConversion(string payout)
	{
		Debug.Log("VoluumBinding.ReportConversion(" + payout + ")");
	}
}
