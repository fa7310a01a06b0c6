/*
 * Runs the danger mode: after a grace period the car has to stay at or above minSpeed. Staying
 * below it for timerForWaitBang continuous seconds ends the run with a Bang, empties the fuel and
 * spawns the explosion prefab.
 */
using UnityEngine;

public class DailyMode_Danger : MonoBehaviour
{
    public static DailyMode_Danger instance;

    public float minSpeed = 40;
    public bool isCanCheckSpeed;
    public float timerSpeedUp;
    public float timerForWaitSpeedUp = 5;
    public float timerBang;
    public float timerForWaitBang = 5;

    private void Awake()
    {
        if (instance != null && instance != this)
            Destroy(instance.gameObject);

        instance = this;

        // Both countdowns start full when the object wakes.
        timerSpeedUp = timerForWaitSpeedUp;
        timerBang = timerForWaitBang;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only counts on frames where Danger is the current mode, a car exists and the run is not
        // finished, so the grace period starts once the car is there.
        if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode != DailyModeType.Danger || !RCC_CarControllerV3.instance || DailyModeController.instance.isFinish)
            return;

        // Example: with timerForWaitSpeedUp at 5, speed is not checked for the first 5 counted
        // seconds.
        if (!isCanCheckSpeed)
        {
            if (timerSpeedUp > 0)
            {
                timerSpeedUp -= Time.deltaTime;
            }
            else
            {
                isCanCheckSpeed = true;
            }
        }
        else
        {
            if (RCC_CarControllerV3.instance.speed < minSpeed)
            {
                if (timerBang > 0)
                {
                    timerBang -= Time.deltaTime;
                }
                else
                {
                    // Finish sets isFinish, so the guard above stops this loop from the next frame
                    // and the explosion spawns only once.
                    DailyModeController.instance.Finish(FinishType.Bang);
                    RCC_CarControllerV3.instance.fuel = 0;
                    Instantiate(DailyMode_LevelController.instance.bangPrefab, RCC_CarControllerV3.instance.transform.position, Quaternion.identity);
                }
            }
            else
            {
                // Getting back above minSpeed refills the countdown, e.g. 3 slow seconds followed
                // by speeding up resets it to 5, so the slow time has to be continuous.
                if (timerBang < timerForWaitBang)
                    timerBang = timerForWaitBang;
            }
        }
    }

    public void Setup()
    {
        Debug.Log("SetupMode...OK!");
    }

    /// <summary>
    /// FinishType.Finish reports progress 1, any other finish such as Bang reports 0.
    /// </summary>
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
