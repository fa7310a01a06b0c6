/*
 * Drives a two-level menu of areas and their locations. Setup spawns one area item per non-null
 * entry in LocationsController.instance.areasProgress, and an area item's play button calls
 * OpenArea. OpenArea places location items on a map and auto-selects one, and each selection fills
 * the info panel through Click_LocationSelect. The chosen area and location are mirrored into
 * LocationsController, so Click_Play and Click_Buy act on them. When locationCurr is non-null,
 * OpenArea reselects that location and scrolls to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Locations : MonoBehaviour {
    public static UI_Locations instance;
    public GameObject go_MainMenu, go_Upgrades, go_TypeLocations;
    public GameObject go_Areas, go_Locations, go_Locations_Info, go_alertFuel;
    public GameObject prefab_AreaItem;
    public Transform tr_ParentAreas;
    public GameObject prefab_LocationItem;
    public Transform tr_ParentLocations;
    public Text txt_Location_Name;
    public Text txt_Location_Time;
    public Text txt_Location_CarForStar, txt_Price;
    public Text txt_Cars;
    public Image img_Location_Icon;
    public GameObject go_Location_Lock;
    public GameObject go_Location_Available;
    public GameObject[] go_Location_Stars;
    public GameObject[] go_Location_StarsQuest;
    AreaInfo areaCurr;
    public LocationInfo locationCurr;

    public List<GameObject> listAreas_GOs = new List<GameObject>();
    public List<GameObject> listLocations_GOs = new List<GameObject>();

    public List<UI_Locations_LocationItem> listLocations_Items = new List<UI_Locations_LocationItem>();
    public int numLocationsAvailableInArea;
    public Image img_Best;
    public Text txt_Best;

    /// <summary>
    /// instance is set here rather than in Awake, so it stays null until this component's first
    /// Start; item clicks that go through instance depend on that.
    /// </summary>
    void Start() {
        instance = this;
    }

    void Update() {
	
	}

    /// <summary>
    /// Loads progress if either list is missing. During tutorial steps up to 4, it records
    /// Location_1_1 with the tutorial's level timer and car name unless that location is already
    /// finished. This runs before Setup builds the area items, so they reflect that progress.
    /// </summary>
    private void OnEnable() {
        if(LocationsController.instance.areasProgress == null || LocationsController.instance.locationsProgress == null) {
            LocationsController.instance.LoadData("", "");
        }

        if(TutorialController.instance && TutorialController.instance.isTutorial && TutorialController.instance.step <= 4) {
            LocationInfo locationProgress = LocationsController.instance.GetLocationProgress("Location_1_1");
            if(locationProgress != null && !locationProgress.isFinished) {
                locationProgress.SetProgress(false, true, TutorialController.instance.timerLevel_1, TutorialController.instance.carName);
            }
        }

        Setup();
    }

    /// <summary>
    /// Destroys previously spawned area items before rebuilding, so repeated enables don't stack
    /// duplicates; the list is then replaced to drop the destroyed references. Null progress
    /// entries get no item.
    /// </summary>
    public void Setup() {
        if(LocationsController.instance.areasProgress == null) {
            LocationsController.instance.LoadData("", "");            
        }

        if(listAreas_GOs != null) {
            for(int i = 0; i < listAreas_GOs.Count; i++) {
                if(listAreas_GOs[i] != null) {
                    Destroy(listAreas_GOs[i]);
                }
            }
        }

        listAreas_GOs = new List<GameObject>();

        for(int i = 0; i < LocationsController.instance.areasProgress.Count; i++) {
            if(LocationsController.instance.areasProgress[i] != null) {
                GameObject spawned = Instantiate(prefab_AreaItem, tr_ParentAreas);
                listAreas_GOs.Add(spawned);
                spawned.transform.SetParent(tr_ParentAreas);
                // Forcing unit scale and zero local position gives every item the same starting
                // transform under tr_ParentAreas.
                spawned.transform.localScale = Vector3.one;
                spawned.transform.localPosition = Vector3.zero;

                spawned.GetComponent<UI_Locations_AreaItem>().Setup(LocationsController.instance.areasProgress[i]);
            }
        }
    }

    /// <summary>
    /// numLocationsAvailableInArea works as an index: a location is playable when its index is at
    /// most that value, or when it was bought. For example, a value of 2 unlocks indices 0, 1 and
    /// 2, and index 3 only if isBuyed.
    /// </summary>
    public void OpenArea(AreaInfo areaInfo) {
        areaCurr = areaInfo;
        LocationsController.instance.areaCurr = areaCurr;

        numLocationsAvailableInArea = LocationsController.instance.GetNumLocationsAvailableInArea(areaCurr.areaData.Id);

        go_Areas.SetActive(false);
        go_Locations.SetActive(true);
        go_Locations_Info.SetActive(false);

        for(int i = 0; i < listLocations_GOs.Count; i++) {
            Destroy(listLocations_GOs[i]);
        }
        listLocations_GOs = new List<GameObject>();
        listLocations_Items = new List<UI_Locations_LocationItem>();

        // stayAtStart means the strip stays scrolled to the start. isClicked means some item
        // was already clicked. scrollIndex is the item index that the strip scrolls to.
        bool stayAtStart = false, isClicked = false;
        // Defaults to the index of the last freely playable location, unless a remembered location
        // or the fallback overrides it.
        int scrollIndex = numLocationsAvailableInArea;

        for(int i = 0; i < areaCurr.areaData.locations.Length; i++) {
            GameObject spawned = Instantiate(prefab_LocationItem, tr_ParentLocations);
            listLocations_GOs.Add(spawned);
            listLocations_Items.Add(spawned.GetComponent<UI_Locations_LocationItem>());

            spawned.GetComponent<RectTransform>().anchoredPosition = areaCurr.areaData.locations[i].posInMap;
            
            LocationInfo locationInfo = LocationsController.instance.GetLocationProgress(areaCurr.areaData.locations[i].Id);
            listLocations_Items[listLocations_Items.Count - 1].Setup(locationInfo, (i <= numLocationsAvailableInArea || locationInfo.isBuyed));
                        
            // Click routes through Click_LocationSelect, which sets locationCurr. After the first
            // auto-selection, the remaining passes take the else branch and compare Ids against
            // that item. With 5 locations and a value of 2, item 2 is clicked and the strip
            // scrolls to x = -500. With a value of 5 or more, no index matches, so item 0 is
            // clicked on the first pass and the strip stays at the start.
            if(locationCurr == null) {
                if(i == numLocationsAvailableInArea) {
                    if(i == 0) stayAtStart = true;
                    listLocations_Items[listLocations_Items.Count - 1].Click();
                    isClicked = true;
                }
                if(numLocationsAvailableInArea >= areaCurr.areaData.locations.Length) {
                    stayAtStart = true;
                    listLocations_Items[0].Click();
                    isClicked = true;
                }
            } else {
                // A remembered location is reselected by Id and becomes the scroll target. If it
                // belongs to another area, nothing matches here and the fallback below applies.
                if(locationCurr.locationData.Id == locationInfo.locationData.Id) {
                    scrollIndex = i;
                    listLocations_Items[listLocations_Items.Count - 1].Click();
                    isClicked = true;
                }
            }
        }

        // Fallback for a remembered location outside this area: select the first item and scroll
        // to it.
        if(!isClicked) {
            listLocations_Items[0].Click();
            isClicked = true;
            scrollIndex = 0;
        }

        RectTransform rootCanvas = tr_ParentLocations.GetComponent<RectTransform>();
        if(!stayAtStart) {
            // Each item takes 250 units of scroll width, so scrollIndex = 3 shifts the strip to x = -750.
            rootCanvas.anchoredPosition = new Vector2(-250 * scrollIndex, rootCanvas.anchoredPosition.y);
        } else {
            // stayAtStart overrides any computed scrollIndex and pins the strip to x = 0.
            rootCanvas.anchoredPosition = new Vector2(0, rootCanvas.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Highlights the clicked item by comparing Ids across the spawned items. It then stores the
    /// location here and in LocationsController and fills the info panel from its data.
    /// </summary>
    public void Click_LocationSelect(UI_Locations_LocationItem locationItem) {
        for(int i = 0; i < listLocations_Items.Count; i++) {
            listLocations_Items[i].go_Selected.SetActive(listLocations_Items[i].locationInfo.locationData.Id == locationItem.locationInfo.locationData.Id);
        }

        locationCurr = locationItem.locationInfo;
        LocationsController.instance.locationCurr = locationCurr;

        txt_Location_Name.text = locationItem.locationInfo.locationData.displayName;
        txt_Location_Time.text = Localisation.instance.GetText("finishLessTime") + " " + locationItem.locationInfo.locationData.timeInString();
        txt_Location_CarForStar.text = Localisation.instance.GetText("finishInThe") + " " + locationItem.locationInfo.locationData.carForStar;
        img_Location_Icon.sprite = locationItem.locationInfo.locationData.icon;

        go_Location_Lock.SetActive(!locationItem.isCanPlay);
        txt_Price.text = "" + locationItem.locationInfo.locationData.price;
        
        go_Location_Available.SetActive(locationItem.isCanPlay);

        for(int i = 0; i < go_Location_Stars.Length; i++) {
            go_Location_Stars[i].SetActive(i < locationItem.locationInfo.stars);
        }

        // Entries 2 and 3 of starsArr drive indicators 3 and 2 respectively. Each indicator shows
        // only when its entry equals 1, which needs at least four entries and four indicators.
        int[] quests = locationItem.locationInfo.starsArr;
        go_Location_StarsQuest[0].SetActive(quests[0] == 1);
        go_Location_StarsQuest[1].SetActive(quests[1] == 1);
        go_Location_StarsQuest[3].SetActive(quests[2] == 1);
        go_Location_StarsQuest[2].SetActive(quests[3] == 1);

        txt_Cars.text = "Finish on 5 different cars. " + locationItem.locationInfo.cars.Count + "/5: " + locationItem.locationInfo.GetCarsAsString();

        go_Locations_Info.SetActive(true);
        
        img_Best.gameObject.SetActive(locationItem.isCanPlay);
        txt_Best.gameObject.SetActive(locationItem.isCanPlay);
        string locationSceneName = locationItem.locationInfo.locationData.sceneName;
        // Only false while the tutorial runs and this scene is one of its two levels. The
        // best-time task then needs a playable location, a bestTime above 0, a reward car that
        // CarsList resolves, and a location that is not a tutorial level.
        bool tutorialIsEnded = !(TutorialController.instance && TutorialController.instance.isTutorial && (TutorialController.instance.levelName_1 == locationSceneName || TutorialController.instance.levelName_2 == locationSceneName));
        if(locationItem.isCanPlay && locationItem.locationInfo.locationData.bestTime > 0 && CarsList.instance.GetCarSettings(locationItem.locationInfo.locationData.bestTime_Reward_Car) != null && tutorialIsEnded) {     
            img_Best.sprite = CarsList.instance.GetCarSettings(locationItem.locationInfo.locationData.bestTime_Reward_Car).icon;            
            txt_Best.text = Localisation.instance.GetText("taskBestTime") + "<color=yellow>" + PlayerInfo.GetTimerAsString(locationItem.locationInfo.locationData.bestTime) + "</color> " + Localisation.instance.GetText("andGet") + locationItem.locationInfo.locationData.bestTime_Reward_Car + "!";
        } else {
            img_Best.gameObject.SetActive(false);
            txt_Best.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// In offline mode, a fuel count of 0 or less shows the fuel alert and stops. Otherwise it
    /// calls PlayerInfo.SetCurrency for one FuelSingle before saving the car and loading the scene.
    /// </summary>
    public void Click_Play() {        
         if(FuelTicketController.instance.isOnOffline) {
            if(FuelTicketController.instance.fuel_Single <= 0) {
                Debug.LogError("Не хватает бензина!");
                go_alertFuel.SetActive(true);
                // Оповещение, что не хватает бензина
                return;
            }
            PlayerInfo.SetCurrency(Currency.FuelSingle, false, 1);
        }

        // Stores the current car's name and its index in CarsList.cars. The index stays 0 when no
        // name matches, and a later match overwrites an earlier one.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("curCarName", CarSettings.instance.name);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currenCar", 0);
        for(int i = 0; i < CarsList.instance.cars.Length; i++) {
            if(CarsList.instance.cars[i].GetComponent<CarSettings>().name == CarSettings.instance.name) {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currenCar", i);
            }
        }
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();     

        Debug.Log("Грузим сцену локации " + locationCurr.locationData.displayName + ": " + locationCurr.locationData.sceneName);
        LocationsController.instance.LoadLocationLevel(locationCurr);
    }

    /// <summary>
    /// From the areas list it returns to the upgrades screen and disables this whole menu; from the
    /// locations view it returns to the areas list.
    /// </summary>
    public void Click_Back() {
        if(go_Areas.activeSelf) {
            go_Upgrades.SetActive(true);
            this.gameObject.SetActive(false);
        }
        if(go_Locations.activeSelf) {
            go_Areas.SetActive(true);
            go_Locations.SetActive(false);
        }
    }
    
    /// <summary>
    /// Compares money, cast to int, with the price. On success it records the purchase, pays the
    /// price and calls OpenArea again, so the bought location becomes playable and stays selected
    /// through locationCurr. It then saves to PlayFab. Otherwise it opens the shop on its coins
    /// window.
    /// </summary>
    public void Click_Buy() {
        if((int)UI_Garage_controller.instance.money >= locationCurr.locationData.price) {
            locationCurr.SetProgress(true, false, -1, "");
            PlayerInfo.SetCurrency(Currency.MoneySingle, false, locationCurr.locationData.price);
            OpenArea(areaCurr);
            PlayfabController.instance.SaveDataToPlayfab();
        } else {
            UI_SingleShopController.instance.OpenMainWindow();
            UI_SingleShopController.instance.OpenWindow("coins");
        }
    }
}
