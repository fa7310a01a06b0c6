/*
 * Removes a track block once the player car is more than 250 units past it along x, and hides the
 * Brake child at start.
 */
using UnityEngine;

public class Block : MonoBehaviour {

	public Transform pointLeft;
	public Transform pointRight;
	public GameObject Brake;
	public void Start()
	{
		if(Brake)
		{
			Brake.SetActive(false);
		}
	}
	void FixedUpdate () {
		if(!RCC_CarControllerV3.instance)return;
		float dist = RCC_CarControllerV3.instance.gameObject.transform.position.x - this.transform.position.x;
		if(dist > 250f)
		{
			Destroy(this.gameObject);
		}
		
	}
}
