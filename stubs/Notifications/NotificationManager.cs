// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): NotificationManager prints
// the local notification it would schedule or cancel; nothing is ever shown.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Suv }

	public enum NotificationExecuteMode { Inexact }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public int[] Vibration;
		public bool Light;
		public int LightOnMs;
		public int LightOffMs;
		public Color LightColor;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
		public NotificationExecuteMode ExecuteMode;
		public string CallbackData;
	}

	public static class NotificationManager
	{
		public static int SendCustom(NotificationParams notificationParams)
		{
			// Of all the parameters only Id, Delay, Title and Message are read, and only to be
			// logged.
			Debug.Log("[Notifications] schedule #" + notificationParams.Id + " in " + notificationParams.Delay
				+ ": " + notificationParams.Title + " - " + notificationParams.Message);
			return notificationParams.Id;
		}

		public static void Cancel(int id)
		{
			Debug.Log("[Notifications] cancel #" + id);
		}
	}
}
