/*
 * Manages multiplayer tickets stored in ObscuredPrefs under "tickets", which default to 3.
 * OnEnable reads the count, refills it once per calendar day, and shows either the price panel or
 * the not-ready marks, depending on whether stored experience reaches 3000. JoinRoom spends one
 * ticket and a rewarded ad adds two. PlayMP shows the connecting view only while the stored count
 * is above zero.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class UI_Multyplayer : MonoBehaviour {

    public Text countTicketsText;
    public GameObject[] notReady;
    public GameObject panelPrice, dontHaveTicket;

    int countTickets;
    public GameObject connecting;
    public GameObject error;
    public static UI_Multyplayer instance;
    
    void Start () {
        // Assigned in Start rather than Awake, so instance stays unset until this object's first
        // frame.
        instance = this;
	}

    void OnEnable()
    {
        connecting.SetActive(false);
        // Read before GetStatusTickets, which works on this field when the day changes.
        countTickets = ObscuredPrefs.GetInt("tickets", 3);

        countTicketsText.text = countTickets + "";
        GetStatusTickets();

        bool isReady = true;
        // Experience of 2999 shows the not-ready marks and hides the price panel; 3000 does the
        // reverse.
        if (ObscuredPrefs.GetInt("exp", 0) < 3000)
        {
            isReady = false;
        }
        foreach (var item in notReady)
        {
            item.SetActive(!isReady);
        }
        panelPrice.SetActive(isReady);
    }

    public void JoinRoom()
    {
        // Rereads the stored count so the decrement applies to the saved value; for example, 3
        // becomes 2.
        countTickets = ObscuredPrefs.GetInt("tickets", 3);

        countTickets--;
        countTicketsText.text = countTickets + "";
        ObscuredPrefs.SetInt("tickets", countTickets);
        ObscuredPrefs.Save();

    }
    
    /// <summary>
    /// Compares the calendar day as days since year 1. The default 50 matches no recent day, so the
    /// first run always refills. Counts of 2 or less are raised to 3; higher counts are kept.
    /// </summary>
    public void GetStatusTickets()
    {
        if ((System.DateTime.Today - System.DateTime.MinValue).Days != ObscuredPrefs.GetInt("ticketsDay", 50))
        {
            ObscuredPrefs.SetInt("ticketsDay", (System.DateTime.Today - System.DateTime.MinValue).Days);

            if (countTickets <= 2)
            {
                countTickets = 3;
            }

            ObscuredPrefs.SetInt("tickets", countTickets);
            countTicketsText.text = countTickets + "";
            ObscuredPrefs.Save();
        }
    }

    public void AddTickets()
    {
        // Removing the handler before adding it keeps _addTicket attached once, however often this
        // is tapped.
        AdsManager.instance.AdsFinished -= _addTicket;
        AdsManager.instance.AdsFinished += _addTicket;
        AdsManager.instance.RewardedAds();
    }
    public void _addTicket()
    {
        AdsManager.instance.AdsFinished -= _addTicket;
 
        if (GoogleAnalyticsV4.instance)
            GoogleAnalyticsV4.instance.LogEvent("game", "mp", "ad", 1);
             
        // Rereads the stored count before adding, so 1 becomes 3.
        countTickets = ObscuredPrefs.GetInt("tickets", 3);
        countTickets += 2;
        ObscuredPrefs.SetInt("tickets", countTickets);
        ObscuredPrefs.Save();
        countTicketsText.text = countTickets + "";
    }

    public void PlayMP()
    {
        // Tests the stored count, not the field.
        if (ObscuredPrefs.GetInt("tickets", 3) > 0)
        {
            if (GoogleAnalyticsV4.instance)
                GoogleAnalyticsV4.instance.LogEvent("game", "mp", "start", 1);

            connecting.SetActive(true);
        }
        else
        {
            dontHaveTicket.SetActive(true);
        }

        return;
    }

    void Update () {
		
	}
}
