/*
 * Follows the player's car with a camera, choosing between per-frame and physics-step movement by
 * Time.timeScale, and adds a timed earthquake shake. Update does its work only when timeScale is
 * not 1 and sets the car rigidbody to interpolate. FixedUpdate works only when timeScale is at
 * least 1; it turns interpolation off, then widens the field of view and yaws the camera by the
 * car's speed ratio. Set must run once the car exists to record the camera's offset, which both
 * update paths add to the car position. The cargo daily mode and multiplayer each take their own
 * branch in Update.
 */
using UnityEngine;

public class CameraControllerNew : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance to run Awake; other scripts reach the camera through it.
    /// </summary>
    public static CameraControllerNew instance;

    public bool lookAt = true;
    public bool isMP;
    public Transform car;
    public Camera cam;
    [HideInInspector]
    public float camSpeed = 4;
    [HideInInspector]
    public float fovSpeed = 4;

    public float LerpSpeedPos = 10;
    public float LerpSpeedPosY = 10;
    public float LerpSpeedRot = 1;
    public float LerpSpeedFov = 1;

    public bool isStatic;
    Animator animator;

    public float timerShake = 0.2f;
    public float forceShakeSpeed = 30;
    public Vector2 forceShakeMove = new Vector2(0.015f, 0.015f);

    /// <summary>
    /// Added at runtime in Start, where its speed and sway are copied from the two fields above;
    /// later edits to those fields are not applied.
    /// </summary>
    CameraFilterPack_FX_EarthQuake shakeEffect;
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        cam = GetComponent<Camera>();
        animator = GetComponent<Animator>();
        // The animator stays off until the multiplayer countdown turns it on in Update.
        if (animator)
            animator.enabled = false;
        shakeEffect = gameObject.AddComponent<CameraFilterPack_FX_EarthQuake>();
        shakeEffect.enabled = false;
        shakeEffect.Speed = forceShakeSpeed;
        shakeEffect.X = forceShakeMove.x;
        shakeEffect.Y = forceShakeMove.y;
    }

    public void Shake()
    {
        shakeEffect.enabled = true;
        // Each call schedules its own disable, and the first one to fire cancels the rest, so
        // repeated calls within timerShake do not lengthen the shake past the earliest deadline.
        Invoke("ShakeDisable", timerShake);
    }
    void ShakeDisable()
    {
        CancelInvoke("ShakeDisable");
        shakeEffect.enabled = false;
    }

    void Update()
    {
        // Returning at exactly 1 leaves normal-speed motion to FixedUpdate, so this path serves
        // slowed or sped-up time.
        if (!RCC_CameraConfig.instance || Time.timeScale == 1)
            return;
        // Interpolation smooths the car when frames no longer line up with physics steps;
        // FixedUpdate switches it back off.
        if (RCC_CarControllerV3.instance && RCC_CarControllerV3.instance.rigid.interpolation == RigidbodyInterpolation.None)
            RCC_CarControllerV3.instance.rigid.interpolation = RigidbodyInterpolation.Interpolate;
        if (DailyMode_Cargo.instance)
        {
            // The first car found places the camera straight at its configured offset, unless the
            // camera is static.
            if (car == null && RCC_CarControllerV3.instance)
            {
                car = RCC_CarControllerV3.instance.transform;
                if (!isStatic)
                    transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ);
            }
            if (car != null)
            {
                if (lookAt)
                    transform.LookAt(car.transform);
                // X snaps to the car at once and only height and depth are eased. With camSpeed 4
                // and a 0.02 s frame, the lerp covers 0.08 of the remaining gap.
                transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, transform.position.y, transform.position.z);
                transform.position = Vector3.Lerp(transform.position, new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ), Time.deltaTime / (1 / camSpeed));
                transform.localRotation = Quaternion.identity;
            }
            if (transform.parent != null)
                transform.parent = null;
            return;
        }
        // Outside multiplayer, once a car is known, the camera is held at the offset recorded by
        // Set and keeps its own z.
        if (car && !isMP)
        {
            transform.position = new Vector3(car.position.x + offsetX, car.position.y + offsetY , transform.position.z);
            return;
        }
        if (car == null)
        {
            if (RCC_CarControllerV3.instance)
            {
                car = RCC_CarControllerV3.instance.transform;
                if (!isStatic)
                    transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ);
            }
            else
                return;
        }
        if (isMP && animator)
        {
            // While the multiplayer start timer is between 0 and 3, the animator drives the camera
            // and following is skipped.
            if (MP_Controller.instance.startTimer_curr > 0 && MP_Controller.instance.startTimer_curr < 3)
            {
                animator.enabled = true;
                return;
            }
            else
                animator.enabled = false;
        }
        if (!isStatic)
        {
            if (lookAt)
                transform.LookAt(car.transform);
            transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, transform.position.y, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ), Time.deltaTime / (1 / camSpeed));
            transform.localRotation = Quaternion.identity;
        }
    }

    void FixedUpdate()
    {
        if (!RCC_CameraConfig.instance || Time.timeScale < 1)
            return;
        if (RCC_CarControllerV3.instance && RCC_CarControllerV3.instance.rigid.interpolation == RigidbodyInterpolation.Interpolate)
            RCC_CarControllerV3.instance.rigid.interpolation = RigidbodyInterpolation.None;
        UpdateMod();
        // At a timeScale above 1, only the field of view and tilt are updated here.
        if (car && Time.timeScale == 1)
        {
            // Height eases at LerpSpeedPosY and x at LerpSpeedPos, and z is left as is. With
            // LerpSpeedPos 10 and a 0.02 s step, x covers a fifth of the gap to its target each
            // step.
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, car.position.y + offsetY, transform.position.z), Time.fixedDeltaTime * LerpSpeedPosY);
            transform.position = Vector3.Lerp(transform.position, new Vector3(car.position.x + offsetX + RCC_CameraConfig.instance.forward + GetPosModification(), transform.position.y, transform.position.z), Time.fixedDeltaTime * LerpSpeedPos);
        }
    }
    float offsetX;
    float offsetY;
    bool isOffsetSet;
    public void Set()
    {
        Debug.Log("Set");
        if (!RCC_CarControllerV3.instance)
            return;
        car = RCC_CarControllerV3.instance.gameObject.transform;
        // The offset is recorded only on the first call that finds a car. Later calls just rebind
        // the car, so the camera keeps its original framing.
        if (!isOffsetSet)
        {
            offsetX = transform.position.x - car.position.x;
            offsetY = transform.position.y - car.position.y;
            isOffsetSet = true;
        }
    }
    void UpdateMod()
    {
        if (RCC_CarControllerV3.instance && RCC_CameraConfig.instance)
        {
            // The target field of view scales linearly with speed over maxspeed. With fovMin 60,
            // fovMax 80 and the car at half its max speed, it eases toward 70, then is clamped
            // into the configured range.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, RCC_CameraConfig.instance.fovMin + RCC_CarControllerV3.instance.speed / RCC_CarControllerV3.instance.maxspeed * (RCC_CameraConfig.instance.fovMax - RCC_CameraConfig.instance.fovMin), Time.fixedDeltaTime * LerpSpeedFov);
            if (cam.fieldOfView < RCC_CameraConfig.instance.fovMin)
                cam.fieldOfView = RCC_CameraConfig.instance.fovMin;
            if (cam.fieldOfView > RCC_CameraConfig.instance.fovMax)
                cam.fieldOfView = RCC_CameraConfig.instance.fovMax;
            // Local yaw eases toward the speed ratio times rotationMax while pitch and roll are
            // kept.
            cam.transform.localEulerAngles = Vector3.Lerp(cam.transform.localEulerAngles, new Vector3(cam.transform.localEulerAngles.x, RCC_CarControllerV3.instance.speed / RCC_CarControllerV3.instance.maxspeed * RCC_CameraConfig.instance.rotationMax, cam.transform.localEulerAngles.z), Time.fixedDeltaTime * LerpSpeedRot);
        }
    }
    float GetPosModification()
    {
        // Extra lead on x, added in FixedUpdate: with moveMax 2 at half speed, the camera sits 1
        // unit further ahead.
        return RCC_CarControllerV3.instance.speed / RCC_CarControllerV3.instance.maxspeed * RCC_CameraConfig.instance.moveMax;
    }
    void posMove()
    {
      
    }
}
