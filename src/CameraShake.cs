/*
 * Jitters a transform's local position for a timed burst, then restores it. With isTest set, it
 * alternates 5-second waits and 5-second shakes indefinitely. A shake starts when isShake is set
 * with a positive shakeDuration.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;
    public float shakeDuration;
    public float shakeWaitDuration;
    public bool isWait = false;
    public bool isShake = false;


    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        // The rest position is taken on each enable, so it is whatever the local position is at
        // that moment.
        originalPos = camTransform.localPosition;
    }
    public float shakeAmount = 0.7f;
    void Update()
    {
        if(isShake)
        {
            if (shakeDuration > 0)
            {
                // Each frame picks a fresh random offset of up to shakeAmount in any direction
                // around the rest position.
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                shakeDuration -= Time.deltaTime;
            }
            else
            {
                shakeDuration = 0f;
                // Arms the 5-second wait, which only counts down while isTest is set.
                shakeWaitDuration = 5f;
                isWait = true;
                isShake = false;
                camTransform.localPosition = originalPos;
            }
        }
        if(isTest)
        {
            if(isWait)
            {
                if(shakeWaitDuration > 0)
                {
                    shakeWaitDuration -= Time.deltaTime;
                }
                else
                {
                    shakeDuration = 5f;
                    shakeWaitDuration = 0f;
                    isWait = false;
                    isShake = true;
                }
            }
        }
    }
    public bool isTest;
}
