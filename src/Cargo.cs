/*
 * Detaches each cargo piece from its parent and registers it with the daily cargo mode on start.
 * It removes the piece once when it falls, unless the mode has already finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cargo : MonoBehaviour
{
    public bool isFall;

    void Start()
    {
        transform.parent = null;

        DailyMode_Cargo.instance.cargos.Add(this);
    }

    void Update()
    {
        
    }

    public void SetFall()
    {
        if (isFall || DailyModeController.instance.isFinish)
            return;

        isFall = true;

        DailyMode_Cargo.instance.cargos.Remove(this);
    }
}
