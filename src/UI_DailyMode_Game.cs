/*
 * In-game HUD for daily mode. While the run is not finished and a car controller exists, Update
 * toggles the low-fuel warning each frame, shows the distance from the respawn point, ends the run
 * when fuel goes negative, and eases the fuel and speed needles toward their targets. In Gravity
 * or Circus modes it also shows the air time or the Circus count. ViewWelcome fills the welcome
 * panel from the current mode data, and Click_Play hides it and starts play through the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_DailyMode_Game : MonoBehaviour {

    public static UI_DailyMode_Game instance;

    public GameObject winLoadDailyMode;

    public RectTransform ArrowSpeed;
    public RectTransform ArrowFuel;
    public GameObject lowFuel;
    public Text dist;

    public GameObject go_Welcome;
    public Text txt_Welcome_Name;
    public Text txt_Welcome_Desc;
    public Image img_Welcome_Icon;

    public GameObject go_TimeFly;
    public Text txt_TimeFly;

    public GameObject go_Salto;
    public Text txt_Salto;

    void Start() {
        instance = this;
    }

    void Update() {
        if (DailyModeController.instance.isFinish) {
            return;
        }

        if (RCC_CarControllerV3.instance) {
            // The threshold is 20% of fuelMax, so with fuelMax 100 the warning shows below 20;
            // fuel of exactly 20 passes neither test, so the warning keeps its current state.
            if (RCC_CarControllerV3.instance.fuel < CarSettings.instance.fuelMax * 0.2f && !lowFuel.activeInHierarchy) {
                lowFuel.SetActive(true);
            }

            if (RCC_CarControllerV3.instance.fuel > CarSettings.instance.fuelMax * 0.2f && lowFuel.activeInHierarchy) {
                lowFuel.SetActive(false);
            }

            // Straight-line distance from the respawn transform, truncated to whole metres.
            dist.text = "" + (int)Vector3.Distance(RCC_CarControllerV3.instance.gameObject.transform.position, DailyMode_LevelController.instance.tr_Respawn.position) + " m.";

            // Negative fuel zeroes gas and brake input and reports a NoFuel finish to the
            // controller.
            if (RCC_CarControllerV3.instance.fuel < 0) {
                RCC_CarControllerV3.instance.gasInput = 0f;
                RCC_CarControllerV3.instance.brakeInput = 0f;

                DailyModeController.instance.Finish(FinishType.NoFuel);
            }

            float fuel = 0f;
            fuel = RCC_CarControllerV3.instance.fuel;

            // Clamps negative fuel to 0 so the needle stops at its empty angle.
            if (RCC_CarControllerV3.instance.fuel < 0)
                fuel = 0;

            // Target angle runs from -70 degrees when empty to -190 when full, so half a tank
            // gives -130. LerpAngle with deltaTime * 5 moves the needle part of the way each
            // frame.
            float fuelAngle = Mathf.LerpAngle(ArrowFuel.eulerAngles.z, -70.0f - (120.0f * (fuel / CarSettings.instance.fuelMax)), Time.deltaTime * 5.0f);
            ArrowFuel.eulerAngles = new Vector3(0, 0, fuelAngle);

            // Speed maps linearly with 180 as full scale: 0 gives -360 degrees, 90 gives -490 and
            // 180 gives -620.
            float speedAngle = Mathf.LerpAngle(ArrowSpeed.eulerAngles.z, -360.0f - (260 * (RCC_CarControllerV3.instance.speed / 180)), Time.deltaTime * 5.0f);
            ArrowSpeed.eulerAngles = new Vector3(0, 0, speedAngle);

            //Gravity
            if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode == DailyModeType.Gravity) {
                // Turned on once and left on; the text then shows DailyMode_Gravity's time in air,
                // rounded to a whole number.
                if (!go_TimeFly.activeSelf) {
                    go_TimeFly.SetActive(true);
                }

                txt_TimeFly.text = "" + Mathf.RoundToInt(DailyMode_Gravity.instance.timeInAir);
            }

            //Circus
            if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode == DailyModeType.Circus) {
                if (!go_Salto.activeSelf) {
                    go_Salto.SetActive(true);
                }

                txt_Salto.text = "" + Mathf.RoundToInt(DailyMode_Circus.instance.count);
            }
        }
    }

    /// <summary>
    /// Fills the panel from the current mode's localised name and description and its icon.
    /// </summary>
    public void ViewWelcome() {
        go_Welcome.SetActive(true);

        txt_Welcome_Name.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.displayName);
        txt_Welcome_Desc.text = Localisation.instance.GetText(DailyModeController.instance.dailyModeCurr.dailyModeData.description);
        img_Welcome_Icon.sprite = DailyModeController.instance.dailyModeCurr.dailyModeData.icon;
    }

    public void Click_Play() {
        go_Welcome.SetActive(false);

        DailyModeController.instance.PlayGame();
    }
}
