using UnityEngine;

/// <summary>
/// Race map trigger: a checkpoint, the finish (isFinish) or a pit (isFall). The client that owns
/// the car (the master for its bot) reports the pass with MP_Events.Send_Checkpoint. Checkpoints
/// count in their MP_Scene.Checkpoints order: one passed out of order is not reported, and the
/// last one counted becomes the car's respawn point.
/// </summary>
public class MP_Checkpoint : MonoBehaviour
{
    /// <summary>
    /// Sent in the event, so it must be the same on both clients; the object name if left empty.
    /// </summary>
    public string ID;
    public bool isFinish;
    public bool isFall;

    void Start()
    {
        if (string.IsNullOrEmpty(ID))
        {
            ID = gameObject.name;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Transform root = other.transform.root;
        PhotonView view = root.gameObject.GetComponent<PhotonView>();
        if (root.tag != "Player" || !view.isMine)
        {
            return;
        }

        MP_Car mp_Car = root.gameObject.GetComponent<MP_Car>();
        if (mp_Car.isFinish)
        {
            return;
        }

        // A pit counts wherever it is; a checkpoint only right after the car's last one.
        if (!isFall)
        {
            if (IndexOf(transform) != IndexOf(mp_Car.checkPoint) + 1)
            {
                return;
            }
            mp_Car.checkPoint = transform;
        }

        MP_Controller.instance.mp_Events.Send_Checkpoint(view.viewID.ToString(), ID);
    }

    /// <summary>
    /// Position among the map's checkpoints, pits left out; -1 for a respawn point.
    /// </summary>
    static int IndexOf(Transform point)
    {
        int index = 0;
        for (int i = 0; i < MP_Scene.instance.Checkpoints.Count; i++)
        {
            if (MP_Scene.instance.Checkpoints[i].isFall)
            {
                continue;
            }
            if (MP_Scene.instance.Checkpoints[i].transform == point)
            {
                return index;
            }
            index++;
        }
        return -1;
    }
}
