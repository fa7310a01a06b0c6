/*
 * Runs one shop-and-select screen for three kinds of content, chosen by the isAnimations and
 * isEmojis flags; with neither flag set, it handles drivers. OnEnable rebuilds the item list from
 * AllData, and ResetWindow clicks the item that marks itself selected. Click then stores that item
 * in btnDriver and refreshes the action buttons, stat texts, outlines and the 3D preview. Buying,
 * selecting and deleting change PlayerInfo, then rebuild, click btnDriver again and save to
 * PlayFab. Enabling and disabling the screen switches between the car camera and the driver
 * camera.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMP_Driver : MonoBehaviour {
    public static UIMP_Driver instance;
    /// <summary>
    /// Every branch tests isAnimations first, so it takes precedence when both flags are set.
    /// </summary>
    public bool isAnimations;
    public bool isEmojis;
    public GameObject cam_Car;
    public GameObject cam_Driver;
    public Transform tr_Respawn;
    public GameObject go_Driver;

    public GameObject prefabDriverItem;
    public Transform drivers_Parent;
    public List<UIMP_DriverItem> list_Drivers = new List<UIMP_DriverItem>();

    public Text txt_ChangeSpeed;
    public Text txt_ChangeEngine;
    public Text txt_ChangeNitro;
    public Text txt_ChangeReward;
    public GameObject btn_Buy_Gold;
    public GameObject btn_Buy_Money;
    public GameObject btn_Select;
    public GameObject btn_Delete;
    public Text txt_PriceGold;
    public Text txt_PriceMoney;

    /// <summary>
    /// The item being viewed. Buy, select and delete all act on it, so Click must have run before
    /// them.
    /// </summary>
    public UIMP_DriverItem btnDriver;
    public Image[] img_Emojis;

    /// <summary>
    /// In driver mode (neither flag set), SetDriver(false) is called on the main menu's
    /// driverController before the list is rebuilt.
    /// </summary>
    private void OnEnable() {
        instance = this;
        if (!isAnimations && !isEmojis)
            UIMP_MainMenu.instance.driverController.SetDriver(false);
        ResetWindow();
        cam_Car.SetActive(false);
        cam_Driver.SetActive(true);
    }
    /// <summary>
    /// Restores the car camera and removes any preview model.
    /// </summary>
    private void OnDisable() {
        cam_Car.SetActive(true);
        cam_Driver.SetActive(false);
        if (go_Driver)
            Destroy(go_Driver);
    }
    #region METHODS
    /// <summary>
    /// Shows the player's current driver playing the current animation at the respawn point, or
    /// returns to the car camera. It ignores the mode flags and btnDriver.
    /// </summary>
    public void SetDriver(bool isSet) {
        cam_Car.SetActive(!isSet);
        cam_Driver.SetActive(isSet);
        if (go_Driver)
            Destroy(go_Driver);
        if (isSet) {
            go_Driver = Instantiate(PlayerInfo.GetDriverCurrent().driverData.prefab, tr_Respawn.position, tr_Respawn.rotation);
            go_Driver.GetComponent<Animator>().SetInteger("AnimationID", PlayerInfo.GetAnimationCurrent().animationData.AnimationID);
        }
    }
    /// <summary>
    /// The refresh steps read btnDriver, so it is assigned first.
    /// </summary>
    public void Click(UIMP_DriverItem btnDriver_) {
        btnDriver = btnDriver_;
        SetupActionBtns();
        SetupChangeTextAll();
        SetupSelectBtn();
        SpawnDriver();
        if (isEmojis) {
            // Sprites are copied by index, so emojiData.emojis needs at least as many entries as
            // img_Emojis.
            for (int i = 0; i < img_Emojis.Length; i++) {
                img_Emojis[i].sprite = btnDriver_.emojiData.emojis[i];
            }
        }
    }
    /// <summary>
    /// Checks the balance against the price for the current mode and currency. A balance equal to
    /// the price is enough, and a shortfall does nothing.
    /// </summary>
    public void Click_Buy(bool isGold) {
        if (isAnimations) {
            if (isGold) {
                if (PlayerInfo.gold >= btnDriver.animationData.price_Gold) {
                    BuyDriver(isGold);
                }
            } else {
                if (PlayerInfo.money >= btnDriver.animationData.price_Money) {
                    BuyDriver(isGold);
                }
            }
        }else if (isEmojis) {
            if (isGold) {
                if (PlayerInfo.gold >= btnDriver.emojiData.price_Gold) {
                    BuyDriver(isGold);
                }
            } else {
                if (PlayerInfo.money >= btnDriver.emojiData.price_Money) {
                    BuyDriver(isGold);
                }
            }
        } else {
            if (isGold) {
                if (PlayerInfo.gold >= btnDriver.driverData.price_Gold) {
                    BuyDriver(isGold);
                }
            } else {
                if (PlayerInfo.money >= btnDriver.driverData.price_Money) {
                    BuyDriver(isGold);
                }
            }
        }
    }
    /// <summary>
    /// Marks the owned item as the player's choice, then rebuilds, reselects btnDriver and saves.
    /// </summary>
    public void Click_Select() {
        if (isAnimations) {
            PlayerInfo.SelectAnimation(btnDriver.animationInfo);
        } else if (isEmojis) {
            PlayerInfo.SelectEmoji(btnDriver.emojiInfo);
        } else {
            PlayerInfo.SelectDriver(btnDriver.driverInfo);
        }
        ResetWindow();
        Click(btnDriver);
        PlayfabController.instance.SaveDataToPlayfab();
    }
    /// <summary>
    /// Acts only when the item is owned, since the Info reference is null otherwise, and then
    /// refreshes and saves like Click_Select.
    /// </summary>
    public void Click_Delete() {
        if (isAnimations) {
            if (btnDriver.animationInfo != null)
                btnDriver.animationInfo.DeleteAnimation(true);
        } else if (isEmojis) {
            if (btnDriver.emojiInfo != null) 
                btnDriver.emojiInfo.DeleteEmoji(true);
        } else {
            if (btnDriver.driverInfo != null)
                btnDriver.driverInfo.DeleteDriver(true);
        }
        ResetWindow();
        Click(btnDriver);
        PlayfabController.instance.SaveDataToPlayfab();
    }
    /// <summary>
    /// Does not check the balance again; that relies on Click_Buy checking it. The price is
    /// deducted before the item is added to PlayerInfo.
    /// </summary>
    void BuyDriver(bool isGold) {
        if (isAnimations) {
            if (isGold) {
                PlayerInfo.SetCurrency(Currency.Gold, false, btnDriver.animationData.price_Gold);
            } else {
                PlayerInfo.SetCurrency(Currency.Money, false, btnDriver.animationData.price_Money);
            }
            PlayerInfo.AddAnimation(btnDriver.animationData);
        } else if (isEmojis) {
            if (isGold) {
                PlayerInfo.SetCurrency(Currency.Gold, false, btnDriver.emojiData.price_Gold);
            } else {
                PlayerInfo.SetCurrency(Currency.Money, false, btnDriver.emojiData.price_Money);
            }
            PlayerInfo.AddEmoji(btnDriver.emojiData);
        } else {
            if (isGold) {
                PlayerInfo.SetCurrency(Currency.Gold, false, btnDriver.driverData.price_Gold);
            } else {
                PlayerInfo.SetCurrency(Currency.Money, false, btnDriver.driverData.price_Money);
            }
            PlayerInfo.AddDriver(btnDriver.driverData);
        }
        ResetWindow();
        Click(btnDriver);
        PlayfabController.instance.SaveDataToPlayfab();
    }

    /// <summary>
    /// After the rebuild, every item whose go_Selected is active is clicked; if several are active,
    /// the last one ends up in btnDriver.
    /// </summary>
    void ResetWindow() {
        SetupDriversList();
        if (go_Driver)
            Destroy(go_Driver);
        for (int i = 0; i < list_Drivers.Count; i++) {
            if (list_Drivers[i].go_Selected.activeSelf) {
                Click(list_Drivers[i]);
            }
        }
    }
    /// <summary>
    /// Destroys the old items and creates one item per AllData entry for the current mode, in array
    /// order.
    /// </summary>
    void SetupDriversList() {
        for (int i = 0; i < list_Drivers.Count; i++) {
            Destroy(list_Drivers[i].gameObject);
        }
        list_Drivers = new List<UIMP_DriverItem>();
        if (isAnimations) {
            for (int i = 0; i < AllData.Instance.Animations.Length; i++) {
                GameObject go = Instantiate(prefabDriverItem);
                list_Drivers.Add(go.GetComponent<UIMP_DriverItem>());
                go.transform.SetParent(drivers_Parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                list_Drivers[list_Drivers.Count - 1].Setup(AllData.Instance.Animations[i]);
            }
        }else if (isEmojis) {
            for (int i = 0; i < AllData.Instance.Emojis.Length; i++) {
                GameObject go = Instantiate(prefabDriverItem);
                list_Drivers.Add(go.GetComponent<UIMP_DriverItem>());
                go.transform.SetParent(drivers_Parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                list_Drivers[list_Drivers.Count - 1].Setup(AllData.Instance.Emojis[i]);
            }
        } else {
            for (int i = 0; i < AllData.Instance.Drivers.Length; i++) {
                GameObject go = Instantiate(prefabDriverItem);
                list_Drivers.Add(go.GetComponent<UIMP_DriverItem>());
                go.transform.SetParent(drivers_Parent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                list_Drivers[list_Drivers.Count - 1].Setup(AllData.Instance.Drivers[i]);
            }
        }
        
    }
    /// <summary>
    /// Runs only in driver mode. Each modifier is a fraction scaled to a whole percent:
    /// change_Speed -0.2 becomes -20 and shows as a red "-20%".
    /// </summary>
    void SetupChangeTextAll() {
        if (isAnimations || isEmojis) return;
        SetupChangeText(txt_ChangeEngine, Mathf.Round(btnDriver.driverData.change_Engine * 100f), "%");
        SetupChangeText(txt_ChangeSpeed, Mathf.Round(btnDriver.driverData.change_Speed * 100f), "%");
        SetupChangeText(txt_ChangeNitro, Mathf.Round(btnDriver.driverData.change_Nitro * 100f), "%");
        SetupChangeText(txt_ChangeReward, Mathf.Round(btnDriver.driverData.change_Reward * 100f), "%");
    }
    /// <summary>
    /// Positive values get an explicit "+" and green text. Negative values take their minus sign
    /// from the number itself, and zero shows as a gray "0%".
    /// </summary>
    void SetupChangeText(Text txt, float percent, string suffix) {
        txt.text = "";
        if (percent > 0) {
            txt.color = Color.green;
            txt.text = "+";
        } else if (percent < 0) {
            txt.color = Color.red;
        } else {
            txt.color = Color.gray;
        }
        txt.text += ""+percent + suffix;
    }
    /// <summary>
    /// Outlines items whose displayName matches the viewed item, so items that share a displayName
    /// are outlined together.
    /// </summary>
    void SetupSelectBtn() {
        if (isAnimations) {
            for (int i = 0; i < list_Drivers.Count; i++) {
                list_Drivers[i].go_SelectedBtn.SetActive(list_Drivers[i].animationData.displayName == btnDriver.animationData.displayName);
            }
        } else if (isEmojis) {
            for (int i = 0; i < list_Drivers.Count; i++) {
                list_Drivers[i].go_SelectedBtn.SetActive(list_Drivers[i].emojiData.displayName == btnDriver.emojiData.displayName);
            }
        } else {
            for (int i = 0; i < list_Drivers.Count; i++) {
                list_Drivers[i].go_SelectedBtn.SetActive(list_Drivers[i].driverData.displayName == btnDriver.driverData.displayName);
            }
        }
    }
    /// <summary>
    /// Animation mode shows the current driver playing the viewed animation. Driver mode shows the
    /// viewed driver with the current animation. Emoji mode only removes the old preview.
    /// </summary>
    void SpawnDriver() {
        if (go_Driver)
            Destroy(go_Driver);
        if (isAnimations) {
            go_Driver = Instantiate(PlayerInfo.GetDriverCurrent().driverData.prefab, tr_Respawn.position, tr_Respawn.rotation);
            go_Driver.GetComponent<Animator>().SetInteger("AnimationID", btnDriver.animationData.AnimationID);
        } else if (!isEmojis) {
            go_Driver = Instantiate(btnDriver.driverData.prefab, tr_Respawn.position, tr_Respawn.rotation);
            go_Driver.GetComponent<Animator>().SetInteger("AnimationID", PlayerInfo.GetAnimationCurrent().animationData.AnimationID);
        }
    }
    /// <summary>
    /// Buy buttons show only for unowned items with a price above zero in that currency. Select
    /// shows for owned items that are not selected, and Delete for owned items that are selected.
    /// Both price texts are filled even when their buttons are hidden.
    /// </summary>
    void SetupActionBtns() {
        if (isAnimations) {
            btn_Buy_Gold.SetActive(btnDriver.animationInfo == null && btnDriver.animationData.price_Gold > 0);
            btn_Buy_Money.SetActive(btnDriver.animationInfo == null && btnDriver.animationData.price_Money > 0);
            btn_Select.SetActive(btnDriver.animationInfo != null && !btnDriver.animationInfo.IsSelected());
            btn_Delete.SetActive(btnDriver.animationInfo != null && btnDriver.animationInfo.IsSelected());
            txt_PriceGold.text = "" + btnDriver.animationData.price_Gold;
            txt_PriceMoney.text = "" + btnDriver.animationData.price_Money;
        } else if (isEmojis) {
            btn_Buy_Gold.SetActive(btnDriver.emojiInfo == null && btnDriver.emojiData.price_Gold > 0);
            btn_Buy_Money.SetActive(btnDriver.emojiInfo == null && btnDriver.emojiData.price_Money > 0);
            btn_Select.SetActive(btnDriver.emojiInfo != null && !btnDriver.emojiInfo.IsSelected());
            btn_Delete.SetActive(btnDriver.emojiInfo != null && btnDriver.emojiInfo.IsSelected());
            txt_PriceGold.text = "" + btnDriver.emojiData.price_Gold;
            txt_PriceMoney.text = "" + btnDriver.emojiData.price_Money;
        } else {
            btn_Buy_Gold.SetActive(btnDriver.driverInfo == null && btnDriver.driverData.price_Gold > 0);
            btn_Buy_Money.SetActive(btnDriver.driverInfo == null && btnDriver.driverData.price_Money > 0);
            btn_Select.SetActive(btnDriver.driverInfo != null && !btnDriver.driverInfo.IsSelected());
            btn_Delete.SetActive(btnDriver.driverInfo != null && btnDriver.driverInfo.IsSelected());
            txt_PriceGold.text = "" + btnDriver.driverData.price_Gold;
            txt_PriceMoney.text = "" + btnDriver.driverData.price_Money;
        }
    }
    #endregion
}
