// Stand-in for Supersonic's offerwall (an ad service): it answers as an offerwall on which nothing
// is ever completed. init succeeds, show opens and then closes the wall, and asking for the credits
// gives 0. Each call is logged with its arguments; nothing is shown or sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SupersonicError
{
	readonly string description;

	public SupersonicError(string description) { this.description = description; }
	public string getDescription() { return description; }
}

public class Supersonic
{
	static readonly Supersonic agent = new Supersonic();
	int totalCredits;

	public static Supersonic Agent { get { return agent; } }

	public void initOfferwall(string appKey, string userId)
	{
		Debug.Log("Supersonic.initOfferwall(" + appKey + ", " + userId + ")");
		SupersonicEvents.RaiseInitSuccess();
	}

	public void showOfferwall()
	{
		Debug.Log("Supersonic.showOfferwall()");
		SupersonicEvents.RaiseOpened();
		SupersonicEvents.RaiseClosed();
	}

	/// <summary>No offer was completed on the wall, so nothing is credited.</summary>
	public void getOfferwallCredits()
	{
		Debug.Log("Supersonic.getOfferwallCredits()");
		var credits = 0;
		totalCredits += credits;
		SupersonicEvents.RaiseAdCredited(new Dictionary<string, object> { { "credits", credits }, { "totalCredits", totalCredits } });
	}
}

#pragma warning disable 67 // the failure events are declared for the game's handlers; nothing here fails
public static class SupersonicEvents
{
	public static event Action onOfferwallInitSuccessEvent;
	public static event Action<SupersonicError> onOfferwallInitFailEvent;
	public static event Action onOfferwallOpenedEvent;
	public static event Action<SupersonicError> onOfferwallShowFailEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
	public static event Action<SupersonicError> onGetOfferwallCreditsFailEvent;
	public static event Action onOfferwallClosedEvent;

	internal static void RaiseInitSuccess()
	{
		Debug.Log("SupersonicEvents.onOfferwallInitSuccessEvent()");
		if (onOfferwallInitSuccessEvent != null) onOfferwallInitSuccessEvent();
	}

	internal static void RaiseOpened()
	{
		Debug.Log("SupersonicEvents.onOfferwallOpenedEvent()");
		if (onOfferwallOpenedEvent != null) onOfferwallOpenedEvent();
	}

	internal static void RaiseClosed()
	{
		Debug.Log("SupersonicEvents.onOfferwallClosedEvent()");
		if (onOfferwallClosedEvent != null) onOfferwallClosedEvent();
	}

	internal static void RaiseAdCredited(Dictionary<string, object> dict)
	{
		Debug.Log("SupersonicEvents.onOfferwallAdCreditedEvent(credits=" + dict["credits"] + ", totalCredits=" + dict["totalCredits"] + ")");
		if (onOfferwallAdCreditedEvent != null) onOfferwallAdCreditedEvent(dict);
	}
}
#pragma warning restore 67
