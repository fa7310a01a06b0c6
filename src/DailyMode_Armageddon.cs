/*
 * Runs the Armageddon daily mode. While that mode is current, a car exists and the mode has not
 * finished, every timeCheck seconds it enables the children of trParent_CrashObj that lie within
 * distMinToCarForEnable of the car and disables the rest. Setup turns the parent and every child
 * on. Finish shows a result of 1 after a normal finish and 0 otherwise.
 */
using UnityEngine;

public class DailyMode_Armageddon : MonoBehaviour
{
    public static DailyMode_Armageddon instance;
    public Transform trParent_CrashObj;

    private float timerCheck;
    public float distMinToCarForEnable = 50;
    public float timeCheck = 1;

    private void Awake()
    {
        // A newer instance destroys the older one's whole GameObject and takes its place.
        if (instance != null && instance != this)
        {
            Destroy(instance.gameObject);
        }
        instance = this;

        // The first distance check comes one full timeCheck after Awake.
        timerCheck = timeCheck;
    }

    void Start()
    {

    }

    void Update()
    {
        if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode != DailyModeType.Armageddon || RCC_CarControllerV3.instance == null || DailyModeController.instance.isFinish)
            return;

        if (timerCheck > 0)
        {
            timerCheck -= Time.deltaTime;
        }
        else
        {
            timerCheck = timeCheck;
            for (int a = 0; a < trParent_CrashObj.childCount; a++)
            {
                Transform tr = trParent_CrashObj.GetChild(a);
                // With the default 50 units and 1 second, an obstacle 60 units away stays off
                // until the car comes within 50, which is found at the next check.
                if (Vector3.Distance(tr.position, RCC_CarControllerV3.instance.transform.position) < distMinToCarForEnable)
                {
                    tr.gameObject.SetActive(true);
                }
                else
                {
                    tr.gameObject.SetActive(false);
                }
            }
        }
    }

    public void Setup()
    {
        Debug.Log("SetupMode...OK!");
        trParent_CrashObj.gameObject.SetActive(true);
        for (int a = 0; a < trParent_CrashObj.childCount; a++)
        {
            trParent_CrashObj.GetChild(a).gameObject.SetActive(true);
        }
    }

    public void Finish()
    {
        if (DailyModeController.instance.finishType == FinishType.Finish)
        {
            Debug.Log("Finish...OK!");
            DailyMode_LevelController.instance.ViewWindowResult(1);
        }
        else
        {
            DailyMode_LevelController.instance.ViewWindowResult(0);
        }
    }
}
