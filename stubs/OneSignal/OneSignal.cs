// Stand-in for the OneSignal Unity SDK 2.x (global OneSignal builder API): init prints what it would
// register; no push notification ever arrives, so the opened handler is kept but never called.
using UnityEngine;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
	public enum OSInFocusDisplayOption { InAppAlert, Notification }

	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	static OSInFocusDisplayOption displayType = OSInFocusDisplayOption.InAppAlert;

	public static OSInFocusDisplayOption inFocusDisplayType
	{
		get { return displayType; }
		set
		{
			displayType = value;
			Debug.Log("[OneSignal] in-focus display: " + value);
		}
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		return new UnityBuilder { appID = appID };
	}

	public class UnityBuilder
	{
		internal string appID;
		internal NotificationOpened notificationOpened;

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			notificationOpened = inNotificationOpenedDelegate;
			return this;
		}

		public void EndInit()
		{
			Debug.Log("[OneSignal] init " + appID);
		}
	}
}
