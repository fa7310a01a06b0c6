/*
 * Each frame, moves curCheckPoint forward to the "checkPoint"-tagged object with the largest X
 * still behind the player car's X. It starts at resp and never moves back. Only objects tagged
 * when Awake runs are considered.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    public Transform resp, curCheckPoint;
    GameObject[] checkPoints;
    public static CheckpointController instance;
    void Awake()
    {
        instance = this;
        curCheckPoint = resp;
        checkPoints = GameObject.FindGameObjectsWithTag("checkPoint");
    }

    void Update()
    {
        if (RCC_CarControllerV3.instance)
        {
            foreach (var point in checkPoints)
            {
                if (RCC_CarControllerV3.instance.gameObject.transform.position.x > point.transform.position.x)
                {
                    if (point.transform.position.x > curCheckPoint.position.x)
                    {
                        curCheckPoint = point.transform;
                    }
                }
            }
        }
    }
}
