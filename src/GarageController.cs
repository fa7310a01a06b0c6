/*
 * Runs the garage scene. It shows one car at the Respawn point, loads that car's upgrade levels
 * from ObscuredPrefs, fills the upgrade panel, and decides from exp, packs, pumpkins or owned
 * flags whether the car is open. Start calls Init once PlayFab data is loaded, or after a
 * five-second wait otherwise; Init restores the saved car index through ChangeCar. ChangeCar and
 * its variants replace the shown car and copy its camera settings; when the car is open, ChangeCar
 * and ChangeCar3 also save the choice locally and to PlayFab. Colors are previewed on the car
 * material and stored per car after paying coins or watching a rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using CodeStage.AntiCheat.ObscuredTypes;

public class GarageController : MonoBehaviour
{
    /// <summary>
    /// Respawn-tagged point where each shown car is spawned.
    /// </summary>
    Transform resp;

    [HideInInspector]
    public int currentCar;

    /// <summary>
    /// The car now shown; each car change destroys it before spawning the next.
    /// </summary>
    RCC_CarControllerV3 car;

    public MP_Car mp_car;

    /// <summary>
    /// An upgrade at level n costs basePrice times n plus 1, e.g. level 3 at 1000 costs 4000.
    /// </summary>
    public int basePrice = 1000;

    /// <summary>
    /// Levels read by GetUpgrade for the current car; the panel shows them as n/20 below 20 and as
    /// MAX from 20.
    /// </summary>
    public int fuelLevel, winchLevel, speedLevel, powerLevel;
    private Color color;

    public static GarageController instance;


    public GameObject[] btn_buyColor;

    public Material sky;
    public Color skyColor;

    private bool isInit;

    private void Start()
    {
        // The wait overlay stays until ChangeCar hides it at the end of a car load.
        UI_Garage_controller.instance.waitCar.SetActive(true);
        sky.SetColor("_Tint", skyColor);
        instance = this;
        resp = GameObject.FindGameObjectWithTag("Respawn").transform;

        // Without loaded PlayFab data, Init runs from Update after 5 seconds, whether or not
        // loading has finished by then; if a car already exists, nothing is scheduled.
        if(PlayfabController.instance.isLoaded)
        {
            Init();
        }
        else if(car == null)
        {
            timerCheckSpawn = 5;
            isTimerCheckSpawn = true;
        }
    }

    public void Init()
    {
        // Guard so that repeated calls, from Start, the timer or elsewhere, load the saved car
        // just once.
        if (isInit || car != null)
            return;

        isInit = true;

        currentCar = ObscuredPrefs.GetInt("currenCar", 0);
        // A step of 0 reloads the saved index without a click sound.
        ChangeCar(0);

        Debug.Log("Init!");

        // A non-null result is a newly unlocked car, which is shown in the new-car window;
        // PlayerInfoOffline.Setup follows.
        CarSettings cs = (PlayerInfoOffline.CheckNewCar());
        if (cs)
        {
            UI_Garage_controller.instance.win_NewCar.SetActive(true);
            UI_Garage_controller.instance.win_NewCar.GetComponent<UI_NewCar>().Setup(cs);
            PlayerInfoOffline.Setup();
        }
    }

    /// <summary>
    /// Menu camera, found on first use and then cached.
    /// </summary>
    private camMainMenu cmm;

    /// <summary>
    /// Steps through CarsList by step, wrapping at both ends, and replaces the shown car with a fresh
    /// instance at the Respawn point.
    /// </summary>
    public void ChangeCar(int step)
    {
        if (step != 0)
            AudioController.instance.Play("click");

        // Wrapping handles one step past either end: with 5 cars, index 4 plus 1 becomes 0, and
        // index 0 minus 1 becomes 4. A step of 2 from 4 also gives 0, not 1.
        currentCar += step;

        if (currentCar + 1 > CarsList.instance.cars.Length)
            currentCar = 0;

        if (currentCar < 0)
            currentCar = CarsList.instance.cars.Length - 1;

        if (car)
        {
            Destroy(car.gameObject);
        }

        car = Instantiate(CarsList.instance.cars[currentCar], resp.position, resp.rotation).GetComponent<RCC_CarControllerV3>();

        mp_car = car.GetComponent<MP_Car>();

        // GetUpgrade must run before the save check below, since it sets btnPlay to whether this
        // car is open.
        GetUpgrade();
        CarSettings cs = car.GetComponent<CarSettings>();

        if(cmm == null)
        {
            cmm = FindObjectOfType<camMainMenu>();
        }

        // Camera framing comes from the new car's own CarSettings.
        cmm.distance = cs.distance;
        cmm.height = cs.height;
        cmm.heightOffset = cs.heightOffset;

        // The selection is saved only if the car is open (Play shows, by exp, pack, pumpkins or
        // flag), so browsing locked cars keeps the last open one. A new choice is uploaded, as the
        // cloud copy's car replaces the saved one at the next start.
        if (UI_Garage_controller.instance.btnPlay.activeSelf && currentCar != ObscuredPrefs.GetInt("currenCar", 0))
        {
            ObscuredPrefs.SetInt("currenCar", currentCar);
            ObscuredPrefs.Save();
            PlayfabController.instance.SaveDataToPlayfab();
        }

        UI_Garage_controller.instance.waitCar.SetActive(false);

        BGSoundControll.instance.SetupVolume();
    }

    void ChangeCarContinue()
    {
    }

    public void ChangeCarMP(CarData carData)
    {
        AudioController.instance.Play("click");

        if (car)
        {
            Destroy(car.gameObject);
        }

        // The multiplayer car is built from its offline prefab and given its data and saved
        // progress. The selection is not saved, and the wait overlay is left as it is.
        car = Instantiate(carData.prefabOffline, resp.position, resp.rotation).GetComponent<RCC_CarControllerV3>();
        mp_car = car.GetComponent<MP_Car>();
        mp_car.carData = carData;
        mp_car.carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);

        // The flag object is switched on and then off again, leaving it hidden.
        mp_car.flagGO.SetActive(true);
        mp_car.flagGO.SetActive(false);

        // Car setup is deferred by 0.2 seconds rather than done in this call.
        Invoke("SetupCarMP_Invoke", 0.2f);

        GetUpgrade();

        CarSettings cs = car.GetComponent<CarSettings>();
        
        if (cmm == null)
        {
            cmm = FindObjectOfType<camMainMenu>();
        }

        cmm.distance = cs.distance;
        cmm.height = cs.height;
        cmm.heightOffset = cs.heightOffset;

        BGSoundControll.instance.SetupVolume();
    }

    void SetupCarMP_Invoke()
    {
        // Clears other pending calls of this method, so several quick car changes end in one
        // SetupCar on the latest mp_car.
        CancelInvoke("SetupCarMP_Invoke");
        mp_car.SetupCar(string.Empty, false);
    }

    /// <summary>
    /// Same as ChangeCar but ignores step for the index: it only clamps and reloads the current car,
    /// and does not hide the wait overlay.
    /// </summary>
    public void ChangeCar3(int step)
    {
        if (step != 0)
            AudioController.instance.Play("click");

        if (currentCar + 1 > CarsList.instance.cars.Length)
            currentCar = 0;

        if (currentCar < 0)
            currentCar = CarsList.instance.cars.Length - 1;

        if (car)
        {
            Destroy(car.gameObject);
        }

        car = Instantiate(CarsList.instance.cars[currentCar], resp.position, resp.rotation).GetComponent<RCC_CarControllerV3>();
        mp_car = car.GetComponent<MP_Car>();
        GetUpgrade();
        CarSettings cs = car.GetComponent<CarSettings>();

        if (cmm == null)
        {
            cmm = FindObjectOfType<camMainMenu>();
        }

        cmm.distance = cs.distance;
        cmm.height = cs.height;
        cmm.heightOffset = cs.heightOffset;

        if (UI_Garage_controller.instance.btnPlay.activeSelf && currentCar != ObscuredPrefs.GetInt("currenCar", 0))
        {
            ObscuredPrefs.SetInt("currenCar", currentCar);
            ObscuredPrefs.Save();
            PlayfabController.instance.SaveDataToPlayfab();
        }

        BGSoundControll.instance.SetupVolume();
    }

    public void CheckOpenedCar()
    {
        // Reverts to the saved car when the shown one differs, such as after browsing a locked
        // car, which ChangeCar does not save.
        if (currentCar != ObscuredPrefs.GetInt("currenCar", 0))
        {
            currentCar = ObscuredPrefs.GetInt("currenCar", 0);
            ChangeCar(0);
        }
    }

    public void GetUpgrade()
    {
        // Without a CarSettings.instance, the levels and the panel keep their old values.
        if (!CarSettings.instance)
            return;

        // Keys join the stat name and car index, e.g. speed3 for car 3; missing keys read as 0.
        fuelLevel = ObscuredPrefs.GetInt("fuel" + currentCar, 0);
        winchLevel = ObscuredPrefs.GetInt("winch" + currentCar, 0);
        speedLevel = ObscuredPrefs.GetInt("speed" + currentCar, 0);
        powerLevel = ObscuredPrefs.GetInt("power" + currentCar, 0);

        SetUpgradeOnUI();
    }

    public void BuyColorAds()
    {
        AudioController.instance.Play("click");

        // BuyedColor removes itself from AdsFinished when it runs, so one subscription saves one
        // color.
        AdsManager.instance.AdsFinished += BuyedColor;
        AdsManager.instance.RewardedAds();
    }

    public void BuyColor()
    {
        AudioController.instance.Play("click");

        // A color costs 2000 coins; with fewer, the coin shop opens and nothing is saved.
        if (ObscuredPrefs.GetInt("money", 0) >= 2000)
        {
            ObscuredPrefs.SetInt("money", ObscuredPrefs.GetInt("money", 0) - 2000);
            ObscuredPrefs.Save();
            // Mirrors the new balance in the garage UI.
            UI_Garage_controller.instance.money = ObscuredPrefs.GetInt("money", 0);
            BuyedColor();
        }
        else
        {
            UI_SingleShopController.instance.OpenMainWindow();
            UI_SingleShopController.instance.OpenWindow("coins");
        }
    }

    public void BuyedColor()
    {
        // Removing a handler that was never added does nothing, so the coin path can call this as
        // well.
        AdsManager.instance.AdsFinished -= BuyedColor;

        // Stores whatever color the material now shows, as previewed by SetColor or
        // BackToBaseColor, under color plus the car index, and counts one toward the color task.
        ObscuredPrefs.SetColor("color" + currentCar, (Color32)CarSettings.instance.carMat.GetColor("_BaseColor"));
        int colorProgress = ObscuredPrefs.GetInt("colorTaskprogress", 0);
        ObscuredPrefs.SetInt("colorTaskprogress", colorProgress + 1);
        ObscuredPrefs.Save();
    }

    private void SetUpgradeOnUI()
    {
        // Bars fill as (level + 1) / 21: level 0 shows 1/21, and level 20 shows a full bar.
        UI_Garage_controller.instance.fuelProgress.fillAmount = (fuelLevel + 1) / 21f;
        UI_Garage_controller.instance.winchProgress.fillAmount = (winchLevel + 1) / 21f;
        UI_Garage_controller.instance.speedProgress.fillAmount = (speedLevel + 1) / 21f;
        UI_Garage_controller.instance.powerProgress.fillAmount = (powerLevel + 1) / 21f;

        // Below level 20, the level text and price show; from 20, the price's parent is hidden and
        // the text reads MAX.
        if (fuelLevel < 20)
        {
            UI_Garage_controller.instance.fuelLevel.text = SmartLocalization.Localisation.instance.GetText("level") + " " + fuelLevel + "/20";
            UI_Garage_controller.instance.fuelPrice.gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            UI_Garage_controller.instance.fuelPrice.gameObject.transform.parent.gameObject.SetActive(false);
            UI_Garage_controller.instance.fuelLevel.text = "MAX";
        }
        if (winchLevel < 20)
        {
            UI_Garage_controller.instance.winchPrice.gameObject.transform.parent.gameObject.SetActive(true);

            UI_Garage_controller.instance.winchLevel.text = SmartLocalization.Localisation.instance.GetText("level") + " " + winchLevel + "/20";
        }
        else
        {
            UI_Garage_controller.instance.winchLevel.text = "MAX";
            UI_Garage_controller.instance.winchPrice.gameObject.transform.parent.gameObject.SetActive(false);
        }
        if (speedLevel < 20)
        {
            UI_Garage_controller.instance.speedLevel.text = SmartLocalization.Localisation.instance.GetText("level") + " " + speedLevel + "/20";
            UI_Garage_controller.instance.speedPrice.gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            UI_Garage_controller.instance.speedLevel.text = "MAX";
            UI_Garage_controller.instance.speedPrice.gameObject.transform.parent.gameObject.SetActive(false);
        }
        if (powerLevel < 20)
        {
            UI_Garage_controller.instance.powerLevel.text = SmartLocalization.Localisation.instance.GetText("level") + " " + powerLevel + "/20";
            UI_Garage_controller.instance.powerPrice.gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            UI_Garage_controller.instance.powerLevel.text = "MAX";
            UI_Garage_controller.instance.powerPrice.gameObject.transform.parent.gameObject.SetActive(false);
        }


        // Prices are written even when hidden: level 2 at basePrice 1000 shows 3000.
        UI_Garage_controller.instance.fuelPrice.text = "" + (basePrice + (basePrice * fuelLevel));
        UI_Garage_controller.instance.speedPrice.text = "" + (basePrice + (basePrice * speedLevel));
        UI_Garage_controller.instance.powerPrice.text = "" + (basePrice + (basePrice * powerLevel));
        UI_Garage_controller.instance.winchPrice.text = "" + (basePrice + (basePrice * winchLevel));

        UI_Garage_controller.instance.carName.text = CarSettings.instance.name;

        UI_Garage_controller.instance.priceCar.text = "" + CarSettings.instance.price;

        // A car opens through enough exp, its type's pack, the
        // Schwimmwagen pumpkin count, or an owned flag under its name or prefab name.
        bool isCarOpen = false;
        // After this exp test, the later checks can only set isCarOpen to true, never back to
        // false.
        if (UI_Garage_controller.instance.exp >= CarSettings.instance.price)
        {
            isCarOpen = true;
        }
        else
        {
            isCarOpen = false;
        }

        // Pack flags read as false when unset.
        bool suvsPack = ObscuredPrefs.GetBool("SUVsPack", false);
        bool trucksPack = ObscuredPrefs.GetBool("TRUCKsPack", false);
        bool tractorsPack = ObscuredPrefs.GetBool("TRACKTORsPack", false);
        bool warsPack = ObscuredPrefs.GetBool("WARsPack", false);

        if ((CarSettings.instance.typeCar == 0 && suvsPack) || (CarSettings.instance.typeCar == 1 && trucksPack) || (CarSettings.instance.typeCar == 2 && tractorsPack) || (CarSettings.instance.typeCar == 3 && warsPack))
        {
            isCarOpen = true;
        }

        if (CarSettings.instance.name == "Schwimmwagen" && ObscuredPrefs.GetInt("Pumpkins", 0) >= 50)
        {
            isCarOpen = true;
        }

        // Owned flags are checked under the car name and also under its prefab name from CarsList.
        if (ObscuredPrefs.GetBool(CarSettings.instance.name, false) || ObscuredPrefs.GetBool(CarsList.instance.GetPrefabName(CarSettings.instance.name), false))
        {
            isCarOpen = true;
        }

        // The lock overlay shows the opposite state to the upgrade panel and Play button, and
        // btnPlay's state gates saving in ChangeCar.
        UI_Garage_controller.instance.lockCar.SetActive(!isCarOpen);
        UI_Garage_controller.instance.panelUpg.SetActive(isCarOpen);
        UI_Garage_controller.instance.btnPlay.SetActive(isCarOpen);

        // Locked cars show the IAP price; the maps price is refreshed either way when IAPManager
        // exists.
        if (!isCarOpen && IAPManager.instance != null)
            UI_Garage_controller.instance.price.text = IAPManager.instance.GetPrice();

        if (IAPManager.instance != null)
        {
            UI_Garage_controller.instance.textPriceMaps.text = IAPManager.instance.GetPriceMaps();
        }
    }

    public void BackToBaseColor()
    {
        AudioController.instance.Play("click");
        // Only the material changes here; nothing is stored until BuyedColor.
        CarSettings.instance.carMat.SetColor("_BaseColor", CarSettings.instance.baseColor);
    }

    public void SetColor(Image swatch)
    {
        AudioController.instance.Play("color");
        // Previews the swatch's color on the car material without saving it.
        CarSettings.instance.carMat.SetColor("_BaseColor", swatch.color);
    }

    public Color baseColor;

    bool isTimerCheckSpawn;
    /// <summary>
    /// Seconds left before Update calls Init; set to 5 in Start.
    /// </summary>
    float timerCheckSpawn;

    private void Update()
    {
        if (isTimerCheckSpawn)
        {
            // Counts down by Time.deltaTime each frame; Init runs on the first frame at or below
            // zero.
            if (timerCheckSpawn > 0)
                timerCheckSpawn -= Time.deltaTime;
            else
            {
                isTimerCheckSpawn = false;
                Init();
            }
        }
    }

    public void Click_DeletePrefs()
    {
        // Deletes every ObscuredPrefs key, including money, the saved car, upgrade levels and
        // colors.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
    }
}
