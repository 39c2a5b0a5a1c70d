using UnityEngine;
using LocalNotification;

public class Notificator : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		RegisterNotifications();
	}
	
	// Update is called once per frame
	void Update () {
	
		
	
	}
	void RegisterNotifications()
	{
		LocalNotificationManager.CancelAllNotification();
		LocalNotificationManager.SetNotification("Come play with us!", 172800, "We miss you...");
	}
}
