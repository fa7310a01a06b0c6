/*
 * Builds the "menu" scene entirely in code and registers the list-item and model prefabs its
 * screens instantiate. Register hands the scene name and each prefab name to a factory method
 * without calling any of them. Build then runs in a fixed order: the persistent controllers, then
 * the garage, whose spawn point positions the model spawn, then the Canvas screens. The screen
 * builders hang everything off one UI_Garage_controller and the window scripts, filling their
 * members through Host.Build. They look earlier objects up by name, so cameras and windows they
 * read must already exist when they run.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using NiobiumStudios;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using SmartLocalization;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The "menu" scene, the game's first: the persistent controllers (each on its own root object, as their
    /// DontDestroyOnLoad and duplicate checks expect: a reload builds them again and the copies remove themselves), the
    /// garage with its car spawn point and camera, and the menu's screens under "Canvas", windows hidden until opened.
    /// The list items and models the screens instantiate are prefabs registered here.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>The online race map's scene name (MP_Connect.map).</summary>
        public const string OnlineMap = "mp_map";

        /// <summary>
        /// Method groups are passed, not called, so Build and the item factories run only when the
        /// scene or a prefab is requested. Each prefab name here is the one WirePrefab and
        /// Prefabs.Get use below, so a rename has to change both.
        /// </summary>
        public static void Register()
        {
            Scenes.Register("menu", Build);
            Prefabs.Register("UIMP_FlagBtn", Item<UIMP_FlagBtn>);
            Prefabs.Register("UIMP_ColorBtn", Item<UIMP_ColorBtn>);
            Prefabs.Register("UIMP_CrateListItem", Item<UIMP_CrateListItem>);
            Prefabs.Register("UIMP_ChanceReward", Item<UIMP_ChanceReward>);
            Prefabs.Register("UIMP_CrateRewardOne", Item<UIMP_CrateRewardOne>);
            Prefabs.Register("UIMP_CrateRewardList", Item<UIMP_CrateRewardList>);
            Prefabs.Register("UIMP_DriverItem", Item<UIMP_DriverItem>);
            Prefabs.Register("UIMP_AvatarsItem", Item<UIMP_AvatarsItem>);
            Prefabs.Register("UI_DRItem", Item<UI_DRItem>);
            Prefabs.Register("UI_Locations_AreaItem", Item<UI_Locations_AreaItem>);
            // The location item, crate and driver need children or components beyond one script,
            // so they have their own factories instead of Item.
            Prefabs.Register("UI_Locations_LocationItem", LocationItem);
            Prefabs.Register("UI_DailyModeItem", Item<UI_DailyModeItem>);
            Prefabs.Register("ItemListWheelsTires", Item<ItemListWheelsTires>);
            Prefabs.Register("Crate", Crate);
            Prefabs.Register("Driver", Driver);
        }

        /// <summary>
        /// The order matters. Garage creates MainCamera, which the crate and driver panels later
        /// find by name, and Screens needs the spawn transform Garage returns.
        /// </summary>
        public static void Build()
        {
            Persistent();
            Transform respawn = Garage();
            Screens(respawn);
        }

        // ---- persistent controllers --------------------------------------------------------------------------------

        /// <summary>A root object named after its script; the persistent controllers hold run-time state in their
        /// public fields, so only what their scene sets is wired.</summary>
        static T Root<T>(string name = null) where T : Component
        {
            // Without a name the object takes the script's type name, so Root<AllData>() creates
            // "AllData".
            return Host.Build.Add<T>(name ?? typeof(T).Name);
        }

        static void Persistent()
        {
            Root<DailyRewards>();
            Root<Localisation>();
            // The Catalogue calls are handed each new controller to fill in its data.
            Catalogue.WireAllData(Root<AllData>());
            Catalogue.WireCarsList(Root<CarsList>());

            // MP_Controller is assembled by hand. Its MP_Events and MP_Connect are added through
            // it and linked both ways, and MP_Connect's map gets the online map's scene name.
            MP_Controller mp = Host.Build.Add<MP_Controller>("MP_Controller");
            mp.mp_Events = Host.Build.Add<MP_Events>(mp);
            mp.mp_Events.mp_Controller = mp;
            mp.mp_Connect = Host.Build.Add<MP_Connect>(mp);
            mp.mp_Connect.map = OnlineMap;
            mp.car = "";

            PlayfabController playfab = Root<PlayfabController>();
            // The title id is copied from PlayFabSettings, so it follows the SDK's configured
            // value.
            playfab.TitleId = PlayFab.PlayFabSettings.TitleId;
            playfab.currVersion = "1.0";
            Root<LoginGPS>();

            FuelTicketController fuel = Root<FuelTicketController>();
            fuel.fuel_MP_Max = 10;
            fuel.fuel_Single_Max = 10;
            fuel.numAddFuel = 1;
            fuel.minuteForAddFuel = 20;

            Catalogue.WireDailyRewards(Root<DRController>());
            LocationsController locations = Root<LocationsController>();
            Catalogue.WireLocations(locations);
            // LocationChecker is added through the locations controller and stored on it after
            // Catalogue has wired the locations.
            locations.locationChecker = Host.Build.Add<LocationChecker>(locations);
            Catalogue.WireDailyModes(Root<DailyModeController>());
            Catalogue.WireRoulette(Root<RouletteController>());

            Root<AdsManager>();
            Root<UnityAdsController>();
            Root<AdmobAdsController>();
            Root<IAPManager>();
            Host.Build.Wire(Root<AudioController>());
            BGSoundControll music = Host.Build.Add<BGSoundControll>("BGSoundControll");
            // The music source is an AudioSource added through the BGSoundControll object and kept
            // in its bg_music.
            music.bg_music = Host.Build.Add<AudioSource>(music);
            Root<NotificationController>();
            Catalogue.WireTutorial(Root<TutorialController>());
            Root<AmplitudeAS>();
            Root<AnalyticEvents>();
            Root<OneSignalStart>();
            Root<ResolutionController>();
            Root<FBController>();
            Root<AchievementSet>();
        }

        // ---- the garage: car spawn point, camera, light --------------------------------------------------------------

        static Transform Garage()
        {
            GameObject respawn = Host.Build.Obj("Respawn");
            // The engine's built-in Respawn tag lets code that looks the spawn point up by tag
            // find this object.
            respawn.tag = "Respawn";

            GarageController garage = Root<GarageController>();
            Host.Build.Wire(garage);
            garage.skyColor = new Color(0.5f, 0.6f, 0.8f);
            garage.basePrice = 1000;

            GameObject cam = Host.Build.Obj("MainCamera");
            // The MainCamera tag is what Camera.main searches for, so this is the camera the game
            // gets from it.
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            camMainMenu orbit = cam.AddComponent<camMainMenu>();
            orbit.point1 = Host.Build.Obj("CamPoint1");
            orbit.point2 = Host.Build.Obj("CamPoint2");
            orbit.playerCar = orbit.point1.transform;
            Host.Build.Wire(orbit);

            GameObject light = Host.Build.Obj("Directional Light");
            light.AddComponent<Light>();
            light.AddComponent<LightController>();
            // Only the spawn transform is returned; Screens uses its position.
            return respawn.transform;
        }

        // ---- screens --------------------------------------------------------------------------------------------------

        static void Screens(Transform respawn)
        {
            // Every screen sits under "Canvas". The garage UI is its own "Garage" object there,
            // and the windows below are created under it.
            Transform canvas = Host.Build.Obj("Canvas").transform;
            UI_Garage_controller ui = Host.Build.Add<UI_Garage_controller>("Garage", canvas);
            // Must come before MultiPlayer: Crates and Driver look cam_Crate and cam_Driver up by
            // name and get null if they don't exist yet.
            Transform cars = ModelCameras(respawn);

            // Header: single-player money, exp and fuel, sign-in and social buttons.
            GameObject head = Host.Build.Obj("winHead", ui);
            ui.winHead = head;
            // Place takes member names of ui and the transform to put them under. Later lines read
            // members placed here, such as btnBeginOffer, so the header has to be built first.
            Host.Build.Place(ui, head.transform, "moneyText", "expText", "fuelText", "recordText", "sumDistance",
                "btnSignIn", "btnSignOut", "btnSignInGameCenter", "btnDisableAds", "buyedAds", "vk", "vk_subMoney", "btnBeginOffer");

            // Main garage screen: the car's name, lock, price and its four upgrades (each price sits on its button,
            // which GarageController hides at the top level).
            GameObject main = Host.Build.Obj("winMain", ui);
            ui.winMain = main;
            Host.Build.Place(ui, main.transform, "carName", "priceCar", "price", "textPriceMaps", "lockCar", "panelUpg", "btnPlay",
                "btnUnlockMaps", "btnBuyLevels", "btnPlayMPOpen", "waitCar", "newCar");
            // This reads ui.newCar, so it must follow the Place above that fills newCar.
            Host.Build.Place(ui, ui.newCar.transform, "newCar_carName", "newCar_carIcon");
            // Each part gets its level and progress members on panelUpg and a "<part>Buy" object
            // holding its price, e.g. fuelBuy with fuelPrice.
            foreach (string part in new[] { "fuel", "winch", "speed", "power" })
            {
                Host.Build.Place(ui, ui.panelUpg.transform, part + "Level", part + "Progress");
                Host.Build.Place(ui, Host.Build.Obj(part + "Buy", ui.panelUpg), part + "Price");
            }

            // The upgrade window is a WinUpgradeController of its own. ui keeps its GameObject and
            // the EMOpenCloseMotion added through it.
            WinUpgradeController upgrade = Host.Build.Add<WinUpgradeController>("winUpgrade", ui);
            ui.winUpgrade = upgrade.gameObject;
            ui.upgAnim = Host.Build.Add<EMOpenCloseMotion>(upgrade);
            Host.Build.Place(ui, upgrade, "btnGetFreeUpgradeMoney");
            Host.Build.Wire(upgrade);

            // Each helper returns its window's GameObject for ui. Locations and MultiPlayer read
            // ui.winMain and ui.winHead, so those have to be set first.
            ui.winLevels = Locations(ui);
            ui.winShop = Shop(ui);
            ui.winMPv2 = MultiPlayer(ui, cars);
            ui.winDailyMode = Host.Build.Add<UI_DailyMode>("winDailyMode", ui).gameObject;
            // Only the GameObject was kept, so UI_DailyMode is fetched back from it for the prefab
            // and Wire.
            WirePrefab(ui.winDailyMode.GetComponent<UI_DailyMode>(), "prefab_Reward", "UI_DailyModeItem");
            Host.Build.Wire(ui.winDailyMode.GetComponent<UI_DailyMode>());
            UI_DR dailyRewards = Host.Build.Add<UI_DR>("winDailyRewards", ui);
            WirePrefab(dailyRewards, "prefab_Reward", "UI_DRItem");
            Host.Build.Wire(dailyRewards, "go_WinReward");
            ui.winDailyRewards = dailyRewards.gameObject;
            UI_NewVersion newVersion = Host.Build.Add<UI_NewVersion>("winNewVersion", ui);
            newVersion.url_Android = "market://details?id=com.example.app";
            Host.Build.Wire(newVersion);
            ui.winNewVersion = newVersion.gameObject;
            UI_NewCar newCar = Host.Build.Add<UI_NewCar>("win_NewCar", ui);
            Host.Build.Wire(newCar);
            ui.win_NewCar = newCar.gameObject;

            // Runs after every window above has been assigned to ui.
            Host.Build.Wire(ui, "winUpgrade", "winColor", "winCars", "winLevels", "winLoad", "winLoadDailyMode", "winShop",
                "winRate", "winMPv2", "winNeedLoginGPS", "winDailyMode", "winDailyRewards", "winLogin", "winLoginError",
                "winNewVersion", "winMP_ModesGame", "win_NewCar", "noMoney", "newCar", "btnSignOut", "buyedAds",
                "btnGetFreeUpgradeMoney", "rewardedBlock", "alertFuel", "alertDisconnect", "alertConnect");

            // The paint window's swatches: each one's button calls GarageController.SetColor with its own Image.
            Color[] paints = { Color.red, Color.green, new Color(0f, 0f, 1f), Color.white };
            // One swatch per paint, coloured in the array's order: red, green, blue, white.
            Image[] swatches = Host.Build.Many<Image>("swatch", ui.winColor, paints.Length);
            for (int i = 0; i < paints.Length; i++)
                swatches[i].color = paints[i];

            // The car's rim/tyre window and its size/suspension panel, opened from the garage.
            WindowDiskTireController wheels = Host.Build.Add<WindowDiskTireController>("WindowDiskTire", canvas, false);
            // Prefabs.Get here needs "ItemListWheelsTires" registered by Register before Build
            // runs.
            wheels.item = Prefabs.Get<ItemListWheelsTires>("ItemListWheelsTires");
            wheels.listDisk = Host.Build.Add<RectTransform>("listDisk", wheels);
            wheels.listTires = Host.Build.Add<RectTransform>("listTires", wheels);
            Host.Build.Wire(Host.Build.Add<UI_Size>("UI_Size", canvas, false));

            Tasks(canvas);
            Settings(canvas);
            SingleShop(canvas);

            BeginOfferController offer = Host.Build.Add<BeginOfferController>("BeginOffer", canvas);
            offer.animationOffer = Host.Build.Add<EMOpenCloseMotion>("animationOffer", offer);
            offer.timers = Host.Build.Many<Text>("timer", offer, 2);
            // Reuses the header's btnBeginOffer from the Place at the top of this method.
            offer.btnOpenOffer = ui.btnBeginOffer;
            Host.Build.Wire(offer, "winOffer");
            // Comes after Wire(offer, "winOffer") because it reads offer.winOffer.
            offer.animationOffer.transform.SetParent(offer.winOffer.transform, false);

            SocialRewardController social = Host.Build.Add<SocialRewardController>("SocialReward", canvas);
            // win_Social is made first because its transform is the parent for the three panels
            // placed next.
            social.win_Social = Host.Build.Obj("win_Social", social, false);
            Host.Build.Place(social, social.win_Social.transform, "vkPanel", "fbPanel", "instPanel");
            Host.Build.Wire(social);

            gdrp consent = Host.Build.Add<gdrp>("gdrp", canvas);
            Host.Build.Wire(consent, "exit");
            Host.Build.Wire(Host.Build.Add<CrossPromo>("CrossPromo", canvas));
            Host.Build.Wire(Host.Build.Add<MP_OpenController>("MP_Open", canvas), "nmoney");

            UI_Multyplayer legacy = Host.Build.Add<UI_Multyplayer>("UI_Multyplayer", canvas, false);
            legacy.notReady = Host.Build.Many<GameObject>("notReady", legacy, 1);
            Host.Build.Wire(legacy, "dontHaveTicket", "connecting", "error");

            HalloweenController halloween = Host.Build.Add<HalloweenController>("Halloween", canvas);
            halloween.timers = Host.Build.Many<Text>("timer", halloween, 2);
            Host.Build.Wire(halloween, "win");
        }

        /// <summary>The cameras the crate and driver screens switch to; returns the spawn point of their models.</summary>
        static Transform ModelCameras(Transform respawn)
        {
            // The Transform cast selects the overload of Obj that takes a parent, here none. Both
            // cameras are root objects that Find reaches by name.
            Host.Build.Obj("cam_Crate", (Transform)null, false).AddComponent<Camera>();
            Host.Build.Obj("cam_Driver", (Transform)null, false).AddComponent<Camera>();
            GameObject spawn = Host.Build.Obj("ModelSpawn");
            // The model spawn sits 3 units along z from the car spawn. With Respawn at (0, 0, 0)
            // it is at (0, 0, 3).
            spawn.transform.position = respawn.position + new Vector3(0f, 0f, 3f);
            return spawn.transform;
        }

        /// <summary>
        /// Linear search by exact name over every object, returning the first match in EngineHost's
        /// order or null when there is none. A caller gets null if it runs before the object is
        /// created.
        /// </summary>
        static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.AllGameObjects)
                if (go.name == name)
                    return go;
            return null;
        }

        /// <summary>Locations window (UI_Garage_controller.winLevels): areas, then an area's locations and info.</summary>
        static GameObject Locations(UI_Garage_controller ui)
        {
            UI_Locations locations = Host.Build.Add<UI_Locations>("winLevels", ui);
            // go_Upgrades is the garage's main window, so ui.winMain must be set before this runs.
            locations.go_Upgrades = ui.winMain;
            WirePrefab(locations, "prefab_AreaItem", "UI_Locations_AreaItem");
            WirePrefab(locations, "prefab_LocationItem", "UI_Locations_LocationItem");
            locations.tr_ParentLocations = Host.Build.Add<RectTransform>("tr_ParentLocations", locations);
            GameObject info = Host.Build.Obj("go_Locations_Info", locations);
            locations.go_Locations_Info = info;
            Host.Build.Place(locations, info.transform, "txt_Location_Name", "txt_Location_Time", "txt_Location_CarForStar",
                "txt_Price", "txt_Cars", "img_Location_Icon", "go_Location_Lock", "go_Location_Available", "img_Best", "txt_Best");
            // Four stars and four quest stars, each created as a GameObject under the info panel.
            locations.go_Location_Stars = Host.Build.Many<GameObject>("star", info, 4);
            locations.go_Location_StarsQuest = Host.Build.Many<GameObject>("starQuest", info, 4);
            Host.Build.Wire(locations, "go_Locations", "go_Locations_Info", "go_alertFuel");
            return locations.gameObject;
        }

        /// <summary>Online shop (UI_Garage_controller.winShop): gold packs and gold-to-money exchange.</summary>
        static GameObject Shop(UI_Garage_controller ui)
        {
            ShopController shop = Host.Build.Add<ShopController>("winShop", ui);
            // The gold and money tabs are stored on ui, while the five price and count texts
            // inside each tab go to the shop.
            ui.winShopGold = Host.Build.Obj("winShopGold", shop);
            ui.winShopMoney = Host.Build.Obj("winShopMoney", shop);
            shop.prices = Host.Build.Many<Text>("price", ui.winShopGold.transform, 5);
            shop.textCountGold = Host.Build.Many<Text>("countGold", ui.winShopGold.transform, 5);
            shop.priceCoinText = Host.Build.Many<Text>("priceCoins", ui.winShopMoney.transform, 5);
            shop.countCoinsText = Host.Build.Many<Text>("countCoins", ui.winShopMoney.transform, 5);
            // Five gold amounts, one per gold row, matching the five price and count texts above.
            // Each int converts implicitly to the array's element type.
            shop.countGold = new ObscuredInt[] { 10, 25, 50, 100, 250 };
            Host.Build.Wire(shop, "winBuyed");
            return shop.gameObject;
        }

        /// <summary>Online garage (UI_Garage_controller.winMPv2, UIMP_MainMenu): online money/gold/fuel header, the
        /// car's upgrades, flags and colours, crates, the player's driver, animations, emojis and avatar, the modes.</summary>
        static GameObject MultiPlayer(UI_Garage_controller ui, Transform models)
        {
            UIMP_MainMenu mp = Host.Build.Add<UIMP_MainMenu>("winMPv2", ui);
            ui.uimp_MainMenu = mp;
            // go_MP is the window itself. go_Main and go_MainHead point back to the single-player
            // windows, which is why this runs after winMain and winHead exist.
            mp.go_MP = mp.gameObject;
            mp.go_Main = ui.winMain;
            mp.go_MainHead = ui.winHead;

            GameObject head = Host.Build.Obj("go_MP_head", mp);
            mp.go_MP_head = head;
            // The online gold, money and fuel texts are members of ui placed under the online
            // header; the avatar image belongs to mp.
            Host.Build.Place(ui, head.transform, "mp_gold", "mp_money", "mp_fuel");
            Host.Build.Place(mp, head.transform, "img_Avatar");
            GameObject menu = Host.Build.Obj("go_MP_mainMenu", mp);
            mp.go_MP_mainMenu = menu;
            Host.Build.Place(mp, menu.transform, "txt_carName", "go_CrateReady");
            mp.go_lockCar = Host.Build.Obj("go_lockCar", mp);
            Host.Build.Place(mp, mp.go_lockCar.transform, "txt_carCraft");
            GameObject carMenu = Host.Build.Obj("go_MenuCar", mp);
            mp.go_MenuCar = carMenu;
            Host.Build.Place(mp, carMenu.transform, "txt_carName_CarMenu", "txt_MenuName_Engine", "txt_MenuName_Speed", "txt_MenuName_Nitro",
                "progress_Engine", "progress_Speed", "progress_Nitro", "img_Menu_Engine", "img_Menu_Speed", "img_Menu_Nitro");
            GameObject upgrade = Host.Build.Obj("go_Upgrade", mp);
            mp.go_Upgrade = upgrade;
            Host.Build.Place(mp, upgrade.transform, "txt_upgrade_Name", "txt_upgrade_Desc", "txt_upgrade_Level", "txt_upgrade_Now",
                "txt_upgrade_Next", "txt_upgrade_Price", "img_upgrade");
            GameObject flags = Host.Build.Obj("go_FlagWindow", mp);
            mp.go_FlagWindow = flags;
            Host.Build.Place(mp, flags.transform, "tr_FlagBtnParent", "btnBuyFlag_Gold", "btnBuyFlag_Money", "btnBuyFlag_Set", "btnBuyFlag_Del");
            // The button texts go under buttons placed just above, so these lines must follow that
            // Place.
            Host.Build.Place(mp, mp.btnBuyFlag_Gold.transform, "txt_btnBuyFlag_Gold");
            Host.Build.Place(mp, mp.btnBuyFlag_Money.transform, "txt_btnBuyFlag_Money");
            GameObject colors = Host.Build.Obj("go_ColorWindow", mp);
            mp.go_ColorWindow = colors;
            Host.Build.Place(mp, colors.transform, "tr_ColorBtnParent", "btnBuyColor_Gold", "btnBuyColor_Money", "btnBuyColor_Set", "btnBuyColor_Del");
            Host.Build.Place(mp, mp.btnBuyColor_Gold.transform, "txt_btnBuyColor_Gold");
            Host.Build.Place(mp, mp.btnBuyColor_Money.transform, "txt_btnBuyColor_Money");
            // Both button prefabs come from names registered in Register.
            mp.flagBtnPrefab = Prefabs.Get("UIMP_FlagBtn");
            mp.colorBtnPrefab = Prefabs.Get("UIMP_ColorBtn");

            mp.go_Crates = Crates(mp, models).gameObject;
            GameObject player = Host.Build.Obj("go_Player", mp);
            mp.go_Player = player;
            // The three UIMP_Driver panels share one builder and differ by the two flags: drivers
            // (neither), animations, emojis. Only the first is kept as driverController.
            mp.driverController = Driver(mp, "go_Drivers", false, false, models);
            mp.go_Drivers = mp.driverController.gameObject;
            mp.go_Animations = Driver(mp, "go_Animations", true, false, models).gameObject;
            mp.go_Emojis = Driver(mp, "go_Emojis", false, true, models).gameObject;
            mp.go_Avatar = Avatars(mp).gameObject;

            UIMP_ModesGame modes = Host.Build.Add<UIMP_ModesGame>("go_GameModes", mp);
            Host.Build.Wire(modes, "go_Connecting", "go_RoomFull");
            mp.go_GameModes = modes.gameObject;
            ui.winMP_ModesGame = modes.gameObject;

            OnlineOfferController online = Host.Build.Add<OnlineOfferController>("OnlineOffer", mp);
            Host.Build.Wire(online, "window", "window2");
            // Reads online.window and online.motion, neither of which is assigned directly in this
            // method; it runs only after the Wire call above.
            online.motion.transform.SetParent(online.window.transform, false);

            Host.Build.Wire(mp, "go_lockCar", "go_MenuCar", "go_Upgrade", "go_noMoney", "go_Crates", "go_Drivers", "go_Animations",
                "go_Player", "go_Avatar", "go_Emojis", "go_GameModes", "go_GameModesSelectRoom", "go_FlagWindow", "go_ColorWindow",
                "go_CrateReady", "btnBuyFlag_Gold", "btnBuyFlag_Money", "btnBuyFlag_Set", "btnBuyFlag_Del", "btnBuyColor_Gold",
                "btnBuyColor_Money", "btnBuyColor_Set", "btnBuyColor_Del");
            return mp.gameObject;
        }

        /// <summary>Crates (UIMP_MainMenu.go_Crates): the owned crates, their chances, opening with the crate model.</summary>
        static UIMP_Crates Crates(UIMP_MainMenu mp, Transform models)
        {
            UIMP_Crates crates = Host.Build.Add<UIMP_Crates>("go_Crates", mp);
            GameObject view = Host.Build.Obj("window_CrateMainMenu", crates);
            crates.window_CrateMainMenu = view;
            Host.Build.Place(crates, view.transform, "txt_ViewCrate_Name", "go_Timer", "go_FreeCrates", "img_ViewCrate_Icon",
                "trParent_CrateList", "trParent_ChanceRewards", "btn_Open", "btn_GetAds", "btn_Buy1", "btn_Buy5");
            // These read go_Timer, go_FreeCrates, btn_Buy1 and btn_Buy5, so they follow the Place
            // above that fills them.
            Host.Build.Place(crates, crates.go_Timer.transform, "txt_ViewCrate_Timer");
            Host.Build.Place(crates, crates.go_FreeCrates.transform, "txt_ViewCrate_FreeCrates");
            Host.Build.Place(crates, crates.btn_Buy1.transform, "img_Buy1_Icon_Gold", "img_Buy1_Icon_Money", "txt_Buy1_Price");
            Host.Build.Place(crates, crates.btn_Buy5.transform, "img_Buy5_Icon_Gold", "img_Buy5_Icon_Money", "txt_Buy5_Price");
            // Two viewCrate objects under the crate view window.
            crates.viewCrateObjs = Host.Build.Many<GameObject>("viewCrate", view, 2);
            GameObject reward = Host.Build.Obj("window_CrateReward", crates, false);
            crates.window_CrateReward = reward;
            Host.Build.Place(crates, reward.transform, "rewardPanel", "tapToOpen", "tapToGetReward", "tapToContinue", "counterRewardText");
            crates.window_CreateListRewards = Host.Build.Obj("window_CreateListRewards", crates, false);
            Host.Build.Place(crates, crates.window_CreateListRewards.transform, "listRewardPanel");
            WirePrefab(crates, "prefab_CrateListItem", "UIMP_CrateListItem");
            WirePrefab(crates, "prefab_ChanceReward", "UIMP_ChanceReward");
            WirePrefab(crates, "prefab_OneReward", "UIMP_CrateRewardOne");
            WirePrefab(crates, "prefab_OneRewardList", "UIMP_CrateRewardList");
            WirePrefab(crates, "prefab_CrateObj", "Crate");
            // Crate models appear at the shared model spawn, and the two cameras are found by
            // name. MainCamera comes from Garage and cam_Crate from ModelCameras.
            crates.spawnCrateObj = models;
            crates.cam_Crate = Find("cam_Crate");
            crates.cam_Car = Find("MainCamera");
            Host.Build.Wire(crates, "tapToGetReward", "tapToContinue");
            return crates;
        }

        /// <summary>One UIMP_Driver panel: drivers, animations (isAnimations) or emoji sets (isEmojis).</summary>
        static UIMP_Driver Driver(UIMP_MainMenu mp, string name, bool animations, bool emojis, Transform models)
        {
            UIMP_Driver driver = Host.Build.Add<UIMP_Driver>(name, mp);
            driver.isAnimations = animations;
            driver.isEmojis = emojis;
            driver.cam_Car = Find("MainCamera");
            driver.cam_Driver = Find("cam_Driver");
            driver.tr_Respawn = models;
            WirePrefab(driver, "prefabDriverItem", "UIMP_DriverItem");
            // Only the emoji panel gets its six emoji images.
            if (emojis)
                driver.img_Emojis = Host.Build.Many<Image>("img_Emoji", driver, 6);
            Host.Build.Wire(driver, "-go_Driver");
            return driver;
        }

        static UIMP_Avatars Avatars(UIMP_MainMenu mp)
        {
            UIMP_Avatars avatars = Host.Build.Add<UIMP_Avatars>("go_Avatar", mp);
            avatars.priceChangeUsername = 50;
            WirePrefab(avatars, "prefabAvatarItem", "UIMP_AvatarsItem");
            GameObject change = Host.Build.Obj("go_WindowChange", avatars, false);
            avatars.go_WindowChange = change;
            // The name-change window is created hidden, and its text, input, price and two button
            // members are placed under it.
            Host.Build.Place(avatars, change.transform, "txt_Change_Username", "input_Username", "txt_Price", "go_BtnFree", "go_BtnGold");
            Host.Build.Wire(avatars);
            return avatars;
        }

        /// <summary>Daily tasks: TaskController with its five rows in the hidden tasks window, whose StatusTasks
        /// refreshes them and the "reward ready" mark on the menu's task button each time it opens.</summary>
        static void Tasks(Transform canvas)
        {
            TaskController tasks = Host.Build.Add<TaskController>("TaskController", canvas);
            Catalogue.WireTasks(tasks);
            StatusTasks status = Host.Build.Add<StatusTasks>("winTasks", tasks, false);
            GameObject window = status.gameObject;
            // The array length and the loop count are both 5; changing one needs the other changed
            // too.
            tasks.taskItem = new TaskUIController[5];
            for (int i = 0; i < 5; i++)
            {
                TaskUIController row = Host.Build.Add<TaskUIController>("task" + i, window);
                row.imgReward = Host.Build.Many<Image>("imgReward", row, 2);
                Host.Build.Wire(row, "getedReward");
                tasks.taskItem[i] = row;
            }
            Host.Build.Wire(tasks);
            // canGetReward goes under a new "btnTasks" object on the canvas, created with false
            // like the hidden windows, and is stored on StatusTasks.
            status.canGetReward = Host.Build.Obj("canGetReward", Host.Build.Obj("btnTasks", canvas), false);
        }

        /// <summary>Settings window: quality and resolution buttons, toggles, music source.</summary>
        static void Settings(Transform canvas)
        {
            // Inside MenuScene the name Settings means this method, so global:: is needed to reach
            // the game's Settings type.
            global::Settings settings = Host.Build.Add<global::Settings>("winSettings", canvas, false);
            // Three quality images and three resolution images.
            settings.qualitys = Host.Build.Many<Image>("quality", settings, 3);
            settings.resolutions = Host.Build.Many<Image>("resolution", settings, 3);
            Host.Build.Wire(settings);
        }

        /// <summary>Single-player shop: its window with the coins, cars, car pack and offers tabs.</summary>
        static void SingleShop(Transform canvas)
        {
            UI_SingleShopController shop = Host.Build.Add<UI_SingleShopController>("SingleShop", canvas);
            // mainWindow is an EMOpenCloseMotion, and the four tab motions are created under its
            // transform.
            shop.mainWindow = Host.Build.Add<EMOpenCloseMotion>("mainWindow", shop, false);
            Transform window = shop.mainWindow.transform;
            shop.coinsAnimation = Host.Build.Add<EMOpenCloseMotion>("coins", window, false);
            shop.carsAnimation = Host.Build.Add<EMOpenCloseMotion>("cars", window, false);
            shop.carPackAnimation = Host.Build.Add<EMOpenCloseMotion>("carPack", window, false);
            shop.offersAnimation = Host.Build.Add<EMOpenCloseMotion>("offers", window, false);
            // Counts here: 2 objs, 3 active buttons, 4 coin prices, and 4 car buttons with 4
            // prices. The pack gets one object for each vehicle kind.
            shop.objs = Host.Build.Many<GameObject>("obj", window, 2);
            shop.activeButtons = Host.Build.Many<GameObject>("activeButton", window, 3);
            shop.priceCoins = Host.Build.Many<Text>("priceCoins", shop.coinsAnimation, 4);
            shop.btnBuyCars = Host.Build.Many<GameObject>("btnBuyCars", shop.carsAnimation, 4);
            shop.priceCars = Host.Build.Many<Text>("priceCars", shop.carsAnimation, 4);
            Host.Build.Place(shop, shop.carPackAnimation, "pricePack", "btnBuyPack", "namePack", "descPack");
            shop.suvs = Host.Build.Many<GameObject>("suv", shop.carPackAnimation, 1);
            shop.trucks = Host.Build.Many<GameObject>("truck", shop.carPackAnimation, 1);
            shop.tractors = Host.Build.Many<GameObject>("tractor", shop.carPackAnimation, 1);
            shop.wars = Host.Build.Many<GameObject>("war", shop.carPackAnimation, 1);
            Host.Build.Wire(shop);
        }

        // ---- prefabs ----------------------------------------------------------------------------------------------------

        static void WirePrefab(Component c, string field, string prefab)
        {
            // Sets the public field with that name on the component's runtime type to the prefab
            // registered under prefab. GetField without flags sees only public members, so the
            // name must match a public field exactly.
            c.GetType().GetField(field).SetValue(c, Prefabs.Get(prefab));
        }

        /// <summary>A list item: its script with the texts, images and marks it sets.</summary>
        internal static GameObject Item<T>() where T : Component
        {
            // The root is named after the type and gets a RectTransform before the script is added
            // and passed to Wire.
            GameObject root = Host.Build.Prefab(typeof(T).Name);
            root.AddComponent<RectTransform>();
            Host.Build.Wire(root.AddComponent<T>());
            return root;
        }

        static GameObject LocationItem()
        {
            GameObject root = Host.Build.Prefab("UI_Locations_LocationItem");
            root.AddComponent<RectTransform>();
            UI_Locations_LocationItem item = root.AddComponent<UI_Locations_LocationItem>();
            // Like Item, with four star objects added before Wire.
            item.stars = Host.Build.Many<GameObject>("star", item, 4);
            Host.Build.Wire(item);
            return root;
        }

        /// <summary>The crate model: one model per size (Small, Medium, Big), its lid and the reward effect.</summary>
        static GameObject Crate()
        {
            GameObject root = Host.Build.Prefab("Crate");
            crateController crate = root.AddComponent<crateController>();
            // Three models, one per crate size.
            crate.models = Host.Build.Many<GameObject>("model", crate, 3);
            Host.Build.Wire(crate, "rewardFx");
            return root;
        }

        /// <summary>The driver model (DriverData.prefab): its Animator plays the "AnimationID" the game sets.</summary>
        static GameObject Driver()
        {
            GameObject root = Host.Build.Prefab("Driver");
            // The Animator is the model's only component.
            root.AddComponent<Animator>();
            return root;
        }
    }
}
