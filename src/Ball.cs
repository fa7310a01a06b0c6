/*
 * Each physics step, once a car controller instance exists, sets this object's Z to that car's Z
 * and leaves its X and Y as they are.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (RCC_CarControllerV3.instance == null)
            return;
        transform.position = new Vector3(transform.position.x, transform.position.y, RCC_CarControllerV3.instance.transform.position.z);
    }
}
