/*
 * Shows one daily-mode reward: Setup reads the item's asset through IData for its name and icon,
 * displays the count as xN and toggles the received marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyModeItem : MonoBehaviour {

    public Text txt_Name;
    public Text txt_Num;
    public Image img_Icon;

    public GameObject go_Received;

    private CrateData_Item rewardData;

    void Start() {

    }

    void Update() {

    }

    public void Setup(CrateData_Item rewardData_, bool isReceived) {
        rewardData = rewardData_;

        txt_Name.text = (rewardData.craft as IData).displayName;
        txt_Num.text = "x" + rewardData.num;
        img_Icon.sprite = (rewardData.craft as IData).icon;

        go_Received.SetActive(isReceived);
    }
}
