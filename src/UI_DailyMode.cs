/*
 * Draws the daily mode panel. Each time the panel is enabled, Setup fills today's and the next
 * mode's names, descriptions and icons, the tickets, the progress bar and the reward items from
 * DailyModeController. Update refreshes the countdown text once a second. The buttons forward to
 * the controller: Play spends a ticket and loads the mode, GetReward claims and redraws, and
 * AddTickets starts a rewarded ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_DailyMode : MonoBehaviour
{
    public static UI_DailyMode instance;
    
    public Text txt_Name;
    public Text txt_Desc;
    public Text txt_Name_tomorrow;
    public Text txt_Desc_tomorrow;
    public Text txt_Tickets;
    public Text txt_Timer;
    public Text txt_Progress;
    public Image img_icon;
    public Image img_icon_tomorrow;
    public Image img_progress;

    public GameObject prefab_Reward;
    public Transform trParent_Reward;
    public List<UI_DailyModeItem> list_Rewards;

    public GameObject go_GetReward;

    private DailyModeInfo dailyModeInfoNext;

    private float timer;

    void Start()
    {
        // The instance is assigned in Start, which comes after the first OnEnable, so it is still
        // unset during the first Setup.
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer starts at 0, so the first frame updates the text at once and later frames
        // about once a second.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            timer = 1;
            UpdateTimer();
        }
    }

    void OnEnable()
    {
        Setup();
    }
    
    public void Setup()
    {
        // The "tomorrow" fields show the next mode in the controller's rotation order.
        dailyModeInfoNext = DailyModeController.instance.GetNextDailyModeInfo();

        // displayName and description are keys looked up through Localisation, not display text.
        txt_Name.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.displayName);
        txt_Desc.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.description);
        txt_Name_tomorrow.text = Localisation.instance.GetText(dailyModeInfoNext.dailyModeData.displayName);
        txt_Desc_tomorrow.text = Localisation.instance.GetText(dailyModeInfoNext.dailyModeData.description);
        txt_Tickets.text = string.Empty + DailyModeController.instance.tickets;
        txt_Progress.text = (string.Empty + DailyModeController.instance.dailyModeCurr.progress + "/" + DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax);
        img_icon.sprite = DailyModeController.instance.dailyModeCurr.dailyModeData.icon;
        img_icon_tomorrow.sprite = dailyModeInfoNext.dailyModeData.icon;
        // The division is done in floats, e.g. 3 of 10 fills 0.3 of the bar.
        img_progress.fillAmount = (float)DailyModeController.instance.dailyModeCurr.progress / (float)DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax;

        for (int i = 0; i < list_Rewards.Count; i++)
        {
            // The old reward items are destroyed so that repeated Setup calls do not add
            // duplicates.
            Destroy(list_Rewards[i].gameObject);
        }

        list_Rewards = new List<UI_DailyModeItem>();

        for (int i = 0; i < DailyModeController.instance.dailyModeCurr.dailyModeData.rewardList.Length; i++)
        {
            GameObject go = Instantiate(prefab_Reward);
            list_Rewards.Add(go.GetComponent<UI_DailyModeItem>());
            // SetParent keeps world values by default, so scale and local position are reset
            // afterwards.
            go.transform.SetParent(trParent_Reward);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            list_Rewards[list_Rewards.Count - 1].Setup(DailyModeController.instance.dailyModeCurr.dailyModeData.rewardList[i], DailyModeController.instance.dailyModeCurr.isReceived);
        }

        // The claim button shows only while the reward is unclaimed and progress has reached
        // progressMax.
        go_GetReward.SetActive(!DailyModeController.instance.dailyModeCurr.isReceived && DailyModeController.instance.dailyModeCurr.progress >= DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax);
    }

    private void UpdateTimer()
    {
        txt_Timer.text = DailyModeController.instance.GetTimerAsString();
    }

    public void Click_Play()
    {
        DailyModeController.instance.StartDailyMode();
    }

    public void Click_GetReward()
    {
        DailyModeController.instance.GetRewards();

        go_GetReward.SetActive(false);

        // Redrawing passes the new claimed flag to the reward items.
        Setup();
    }

    public void Click_AddTickets()
    {
        DailyModeController.instance.Click_AD_Tickets();
    }
}
