// Stand-in for Realistic Car Controller's RCC_CarControllerV3 (this game's customised build): the car's settings,
// inputs and readings the game reads and writes; no driving physics is simulated.
using UnityEngine;

/// <summary>The car controller; the last car to wake is the static instance.</summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
	public static RCC_CarControllerV3 instance;

	/// <summary>The car's Rigidbody (found on the object in Awake when not set).</summary>
	public Rigidbody rigid;
	/// <summary>The chassis object (the child holding RCC_Chassis, found in Awake when not set).</summary>
	public GameObject chassis;

	public RCC_WheelCollider FrontLeftWheelCollider;
	public RCC_WheelCollider FrontRightWheelCollider;
	public RCC_WheelCollider RearLeftWheelCollider;
	public RCC_WheelCollider RearRightWheelCollider;
	/// <summary>Every wheel; the RCC_WheelColliders in the car's children, gathered in Awake.</summary>
	public RCC_WheelCollider[] allWheelColliders;

	public float engineTorque = 1500f;
	public float maxspeed = 120f;
	public float minEngineRPM = 1000f;
	public float maxEngineRPM = 7000f;
	public float engineRPM;
	public float speed;

	public float fuel = 100f;
	public float fuelMax = 100f;
	public bool isBot;

	public float gasInput;
	public float brakeInput;
	public float handbrakeInput;
	public float leftInput;
	public float rightInput;

	void Awake()
	{
		instance = this;
		if (rigid == null)
			rigid = GetComponent<Rigidbody>();
		allWheelColliders = GetComponentsInChildren<RCC_WheelCollider>();
		if (chassis == null)
		{
			RCC_Chassis c = GetComponentInChildren<RCC_Chassis>();
			if (c != null)
				chassis = c.gameObject;
		}
	}

	/// <summary>Takes an online car's engine torque and top speed.</summary>
	public void SetupFromMPData(IRCC_MPSetup car)
	{
		engineTorque = car.mpEngineTorque;
		maxspeed = car.mpMaxSpeed;
	}
}
