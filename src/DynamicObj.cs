using UnityEngine;

public class DynamicObj : MonoBehaviour
{
    private Vector3 p;
    private Vector3 rot;
    private Rigidbody r;
    private DestController dc;

    public void SetPosition()
    {
        r = GetComponent<Rigidbody>();
        p = transform.position;
        rot = transform.eulerAngles;
        dc = GetComponent<DestController>();
    }

    public void Restart()
    {
        if (!this)
            return;

        // If SetPosition was never called, the current pose becomes the restart pose.
        if (!r)
        {
            r = GetComponent<Rigidbody>();
            p = transform.position;
            rot = transform.eulerAngles;
            dc = GetComponent<DestController>();
        }

        if (!r)
            return;

        // Kinematic while moving, so physics does not fight the teleport.
        r.isKinematic = true;
        transform.position = p;
        transform.eulerAngles = rot;
        r.isKinematic = false;

        // Re-enables the collider and renderer that DestController holds.
        if (dc)
        {
            dc.mc.enabled = true;
            dc.mr.enabled = true;
        }
    }
}
