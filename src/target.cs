using UnityEngine;

public class target : MonoBehaviour {

    public Transform t;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Binds to the player car the first time one exists. After that, this object copies the
        // car's position every frame while it exists.
        if (!t&& RCC_CarControllerV3.instance)
            t = RCC_CarControllerV3.instance.gameObject.transform;


        if (t)
            transform.position = t.position;

    }
}
