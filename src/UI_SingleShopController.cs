/*
 * Drives the shop: a main window with coins, cars and offers tabs, plus a detail panel for each
 * car pack. Prices and purchases go through IAPManager by product id. Ownership of each car pack
 * is read from ObscuredPrefs flags, and bought packs have their buy buttons hidden. In the car
 * arrays, indices 0 to 3 mean SUVs, trucks, tractors and WARs; in the coin arrays they mean the
 * normal, medium, big and epic bundles. OpenMainWindow works again only after SetClose has cleared
 * the opened flag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine.UI;

public class UI_SingleShopController : MonoBehaviour
{
    public EMOpenCloseMotion mainWindow;
    public GameObject[] objs;

    //Animations
    public EMOpenCloseMotion coinsAnimation;
    public EMOpenCloseMotion carsAnimation;
    public EMOpenCloseMotion carPackAnimation;
    public EMOpenCloseMotion offersAnimation;

    public GameObject[] activeButtons;

    //cars and coins
    public GameObject[] btnBuyCars;
    public  Text[] priceCars;
    public Text[] priceCoins;

    //packCar
    public Text pricePack;
    public GameObject btnBuyPack;
    public Text namePack;
    public Text descPack;
   

    public bool opened = false;
    public GameObject[] suvs;
    public GameObject[] trucks;
    public GameObject[] tractors;
    public GameObject[] wars;

    /// <summary>
    /// Assigned in Start rather than Awake, so other scripts can reach it only after this object's
    /// Start has run.
    /// </summary>
    public static UI_SingleShopController instance;

    // Use this for initialization
	void Start () {
        instance = this;
        // Owned packs lose their buy buttons here; later purchases show up only when
        // UpdateStatusCars is called again.
        UpdateStatusCars();
    }

    public void UpdateStatusCars()
    {
        // The flag keys are "SUVsPack", "TRUCKsPack", "TRACKTORsPack" and "WARsPack"; they differ
        // from the product ids "SUVs", "TRUCKs", "TRACTORs" and "WARs".
        btnBuyCars[0].SetActive(!ObscuredPrefs.GetBool("SUVsPack", false));
        btnBuyCars[1].SetActive(!ObscuredPrefs.GetBool("TRUCKsPack", false));
        btnBuyCars[2].SetActive(!ObscuredPrefs.GetBool("TRACKTORsPack", false));
        btnBuyCars[3].SetActive(!ObscuredPrefs.GetBool("WARsPack", false));
    }

    /// <summary>
    /// Each label shows whatever price string IAPManager returns for its product id. This runs each
    /// time the main window opens, so the prices are refreshed then.
    /// </summary>
    public void SetPrices()
    {
        //coins
        priceCoins[0].text = IAPManager.instance.GetPriceID("NORMAL_SINGL");
        priceCoins[1].text = IAPManager.instance.GetPriceID("MEDIUM_SINGL");
        priceCoins[2].text = IAPManager.instance.GetPriceID("BIG_SINGL");
        priceCoins[3].text = IAPManager.instance.GetPriceID("EPIC_SINGL");
        //cars
        priceCars[0].text = IAPManager.instance.GetPriceID("SUVs");
        priceCars[1].text = IAPManager.instance.GetPriceID("TRUCKs");
        priceCars[2].text = IAPManager.instance.GetPriceID("TRACTORs");
        priceCars[3].text = IAPManager.instance.GetPriceID("WARs");
    }

    public void buyCoins(int i)
    {
        // Any index outside 0 to 3 starts no purchase.
        if (i == 0)
        {
            IAPManager.instance.OnPurchaseClicked("NORMAL_SINGL");
        }
        if (i == 1)
        {
            IAPManager.instance.OnPurchaseClicked("MEDIUM_SINGL");
        }
        if (i == 2)
        {
            IAPManager.instance.OnPurchaseClicked("BIG_SINGL");
        }
        if (i == 3)
        {
            IAPManager.instance.OnPurchaseClicked("EPIC_SINGL");
        }
    }

    public void buyCars(int i)
    {
        // Calling this for a pack whose flag is already set starts no purchase.
        if (i == 0 && !ObscuredPrefs.GetBool("SUVsPack", false))
        {
            IAPManager.instance.OnPurchaseClicked("SUVs");
        }
        if (i == 1 && !ObscuredPrefs.GetBool("TRUCKsPack", false))
        {
            IAPManager.instance.OnPurchaseClicked("TRUCKs");
        }
        if (i == 2 && !ObscuredPrefs.GetBool("TRACKTORsPack", false))
        {
            IAPManager.instance.OnPurchaseClicked("TRACTORs");
        }
        if (i == 3 && !ObscuredPrefs.GetBool("WARsPack", false))
        {
            IAPManager.instance.OnPurchaseClicked("WARs");
        }
    }

    public void SetClose()
    {
       // Must be called when the main window closes; until then every OpenMainWindow call is
       // ignored.
       opened = false;
    }

    public void OpenMainWindow()
    {
        // While the flag is set, a repeated open leaves the showing window and its motion alone.
        if (!opened)
        {
            opened = true;
            mainWindow.gameObject.SetActive(true);
            mainWindow.Open(mainWindow.motionName);
            SetPrices();

            objs[0].SetActive(false);
            objs[1].SetActive(false);
        }
    }

    //cars pack
    public void OpenPackInfo(int typePack)
    {
        
        carPackAnimation.gameObject.SetActive(true);
        carPackAnimation.Open(carPackAnimation.motionName);

        // All four model groups are hidden first, so only the chosen pack's models stay visible.
        foreach(GameObject o in suvs) o.SetActive(false);
        foreach (GameObject o in wars) o.SetActive(false);
        foreach (GameObject o in trucks) o.SetActive(false);
        foreach (GameObject o in tractors) o.SetActive(false);

        // typePack 0 to 3 selects SUVs, trucks, tractors or WARs; any other value falls back to
        // the SUV pack.
        switch (typePack)
        {
            case 0:
                namePack.text = Localisation.instance.GetText("packSUVs");
                descPack.text = Localisation.instance.GetText("packSUVsDesc");
                pricePack.text = IAPManager.instance.GetPriceID("SUVs");
                // The buy button shows only while the pack's flag is unset.
                btnBuyPack.SetActive(!ObscuredPrefs.GetBool("SUVsPack", false));
                foreach (GameObject o in suvs) o.SetActive(true);
                break;
            case 1:
                namePack.text = Localisation.instance.GetText("packTrucks");
                descPack.text = Localisation.instance.GetText("packTrucksDec");
                pricePack.text = IAPManager.instance.GetPriceID("TRUCKs");
                btnBuyPack.SetActive(!ObscuredPrefs.GetBool("TRUCKsPack", false));
                foreach (GameObject o in trucks) o.SetActive(true);
                break;
            case 2:
                namePack.text = Localisation.instance.GetText("packTractors");
                descPack.text = Localisation.instance.GetText("packTractorsDesc");
                pricePack.text = IAPManager.instance.GetPriceID("TRACTORs");
                btnBuyPack.SetActive(!ObscuredPrefs.GetBool("TRACKTORsPack", false));
                foreach (GameObject o in tractors) o.SetActive(true);
                break;
            case 3:
                namePack.text = Localisation.instance.GetText("packWars");
                descPack.text = Localisation.instance.GetText("packWarsDesc");
                pricePack.text = IAPManager.instance.GetPriceID("WARs");
                btnBuyPack.SetActive(!ObscuredPrefs.GetBool("WARsPack", false));
                foreach (GameObject o in wars) o.SetActive(true);
                break;
            default:
                namePack.text = Localisation.instance.GetText("packSUVs");
                descPack.text = Localisation.instance.GetText("packSUVsDesc");
                pricePack.text = IAPManager.instance.GetPriceID("SUVs");
                btnBuyPack.SetActive(!ObscuredPrefs.GetBool("SUVsPack", false));
                foreach (GameObject o in suvs) o.SetActive(true);
                break;
        }
    }

    public void OpenWindow(string id)
    {
        // Every tab is closed and hidden before the requested one opens, so at most one shows. An
        // id other than "coins", "cars" or "offers" leaves all three closed.
        coinsAnimation.SetStateToClose(coinsAnimation.motionName);
        carsAnimation.SetStateToClose(carsAnimation.motionName);
        offersAnimation.SetStateToClose(offersAnimation.motionName);
       
        coinsAnimation.gameObject.SetActive(false);
        carsAnimation.gameObject.SetActive(false);
        offersAnimation.gameObject.SetActive(false);
        
        // activeButtons indices are 0 for coins, 1 for cars and 2 for offers.
        activeButtons[0].SetActive(false);
        activeButtons[2].SetActive(false);
        activeButtons[1].SetActive(false);

        if (id == "coins")
        {
            activeButtons[0].SetActive(true);
            coinsAnimation.gameObject.SetActive(true);
            coinsAnimation.Open(coinsAnimation.motionName);
        }
        if (id == "cars")
        {
            activeButtons[1].SetActive(true);
            carsAnimation.gameObject.SetActive(true);
            carsAnimation.Open(carsAnimation.motionName);
        }
        if (id == "offers")
        {
            activeButtons[2].SetActive(true);
            offersAnimation.gameObject.SetActive(true);
            offersAnimation.Open(offersAnimation.motionName);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
