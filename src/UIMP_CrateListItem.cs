/*
 * A crate entry. Setup shows the crate icon and turns on the can-get badge when the player's crate
 * record with that name reports IsAvailable. Click passes the entry to UIMP_Crates with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_CrateListItem : MonoBehaviour {
    public Image img_icon;
    public GameObject go_Selected;
    public GameObject go_CanGet;

    public CrateData crateData;

    private void Start() {

    }

    private void Update() {

    }

    public void Setup(CrateData crateData_, bool isSelect = false) {
        crateData = crateData_;

        img_icon.sprite = crateData.icon;

        go_CanGet.SetActive(PlayerInfo.GetCreate(crateData.crateName).IsAvailable());
    }

    public void Click() {
        UIMP_Crates.instance.Click_Crate(this, false);
    }
}
