/*
 * Schedules Android local notifications through NotificationManager: a fixed series of five return
 * reminders rebuilt on each start, and one per loot crate timed to that crate's recovery. The live
 * instance keeps itself in the static instance field. Start must run before any send, since it
 * fills langManager, which both senders read for the localized message text. Reminders are reset
 * by cancelling their fixed IDs and scheduling them again, so each launch restarts every
 * reminder's countdown from now.
 */
using System;
using Assets.SimpleAndroidNotifications;
using SA.Common.Models;
using SmartLocalization;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationController : MonoBehaviour
    {
        private LanguageManager langManager;
        public static NotificationController instance;
        public void Start()
        {
            // A second copy removes only this component, leaving its GameObject and the first
            // instance in place.
            if (instance != null && instance != this)
            {
                Destroy(this);
                return;
            }
            instance = this;
            langManager = LanguageManager.Instance;
            // Clearing the five reminder IDs first keeps each launch from stacking on the previous
            // schedule; with the setting off they simply stay cancelled.
            Cancel();

            // The setting defaults to 1, so reminders are on until the key holds another value.
            if (PlayerPrefs.GetInt("Notif", 1) == 1)
            {
                // Delays are in seconds: 86400 is one day, giving reminders at 1, 3, 7, 14 and 28
                // days; the largest, 2419200, fits easily in an int.
                SendNotif(60 * 60 * 24, 111111);
                SendNotif(60 * 60 * 24 * 3, 333333);
                SendNotif(60 * 60 * 24 * 7, 777777);
                SendNotif(60 * 60 * 24 * 14, 141414);
                SendNotif(60 * 60 * 24 * 28, 303030);
            }
        }
        public void Cancel()
        {
            NotificationManager.Cancel(111111);
            NotificationManager.Cancel(333333);
            NotificationManager.Cancel(777777);
            NotificationManager.Cancel(141414);
            NotificationManager.Cancel(303030);
        }
        /// <summary>
        /// time is a delay in seconds and id is the key that Cancel later uses to remove the
        /// notification.
        /// </summary>
        public void SendNotif(int time, int id)
        {
            NotificationParams config = new NotificationParams();
            config.Id = id;
            config.Delay = TimeSpan.FromSeconds(time);
            config.Title = "Off-road Travel";
            config.Message = langManager.GetTextValue("backToGame");
            config.Ticker = "Off-road Travel";
            config.Sound = true;
            config.Vibrate = true;
            config.Vibration = new int[] { 300, 300, 300 };
            config.Light = true;
            config.LightOnMs = 1000;
            config.LightOffMs = 1000;
            config.LightColor = Color.red;
            config.SmallIcon = NotificationIcon.Suv;
            config.SmallIconColor = new Color(0, 0.5f, 0);
            config.LargeIcon = "app_icon";
            config.ExecuteMode = NotificationExecuteMode.Inexact;
            config.CallbackData = "notification created at " + DateTime.Now;
            NotificationManager.SendCustom(config);
        }

        /// <summary>
        /// The crate's own ID_Notification is the key, so CancelNotifForCrate can later withdraw
        /// exactly this notification.
        /// </summary>
        public void SendNotifForCrate(CrateData crateData)
        {
            SendNotif_Crate(crateData.GetTimeRecoveryInSeconds(), crateData.ID_Notification);
        }
        public void CancelNotifForCrate(CrateData crateData)
        {
            Cancel_Crate(crateData);
        }
        /// <summary>
        /// Same settings as SendNotif except for the message key.
        /// </summary>
        private void SendNotif_Crate(int time, int id)
        {
            NotificationParams config = new NotificationParams();
            config.Id = id;
            config.Delay = TimeSpan.FromSeconds(time);
            config.Title = "Off-road Travel";
            config.Message = langManager.GetTextValue("LootBoxReady");
            config.Ticker = "Off-road Travel";
            config.Sound = true;
            config.Vibrate = true;
            config.Vibration = new int[] { 300, 300, 300 };
            config.Light = true;
            config.LightOnMs = 1000;
            config.LightOffMs = 1000;
            config.LightColor = Color.red;
            config.SmallIcon = NotificationIcon.Suv;
            config.SmallIconColor = new Color(0, 0.5f, 0);
            config.LargeIcon = "app_icon";
            config.ExecuteMode = NotificationExecuteMode.Inexact;
            config.CallbackData = "notification created at " + DateTime.Now;
            NotificationManager.SendCustom(config);
        }

        private void Cancel_Crate(CrateData crateData)
        {
            NotificationManager.Cancel(crateData.ID_Notification);
        }
    }
}
