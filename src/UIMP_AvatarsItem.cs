/*
 * One avatar tile. Setup looks up the player's owned avatar by display name and shows the lock
 * when none is found. Click forwards only an owned avatar to UIMP_Avatars.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_AvatarsItem : MonoBehaviour {
    public Image img_Avatar;
    public GameObject go_Lock;
    public AvatarData avatarData;
    public AvatarInfo avatarInfo;

    private void Start() {

    }

    private void Update() {

    }

    public void Setup(AvatarData avatarData) {
        avatarInfo = PlayerInfo.GetAvatar(avatarData.displayName);

        go_Lock.SetActive(avatarInfo == null);

        img_Avatar.sprite = avatarData.icon;
    }

    public void Click() {
        // Clicking a locked tile does nothing.
        if(avatarInfo != null) {
            UIMP_Avatars.instance.ChangeAvatar(avatarInfo);
        }
    }
}
