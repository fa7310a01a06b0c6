/*
 * Drives the profile window, which shows the player's name and avatar, lists every avatar from
 * AllData, and handles renaming. Awake stores the component in the static instance so avatar tiles
 * can call ChangeAvatar back. Each time the window is enabled, and after every rename attempt or
 * avatar change, ResetWindow destroys the old tiles and builds new ones. A rename is allowed when
 * it is free or the player has enough gold, and a paid one is charged before PlayerInfo stores the
 * name. Picking an avatar updates PlayerInfo, refreshes this window and the main menu, then saves
 * to PlayFab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMP_Avatars : MonoBehaviour {
    public static UIMP_Avatars instance;

    public Text txt_Username;
    public Image img_Avatar;

    [Header("CHANGE USERNAME")]
    public Text txt_Change_Username;
    public InputField input_Username;
    public int priceChangeUsername;
    public Text txt_Price;
    public GameObject go_WindowChange;

    [Header("BTNS")]
    public GameObject go_BtnFree;
    public GameObject go_BtnGold;

    [Header("PREFABS")]
    public GameObject prefabAvatarItem;
    public Transform avatars_Parent;

    public List<UIMP_AvatarsItem> list_Avatars = new List<UIMP_AvatarsItem>();

    private void Start() {
        
    }

    private void Update() {
        
    }

    private void Awake() {
        // The last instance to wake overwrites this static, and the tiles always call into that
        // one.
        instance = this;
    }

    private void OnEnable() {
        ResetWindow();
    }

    /// <summary>
    /// Checks gold first (unless the rename is free), then rejects a blank, single-space or under
    /// three-character name.
    /// </summary>
    public void Click_ChangeUsername() {
        if(PlayerInfo.isCanChangeUsernameFree || PlayerInfo.gold >= priceChangeUsername) {
            if( input_Username.text == null || input_Username.text == string.Empty || input_Username.text == " " ) {
                Debug.LogError("Напишите имя!");
                return;
            }

            if(input_Username.text.Length < 3) {
                Debug.LogError("Имя слишком короткое!");
                return;
            }

            // A paid rename is charged here; PlayerInfo uses up the free one.
            if(!PlayerInfo.isCanChangeUsernameFree)
                PlayerInfo.SetCurrency(Currency.Gold, false, priceChangeUsername);
            PlayerInfo.ChangeUsername(input_Username.text);
            go_WindowChange.SetActive(false);
        } else {
            Debug.LogError("Не хватает денег на смену ника!");
        }

        // Runs on success and on failure alike, so the free or gold button and the price text
        // match the current rename state.
        ResetWindow();
    }

    public void ChangeAvatar(AvatarInfo avatarInfo) {
        PlayerInfo.SelectAvatar(avatarInfo);
        ResetWindow();

        // The main menu avatar is refreshed only after PlayerInfo holds the new selection, and the
        // save comes last so that selection is what gets stored.
        UIMP_MainMenu.instance.SetupAvatar();
        PlayfabController.instance.SaveDataToPlayfab();
    }

    private void ResetWindow() {
        // Old tiles are destroyed first so that repeated enables do not stack duplicate tiles
        // under avatars_Parent.
        for(int i = 0; i < list_Avatars.Count; i++) {
            Destroy(list_Avatars[i].gameObject);
        }
        // A new list replaces the one that held the destroyed tiles.
        list_Avatars = new List<UIMP_AvatarsItem>();

        for(int i = 0; i < AllData.Instance.Avatars.Length; i++) {
            GameObject newItem = Instantiate(prefabAvatarItem);
            list_Avatars.Add(newItem.GetComponent<UIMP_AvatarsItem>());
            newItem.transform.SetParent(avatars_Parent);
            // SetParent keeps the world transform by default, so the scale and position are reset
            // to fit the parent.
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localPosition = Vector3.zero;
            // The tile that was just added sits at index Count-1.
            list_Avatars[list_Avatars.Count - 1].Setup(AllData.Instance.Avatars[i]);
        }

        img_Avatar.sprite = PlayerInfo.GetAvatarCurrent().avatarData.icon;
        txt_Username.text = PlayerInfo.username;

        txt_Change_Username.text = PlayerInfo.username;

        // Exactly one of the two rename buttons is visible at any time.
        go_BtnFree.SetActive(PlayerInfo.isCanChangeUsernameFree);
        go_BtnGold.SetActive(!PlayerInfo.isCanChangeUsernameFree);

        txt_Price.text = "" + priceChangeUsername;
    }
}
