/*
 * Drives the garage menu. Awake loads money, experience and record from ObscuredPrefs, counts menu
 * loads and sets the sign-in and ad-purchase buttons; Start shows a newly received car and may
 * start the tutorial. The money field mirrors the stored "money" key: each method that pays or
 * charges writes the key, saves and reads it back, so the field and the store agree. Ad rewards
 * all follow one pattern: unhook the handler, hook it to AdsManager.AdsFinished, then request a
 * rewarded ad, and the handler unhooks itself when it pays. Update redraws money every frame, and
 * also the offline and online fuel counters once Playfab data is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Garage_controller : MonoBehaviour
{
    public UnityEngine.UI.Text fuelLevel, winchLevel, speedLevel, powerLevel;

    public UnityEngine.UI.Image winchProgress, fuelProgress, powerProgress, speedProgress;

    public UnityEngine.UI.Text fuelPrice, winchPrice, speedPrice, powerPrice;

    public Text carName, newCar_carName;

    public UnityEngine.UI.Image newCar_carIcon;

    public GameObject newCar;

    /// <summary>
    /// Set in Awake, so a later instance of this menu replaces an earlier one.
    /// </summary>
    public static UI_Garage_controller instance;

    public GameObject winUpgrade;
    public GameObject winColor;
    public GameObject winMain;
    public GameObject winCars;
    public GameObject winLevels;
    public GameObject winLoad;
    public GameObject winLoadDailyMode;
    public GameObject winShop;
    public GameObject winShopGold;
    public GameObject winShopMoney;
    public GameObject winRate;
    public GameObject winMPv2;
    public GameObject winHead;
    public GameObject winNeedLoginGPS;
    public GameObject winDailyMode;
    public GameObject winDailyRewards;
    public GameObject winLogin;
    public GameObject winLoginError;
    public GameObject winNewVersion;
    public GameObject winMP_ModesGame;
    public GameObject win_NewCar;

    public GameObject noMoney;

    public UnityEngine.UI.Text moneyText;
    /// <summary>
    /// Kept equal to the stored "money" key by rereading it after every write; Update prints it
    /// each frame, so changes show up without a separate refresh.
    /// </summary>
    public ObscuredInt money = 0;
    [HideInInspector]
    public ObscuredInt exp = 0;
    public ObscuredInt fuel = 10;
    /// <summary>
    /// Loaded in Awake and used only for the record label.
    /// </summary>
    ObscuredInt record = 0;

    public UnityEngine.UI.Text expText, fuelText, recordText;

    public GameObject lockCar;
    public UnityEngine.UI.Text priceCar;

    public GameObject panelUpg;
    public GameObject btnPlay;
    public GameObject waitCar;

    public UnityEngine.UI.Text sumDistance;
    public UnityEngine.UI.Text price;
    public UnityEngine.UI.Text textPriceMaps;

    public GameObject[] loadScreens;
    public GameObject btnDisableAds;
    public GameObject buyedAds;
    public GameObject btnUnlockMaps;

    public GameObject btnSignIn;
    public GameObject btnSignOut;

    public GameObject btnSignInGameCenter;
    public GameObject btnBuyLevels;
    public GameObject btnGetFreeUpgradeMoney;
    public GameObject btnPlayMPOpen;
    public GameObject rewardedBlock, btnBeginOffer;

    public UIMP_MainMenu uimp_MainMenu;

    bool subFreeMoney;
    float timerSubFreeMoney;
    /// <summary>
    /// While true, Update counts timerBlock down and then hides rewardedBlock and clears the flag.
    /// </summary>
    private bool block;
    [HideInInspector]
    public string curUpg;





    public EMOpenCloseMotion upgAnim;

    public void ShowAd()
    {
        AdsManager.instance.ShowAds();
    }
    /// <summary>
    /// Acts only below 4000 money: it shows the button when a rewarded video is loaded and hides it
    /// otherwise. At 4000 or more, the button keeps whatever state it had.
    /// </summary>
    public void CheckGreeMoney()
    {
        if (money < 4000)
        {
            btnGetFreeUpgradeMoney.SetActive(AdmobAdsController.instance.rewardBasedVideo.IsLoaded());
        }
    }
    public void ShowLeaderBoard()
    {
        AchievementSet.instance.ShowLeaderboard();
    }
    /// <summary>
    /// Unsubscribing before subscribing keeps PayFreeUpgradeMoney attached once, so repeated taps cannot pay the
    /// reward several times for one ad.
    /// </summary>
    public void GetFreeMoneyUpg()
    {
        AudioController.instance.Play("click");

        AdsManager.instance.AdsFinished -= PayFreeUpgradeMoney;
        AdsManager.instance.AdsFinished += PayFreeUpgradeMoney;
        AdsManager.instance.RewardedAds();
    }
    /// <summary>
    /// Unhooks itself first so later ads do not pay again. Pays 2000,
    /// e.g. 1500 becomes 3500.
    /// </summary>
    void PayFreeUpgradeMoney()
    {
        AdsManager.instance.AdsFinished -= PayFreeUpgradeMoney;

        ObscuredPrefs.SetInt("money", money + 2000);
        ObscuredPrefs.Save();
        // Reading back after saving keeps the field equal to the stored value.
        money = ObscuredPrefs.GetInt("money", 0);
        btnGetFreeUpgradeMoney.SetActive(false);
    }
    public void DeleteAll()
    {
        // Wipes every PlayerPrefs key, not only the ones this menu uses.
        PlayerPrefs.DeleteAll();
    }




    public void Restore()
    {
        IAPManager.instance.RestorePurchases();
    }

    public void Buy()
    {
        IAPManager.instance.OnPurchaseClicked("CARS");
    }
    public void BuyUnlockMaps()
    {
        IAPManager.instance.OnPurchaseClicked("MAPS");
    }

    public void BuyDisableAds()
    {
        IAPManager.instance.OnPurchaseClicked("ADS");
    }


    public void Click()
    {
        AudioController.instance.Play("click");
    }

    public void Lang()
    {
        SmartLocalization.Localisation.instance.ChoseLang();
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=com.example.game");
    }

    public void Privacy()
    {
        Application.OpenURL("https://studio.example/politika/");
    }

    public void WriteLetter()
    {
        string email = "support@studio.example";
        // Subject and body are escaped separately so that the mailto query keeps its ? and &
        // separators intact; the body carries the device model and OS.
        string subject = MyEscapeURL("Предложения, пожелания, замечания");
        string body = MyEscapeURL("Введите ваше сообщение здесь\n\n\n\n________\n\nPlease Do Not Modify This\n\nModel: " + SystemInfo.deviceModel
           + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    public void OurGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void Exit()
    {
        Application.Quit();
    }

    void Awake()
    {
        instance = this;
        // Writing the loaded value straight back stores 0 on a first run, so the key exists from
        // here on.
        money = ObscuredPrefs.GetInt("money", 0);
        ObscuredPrefs.SetInt("money", money);

        exp = ObscuredPrefs.GetInt("exp", 0);

        record = ObscuredPrefs.GetInt("record", 0);


        // Only above 150000 experience is the collector achievement reported, and this happens
        // again on each menu load; the null check lets the menu run without AchievementSet.
        if (exp > 150000 && AchievementSet.instance)
            AchievementSet.instance.Collector();

        ObscuredPrefs.Save();
        expText.text = string.Empty + exp;
        // Starts blank; Update fills it once Playfab data is loaded and offline fuel is on.
        fuelText.text = string.Empty;


        recordText.text = string.Empty + record + " m.";
        sumDistance.text = string.Empty + ObscuredPrefs.GetInt("sumDist", 0) + " m.";

        // Counts menu loads across sessions. Loads 1 to 3 pass, the fourth opens the rating
        // window, and later loads keep counting past 4, so the window does not open again.
        int openMenu = ObscuredPrefs.GetInt("openMenu", 0);
        openMenu++;
        if (openMenu == 4)
        {
            winRate.SetActive(true);
        }
        ObscuredPrefs.SetInt("openMenu", openMenu);
        ObscuredPrefs.Save();

        // A Google Play user, or a guest still signed in to PlayFab from an earlier menu.
        if ((LoginGPS.instance && LoginGPS.instance.Authenticated) || (PlayfabController.instance && PlayfabController.instance.isLogin))
        {
            btnSignIn.SetActive(false);
            btnSignOut.SetActive(true);
        }

        // A bought ad removal swaps the purchase button for its bought mark.
        if (ObscuredPrefs.GetBool("DisableAds", false))
        {
            btnDisableAds.SetActive(false);
            buyedAds.SetActive(true);
        }
        // Hidden on every menu load.
        btnSignInGameCenter.SetActive(false);
    }

    /// <summary>
    /// Same unhook-then-hook pattern as the other rewards, so repeated taps pay once; GetFreeMoney
    /// pays 2000.
    /// </summary>
    public void FreeMoney()
    {
        AdsManager.instance.AdsFinished -= GetFreeMoney;
        AdsManager.instance.AdsFinished += GetFreeMoney;
        AdsManager.instance.RewardedAds();
    }

    public bool isNeedLoginForMP;
    public bool isNeedLogin;
    public GameObject vk_subMoney, vk;
    public void SignIn()
    {
        // Opens the login window when Google Play is present but offline, or when Playfab is
        // present and either not initialised or needing a connection. If neither singleton exists,
        // the condition is false and only the log line runs.
        if ((LoginGPS.instance && !LoginGPS.instance.isOnline) || (PlayfabController.instance && (!PlayfabController.instance.isInit || PlayfabController.instance.isNeedConnect)))
        {  
            Debug.Log("SignIn: " + (LoginGPS.instance != null) + ", " + (LoginGPS.instance && LoginGPS.instance.isOnline) + ", " + (PlayfabController.instance != null) + ", " + (PlayfabController.instance && PlayfabController.instance.isInit) + ", " + (PlayfabController.instance && PlayfabController.instance.isNeedConnect));
            winLogin.SetActive(true);
            // Marks a login requested from this menu; SignInCancel clears it.
            isNeedLogin = true;
            // Playfab initialisation starts together with the login window whenever Playfab
            // exists.
            if (PlayfabController.instance)
                PlayfabController.instance.Init();
        }
        else
        {
            Debug.Log("Уже залогинены!");
        }
    }
    /// <summary>
    /// Clears both pending-login flags, including the multiplayer one set by Click_MP_MainMenu, and
    /// hides the error window.
    /// </summary>
    public void SignInCancel()
    {
        isNeedLogin = false;
        isNeedLoginForMP = false;
        winLoginError.SetActive(false);
    }

    public void SignOut()
    {
        if (LoginGPS.instance.isOnline)
            LoginGPS.instance.logout();

        // Resetting the three Playfab flags returns it to the state that SignIn tests for, so the
        // next SignIn opens the login window again; ForgetAllCredentials drops the stored login.
        if (PlayfabController.instance.isInit)
        {
            PlayfabController.instance.isInit = false;
            PlayfabController.instance.isLogin = false;
            PlayfabController.instance.isNeedConnect = true;
            PlayFab.PlayFabClientAPI.ForgetAllCredentials();
        }
        
        // Swaps the buttons back; Click_MP_MainMenu reads btnSignIn being active as "not signed
        // in".
        btnSignIn.SetActive(true);
        btnSignOut.SetActive(false);
    }

    public void OpenSocial(string id)
    {
        // The "vk", "fb" and "inst" ids each pay 2000 once per profile, each guarded by its own
        // stored flag, while their link opens every time. "gp" only opens its link, and an unknown
        // id opens nothing but still refreshes the social reward state.
        switch (id)
        {
            case "vk":
                if (!ObscuredPrefs.GetBool("subMoney", false))
                {
                    // Rereads the stored balance before adding, so a stale field cannot overwrite
                    // a newer stored value. For example, stored 1500 becomes 3500.
                    money = ObscuredPrefs.GetInt("money", 0);
                    money += 2000;

                    ObscuredPrefs.SetBool("subMoney", true);
                    ObscuredPrefs.SetInt("money", money);
                    ObscuredPrefs.Save();
                }
                Application.OpenURL("https://vk.com/examplestudio");
                break;
            case "fb":
                if (!ObscuredPrefs.GetBool("subMoneyfb", false))
                {
                    money = ObscuredPrefs.GetInt("money", 0);
                    money += 2000;

                    ObscuredPrefs.SetBool("subMoneyfb", true);
                    ObscuredPrefs.SetInt("money", money);
                    ObscuredPrefs.Save();
                }
                Application.OpenURL("https://www.facebook.com/ExampleStudioGame");
                break;
            case "gp":
                Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
                break;
            case "inst":
                if (!ObscuredPrefs.GetBool("subMoneyinst", false))
                {
                    money = ObscuredPrefs.GetInt("money", 0);
                    money += 2000;

                    ObscuredPrefs.SetBool("subMoneyinst", true);
                    ObscuredPrefs.SetInt("money", money);
                    ObscuredPrefs.Save();
                }
                Application.OpenURL("https://www.instagram.com/examplestudio.games");
                break;
            default:
                break;
        }
        // Runs after any flag above may have been set, so the reward controller sees the new
        // state.
        SocialRewardController.instance.CheckActive();
    }

    public void Achive()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Pays 2000 on top of the current field, so 500 becomes 2500, and counts one shown ad in
    /// AdsManager.showResult.
    /// </summary>
    void GetFreeMoney()
    {
        subFreeMoney = false;
        AdsManager.instance.AdsFinished -= GetFreeMoney;
        if (AdsManager.instance)
            AdsManager.instance.showResult++;
        ObscuredPrefs.SetInt("money", money + 2000);
        ObscuredPrefs.Save();
        // Logs the reward along with the current garage car number.
        if (GoogleAnalyticsV4.instance)
            GoogleAnalyticsV4.instance.LogEvent("game", "freeMoney", "car " + GarageController.instance.currentCar, 1);
        money = ObscuredPrefs.GetInt("money", 0);
    }

    /// <summary>
    /// Rereads the stored money and deducts only when it covers the price. With 3000 money, a price
    /// of 2500 leaves 500 and returns true, while a price of 3500 changes nothing and returns
    /// false. A price equal to the balance is allowed and leaves 0.
    /// </summary>
    public bool Buy(int price)
    {
        money = ObscuredPrefs.GetInt("money", 0);
        if (price <= money)
        {
            ObscuredPrefs.SetInt("money", money - price);
            ObscuredPrefs.Save();
            money = ObscuredPrefs.GetInt("money", 0);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Shows rewardedBlock for 3 seconds; Update hides it when the timer runs out.
    /// </summary>
    public void BeginAds()
    {
        block = true;
        timerBlock = 3;
        rewardedBlock.SetActive(true);
    }
    /// <summary>
    /// BeginAds sets this to 3 before it is counted down, so the starting 4 is not what block runs
    /// on after BeginAds.
    /// </summary>
    float timerBlock = 4;
    void Update()
    {
        moneyText.text = string.Empty + money;

        if (block && timerBlock > 0)
        {
            timerBlock -= Time.deltaTime;
        }
        else if (block)
        {
            block = false;
            rewardedBlock.SetActive(false);
        }

        // Both fuel labels update only after Playfab data is loaded; until then they keep their
        // last text.
        if (PlayfabController.instance.isLoaded)
        {
            if (FuelTicketController.instance.isOnOffline)
            {
                // With 3 of 5 fuel and numAddFuel 1, this shows "3/5 +1 (timer)"; at 5 of 5 it
                // shows only "5/5".
                fuelText.text = string.Empty + FuelTicketController.instance.fuel_Single + "/" + FuelTicketController.instance.fuel_Single_Max;
                if (FuelTicketController.instance.fuel_Single < FuelTicketController.instance.fuel_Single_Max)
                    fuelText.text += " +" + FuelTicketController.instance.numAddFuel + " (" + FuelTicketController.instance.GetTimerAsString(Currency.FuelSingle) + ")";
            }
            else
            if (fuelText.text != string.Empty)
            {
                fuelText.text = string.Empty;
            }

            if (FuelTicketController.instance.isOnMP)
            {
                // Same format as the offline counter, but for online fuel and its own timer.
                mp_fuel.text = string.Empty + FuelTicketController.instance.fuel_MP + "/" + FuelTicketController.instance.fuel_MP_Max;
                if (FuelTicketController.instance.fuel_MP < FuelTicketController.instance.fuel_MP_Max)
                    mp_fuel.text += " +" + FuelTicketController.instance.numAddFuel + " (" + FuelTicketController.instance.GetTimerAsString(Currency.Fuel) + ")";
            }
            else
            if (mp_fuel.text != string.Empty)
            {
                mp_fuel.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// "color" opens the paint window in place of the car list. Any other name opens the upgrade
    /// window, rechecks the free-money button and plays the open motion.
    /// </summary>
    public void OpenWinUpgrade(string upgr)
    {
        AudioController.instance.Play("click");
        curUpg = upgr;
        Debug.Log(curUpg);
        if (upgr == "color")
        {
            winColor.SetActive(true);
            winCars.SetActive(false);
        }
        else
        {
            winUpgrade.SetActive(true);
            CheckGreeMoney();
            upgAnim.Open("Motione8909");
        }
    }

    void Start()
    {
        UpdateMPText();

        // Set when a new car was received; the popup shows its name and icon.
        if (PlayerInfo.newCar != null)
            {
                newCar.SetActive(true);
                newCar_carName.text = PlayerInfo.newCar.displayName;
                newCar_carIcon.sprite = PlayerInfo.newCar.icon;
            }

        SocialRewardController.instance.CheckActive();

        // A profile that has not finished or left the tutorial enters it; once its first map is
        // done, it goes on from step 4 (as UI_Controller.MenuStart leaves it).
        if (TutorialController.instance && PlayerPrefs.GetInt(TutorialController.instance.levelName_2 + " tutorial", 0) == 0)
        {
            TutorialController.instance.InitTutorial(PlayerPrefs.GetInt(TutorialController.instance.levelName_1 + " tutorial", 0) == 1 ? 4 : -1);
        }
    }


    public void SetPrice()
    {
        textPriceMaps.text = IAPManager.instance.GetPriceMaps();
        priceCar.text = IAPManager.instance.GetPrice();
    }

    /// <summary>
    /// Finds the new car's id by its display name and stores it as the multiplayer car, both in
    /// PlayerInfo and under the key "currenCar_MP".
    /// </summary>
    public void Click_NewCarSelect()
    {
        PlayerInfo.currentCar_MP = AllData.Instance.GetCarID(PlayerInfo.newCar.displayName);
        ObscuredPrefs.SetInt("currenCar_MP", PlayerInfo.currentCar_MP);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Copies PlayerInfo gold and money into the multiplayer labels; Start calls it once.
    /// </summary>
    public void UpdateMPText()
    {
        mp_gold.text = string.Empty + PlayerInfo.gold;
        mp_money.text = string.Empty + PlayerInfo.money;
    }

    public void SpawnCar_Single()
    {   
        GarageController.instance.ChangeCar3(GarageController.instance.currentCar);
    }

    public void Click_MM_MP()
    {
        if (AchievementSet.instance)
            AchievementSet.instance.UnlockMP();
    }
    /// <summary>
    /// When online fuel is off, nothing happens. When it is on, empty fuel shows the fuel alert;
    /// otherwise one fuel is spent through PlayerInfo.SetCurrency and saved to Playfab.
    /// </summary>
    public void Click_MP()
    {
        if (FuelTicketController.instance.isOnMP)
        {
            if (FuelTicketController.instance.fuel_MP == 0)
            {
                alertFuel.SetActive(true);
                 
            }
            else
            {
                if (AnalyticEvents.instance)
                    AnalyticEvents.instance.MP_MainMenuBeginRace();

                PlayerInfo.SetCurrency(Currency.Fuel, false, 1);
                PlayfabController.instance.SaveDataToPlayfab();
            }
        }
    }

    /// <summary>
    /// Returns false only when online fuel is on and empty. In that case it also swaps the
    /// connecting alert for the fuel alert and turns an open modes screen from connecting back to
    /// room selection. In every other case, including online fuel being off, it spends one fuel,
    /// saves and returns true.
    /// </summary>
    public bool ConsumFuel()
    {
        if (FuelTicketController.instance.isOnMP && FuelTicketController.instance.fuel_MP == 0)
        {
            alertConnect.SetActive(false); 
            alertFuel.SetActive(true);
            if (UIMP_ModesGame.instance && UIMP_ModesGame.instance.gameObject.activeSelf)
            {
                UIMP_ModesGame.instance.go_Connecting.SetActive(false);
                UIMP_ModesGame.instance.go_SelectRoom.SetActive(true);
            }
            return false;
        }
        else
        {
            if (AnalyticEvents.instance)
                AnalyticEvents.instance.MP_MainMenuBeginRace();

            PlayerInfo.SetCurrency(Currency.Fuel, false, 1);
            PlayfabController.instance.SaveDataToPlayfab();
            return true;
        }
    }

    public void LoadMP()
    {
        // With && binding tighter than ||, this starts connecting when the modes screen is missing
        // or inactive; while that screen is open, nothing happens.
        if (UIMP_ModesGame.instance && !UIMP_ModesGame.instance.gameObject.activeSelf || !UIMP_ModesGame.instance)
        {
            MP_Controller.instance.SetState(MP_State.Connect);
            alertConnect.SetActive(true);
        }
    }
    public GameObject alertFuel, alertDisconnect, alertConnect;

    void DisableAlertFuel()
    {
        alertFuel.SetActive(false);
    }

    public void ViewDisconnect()
    {
        alertConnect.SetActive(false);
        alertDisconnect.SetActive(true);
        // Invoke finds the method by its name string, so renaming DisableAlertDisconnect needs
        // this string changed too; the alert hides after 3 seconds.
        Invoke("DisableAlertDisconnect", 3);
    }
    void DisableAlertDisconnect()
    {
        alertDisconnect.SetActive(false);
    }

    public UnityEngine.UI.Text mp_gold, mp_money, mp_fuel;

    /// <summary>
    /// Removes the handler before adding it, so taps before the ad finishes pay once; ADReward
    /// unhooks itself after paying 3 online fuel.
    /// </summary>
    public void Click_AD_Fuel()
    {
        if (AnalyticEvents.instance)
            AnalyticEvents.instance.MP_FuelAds();

        AdsManager.instance.AdsFinished -= ADReward;
        AdsManager.instance.AdsFinished += ADReward;
        AdsManager.instance.RewardedAds();
    }
    public void ShowUISave()
    {
        LoginGPS.instance.showUI();
    }
    /// <summary>
    /// Saves to Playfab straight after paying, so the added fuel is stored remotely.
    /// </summary>
    public void ADReward()
    {
        AdsManager.instance.AdsFinished -= ADReward;
        PlayerInfo.SetCurrency(Currency.Fuel, true, 3);
        PlayfabController.instance.SaveDataToPlayfab();
    }
    /// <summary>
    /// Offline counterpart of Click_AD_Fuel, with the same unhook-then-hook step.
    /// </summary>
    public void Click_AD_FuelSingle()
    {
        if (AnalyticEvents.instance)
            AnalyticEvents.instance.Single_FuelAds();

        AdsManager.instance.AdsFinished -= ADRewardSingle;
        AdsManager.instance.AdsFinished += ADRewardSingle;
        AdsManager.instance.RewardedAds();
    }
    /// <summary>
    /// Unhooks itself, then adds 3 offline fuel and saves to Playfab.
    /// </summary>
    public void ADRewardSingle()
    {
        AdsManager.instance.AdsFinished -= ADRewardSingle;
        PlayerInfo.SetCurrency(Currency.FuelSingle, true, 3);
        PlayfabController.instance.SaveDataToPlayfab();
    }

    /// <summary>
    /// If any of the five PlayerInfo lists is empty, the profile is treated as not loaded: it logs
    /// out, asks for login and sets isNeedLoginForMP. Otherwise, a visible sign-in button means no
    /// one is signed in, so it only asks for login. In the last case it swaps the main window for
    /// the multiplayer one, spawns the multiplayer car, reports the mode unlock and loads fuel.
    /// </summary>
    public void Click_MP_MainMenu()
    {
        Debug.Log("Click_MP_MainMenu");

        if (PlayerInfo.animations.Count == 0 || PlayerInfo.avatars.Count == 0 || PlayerInfo.crates.Count == 0 || PlayerInfo.drivers.Count == 0 || PlayerInfo.emojis.Count == 0)
        {

            Debug.Log("Logout: " + (PlayerInfo.animations.Count == 0) + ", " + (PlayerInfo.avatars.Count == 0) + ", " + (PlayerInfo.crates.Count == 0) + ", " + (PlayerInfo.drivers.Count == 0) + ", " + (PlayerInfo.emojis.Count == 0));
            LoginGPS.instance.logout();
            winNeedLoginGPS.SetActive(true);
            isNeedLoginForMP = true;
        }
        else if (btnSignIn.activeSelf)
        {
            Debug.Log("Need login: " + LoginGPS.instance.isOnline + ", " + PlayfabController.instance.isInit + ", " + PlayfabController.instance.isLogin);
            winNeedLoginGPS.SetActive(true);
        }
        else {
            winLogin.SetActive(false);
            winMain.SetActive(false);
            winMPv2.SetActive(true);
            winHead.SetActive(false);

            Click();
            uimp_MainMenu.SpawnCar_MP();
            Click_MM_MP();
            PlayerInfo.LoadFuel();
            Debug.Log("Click_MP_MainMenu OK!");
        }
    }
}
