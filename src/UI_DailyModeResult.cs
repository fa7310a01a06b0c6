/*
 * Result screen for a daily-mode run. Setup fills two progress bars around
 * DailyModeController.AddProgress, so one shows stored progress before the run and the other after
 * adding it, then writes the numbers, the ticket count, the localised mode texts and the finish
 * reason. Buttons forward to the controller to return to the menu, restart or request tickets from
 * an ad. BeginAds shows an overlay that Update hides once its timer runs out. The static instance
 * is assigned only when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_DailyModeResult : MonoBehaviour {

    public static UI_DailyModeResult instance;

    public Image img_progressCurr;
    public Image img_progressNew;

    public Text txt_Result;
    public Text txt_Progress;
    public Text txt_tickets;

    public Text txt_Name;
    public Text txt_Desc;
    public Text txt_Reason;

    private bool block;
    public GameObject rewardedBlock;
    /// <summary>
    /// Countdown in seconds for the overlay; BeginAds resets it to 3, so the starting value of 4 is
    /// replaced on first use.
    /// </summary>
    private float timerBlock = 4;

    void Start() {
        instance = this;
    }

    void Update() {
        // Counts down while blocked; the first frame with timerBlock at or below 0 hides the
        // overlay and clears block, about 3 seconds after BeginAds.
        if (block && timerBlock > 0) {
            timerBlock -= Time.deltaTime;
        } else {
            if (block) {
                block = false;
                rewardedBlock.SetActive(false);
            }
        }
    }

    public void Setup(int progress) {
        // Casting to float avoids integer division: progress 30 with progressMax 100 gives a fill
        // of 0.3.
        img_progressCurr.fillAmount = (float)DailyModeController.instance.dailyModeCurr.progress / DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax;
        // Must sit between the two fill reads, so the first reflects progress before this run and
        // the second after it.
        DailyModeController.instance.AddProgress(progress);
        img_progressNew.fillAmount = (float)DailyModeController.instance.dailyModeCurr.progress / DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax;

        txt_Result.text = "" + progress;
        txt_Progress.text = "" + DailyModeController.instance.dailyModeCurr.progress + "/" + DailyModeController.instance.dailyModeCurr.dailyModeData.progressMax;
        txt_tickets.text = "" + DailyModeController.instance.tickets;

        txt_Name.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.displayName);
        txt_Desc.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.description);

        txt_Reason.text = GetFinishTypeAsString();
    }

    public void Click_LoadMenu() {
        DailyModeController.instance.LoadMenu();
    }

    public void Click_Restart() {
        DailyModeController.instance.StartDailyMode();
    }

    public void Click_AddTickets() {
        DailyModeController.instance.Click_AD_Tickets();
    }

    public void BeginAds() {
        block = true;
        timerBlock = 3;
        rewardedBlock.SetActive(true);
    }

    /// <summary>
    /// Maps the controller's finish type to a localisation key; any other value gives an empty
    /// string.
    /// </summary>
    string GetFinishTypeAsString() {
        string str = string.Empty;

        switch (DailyModeController.instance.finishType) {
            case FinishType.Finish:
                str = Localisation.instance.GetText("finish");
                break;
            case FinishType.NoFuel:
                str = Localisation.instance.GetText("endFuel");
                break;
            case FinishType.Crash:
                str = Localisation.instance.GetText("crash");
                break;
            case FinishType.NoCargo:
                str = Localisation.instance.GetText("cargoLost");
                break;
            case FinishType.Bang:
                str = Localisation.instance.GetText("expl");
                break;
        }

        return str;
    }
}
