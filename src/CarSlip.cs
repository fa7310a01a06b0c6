/*
 * Makes a car drift sideways on dirt. Update checks whether a wheel stands on the dirt material
 * and whether engine RPM passes rpm_MinForSlip. While both hold, it flips a random side every
 * timerRandSideMax seconds and pushes rotationDesired and moveDesired toward that side, within
 * angle_Max and move_Max of their start values. It then lerps the car's Z and the yaw of the child
 * pivot trForRotation toward them; otherwise both ease back. FixedUpdate finds out from the wheel
 * colliders' ground flags whether the car is airborne, freezing X in the air and easing the root's
 * yaw back to 90 on the ground. A remote networked car skips the dirt check and drifts at full
 * angle with forced dirt particles.
 */
using UnityEngine;
using VacuumBreather;

public class CarSlip : MonoBehaviour
{
    /// <summary>
    /// Set in Start only for the car whose Photon view is local, so on a networked client it points
    /// at the player's own car.
    /// </summary>
    public static CarSlip instance;

    [HideInInspector]
    public RCC_CarControllerV3 carController;

    public PhysicMaterial dirt;
    public bool isDirt;

    public float angle_Max = 45;
    public bool isDirtDrift;
    public bool isRotToLeft;

    public float move_Max = 1;
    public bool isMoveToLeft;

    /// <summary>
    /// Yaw recorded in Start; rotationDesired is kept within angle_Max of it.
    /// </summary>
    public float angle_Def;
    public float angle_Curr;

    /// <summary>
    /// Z of the rigidbody recorded in Start; moveDesired is kept within move_Max of it.
    /// </summary>
    public float move_Def;
    public float move_Curr;

    public float rpm_MinForSlip = 3000;
    public float rpm_Curr;

    public ControlledObject controlledObject;

    public float rotationDesired;
    public float speedRotation;
    public float speedRotationK = 1;

    public float moveDesired;
    public float speedMove;
    public float speedMoveK = 1;

    public float timerRandSide;
    public float timerRandSideMax = 0.5f;

    private Transform tr;
    /// <summary>
    /// Pivot that Start places under this object and that receives the wheel models and colliders;
    /// Update turns its local yaw for the drift while the root's physics rotation stays frozen.
    /// </summary>
    public Transform trForRotation;

    public float LimitReturnAngle = 0.75f;

    private MP_Car mpCar;
    private bool isInterpolationControl;
    private bool isFly;

    private bool isInterpolationProcess;

    /// <summary>
    /// x is the expected Y euler angle and y the expected Z euler angle for the tilt check in
    /// FixedUpdate.
    /// </summary>
    public Vector2 def_Rot = new Vector2(90, 0);

    public float returnSpeedAngle = 1;

    private void Start()
    {
        carController = gameObject.GetComponent<RCC_CarControllerV3>();
        mpCar = gameObject.GetComponent<MP_Car>();
        tr = transform;
        angle_Def = tr.eulerAngles.y;
        move_Def = carController.rigid.position.z;
        // With rotationDesired at 90, the pivot target yaw -90 + rotationDesired starts at 0, so
        // the car begins unturned.
        rotationDesired = 90;
        // The pivot must be parented first; then the wheel models and colliders move under it so
        // they turn with the drift. Both children must exist under these exact names, or Find
        // returns null and setting its parent throws.
        trForRotation.parent = tr;
        tr.Find("Wheel Models").parent = trForRotation;
        tr.Find("Wheel Colliders").parent = trForRotation;

        if (mpCar && mpCar.photonView && mpCar.photonView.isMine)
            instance = this;

        // All rotation is frozen for physics, so yaw changes only through the direct transform
        // writes in this script.
        carController.rigid.constraints = RigidbodyConstraints.FreezeRotation;

        // Only a local car, or any car when not in a Photon room, gets interpolation; for other
        // cars isInterpolationControl stays false and SetInterpolation returns at once.
        if (mpCar && mpCar.photonView && mpCar.photonView.isMine || !PhotonNetwork.inRoom)
        {
            isInterpolationControl = true;
            SetInterpolation(true);
        }
    }
    /// <summary>
    /// Turns rigidbody interpolation and the FixedUpdateInterpolation component on or off together,
    /// adding the component on the first enable; disabling only turns it off and leaves it in
    /// place.
    /// </summary>
    void SetInterpolation(bool isSet)
    {
        if (!isInterpolationControl)
        {
            return;
        }

        isInterpolationProcess = isSet;

        if (isSet)
        {
            carController.rigid.interpolation = RigidbodyInterpolation.Interpolate;

            if (GetComponent<FixedUpdateInterpolation>() == null)
                gameObject.AddComponent<FixedUpdateInterpolation>();

            gameObject.GetComponent<FixedUpdateInterpolation>().enabled = true;

        }
        else
        {
            carController.rigid.interpolation = RigidbodyInterpolation.None;

            if (GetComponent<FixedUpdateInterpolation>() != null)
                gameObject.GetComponent<FixedUpdateInterpolation>().enabled = false;
        }
    }

    void FixedUpdate()
    {
        // A car that has MP_Car but no Photon view is skipped entirely.
        if (mpCar && !mpCar.photonView)
            return;

        // Adds the PID-driven ControlledObject on the first physics step with gains Kp 50, Ki 0,
        // Kd 0.1.
        if (!controlledObject)
        {
            controlledObject = gameObject.AddComponent<ControlledObject>();
            controlledObject.Kp = 50;
            controlledObject.Ki = 0;
            controlledObject.Kd = 0.1f;
        }

        // While yaw or roll sits 2 to 10 degrees off def_Rot nothing changes here; in every other
        // case the controller's target becomes the current rotation and it is disabled. With
        // def_Rot.x 90, a yaw of 95 leaves it alone, while 91 or 120 disables it.
        if (tr.rotation.eulerAngles.y > def_Rot.x - 10 && tr.rotation.eulerAngles.y < def_Rot.x - 2
           || tr.rotation.eulerAngles.y > def_Rot.x + 2 && tr.rotation.eulerAngles.y < def_Rot.x + 10
           || tr.rotation.eulerAngles.z > def_Rot.y - 10 && tr.rotation.eulerAngles.z < def_Rot.y - 2
           || tr.rotation.eulerAngles.z > def_Rot.y + 2 && tr.rotation.eulerAngles.z < def_Rot.y + 10)
        {

        }
        else
        {
            controlledObject.DesiredOrientation = tr.rotation;
            controlledObject.enabled = false;
        }

        // The car counts as airborne unless at least one wheel collider reports ground.
        isFly = true;

        for (int a = 0; a < carController.allWheelColliders.Length; a++)
        {
            if (carController.allWheelColliders[a].ground)
            {
                isFly = false;
            }
        }

        if (isFly)
        {
            // In the air, X position is frozen as well as rotation.
            carController.rigid.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            carController.rigid.constraints = RigidbodyConstraints.FreezeRotation;
            // On the ground, yaw is pulled toward 90 while the X and Z angles are kept. Inside
            // FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s and returnSpeedAngle 1
            // each step closes 2% of the remaining angle.
            tr.rotation = Quaternion.Lerp(tr.rotation,
                Quaternion.Euler(tr.rotation.eulerAngles.x, 90,
                tr.rotation.eulerAngles.z), Time.deltaTime * returnSpeedAngle);
        }
    }

    private void Update()
    {
        if (mpCar && !mpCar.photonView)
            return;

        // When time is slowed or paused, the whole drift update is skipped.
        if (Time.timeScale < 1)
            return;

        // Only a local or non-networked car samples the ground here; a remote car's isDirt is not
        // set by this method.
        if (!mpCar || mpCar && mpCar.photonView.isMine)
        {
            isDirt = false;
            for (int a = 0; a < carController.allWheelColliders.Length; a++)
            {
                // Dirt is detected when any wheel's ground material uses the same physic material
                // as dirt.
                if (carController.allWheelColliders[a].groundMaterial != null && carController.allWheelColliders[a].groundMaterial.groundMaterial == dirt)
                {
                    isDirt = true;
                }
            }
        }

        if (isDirt)
        {
            rpm_Curr = carController.engineRPM;
            // A remote car keeps drifting while isDirtDrift is already true, whatever its RPM.
            if (carController.engineRPM > rpm_MinForSlip || (mpCar && !mpCar.photonView.isMine && isDirtDrift))
            {
                isDirtDrift = true;

                // The angle scales with RPM over the RPM range: with max 7000, min 1000, RPM 4500
                // and angle_Max 45, 4500/6000*45 gives 33.75. The numerator is not offset by the
                // minimum, so the clamp below is needed.
                angle_Curr = carController.engineRPM / (carController.maxEngineRPM - carController.minEngineRPM) * angle_Max;
                if (mpCar && !mpCar.photonView.isMine)
                {
                    angle_Curr = angle_Max;
                }

                if (angle_Curr > angle_Max)
                    angle_Curr = angle_Max;

                // Rotation speed is angle_Curr times a factor of up to 5: at 33.75 the factor is
                // 3.75, so rotationDesired moves about 126.6 degrees per second.
                speedRotation = angle_Curr;

                speedRotationK = angle_Curr / angle_Max * 5;

                // The side offset uses the same fraction of move_Max, for example 0.75 of the
                // limit at 33.75 of 45 degrees.
                move_Curr = angle_Curr / angle_Max * move_Max;
                if (mpCar && !mpCar.photonView.isMine)
                {
                    // Runs each frame for a remote car so its dirt particles show even without
                    // ground sampling.
                    ForceDirt(true);
                }
                if (move_Curr > move_Max)
                    move_Curr = move_Max;

                speedMove = move_Curr;

                if (isRotToLeft)
                {
                    rotationDesired += (Time.deltaTime * speedRotation * speedRotationK);
                }
                else
                {
                    rotationDesired -= (Time.deltaTime * speedRotation * speedRotationK);
                }

                // rotationDesired is kept within angle_Def plus or minus angle_Max.
                if (rotationDesired < angle_Def - angle_Max)
                    rotationDesired = angle_Def - angle_Max;

                if (rotationDesired > angle_Def + angle_Max)
                    rotationDesired = angle_Def + angle_Max;




                if (isMoveToLeft)
                {
                    moveDesired += (Time.deltaTime * speedMove * speedMoveK);
                }
                else
                {
                    moveDesired -= (Time.deltaTime * speedMove * speedMoveK);
                }

                // moveDesired is kept within move_Def plus or minus move_Max.
                if (moveDesired < move_Def - move_Max)
                    moveDesired = move_Def - move_Max;

                if (moveDesired > move_Def + move_Max)
                    moveDesired = move_Def + move_Max;


                // Each time the timer runs out, a new random side is chosen, and rotation and
                // movement always share it. Random.Range(0, 1000) yields 0 to 999, so the left
                // side wins on 499 of 1000 values.
                if (timerRandSide > 0)
                {
                    timerRandSide -= Time.deltaTime;
                }
                else
                {
                    timerRandSide = timerRandSideMax;
                    if (Random.Range(0, 1000) > 500)
                    {
                        isRotToLeft = true;
                        isMoveToLeft = true;
                    }
                    else
                    {
                        isRotToLeft = false;
                        isMoveToLeft = false;
                    }
                }

                if (!mpCar || mpCar && mpCar.photonView.isMine)
                {
                    // moveDesired already holds the start Z; the -1 shifts the target one unit
                    // toward negative Z.
                    tr.position = Vector3.Lerp(tr.position, new Vector3(tr.position.x, tr.position.y, moveDesired - 1), Time.deltaTime * speedMoveK);
                }

                // The pivot's target yaw is -90 + rotationDesired, so rotationDesired 90 gives 0
                // and 120 gives 30 degrees of local turn.
                trForRotation.localRotation = Quaternion.Lerp(trForRotation.localRotation, Quaternion.Euler(trForRotation.localRotation.eulerAngles.x, -90 + rotationDesired, trForRotation.localRotation.eulerAngles.z), Time.deltaTime * speedMoveK);

                if (mpCar && mpCar.photonView.isMine && UI_Controller.instance && UI_Controller.instance.dirt)
                {
                    // The local player's dirt overlay fades in while drifting.
                    UI_Controller.instance.dirt.alpha += Time.deltaTime;
                }
            }
            else
            {
                // Below the RPM threshold on dirt, the drift ends but rotationDesired and
                // moveDesired keep their values, so the next drift resumes from them.
                isDirtDrift = false;
                angle_Curr = 0;

                if (!mpCar || mpCar && mpCar.photonView.isMine)
                {
                    // The lerp starts from the rigidbody position rather than from the transform.
                    tr.position = Vector3.Lerp(carController.rigid.position, new Vector3(tr.position.x, tr.position.y, move_Def), Time.deltaTime * speedMoveK);
                }

                trForRotation.localRotation = Quaternion.Lerp(trForRotation.localRotation, Quaternion.Euler(trForRotation.localRotation.eulerAngles.x, 0, trForRotation.localRotation.eulerAngles.z), Time.deltaTime * speedMoveK);

                if (mpCar && mpCar.photonView.isMine && UI_Controller.instance && UI_Controller.instance.dirt)
                {
                    UI_Controller.instance.dirt.alpha -= Time.deltaTime;
                }
            }
        }
        else
        {
            isDirtDrift = false;
            angle_Curr = 0;

            // Leaving dirt resets both targets, so the next drift starts from angle_Def and
            // move_Def.
            rotationDesired = angle_Def;


            moveDesired = move_Def;



            if (!mpCar || mpCar && mpCar.photonView.isMine)
            {
                tr.position = Vector3.Lerp(tr.position, new Vector3(tr.position.x, tr.position.y, moveDesired), Time.deltaTime * speedMoveK);
            }


            // Returning to identity also clears the pivot's X and Z angles, unlike the on-dirt
            // return above, which keeps them.
            trForRotation.localRotation = Quaternion.Lerp(trForRotation.localRotation, Quaternion.identity, Time.deltaTime * speedMoveK);

            if (mpCar && mpCar.photonView.isMine && UI_Controller.instance && UI_Controller.instance.dirt)
            {
                UI_Controller.instance.dirt.alpha -= Time.deltaTime;
            }
            if (mpCar && !mpCar.photonView.isMine)
            {
                // A remote car's dirt particles are switched off whenever it is off dirt.
                ForceDirt(false);
            }
        }
    }

    /// <summary>
    /// For each wheel collider, copies the dirt particle system's emission module into the wheel's
    /// emission field and sets its enabled flag from isEnable.
    /// </summary>
    void ForceDirt(bool isEnable)
    {
        for (int a = 0; a < carController.allWheelColliders.Length; a++)
        {
            carController.allWheelColliders[a].emission = carController.allWheelColliders[a].dirtParticle.emission;
            carController.allWheelColliders[a].emission.enabled = isEnable;
        }
    }
}
