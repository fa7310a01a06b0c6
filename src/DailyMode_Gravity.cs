/*
 * Runs the gravity mode. Setup replaces Physics.gravity with the configured vector and zeroes
 * timeInAir, and Update adds seconds while the rear left wheel is off the ground. Finish restores
 * the gravity captured in Start and reports the rounded air time for every finish type.
 */
using UnityEngine;

public class DailyMode_Gravity : MonoBehaviour
{
    public static DailyMode_Gravity instance;
    public Vector3 gravity;
    private Vector3 gravityDefault;
    public GameObject objs;

    public float timeInAir;

    private void Awake()
    {
        if (instance != null && instance != this)
            Destroy(instance.gameObject);

        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Captured here so Finish can restore the gravity that was in place before Setup changed
        // it.
        gravityDefault = Physics.gravity;
    }

    // Update is called once per frame
    void Update()
    {
        if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode != DailyModeType.Gravity || !RCC_CarControllerV3.instance || DailyModeController.instance.isFinish)
            return;

        // Only the rear left wheel is checked, so air time counts whenever that wheel is off the
        // ground.
        if (!RCC_CarControllerV3.instance.RearLeftWheelCollider.ground)
            timeInAir += Time.deltaTime;

    }

    public void Setup()
    {
        Debug.Log("SetupMode...OK!");

        objs.SetActive(true);

        Physics.gravity = gravity;

        timeInAir = 0;
    }

    public void Finish()
    {
        Physics.gravity = gravityDefault;

        if (DailyModeController.instance.finishType == FinishType.Finish)
        {
            Debug.Log("Finish...OK!");
            // Mathf.RoundToInt rounds halves to even, e.g. 2.5 s reports 2 and 3.5 s reports 4.
            DailyMode_LevelController.instance.ViewWindowResult(Mathf.RoundToInt(timeInAir));

        }
        else
        {
            DailyMode_LevelController.instance.ViewWindowResult(Mathf.RoundToInt(timeInAir));
        }
    }
}
