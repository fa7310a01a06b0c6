/*
 * Shows a countdown to a fixed Unix-time offer deadline on two timer labels and a pumpkin count
 * out of 50. A window opens on selected values of the stored "openMenu" counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class HalloweenController : MonoBehaviour {

    public static HalloweenController instance;

    public Text[] timers;
    public GameObject win, button;
    public Text count;

    long closeOfferTime = 1541375999;

	void Awake ()
    {
        instance = this;
        
        int openMenu = ObscuredPrefs.GetInt("openMenu",0);

        if (openMenu == 2 || openMenu == 4 || openMenu == 6 || openMenu == 8 || openMenu == 10)
        {
            win.SetActive(true);
        }

        count.text = ObscuredPrefs.GetInt("Pumpkins", 0) + "/50" ;
    }

    void Update()
    {
        // Seconds since 1970 are taken from local time, DateTime.Now.
        long now = (long)((System.DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);

        long leftTime = closeOfferTime - now;

        // Once the deadline passes, the window and button are hidden every frame.
        if (leftTime < 0)
        {
            win.SetActive(false);
            button.SetActive(false);
            return;
        }

        // For example, 90061 seconds left gives 1 day, 3661 seconds left over, then 1 hour, 1
        // minute and 1 second: "1d. 1h. 1m. 1".
        int days = (int)leftTime / 86400;
        int hours = (int)(leftTime - days * 86400) / 3600;
        int minutes = (int)(leftTime - days * 86400 - hours * 3600) / 60;
        int seconds = (int)(leftTime - days * 86400 - hours * 3600 - (minutes * 60));

        timers[0].text = days + "d. " + hours + "h. " + minutes + "m. " + seconds + "";
        timers[1].text = timers[0].text;
    }
}
