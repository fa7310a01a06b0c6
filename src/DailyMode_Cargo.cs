/*
 * Tracks the cargo pieces for the Cargo daily mode. Each Cargo adds itself in Start and removes
 * itself when it falls. Once the list has held at least one piece, the mode finishes with NoCargo
 * when it becomes empty. Setup records cargosMax from the pieces registered so far, and Finish
 * reports the delivered count.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyMode_Cargo : MonoBehaviour
{
    public List<Cargo> cargos = new List<Cargo>();

    public static DailyMode_Cargo instance;

    public int cargosMax;
    private bool isInit;

    public GameObject objs;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            // A newer instance destroys the older one's whole GameObject and takes its place.
            Destroy(instance.gameObject);
        }
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        if (DailyModeController.instance.dailyModeCurr.dailyModeData.mode != DailyModeType.Cargo || DailyModeController.instance.isFinish || RCC_CarControllerV3.instance == null)
            return;

        // Latched once any cargo has registered, so an empty list before registration does not
        // finish the mode.
        if (!isInit && cargos.Count > 0)
            isInit = true;

        if (!isInit)
            return;

        if (cargos.Count == 0)
        {
            DailyModeController.instance.Finish(FinishType.NoCargo);
        }
    }

    public void Setup()
    {
        // Counts only the pieces registered when Setup runs, so the cargo Start calls must come
        // first.
        cargosMax = cargos.Count;
        Debug.Log("SetupMode...OK!");
        if (objs)
        {
            objs.SetActive(true);
        }
    }

    public void Finish()
    {
        if (DailyModeController.instance.finishType == FinishType.Finish)
        {
            Debug.Log("Finish...OK! Довезли груза: " + cargos.Count + "/" + cargosMax);
            // After a normal finish, the result is the number of pieces still on board; any other
            // finish reports 0.
            DailyMode_LevelController.instance.ViewWindowResult(cargos.Count);
        }
        else
        {
            DailyMode_LevelController.instance.ViewWindowResult(0);
        }
    }
}
