/*
 * Applies a car's saved upgrades and customisation to its controller, winch, paint and wheels.
 * Start records the base speed, torque, fuel, winch power and front wheel offset, then calls
 * GetUpgrade. GetUpgrade reads per-car levels from ObscuredPrefs and scales each base value by 5%
 * per level. Because each result is built from the stored base, calling GetUpgrade again after a
 * purchase replaces the bonus rather than compounding it. SetSizeAndSuspension rescales wheel
 * colliders and models by percentages and can widen the track.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class CarSettings : MonoBehaviour 
{
    public Sprite icon;
	public float fuelMax;
    public string name;
    public int typeCar;
    public int price;
    public static CarSettings instance;
    public Material carMat;

    
    [HideInInspector]
    public int fuelLevel;
    [HideInInspector]
    public int winchLevel;
    [HideInInspector]
    public int speedLevel;
    [HideInInspector]
    public int powerLevel;
    Color color;
    
    public float heightOffset;

    #region Public variables
    public RCC_CarControllerV3 car_Controller;                                                                         // Main RCC character.
    #endregion

    void Awake() 
    {
        // Start sets instance again, so the last CarSettings to start is the one other scripts
        // see.
        instance = this;   
    }

	// Use this for initialization.
	void Start ()
    {
        instance = this;
        car_Controller = GetComponent<RCC_CarControllerV3>();
      
        // Base values must be captured before GetUpgrade overwrites fuelMax, maxspeed,
        // engineTorque and the winch power.
        baseFuel = fuelMax;

        baseSpeed = car_Controller.maxspeed;
        basePower = car_Controller.engineTorque;
        baseWinch = Winch.instance.power;
        // Read from the shared controller instance; SetSizeAndSuspension multiplies this x offset
        // by the track width percentage.
        defDistWheel = RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.x;
      
        GetUpgrade();
    }
    [HideInInspector]
    public float defDistWheel = 100;
    public float maxDistWheel = 150;
    public bool isTractor;
    public void GetUpgrade()
    {
        int currCar = 0;
        // The saved car index is the fallback; in the garage, the car currently shown there
        // decides which keys are read.
        currCar = ObscuredPrefs.GetInt("currenCar", 0);
        if (GarageController.instance)
            currCar = GarageController.instance.currentCar;

        fuelLevel = ObscuredPrefs.GetInt("fuel" + currCar, 0);
        winchLevel = ObscuredPrefs.GetInt("winch" + currCar, 0);
        speedLevel = ObscuredPrefs.GetInt("speed" + currCar, 0);
        powerLevel = ObscuredPrefs.GetInt("power" + currCar, 0);
        color = ObscuredPrefs.GetColor("color" + currCar, baseColor);
       
        // Each level adds 5% of the base: baseSpeed 100 with speedLevel 3 gives 100 + 100 × 0.15 =
        // 115. fuelMax is then replaced by the upgraded fuel.
        car_Controller.fuel = baseFuel + baseFuel * (0.05f * fuelLevel);
        fuelMax = car_Controller.fuel;
     
        car_Controller.maxspeed = baseSpeed + baseSpeed * (0.05f * speedLevel);
        car_Controller.engineTorque = basePower + basePower * (0.05f * powerLevel);
        Winch.instance.power = baseWinch + baseWinch * (0.05f * winchLevel);

        if (GetComponent<MP_Car>() == null)
        {
            // The saved paint, or the base colour, goes on the body; online cars paint their own.
            carMat.SetColor("_BaseColor", color);
            // Missing keys default to 100, meaning unscaled wheel size and suspension.
            currSize = ObscuredPrefs.GetFloat("Size" + currCar, 100);
            currSuspension = ObscuredPrefs.GetFloat("Suspension" + currCar, 100);
            // The track width is scaled from the front right wheel offset taken in Start.
            SetSizeAndSuspension();
        }
        ObscuredPrefs.Save();
    }
    public float baseSpeed;
    public float baseFuel;
    public float basePower;
    public float baseWinch;
    public Color baseColor = Color.gray;
    public float distance = 4;
    public float height = 1;
    public float kRot = 1;



    public float currSize = 100;
    public float minSize = 80;
    public float maxSize = 200;
    public int priceSize = 4000;
    public float currSuspension = 100;
    public float minSuspension = 80;
    public float maxSuspension = 200;
    public int priceSuspension = 4000;

    public void SetSizeAndSuspension()
    {
        for (int i = 0; i < RCC_CarControllerV3.instance.allWheelColliders.Length; i++)
        {
            // Radius, suspension travel and model scale come from each wheel's stored defaults,
            // not its current values, so repeated calls do not stack. A defSize of 0.5 at size 120
            // gives a radius of 0.6.
            RCC_CarControllerV3.instance.allWheelColliders[i].radius = RCC_CarControllerV3.instance.allWheelColliders[i].defSize * (currSize / 100);
            RCC_CarControllerV3.instance.allWheelColliders[i].wheelCollider.radius = RCC_CarControllerV3.instance.allWheelColliders[i].defSize * (currSize / 100);
            RCC_CarControllerV3.instance.allWheelColliders[i].wheelCollider.suspensionDistance = RCC_CarControllerV3.instance.allWheelColliders[i].defSuspension * (currSuspension / 100);

            RCC_CarControllerV3.instance.allWheelColliders[i].wheelModel.localScale = RCC_CarControllerV3.instance.allWheelColliders[i].defSizeWheel * (currSize / 100);
        }


        // A track width percentage; wheels smaller than 100 keep the default width.
        float widthPercent = CarSettings.instance.defDistWheel;
        // The percentage passes 100 only when currSize exceeds maxDistWheel. With maxDistWheel
        // 150, size 120 gives 80, which is raised to 100.
        if (currSize > 100)
        {
            // With maxDistWheel 150 and size 200, this is about 133, so the track widens by a third.
            widthPercent = currSize / (CarSettings.instance.maxDistWheel / 100);
        }
        if (widthPercent < 100)
            widthPercent = 100;
        // Tractors keep their wheel positions. For other cars, right wheels go to plus and left
        // wheels to minus the scaled front right offset.
        if (!isTractor)
        {
            RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition = new Vector3(defDistWheel * (widthPercent / 100), RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition = new Vector3(-defDistWheel * (widthPercent / 100), RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition = new Vector3(defDistWheel * (widthPercent / 100), RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition = new Vector3(-defDistWheel * (widthPercent / 100), RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition.z);
        }

        // In the menu scene the car can only move vertically and rotate about x, so it settles on
        // its new wheels without sliding or turning.
        if (SceneManager.GetActiveScene().name == "menu")
        {

            RCC_CarControllerV3.instance.rigid.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
        }
    }
}
