/*
 * Moves and zooms the race camera after the player car each frame. LateUpdate eases the field of
 * view with car speed. In cargo daily mode it follows with the RCC_CameraConfig offsets; elsewhere
 * it follows with the offset captured by Set plus the lift from Ray. With no RCC car, it only
 * tracks car at the koef offset. Start finds the camera and adds a CameraShake, which Shake arms.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
[RequireComponent(typeof(AudioListener))]
public class CameraController : MonoBehaviour {

	public bool lookAt = true;
	public float camSpeed = 4.0f;
	public float fovSpeed = 4.0f;
	public float minFOV = 50f;
	public float maxFOV = 70f;
	public float chance = 30f;
	public bool isMP;
	public Transform car;
	private RCC_CarControllerV3 carRCC;

	public static CameraController instance;

	public Camera cam;
	
	public bool isStatic;
	
	
	public float shakeDuration = 0.2f;
	public float shakeAmount = 0.1f;

	private Animator animator;

	public Vector3 koef;

	public bool dynamicH;

	CameraShake shakeEffect;
	public bool isTest;

	public GameObject finishParticles;

	public GameObject rain;

	public bool finish;
	
	// Use this for initialization
	void Start () {
		// Falls back from a Camera on this object to one in its children.
		if(cam==null)
		{
			cam = GetComponent<Camera>();
			if(cam==null)
			{
				cam = this.transform.GetComponentInChildren<Camera>();
			}
		}
		animator = GetComponent<Animator>();
		if(animator)
		{
			// The animator stays off except during the multiplayer start countdown.
			animator.enabled = false;
		}
		instance = this;
		// Shake only sets the duration and isShake on this component.
		shakeEffect = cam.gameObject.AddComponent<CameraShake>();
		shakeEffect.shakeAmount = shakeAmount;
		shakeEffect.isTest = isTest;
		if(isTest)
		{
			Shake();
		}
	}
	
	public void Shake()
	{
		shakeEffect.shakeDuration = shakeDuration;
		shakeEffect.isShake = true;
	}
	// Update is called once per frame
	void LateUpdate () {
		Ray();
		if(!RCC_CarControllerV3.instance)
		{
			if(car)
			this.transform.position = new Vector3(car.position.x + koef.x, car.position.y + koef.y, car.position.z + koef.z);
			return;
		}	
		// The target FOV grows linearly with speed; for example speed 45 with 50 and 70 gives 60.
		// There is no clamp, so speed 135 targets 80.
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, minFOV + (RCC_CarControllerV3.instance.speed/90)*(maxFOV-minFOV), Time.deltaTime);
		if(DailyMode_Cargo.instance)
		{
			if(car==null)
				if(RCC_CarControllerV3.instance)
				{
					carRCC = RCC_CarControllerV3.instance;
					car = RCC_CarControllerV3.instance.transform;
					if(!isStatic)
					{
						this.transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ);
					}
				}
            if(car != null)
			{
				if(lookAt)
				{
							this.transform.LookAt(car);
				}
				// x is snapped to the car first, so the lerp below only eases height and depth.
				this.transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, this.transform.position.y, this.transform.position.z);
				// Dividing by 1/camSpeed multiplies by camSpeed: at 4 and 60 frames per second it
				// closes about 7% of the gap each frame.
				this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ), Time.deltaTime/(1.0f/camSpeed));
				this.transform.localRotation = Quaternion.identity;
			}
			if(this.transform.parent!=null)
			{
				// In cargo mode the camera is taken out of any parent, so only this code moves it.
				this.transform.parent = null;
			}
		}else
		{
			if(car!=null)
			{
				// While a car is set, this keeps the offset recorded by Set plus groundLift, and
				// returns before the MP and lookAt logic.
				this.transform.position = new Vector3(car.position.x + offsetX, car.position.y + offsetY + groundLift, this.transform.position.z);
				return;
			}
			else
			{
                if (RCC_CarControllerV3.instance)
                {
                    // Once car is assigned here, later frames take the branch above, where the
                    // offsets stay 0 unless Set recorded them.
                    car = RCC_CarControllerV3.instance.transform;
                    if (!isStatic)
                    {
                        this.transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ);
                    }
                }else
                {
                    return;
                }
				

			}
            if(isMP)
            {
                if(animator)
                {
                    // During the start countdown (between 0 and 3), the animator drives the camera
                    // and following is skipped.
                    if(MP_Controller.instance.startTimer_curr > 0 && MP_Controller.instance.startTimer_curr < 3)
                    {
                        animator.enabled = true;
                        return;
                    }
                    else
                    {
                        animator.enabled = false;
                    }
                }
            }
			if(!isStatic)
			{
							if(lookAt)
							{
										this.transform.LookAt(car);
							}
						this.transform.position = new Vector3(car.position.x + RCC_CameraConfig.instance.forward, this.transform.position.y, this.transform.position.z);
						this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(car.position.x + RCC_CameraConfig.instance.forward, car.position.y + RCC_CameraConfig.instance.height, car.position.z + RCC_CameraConfig.instance.distanceZ), Time.deltaTime/(1.0f/camSpeed));
						this.transform.localRotation = Quaternion.identity;
			}

		}		
		
		
	}
	private float rightCollision;
	private float groundCollision;
	private float groundLift;
	private void Ray()
	{
		if(!dynamicH)return;
		RaycastHit hit;
		// Obstacle check: ground within 1.5 below a point 3 ahead in z, or anything within 3 to
		// the right, resets groundCollision to 1.
		if ((Physics.Raycast(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z + 3f), -Vector3.up, out hit) && hit.distance < 1.5f) ||
			(Physics.Raycast(this.transform.position, Vector3.right, out hit) && hit.distance < 3f))
		{
			groundCollision = 1f;
		}else
		{
			if(groundCollision > 0)
			{
				// Otherwise it falls by 1 per second, reaching about 0 a second after the obstacle
				// clears.
				groundCollision -= Time.deltaTime;
			}
		}
		Debug.Log(groundCollision);
		// groundLift eases toward groundCollision and is added to the height in LateUpdate,
		// lifting the camera near obstacles.
		groundLift = Mathf.Lerp(groundLift, groundCollision, Time.deltaTime);
		Debug.Log(groundLift);
	}

	private float offsetX;
	private float offsetY;
	private bool isOffsetSet;
	public void Set()
	{
		Debug.Log("Set");
		if(!RCC_CarControllerV3.instance)return;
		car = RCC_CarControllerV3.instance.gameObject.transform;
         // The offset is captured only on the first successful call; later calls just rebind car.
         // For example, camera x 10 and car x 4 give offsetX 6.
         if (!isOffsetSet)
        {
            offsetX = this.transform.position.x - car.position.x;
            offsetY = this.transform.position.y - car.position.y;
            isOffsetSet = true;
        }
    }
}
