/*
 * Drives the daily-reward window from DRController's state. Setup shows today's reward and
 * rebuilds one UI_DRItem for each entry of rewardList, and Update refreshes the countdown and the
 * claim controls once a second. Claiming takes two clicks: Click_GetReward_Start shows the reward
 * panel. Click_GetReward_Finish grants the reward, advances DRController to the next day, saves to
 * the cloud and rebuilds the list. Click_Select shows an item's reward details without changing
 * the current day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NiobiumStudios;

public class UI_DR : MonoBehaviour
{
	public static UI_DR instance;

	public Text txt_Day;		// ДЕНЬ
	public Text txt_Reward_Name;// Название награды
	public Text txt_Reward_Num;	// Количество награды
	public Text txt_Timer;

	public Text txt_WinReward_Name;// Название награды
	public Text txt_WinReward_Num;	// Количество награды

	public Image img_Reward_Icon;
	public Image img_WinReward_Icon;

	public GameObject go_getRewardBtn;
	public GameObject go_getRewardText;

	public GameObject go_Timer;
	public GameObject go_WinReward;

	public GameObject prefab_Reward;
	public Transform trParent_Reward;
	public List<UI_DRItem> list_Rewards;

	private float timer;

	void Start()
	{
		// instance is set in Start, and UI_DRItem clicks reach this window through it.
		instance = this;
	}

	void Update()
	{
		// Counts down one second of frame time; when it runs out, CheckTimer runs and the wait
		// starts again, so the first Update refreshes at once because timer starts at 0.
		if (timer > 0) {
			timer -= Time.deltaTime;
		} else {
			timer = 1;
			CheckTimer ();
		}
	}

    void OnEnable()
    {
        Setup();
    }

    public void Setup()
    {
        // The day label is 1-based: rewardCurr 0 shows day 1.
        txt_Day.text = SmartLocalization.Localisation.instance.GetText("day") + " " + (DRController.instance.rewardCurr + 1);
        txt_Reward_Name.text = (DRController.instance.rewardList[DRController.instance.rewardCurr].craft as IData).displayName;
        img_Reward_Icon.sprite = (DRController.instance.rewardList[DRController.instance.rewardCurr].craft as IData).icon;
        txt_Reward_Num.text = "x" + DRController.instance.rewardList[DRController.instance.rewardCurr].num;
		{

			// Old items are destroyed before new ones are made, so the list holds one item per
			// reward and its indexes match reward days.
			for (int i = 0; i < list_Rewards.Count; i++) {
				Destroy (list_Rewards [i].gameObject);
			}
			list_Rewards = new List<UI_DRItem> ();

			for (int i = 0; i < DRController.instance.rewardList.Length; i++) {
				GameObject rewardItem = Instantiate (prefab_Reward);
				list_Rewards.Add (rewardItem.GetComponent<UI_DRItem> ());
				// Scale and position are reset after parenting, so the item sits at the parent's
				// origin at normal size.
				rewardItem.transform.SetParent (trParent_Reward);
				rewardItem.transform.localScale = Vector3.one;
				rewardItem.transform.localPosition = Vector3.zero;

				// Item i gets day i + 1.
				list_Rewards [list_Rewards.Count - 1].Setup (DRController.instance.rewardList [i], i + 1);
			}
		}
    }

	void CheckTimer()
	{
		txt_Timer.text = DRController.instance.GetTimerAsString ();
		bool isAvailable = DRController.instance.IsAvailable ();

		// Uses rewardCurr as an index into list_Rewards, so Setup must have built the list first.
		list_Rewards [DRController.instance.rewardCurr].go_Available.SetActive (isAvailable);

		go_Timer.SetActive (!isAvailable);
		go_getRewardBtn.SetActive (isAvailable);
		go_getRewardText.SetActive (isAvailable);

	}

    public void Click_GetReward_Start()
    {
		go_WinReward.SetActive (true);
		txt_WinReward_Name.text = (DRController.instance.rewardList[DRController.instance.rewardCurr].craft as IData).displayName;
		img_WinReward_Icon.sprite = (DRController.instance.rewardList[DRController.instance.rewardCurr].craft as IData).icon;
		txt_WinReward_Num.text = "x" + DRController.instance.rewardList[DRController.instance.rewardCurr].num;
    }

    public void Click_GetReward_Finish()
    {
        // The reward is saved before the day advances; in the other order, the next day's reward
        // would be granted.
        DRController.instance.rewardList[DRController.instance.rewardCurr].SaveReward();
		go_WinReward.SetActive(false);
        DRController.instance.SetNextReward();
        // The new day goes to the cloud too; at load the larger of the local and cloud days wins.
        PlayfabController.instance.SaveDataToPlayfab();
        // Rebuilding the items makes the claimed day show as received.
        Setup();

		// The claim controls are hidden right away instead of waiting up to a second for
		// CheckTimer.
		go_Timer.SetActive(true);
		go_getRewardBtn.SetActive(false);
		go_getRewardText.SetActive(false);
    }

	public void Click_Select(UI_DRItem btn)
	{
		for (int i = 0; i < list_Rewards.Count; i++) {
			if (list_Rewards [i] == btn) {
				list_Rewards [i].go_Selected.SetActive (true);

				// Shows the chosen item's reward in the main panel; only this item keeps
				// go_Selected on.
				txt_Reward_Name.text = (list_Rewards [i].item.craft as IData).displayName;
				img_Reward_Icon.sprite = (list_Rewards [i].item.craft as IData).icon;
				txt_Reward_Num.text = "x" + list_Rewards [i].item.num;
			} else {
				list_Rewards [i].go_Selected.SetActive (false);
			}
		}
	}
}
