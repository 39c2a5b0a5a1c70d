// Stand-in for the Flurry analytics plug-in: the singleton the game reaches as
// Analytics.Flurry.Instance. Each call is logged; nothing is sent.
using UnityEngine;

namespace Analytics
{
	public class Flurry : MonoSingleton<Flurry>
	{
		public void StartSession(string iosApiKey, string androidApiKey)
		{
			Debug.Log("Flurry.StartSession(" + iosApiKey + ", " + androidApiKey + ")");
		}

		public void LogEvent(string eventName)
		{
			Debug.Log("Flurry.LogEvent(" + eventName + ")");
		}
	}
}
