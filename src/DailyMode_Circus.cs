/*
 * Runs the circus mode: Setup activates the mode's objects, and Finish reports count as the
 * progress for every finish type.
 */
using UnityEngine;

public class DailyMode_Circus : MonoBehaviour
{
    public static DailyMode_Circus instance;
    public GameObject objs;
    /// <summary>
    /// Nothing in this class changes count; its current value is what Finish reports.
    /// </summary>
    public int count;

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
        Debug.Log("SetupMode...OK!");

        objs.SetActive(true);
    }

    public void Finish()
    {
        if (DailyModeController.instance.finishType == FinishType.Finish)
        {
            Debug.Log("Finish...OK!");
            DailyMode_LevelController.instance.ViewWindowResult(count);

        }
        else
        {
            DailyMode_LevelController.instance.ViewWindowResult(count);
        }
    }
}
