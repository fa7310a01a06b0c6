/*
 * Measures stunt statistics for the car it is attached to: time in the air, time on exactly two
 * wheels, the count and force of collisions, and full flips. Each statistic is kept in a Trick
 * object. Start publishes the instance, caches the car controller and Rigidbody, and schedules
 * InitTricks after three seconds; until then, Update and collisions do nothing. In the scene named
 * menu nothing is counted. Each frame it counts grounded wheels, feeds the matching tricks, then
 * calls Update on every trick. Other code reads results through GetProgress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class TrickDetect : MonoBehaviour
{
    public static TrickDetect instance;

    RCC_CarControllerV3 carController;
    Rigidbody rb;

    public Trick trick_TwoWheels;
    public Trick trick_Air;
    public Trick trick_CollisionNum;
    public Trick trick_CollisionForce;
    public Trick trick_Crates;
    public Trick trick_Money;
    public Trick trick_Flips;

    /// <summary>
    /// Filled in InitTricks with all seven tricks. Update iterates this list to advance each one.
    /// </summary>
    public List<Trick> tricks;

    public bool isInit;
    public bool isLevel;

    public int AllReward;

    // The car's turn about its side axis in this jump and its up direction last frame.
    float flipAngle;
    Vector3 lastUp;

    /// <summary>
    /// Each reward setting is passed as the second Trick constructor argument, and each minimum
    /// below as the third.
    /// </summary>
    [Header("Настройки награды")]
    public int rewardSetting_TwoWheels = 1;
    public int rewardSetting_Air = 1;
    public int rewardSetting_CollisionNum = 1;
    public int rewardSetting_CollisionForce = 1;
    public int rewardSetting_Crates = 1;
    public int rewardSetting_Money = 1;
    public int rewardSetting_Flips = 100;

    [Header("Мин. значения для начала учета")]
    public float min_TwoWheels = 1;
    public float min_Air = 1;
    public float min_CollisionNum = 1;
    public float min_CollisionForce = 10;
    public float min_Crates = 1;
    public float min_Money = 1;
    public float min_Flips = 1;

    void Start()
    {
        instance = this;
        carController = GetComponent<RCC_CarControllerV3>();
        rb = GetComponent<Rigidbody>();
        lastUp = transform.up;

        // Invoke looks the method up by name, so renaming InitTricks stops the tricks from ever
        // being created. Until then, every trick field is null.
        Invoke("InitTricks", 3);
        // Decided once at Start; a scene change later does not update it.
        isLevel = (SceneManager.GetActiveScene().name != "menu");
    }

    void InitTricks()
    {
        trick_TwoWheels = new Trick(TrickType.TwoWheels, rewardSetting_TwoWheels, min_TwoWheels);
        trick_Air = new Trick(TrickType.Air, rewardSetting_Air, min_Air);
        trick_CollisionNum = new Trick(TrickType.CollisionNum, rewardSetting_CollisionNum, min_CollisionNum);
        trick_CollisionForce = new Trick(TrickType.CollisionForce, rewardSetting_CollisionForce, min_CollisionForce);
        trick_Crates = new Trick(TrickType.Crates, rewardSetting_Crates, min_Crates);
        trick_Money = new Trick(TrickType.Money, rewardSetting_Money, min_Money);
        trick_Flips = new Trick(TrickType.Flips, rewardSetting_Flips, min_Flips);

        tricks = new List<Trick>();
        tricks.Add(trick_TwoWheels);
        tricks.Add(trick_Air);
        tricks.Add(trick_CollisionNum);
        tricks.Add(trick_CollisionForce);
        tricks.Add(trick_Crates);
        tricks.Add(trick_Money);
        tricks.Add(trick_Flips);
        
        isInit = true;
    }

    void Update()
    {
        if (!isInit)
            return;

        if (!isLevel)
            return;

        // The car counts as airborne only when no wheel collider is grounded. A car with an empty
        // wheel array counts as airborne every frame.
        bool isAir=true;

        int grounded=0;
        for (int i = 0; i < carController.allWheelColliders.Length; i++)
        {

          // Empty entries and entries without a WheelCollider are skipped rather than throwing.
          if (carController.allWheelColliders[i] && carController.allWheelColliders[i].wheelCollider && carController.allWheelColliders[i].wheelCollider.isGrounded )
                {
                isAir = false;
                grounded++;

                }
        }

            if (isAir )
            {
                trick_Air.AddStat(Time.deltaTime);

                // Each full turn in the air is one flip.
                flipAngle += Vector3.SignedAngle(lastUp, transform.up, transform.right);
                if (Mathf.Abs(flipAngle) >= 360)
                {
                    flipAngle = 0;
                    AddFlip();
                }
            }
            else
            {
                // Touching the ground discards partial rotation, so a flip must finish within one
                // airborne stretch.
                flipAngle = 0;
            }
            // lastUp is updated on ground frames too, so the first airborne frame measures from
            // the last grounded pose.
            lastUp = transform.up;
             

            // Only exactly two grounded wheels count; three or one do not.
            if (grounded == 2)
            {
                trick_TwoWheels.AddStat(Time.deltaTime);
            }


        for (int i = 0; i < tricks.Count; i++)
        {
            // Tricks are advanced after this frame's stats have been added.
            tricks[i].Update();
        }
          

    }

    /// <summary>
    /// A flip counts as a trick, for the map's flips quest and for the Circus daily mode.
    /// </summary>
    void AddFlip()
    {
        // FlipController and DailyMode_Circus are optional; each is notified only when its
        // instance exists.
        trick_Flips.AddStat(1);

        if (FlipController.instance)
            FlipController.instance.AddFlip();

        if (DailyMode_Circus.instance)
            DailyMode_Circus.instance.count++;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!isInit)
            return;

        if (!isLevel)
            return;

        // Contacts with Cargo objects are ignored for both collision stats.
        if (collision.gameObject.GetComponent<Cargo>())
            return;

        if (trick_CollisionNum != null)
            trick_CollisionNum.AddStat(1.0f);

        // The relative speed at impact is used as the force value.
        if (trick_CollisionForce != null)
            trick_CollisionForce.AddStat(collision.relativeVelocity.magnitude);
    }

    /// <summary>
    /// Reads through the static instance rather than this object. It returns 0 while there is no
    /// instance or before InitTricks has created the trick. This class adds no stats to Crates or
    /// Money.
    /// </summary>
    public float GetProgress(TrickType trick)
    {
        float progress = 0;

        if (instance == null)
            return 0;

        switch (trick)
        {
            case TrickType.Air:
                if (instance.trick_Air != null)
                    progress = instance.trick_Air.statResult;
                break;

            case TrickType.CollisionForce:
                if (instance.trick_CollisionForce != null)
                    progress = instance.trick_CollisionForce.statResult;

            

                break;

            case TrickType.CollisionNum:
                if (instance.trick_CollisionNum != null)
                    progress = instance.trick_CollisionNum.statResult;
                break;

            case TrickType.Crates:
                if (instance.trick_Crates != null)
                    progress = instance.trick_Crates.statResult;


                break;
            case TrickType.TwoWheels:
                if (instance.trick_TwoWheels != null)
                    progress = instance.trick_TwoWheels.statResult;
           

                break;
           

            case TrickType.Flips:
                if (instance.trick_Flips != null)
                    progress = instance.trick_Flips.statResult;
                break;

            case TrickType.Money:
                if (instance.trick_Money != null)
                    progress = instance.trick_Money.statResult;

                break;

          


        }
        return progress;
    }

}
