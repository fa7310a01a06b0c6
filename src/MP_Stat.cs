using UnityEngine;

public class MP_Stat :MonoBehaviour {

    /// <summary>
    /// Whichever MP_Stat wakes last becomes the instance.
    /// </summary>
    public static MP_Stat instance;

    private void Awake () {
        instance = this;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
