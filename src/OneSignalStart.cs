/*
 * Starts OneSignal push notifications with an opened-notification handler and shows notifications
 * that arrive while the app is in focus.
 */
using UnityEngine;

public class OneSignalStart : MonoBehaviour
{
    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }
    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
