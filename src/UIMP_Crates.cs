/*
 * Runs the crate screen, where the player picks a crate, buys it or earns it, and opens it.
 * OnEnable rebuilds the crate list and selects the first entry. Click_Crate loads the player's
 * CrateInfo for the chosen crate and fills the view, the chance rows and the buttons. Buying, ad
 * rewards and timer expiry all add crates, then call ResetWindow and Click_Crate again with the
 * stored index crateItemID_temp. ResetWindow must come first because it rebuilds the list that
 * this index points into. Opening spawns a 3D crate, Tap_Crate reveals one reward per tap, and
 * AddRewardToList saves the rewards and removes the crate.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMP_Crates : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so other scripts can reach the most recently awakened screen.
    /// </summary>
    public static UIMP_Crates instance;

    public GameObject window_CrateMainMenu;
    public GameObject window_CrateReward;
    public GameObject window_CreateListRewards;

    public Text txt_ViewCrate_Name; // имя ящика
    public Text txt_ViewCrate_Timer; // time
    public GameObject go_Timer;
    public Text txt_ViewCrate_FreeCrates; // бесплатные ящики
    public GameObject go_FreeCrates;
    public Image img_ViewCrate_Icon; // иконка ящика

    public GameObject prefab_CrateListItem; // префаб ящика в списке
    public Transform trParent_CrateList; // родитель списка ящиков
    /// <summary>
    /// Rebuilt by SetupCrateList with at most one item per size, in the order the sizes first
    /// appear in PlayerInfo.crates.
    /// </summary>
    public List<UIMP_CrateListItem> list_crateItems = new List<UIMP_CrateListItem>(); // список всех ящиков

    public GameObject prefab_ChanceReward; // префаб шанса в ящике
    public Transform trParent_ChanceRewards; // родитель для шансов ящика
    public List<UIMP_ChanceReward> list_ChanceRewards = new List<UIMP_ChanceReward>(); // лист шансов

    public GameObject btn_Open;
    public GameObject btn_GetAds;
    public GameObject btn_Buy1;
    public GameObject img_Buy1_Icon_Gold;
    public GameObject img_Buy1_Icon_Money;
    public Text txt_Buy1_Price;

    public GameObject btn_Buy5;
    public GameObject img_Buy5_Icon_Gold;
    public GameObject img_Buy5_Icon_Money;
    public Text txt_Buy5_Price;

    /// <summary>
    /// Fetched again from PlayerInfo on each Click_Crate and set to null in ReturnToCrateMainMenu,
    /// which is why Update checks it for null.
    /// </summary>
    public CrateInfo crateInfo; // ящик для просмотра и покупки
    public GameObject[] viewCrateObjs; // обьекты UI при просмотре ящика

    public crateController cc;
    public GameObject prefab_CrateObj;
    public Transform spawnCrateObj;

    public GameObject cam_Crate;
    public GameObject cam_Car;
    public GameObject prefab_OneReward;
    public GameObject rewardPanel;
    public GameObject listRewardPanel;
    public GameObject prefab_OneRewardList;
    public GameObject tapToOpen;
    public GameObject tapToGetReward;
    public GameObject tapToContinue;
    public Text counterRewardText;
    /// <summary>
    /// Remaining reward taps. It starts at rewardList.Count, drops by one per tap after the crate
    /// opens, and the sequence ends when it reaches -1.
    /// </summary>
    public int countReward;

    /// <summary>
    /// Index of the selected crate in list_crateItems, kept so the same crate can be reselected
    /// after the list is rebuilt.
    /// </summary>
    public int crateItemID_temp;
    /// <summary>
    /// The single reward card on screen; each tap destroys the previous card before showing the
    /// next one.
    /// </summary>
    GameObject rewardCard;
    private void Awake() {
        instance = this;
    }
    void Start() {
    }
    /// <summary>
    /// Runs only while the timer is visible. When the countdown reaches zero a free crate is added
    /// and the view is rebuilt, which hides the timer, so the crate is added once. Once free crates
    /// are available, the timer is swapped for the free counter.
    /// </summary>
    void Update() {
        if (go_Timer.activeSelf && crateInfo != null) {
            txt_ViewCrate_Timer.text = crateInfo.GetTimerAsString();
            if (crateInfo.allSec <= 0) {
                crateInfo.AddCrate(true);
                ResetWindow();
                Click_Crate(list_crateItems[crateItemID_temp], true);
            }
            if (crateInfo.CheckFreeCrates() && crateInfo.num_Free > 0) {
                go_Timer.SetActive(false);
                go_FreeCrates.SetActive(true);
                txt_ViewCrate_FreeCrates.text = crateInfo.num_Free + "/" + crateInfo.crateData.numFree_Max;
            }
        }
    }
    /// <summary>
    /// Always starts on the first list entry, so PlayerInfo.crates must hold at least one Small,
    /// Medium or Big crate, or list_crateItems[0] is out of range.
    /// </summary>
    private void OnEnable() {
        ResetWindow();
        crateItemID_temp = 0;
        Click_Crate(list_crateItems[0], true);
    }
    #region BUTTONS
    /// <summary>
    /// Makes the view objects visible again, since ResetWindow hides them. It then highlights the
    /// chosen item, reloads crateInfo and runs the three Setup methods, which all read crateInfo.
    /// </summary>
    public void Click_Crate(UIMP_CrateListItem crateItem, bool isSelectByID = false) {
        Debug.Log("Click_Crate " + crateItem.crateData.crateName +", "+ isSelectByID);
        for (int i = 0; i < viewCrateObjs.Length; i++) {
            viewCrateObjs[i].SetActive(true);
        }
        // After a rebuild the stored index decides the highlight, so crateItemID_temp is not
        // changed on this path.
        if (isSelectByID) {
            Debug.Log("Принудительно включаем выделение у " + crateItemID_temp + " ящика");
            list_crateItems[crateItemID_temp].go_Selected.SetActive(true);
        } else {
            for (int i = 0; i < list_crateItems.Count; i++) {
                if (list_crateItems[i].crateData.crateName == crateItem.crateData.crateName) {
                    Debug.Log("включаем выделение у " + i + " ящика");
                }
                // Items are compared by crateName. Every item with a matching name is highlighted,
                // and the last match sets crateItemID_temp.
                list_crateItems[i].go_Selected.SetActive(list_crateItems[i].crateData.crateName == crateItem.crateData.crateName);
                if (list_crateItems[i].crateData.crateName == crateItem.crateData.crateName) {
                    crateItemID_temp = i;
                }
            }
        }
        // Looked up by the same crateName the list item was built from.
        crateInfo = PlayerInfo.GetCreate(crateItem.crateData.crateName);
        SetupCrateView();
        SetupChanceRewards();
        SetupBtns();
    }
    /// <summary>
    /// SetupRewardView generates the contents and spawns the crate, so the reward window is ready
    /// before the first tap.
    /// </summary>
    public void Click_Open() {
        window_CrateMainMenu.SetActive(false);
        window_CrateReward.SetActive(true);
        SetupRewardView();
    }
    /// <summary>
    /// The handler unsubscribes itself in RewardAD. Each click removes it before subscribing, so a
    /// later finish grants one crate however often the button was pressed.
    /// </summary>
    public void Click_GetAD() {
        AdsManager.instance.AdsFinished -= RewardAD;
        AdsManager.instance.AdsFinished += RewardAD;
        AdsManager.instance.RewardedAds();
    }
    /// <summary>
    /// A crate priced in both currencies is bought with gold, the price its label shows; a
    /// shortfall opens the shop.
    /// </summary>
    public void Click_Buy1() {
        // Money path for crates with a money price and no gold price. On success the list is
        // rebuilt, the same index is reselected, and the data is saved to PlayFab. A shortfall
        // opens the shop on its money tab.
        if (crateInfo.crateData.price_Money_x1 > 0 && crateInfo.crateData.price_Gold_x1 <= 0) {
            if (PlayerInfo.money >= crateInfo.crateData.price_Money_x1) {
                PlayerInfo.SetCurrency(Currency.Money, false, crateInfo.crateData.price_Money_x1);
                crateInfo.AddCrate(false);
                ResetWindow();
                Click_Crate(list_crateItems[crateItemID_temp], true);
                PlayfabController.instance.SaveDataToPlayfab();
            } else {
                Debug.Log("Не хватает денег!");
                UI_Garage_controller.instance.winShop.SetActive(true);
                UI_Garage_controller.instance.winShopMoney.SetActive(true);
                UI_Garage_controller.instance.winShopGold.SetActive(false);
            }
        }
        // Gold path. On success it rebuilds and saves the same way as the money path; a shortfall
        // opens the shop on its gold tab.
        if (crateInfo.crateData.price_Gold_x1 > 0) {
            if (PlayerInfo.gold >= crateInfo.crateData.price_Gold_x1) {
                PlayerInfo.SetCurrency(Currency.Gold, false, crateInfo.crateData.price_Gold_x1);
                crateInfo.AddCrate(false);
                ResetWindow();
                Click_Crate(list_crateItems[crateItemID_temp], true);
                PlayfabController.instance.SaveDataToPlayfab();
            } else {
                Debug.Log("Не хватает золота!");
                UI_Garage_controller.instance.winShop.SetActive(true);
                UI_Garage_controller.instance.winShopGold.SetActive(true);
                UI_Garage_controller.instance.winShopMoney.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Same flow as Click_Buy1 with the x5 prices; a successful purchase adds five crates in one
    /// AddCrate call.
    /// </summary>
    public void Click_Buy5() {
        if (crateInfo.crateData.price_Money_x5 > 0 && crateInfo.crateData.price_Gold_x5 <= 0) {
            if (PlayerInfo.money >= crateInfo.crateData.price_Money_x5) {
                PlayerInfo.SetCurrency(Currency.Money, false, crateInfo.crateData.price_Money_x5);
                crateInfo.AddCrate(false, 5);
                ResetWindow();
                Click_Crate(list_crateItems[crateItemID_temp], true);
                PlayfabController.instance.SaveDataToPlayfab();
            } else {
                Debug.Log("Не хватает денег!");
                UI_Garage_controller.instance.winShop.SetActive(true);
                UI_Garage_controller.instance.winShopMoney.SetActive(true);
                UI_Garage_controller.instance.winShopGold.SetActive(false);
            }
        }
        if (crateInfo.crateData.price_Gold_x5 > 0) {
            if (PlayerInfo.gold >= crateInfo.crateData.price_Gold_x5) {
                PlayerInfo.SetCurrency(Currency.Gold, false, crateInfo.crateData.price_Gold_x5);
                crateInfo.AddCrate(false, 5);
                ResetWindow();
                Click_Crate(list_crateItems[crateItemID_temp], true);
                PlayfabController.instance.SaveDataToPlayfab();
            } else {
                Debug.Log("Не хватает золота!");
                UI_Garage_controller.instance.winShop.SetActive(true);
                UI_Garage_controller.instance.winShopGold.SetActive(true);
                UI_Garage_controller.instance.winShopMoney.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Called through AdsManager.AdsFinished. It unsubscribes first, so a later ad finishing
    /// elsewhere does not add another crate here. It then adds one crate, refreshes the view and
    /// saves.
    /// </summary>
    void RewardAD() {
        AdsManager.instance.AdsFinished -= RewardAD;
        crateInfo.AddCrate(true, 1, true);
        ResetWindow();
        Click_Crate(list_crateItems[crateItemID_temp], true);
        PlayfabController.instance.SaveDataToPlayfab();
    }
    #endregion
    #region METHODS
    /// <summary>
    /// Destroys the old items, then spawns one item for the first crate of each size. For example,
    /// crates [Small A, Small B, Big C, Medium D] produce the list [A, C, D]: order follows first
    /// appearance, not size.
    /// </summary>
    void SetupCrateList() {
        for (int i = 0; i < list_crateItems.Count; i++) {
            Destroy(list_crateItems[i].gameObject);
        }
        list_crateItems = new List<UIMP_CrateListItem>();
        bool isSmallCrateSpawn = false;
        bool isMediumCrateSpawn = false;
        bool isBigCrateSpawn = false;
        for (int i = 0; i < PlayerInfo.crates.Count; i++) {
            if (!isSmallCrateSpawn && PlayerInfo.crates[i].crateData.size == Size.Small) {
                isSmallCrateSpawn = true;
                SpawnCrateToList(PlayerInfo.crates[i].crateData);
            }
            if (!isMediumCrateSpawn && PlayerInfo.crates[i].crateData.size == Size.Medium) {
                isMediumCrateSpawn = true;
                SpawnCrateToList(PlayerInfo.crates[i].crateData);
            }
            if (!isBigCrateSpawn && PlayerInfo.crates[i].crateData.size == Size.Big) {
                isBigCrateSpawn = true;
                SpawnCrateToList(PlayerInfo.crates[i].crateData);
            }
        }
    }
    /// <summary>
    /// The item is parented after Instantiate, so its scale and local position are reset afterwards
    /// to fit the list layout.
    /// </summary>
    void SpawnCrateToList(CrateData crateData_) {
        GameObject go = Instantiate(prefab_CrateListItem);
        list_crateItems.Add(go.GetComponent<UIMP_CrateListItem>());
        go.transform.SetParent(trParent_CrateList);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        list_crateItems[list_crateItems.Count - 1].Setup(crateData_, false);
    }
    /// <summary>
    /// Replaces the chance rows with one row per entry in the crate's rewardList.
    /// </summary>
    void SetupChanceRewards() {
        for (int i = 0; i < list_ChanceRewards.Count; i++) {
            Destroy(list_ChanceRewards[i].gameObject);
        }
        list_ChanceRewards = new List<UIMP_ChanceReward>();

        for (int i = 0; i < crateInfo.crateData.rewardList.Length; i++) {
            GameObject go = Instantiate(prefab_ChanceReward);
            list_ChanceRewards.Add(go.GetComponent<UIMP_ChanceReward>());
            go.transform.SetParent(trParent_ChanceRewards);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Clears carRandom on the crate data entry before the row is built from it.
            crateInfo.crateData.rewardList[i].carRandom = null;
            list_ChanceRewards[list_ChanceRewards.Count - 1].Setup(crateInfo.crateData.rewardList[i]);
        }
    }
    /// <summary>
    /// The timer shows while the crate is not available. The free counter shows only for an
    /// available Small crate. Update may later swap the timer for the counter.
    /// </summary>
    void SetupCrateView() {
        txt_ViewCrate_Name.text = SmartLocalization.LanguageManager.Instance.GetTextValue(crateInfo.crateData.displayName);
        go_Timer.SetActive(!crateInfo.IsAvailable());
        go_FreeCrates.SetActive(crateInfo.crateData.size == Size.Small && crateInfo.IsAvailable());
        txt_ViewCrate_FreeCrates.text = crateInfo.num_Free + "/" + crateInfo.crateData.numFree_Max;
        img_ViewCrate_Icon.sprite = crateInfo.crateData.icon;
    }
    /// <summary>
    /// Open shows when the crate is available; otherwise Buy1 shows. Buy5 also needs a non-Small
    /// crate, and the ad button needs a Small crate with num_Free above zero. Price labels prefer
    /// gold: with gold 50 and money 1000, both icons show and the label reads "50".
    /// </summary>
    void SetupBtns() {
        btn_Open.SetActive(crateInfo.IsAvailable());
        btn_Buy1.SetActive(!btn_Open.activeSelf);
        btn_Buy5.SetActive(!btn_Open.activeSelf && crateInfo.crateData.size != Size.Small);
        btn_GetAds.SetActive(!btn_Open.activeSelf && crateInfo.crateData.size == Size.Small && crateInfo.num_Free > 0);
        img_Buy1_Icon_Gold.SetActive(crateInfo.crateData.price_Gold_x1 > 0);
        img_Buy1_Icon_Money.SetActive(crateInfo.crateData.price_Money_x1 > 0);
        img_Buy5_Icon_Gold.SetActive(crateInfo.crateData.price_Gold_x5 > 0);
        img_Buy5_Icon_Money.SetActive(crateInfo.crateData.price_Money_x5 > 0);
        if (crateInfo.crateData.price_Gold_x1 > 0) {
            txt_Buy1_Price.text = "" + crateInfo.crateData.price_Gold_x1;
        } else {
            txt_Buy1_Price.text = "" + crateInfo.crateData.price_Money_x1;
        }
        if (crateInfo.crateData.price_Gold_x5 > 0) {
            txt_Buy5_Price.text = "" + crateInfo.crateData.price_Gold_x5;
        } else {
            txt_Buy5_Price.text = "" + crateInfo.crateData.price_Money_x5;
        }
    }
    /// <summary>
    /// Starts a fresh collected list and hides the main-menu header, which ReturnToCrateMainMenu
    /// shows again. The tap counter is sized to the generated rewards: 3 rewards shows "3".
    /// </summary>
    void SetupRewardView() {
        crateInfo.rewardListGet = new List<CrateData_Item>();
        UIMP_MainMenu.instance.go_MP_head.SetActive(false);

		crateInfo.GenerateContent();
        countReward = crateInfo.rewardList.Count;
        counterRewardText.text = "" + countReward;

        SpawnCrate();
        tapToOpen.SetActive(true);
        tapToGetReward.SetActive(false);
        tapToContinue.SetActive(false);
    }
    /// <summary>
    /// Replaces any earlier crate object under spawnCrateObj, zeroes its local transform and
    /// switches to the crate camera before passing it the crate data.
    /// </summary>
    void SpawnCrate() {
        if (cc)
            Destroy(cc.gameObject);
        cc = Instantiate(prefab_CrateObj, spawnCrateObj).GetComponent<crateController>();
        cc.transform.localPosition = Vector3.zero;
        cc.transform.localRotation = Quaternion.identity;
        cam_Crate.SetActive(true);
        cam_Car.SetActive(false);
        cc.setup(crateInfo.crateData);
    }
    /// <summary>
    /// The first tap opens the crate; later taps reveal rewards from the end of rewardList. With 3
    /// rewards, countReward goes 2, 1, 0 and shows entries 2, 1 and 0. At 0 the crate's final
    /// GetReward(true) runs and the continue prompt shows. The next tap makes it -1 and moves to
    /// the reward list window.
    /// </summary>
    public void Tap_Crate() {
        if (!cc.openState) {
            cc.Open();
            tapToOpen.SetActive(false);
            tapToGetReward.SetActive(true);
            counterRewardText.gameObject.SetActive(true);
        } else {
            countReward--;
            if (rewardCard) {
                Destroy(rewardCard);
            }
            if (countReward > -1) {
                // rewardList is read after this call, so the card shows whatever entry it leaves
                // at index countReward.
                crateInfo.GenerateContent();

                rewardCard = Instantiate(prefab_OneReward, rewardPanel.transform);
                rewardCard.GetComponent<UIMP_CrateRewardOne>().Setup(crateInfo.rewardList[countReward]);
                // A new CrateData_Item receives copies of the fields, so clearing carRandom on the
                // rewardList entry below does not clear it in the collected record.
                CrateData_Item collected = new CrateData_Item();
                collected.carRandom = crateInfo.rewardList[countReward].carRandom;
                collected.cars = crateInfo.rewardList[countReward].cars;
                collected.craft = crateInfo.rewardList[countReward].craft;
                collected.num = crateInfo.rewardList[countReward].num;
                collected.num_max = crateInfo.rewardList[countReward].num_max;
                collected.num_min = crateInfo.rewardList[countReward].num_min;
                crateInfo.rewardListGet.Add(collected);
                crateInfo.rewardList[countReward].carRandom = null;
                if (countReward > 0) {
                    cc.GetReward(false);
                } else {
                    cc.GetReward(true);
                    tapToGetReward.SetActive(false);
                    tapToContinue.SetActive(true);
                }
            } else {
                if (rewardCard)
                    Destroy(rewardCard);
                window_CrateReward.SetActive(false);
                window_CreateListRewards.SetActive(true);
                AddRewardToList();
            }
            counterRewardText.text = "" + countReward;
        }
    }
    /// <summary>
    /// Walks rewardListGet backwards. Rewards were collected as indices 2, 1, 0, so the rows appear
    /// as 0, 1, 2. Each reward is saved, then the crate is removed once, and only then is the data
    /// saved to PlayFab.
    /// </summary>
    void AddRewardToList() {
        for (int i = crateInfo.rewardListGet.Count-1; i >= 0; i--) {
            GameObject rewardRow = Instantiate(prefab_OneRewardList, listRewardPanel.transform);
            rewardRow.GetComponent<UIMP_CrateRewardList>().Setup(crateInfo.rewardListGet[i]);
            crateInfo.rewardListGet[i].SaveReward();
        }
        crateInfo.RemoveCrate();
        PlayfabController.instance.SaveDataToPlayfab();
    }
    /// <summary>
    /// Destroys the reward rows and restores the header and the car camera. crateInfo is cleared
    /// before the rebuild so Update skips until Click_Crate assigns it again.
    /// </summary>
    public void ReturnToCrateMainMenu() {
        UIMP_MainMenu.instance.go_MP_head.SetActive(true);
        cam_Crate.SetActive(false);
        cam_Car.SetActive(true);
        for(int i = 0; i < listRewardPanel.transform.childCount; i++) {
            Destroy(listRewardPanel.transform.GetChild(i).gameObject);
        }
        window_CreateListRewards.SetActive(false);
        window_CrateMainMenu.SetActive(true);
        crateInfo = null;
        ResetWindow();
        Click_Crate(list_crateItems[crateItemID_temp], true);
    }

    /// <summary>
    /// Rebuilds the list and hides the view objects until Click_Crate shows them. It also removes
    /// the chance rows, the reward card and the 3D crate. Every caller here follows it with
    /// Click_Crate.
    /// </summary>
    void ResetWindow() {
        SetupCrateList();
        for (int i = 0; i < viewCrateObjs.Length; i++) {
            viewCrateObjs[i].SetActive(false);
        }
        for (int i = 0; i < list_ChanceRewards.Count; i++) {
            Destroy(list_ChanceRewards[i].gameObject);
        }
        list_ChanceRewards = new List<UIMP_ChanceReward>();
        if (rewardCard)
            Destroy(rewardCard);
        if (cc)
            Destroy(cc.gameObject);
    }
    #endregion
}
