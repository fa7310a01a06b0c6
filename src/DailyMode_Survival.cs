using UnityEngine;

public class DailyMode_Survival : MonoBehaviour
{
    public static DailyMode_Survival instance;
    public Transform trParent_CrashObj;

    private void Awake()
    {
        if (instance != null && instance != this)
            Destroy(instance.gameObject);

        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setup()
    {
        // Setup re-enables every direct child of trParent_CrashObj as well as the parent.
        Debug.Log("SetupMode...OK!");

        trParent_CrashObj.gameObject.SetActive(true);

        // Only direct children are touched; deeper objects keep their own active state.
        for (int i = 0; i < trParent_CrashObj.childCount; i++)
        {
            trParent_CrashObj.GetChild(i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Finish gives 1 progress point, every other finish type gives 0.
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
