using UnityEngine;
using UnityEngine.SceneManagement;

public class BreakMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// In the menu scene the car is held on the handbrake so it stays in place.
		if(SceneManager.GetActiveScene().name == "menu")
		{
			RCC_CarControllerV3.instance.handbrakeInput = 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
