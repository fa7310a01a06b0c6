using UnityEngine;

public class DailyMode_Football : MonoBehaviour
{
    public static DailyMode_Football instance;
    public GameObject objs;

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

    /// <summary>
    /// Finish counts as a success worth 1 progress point; every other finish type reports 0.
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
