using UnityEngine;

public class Dirt : MonoBehaviour
{
    /// <summary>
    /// One shared curve is assigned to every wheel that enters; the struct is copied on assignment,
    /// so later edits here do not reach wheels already set.
    /// </summary>
    WheelFrictionCurve friction = new WheelFrictionCurve();

    private void OnTriggerStay(Collider other)
    {
        WheelCollider wheel = other.gameObject.GetComponent<WheelCollider>();

        // Only colliders carrying a WheelCollider are affected; exiting leaves the dirt grip in
        // place.
        if (wheel)
        {
            wheel.forwardFriction = friction;
        }
    }

    private void OnTriggerExit(Collider other)
    {
    }

    // Start is called before the first frame update
    private void Start()
    {
        friction.extremumValue = 5;
        friction.extremumSlip = 5;
        friction.asymptoteSlip = 5;
        friction.asymptoteValue = 5;
        friction.stiffness = 8;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
