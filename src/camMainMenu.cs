/*
 * Orbits the menu camera around a display point that itself spins slowly. ChoseCar picks point1 or
 * point2 as the pivot. Each frame, ORBIT turns joystick axes into yaw and clamped pitch, eases
 * distance and height toward their targets, and places the camera on that orbit.
 */
using UnityEngine;

public class camMainMenu : MonoBehaviour
{

    public Transform playerCar;

    private Camera cam;

    private float defaultHeight;
    private float tiltAngle;

    GameObject point;

    public GameObject point1;
    public GameObject point2;

    GameObject innerCam;
    
    bool rotCam;
    bool innerCamAct;
    public static camMainMenu instance;
    void ChoseCar(int car)
    {
        // Only 1 and 2 change the point; any other value keeps the previous one.
        if (car == 1)
        {
            point = point1;
            rotCam = true;
        }
        if(car == 2)
        {
            point = point2;
            rotCam = true;
        }

        playerCar = point.transform;
        if (!playerCar)
            return;

        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }
    private float currenDist;
    private float currenHe;
    private float currenHeOff;
    private float i;
    private float t;

    void Awake()
    {
        currenHe = 0;
        currenDist = 0;
        currenHeOff = 0;

        instance = this;
        ChoseCar(1);
    }
    public float AxisX;
    public float AxisY;
    void Update()
    {
        ORBIT();
    }

    void LateUpdate()
    {
        
    }
    
    
    
    float smoothedOrbitX;
    float smoothedOrbitY;
    float orbitX;
    float orbitY;
    Vector3 orbitPosition;
    Quaternion orbitRotation;

    float curHeight;
    public float distance = 10;
    public float height = 5;
    public float heightOffset = 0.75f;

    public float heightDamping = 2;
    public float rotationDamping = 3;
    public float minimumFOV = 50;
    public float maximumFOV = 70;
    public float maximumTilt = 15;
    public float speedRot = -1;

    public float minOrbitY = 20;
    public float maxOrbitY = 80;
    float curDist = 5;
    void ORBIT()
    {
        if (!playerCar)
            return;
        
        // Distance starts at 5 and height at 0, so the camera glides out to its targets over the
        // first frames.
        curDist = Mathf.Lerp(curDist, distance, 3 * Time.deltaTime);
        curHeight = Mathf.Lerp(curHeight, height, 3 * Time.deltaTime);

        smoothedOrbitX += ETCInput.GetAxis("Horizontal") * -5 * Time.deltaTime;
        smoothedOrbitY -= ETCInput.GetAxis("Vertical") * 5 * Time.deltaTime;
        // Pitch is held between minOrbitY and maxOrbitY, 20 and 80 degrees by default. orbitY
        // starts at 0 and is clamped to at least 20 on the first frame.
        smoothedOrbitY = Mathf.Clamp(smoothedOrbitY, minOrbitY, maxOrbitY);
        orbitX = Mathf.Lerp(orbitX, smoothedOrbitX, Time.deltaTime * 10f);
        
        orbitY = Mathf.Lerp(orbitY, smoothedOrbitY, Time.deltaTime * 10f);
        orbitY = Mathf.Clamp(orbitY, minOrbitY, maxOrbitY);

        // The pivot's own yaw is added, so the camera turns with the spinning point while the
        // input angle stays relative to it.
        orbitRotation = Quaternion.Euler(orbitY, orbitX + playerCar.rotation.eulerAngles.y, 0);
        orbitPosition = orbitRotation * new Vector3(0, curHeight, -curDist) + playerCar.position;
        transform.rotation = orbitRotation;
        transform.position = orbitPosition;
        
        // With speedRot at -1, the pivot turns 1 degree per second about y.
        playerCar.transform.Rotate(new Vector3(0f, -speedRot * Time.deltaTime, 0f));
    }
}
