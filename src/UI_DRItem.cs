/*
 * Shows one day's tile in the daily-reward list. Setup fills the tile from a reward item and sets
 * its selected, available and received marks by comparing its day with DRController's current
 * index. A click is forwarded to UI_DR.Click_Select.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DRItem : MonoBehaviour
{
	public Text txt_Day;
	public Text txt_Num;	// Количество

	public Image img_Icon;

	public GameObject go_Selected;
	public GameObject go_Available;
	public GameObject go_Received;

	public CrateData_Item item;

	void Start()
	{

	}

	void Update()
	{

	}

	public void Setup(CrateData_Item item_, int day)
	{
		item = item_;
		txt_Day.text = "Day "+day;

		txt_Num.text = "x" + item.num;
		img_Icon.sprite = (item.craft as IData).icon;

		// day is 1-based and rewardCurr is 0-based, so day 3 matches rewardCurr 2; earlier days
		// are marked as received.
		go_Selected.SetActive (day-1 == DRController.instance.rewardCurr);
		go_Available.SetActive (day-1 == DRController.instance.rewardCurr && DRController.instance.IsAvailable ());
		go_Received.SetActive (day-1 < DRController.instance.rewardCurr);
    }

    public void Click()
    {
		UI_DR.instance.Click_Select (this);
    }
}
