/*
 * Spins the object by small random per-axis angles each frame.
 */
using UnityEngine;

public class gravityRotation : MonoBehaviour
{
    float x, y, z;
	
    void Start()
    {
        // The angles are fixed per object at Start, and the rotation speed depends on frame rate.
        x = Random.Range(0.01f, 0.5f);
        y = Random.Range(0.01f, 0.3f);
        z = Random.Range(0.01f, 0.65f);
    }

    // Update is called once per frame
    void Update ()
    {
        transform.Rotate(new Vector3(x, y, z));
    }
}
