/*
 * An empty component: its Start and Update have no body.
 */
using UnityEngine;

public class DailyMode_Car : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
