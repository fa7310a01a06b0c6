/*
 * Stores a snapshot of the object's position, rotation, Rigidbody and DestController, then Restart
 * moves it back to that pose and re-enables the controller's mc and mr members.
 */
using UnityEngine;

public class DynamicObj : MonoBehaviour
{
    private Vector3 restartPos;
    private Vector3 restartRot;
    private Rigidbody rigid;
    private DestController dc;

    public void SetPosition()
    {
        rigid = GetComponent<Rigidbody>();
        restartPos = transform.position;
        restartRot = transform.eulerAngles;
        dc = GetComponent<DestController>();
    }

    public void Restart()
    {
        if (!this)
            return;

        // If SetPosition never ran, the current pose becomes the snapshot, so this first restart
        // moves nothing.
        if (!rigid)
        {
            rigid = GetComponent<Rigidbody>();
            restartPos = transform.position;
            restartRot = transform.eulerAngles;
            dc = GetComponent<DestController>();
        }

        if (!rigid)
            return;

        rigid.isKinematic = true;
        transform.position = restartPos;
        transform.eulerAngles = restartRot;
        rigid.isKinematic = false;

        if (dc)
        {
            dc.mc.enabled = true;
            dc.mr.enabled = true;
        }
    }
}
