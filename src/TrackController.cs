/*
 * Keeps each track bone at a fixed vertical offset from its wheel. The offset is measured on the
 * first Update, so the bones follow the wheels' vertical movement.
 */
using UnityEngine;

public class TrackController : MonoBehaviour {

    public TracksBoons[] tracks;
    
    // Use this for initialization
	void Start () {
        foreach (TracksBoons item in tracks)
        {
            // -100 marks the offset as not yet measured, so the next Update records it.
            item.i = -100; 
        }

    }
	
	// Update is called once per frame
	void Update () {
        foreach (TracksBoons item in tracks)
        {
            if (item.i == -100)
            {
                item.i = item.bone.position.y - item.wheel.position.y;

            }
            // Only y is changed. The bone keeps its own x and z.
            item.bone.position = new Vector3(item.bone.position.x, item.wheel.position.y + item.i, item.bone.position.z);
        }
    }
}

[System.Serializable]
public class TracksBoons
{
    public string name;
    public Transform bone;
    public Transform wheel;
    /// <summary>
    /// Hidden in the Inspector because the value is measured at runtime.
    /// </summary>
    [HideInInspector]
    public float i = -100;
}
