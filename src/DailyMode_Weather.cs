using UnityEngine;

public class DailyMode_Weather : MonoBehaviour
{
    public static DailyMode_Weather instance;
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

        // objs is optional here, unlike the other modes, so a missing reference is skipped.
        if (objs)
        {
            objs.SetActive(true);
        }
    }

    /// <summary>
    /// Finish is worth 1 progress point; Bang and other finish types are worth 0.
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
