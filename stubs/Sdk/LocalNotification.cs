// Stand-in for the device's local-notification plug-in: it keeps the scheduled notifications in a
// list and logs each call; nothing is shown on the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotification
{
	public static class LocalNotificationManager
	{
		static readonly List<(string title, string text, DateTime due)> scheduled = new List<(string, string, DateTime)>();

		public static void CancelAllNotification()
		{
			Debug.Log("LocalNotificationManager.CancelAllNotification(): " + scheduled.Count + " cancelled");
			scheduled.Clear();
		}

		public static void SetNotification(string title, int seconds, string text)
		{
			var due = DateTime.Now.AddSeconds(seconds);
			scheduled.Add((title, text, due));
			Debug.Log("LocalNotificationManager.SetNotification(" + title + ", " + seconds + ", " + text + "): due " + due.ToString("s") + ", " + scheduled.Count + " scheduled");
		}
	}
}
