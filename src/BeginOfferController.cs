/*
 * Runs a time-limited starter offer. On first run, Awake stores a deadline in ObscuredPrefs as
 * seconds since 1970, set 172800 seconds (48 hours) ahead, and it opens the offer window
 * automatically on certain values of the saved "openMenu" count. Update shows the remaining time
 * on both timer labels and hides the button once the deadline passes. CheckOffer also hides the
 * button after a purchase or at high "exp".
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BeginOfferController : MonoBehaviour {

	public GameObject btnOpenOffer;
	public GameObject winOffer;
	public EMOpenCloseMotion animationOffer;
	public Text [] timers;
	private long closeOfferTime;
    public Text price;

	public static BeginOfferController instance;
	// Use this for initialization
	void Awake () {
		instance = this;
        closeOfferTime = ObscuredPrefs.GetLong("timeCloseOffer", 0);
		if(closeOfferTime==0)
		{
					ObscuredPrefs.SetLong("timeCloseOffer",(long) System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds + 172800);
		}
        // Read again so the field holds the deadline that was just written on first run.
        closeOfferTime = ObscuredPrefs.GetLong("timeCloseOffer", 0);
        ObscuredPrefs.Save();
        int openMenu = ObscuredPrefs.GetInt("openMenu", 0);

        if(openMenu == 3 || openMenu == 5 || openMenu == 8 || openMenu == 10 || openMenu == 12)
        {
            if (instance) instance.OpenOffer();
        }
		
        
	}

	void Update()
    {
        long currentTime = (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        long tick = closeOfferTime - currentTime;
        if(tick < 0)
        {
            btnOpenOffer.SetActive(false);
        }else
        {
            // Splits the remaining seconds into hours, minutes and seconds; for example 3725 gives
            // 1 h. 2 m. 5 sec.
            long hours = tick / 3600;
            long min = (tick - (hours*3600)) / 60;
            long sec = (tick - (hours*3600) - (min*60));
            timers[0].text = hours + " h. " + min + " m. " + sec + " sec.";
            timers[1].text = timers[0].text;
        }
    }
    public bool CheckOffer()
    {
        bool result = true;
        long currentTime = (long)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        int exp = ObscuredPrefs.GetInt("exp", 0);
        if(IAPManager.instance)
        {
            price.text = IAPManager.instance.GetPriceID("START");
        }
        // The offer ends if any of these holds: the deadline has passed, the START product already
        // has a receipt, or exp is above 39999.
        if(currentTime > closeOfferTime ||
           (IAPManager.instance && IAPManager.instance.controller.products.WithID("START").hasReceipt) ||
           exp > 39999)
        {
            btnOpenOffer.SetActive(false);
            result = false;
        }
        return result;
    }
    public void Buy()
    {
        // Requires IAPManager to exist; unlike CheckOffer, this does not test it for null.
        IAPManager.instance.OnPurchaseClicked("START");

    }
    public void OpenOffer()
    {
        if(CheckOffer())
        {
            winOffer.SetActive(true);
            animationOffer.gameObject.SetActive(true);
            animationOffer.Open("Motion818fe");
        }
        
    }
    
}
