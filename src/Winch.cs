/*
 * Pulls the player car toward an anchor point found by raycasts and draws the cable with a
 * LineRenderer. Setting can makes the next Update search for an anchor. That search first casts a
 * short ray ahead along +x, then a ray down from 30 units above the hit; if nothing is ahead, it
 * casts down from offsetRay. A found anchor sets goWingh and swaps the winch buttons. While
 * goWingh is set, each frame pushes the car toward the anchor until the cable grows too long or
 * the anchor falls behind.
 */
using UnityEngine;

public class Winch : MonoBehaviour
{
	[HideInInspector] public bool goWingh;
	LayerMask layerMask;

	public float power = 1000f;
	public Transform beginWinch;
	public Vector3 offsetRay = new Vector3(20f,50f,0f);
	public Vector3 positionEnd;
	public Vector3 position;
	public LineRenderer winch;
	public bool can;

	 Rigidbody carBody;

	 public static Winch instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		layerMask = LayerMask.GetMask ("Default");
	}

	void Update()
	{
		if (goWingh) {
			winch.SetPosition (0,beginWinch.position);
			winch.SetPosition (1,position);
			if (RCC_CarControllerV3.instance && carBody == null) {
				carBody = RCC_CarControllerV3.instance.gameObject.GetComponent<Rigidbody> ();
			}
			// Force points from the car's origin to the anchor, has magnitude power, and is
			// applied at the anchor point.
			Vector3 direction = -carBody.transform.position+position;
			carBody.AddForceAtPosition (direction.normalized * power, position);
		

			// Release happens when the cable exceeds 30 units or the anchor lies more than 2 units
			// behind on x. Setting can makes the next frame search for a new anchor.
			if (Vector3.Distance(beginWinch.position,position) >30)
			{
				goWingh=false;
				can=true;
				UI_Controller.instance.CloseWinch();
			}
			if (beginWinch.position.x-position.x>2)
			{
				goWingh=false;
				can=true;
				UI_Controller.instance.CloseWinch();
			}
		} else
		{
			winch.SetPosition (0,beginWinch.position);
			winch.SetPosition (1,beginWinch.position);
		}
			
		


		if (can) {


			UI_Controller.instance.buttonWinch.SetActive (true);
			can = false;
			Ray forwardRay = new Ray (transform.position+new Vector3(0,1,0),((transform.position+new Vector3(1000,-1,0))-transform.position));
			RaycastHit hit;
			if (Physics.Raycast (forwardRay, out hit, 25f, layerMask)) {
				Debug.Log (hit.collider.tag);
				Debug.Log ("поднимаемся выше точки пересечения и выпускаем луч вниз");
				// Rising 30 units above the hit and casting down finds the top surface of the
				// obstacle ahead.
				Vector3 abovePoint = new Vector3 (hit.point.x, hit.point.y + 30, hit.point.z);
				Ray downRay = new Ray (abovePoint, (hit.point - abovePoint));
				RaycastHit downHit = new RaycastHit ();
				if (Physics.Raycast (downRay, out downHit, Mathf.Infinity, layerMask)) {
					Debug.Log ("записываем точку и разрешаем цепляться");
					// Keeps the winch's own z, so the cable stays in the car's plane.
					position = new Vector3 (downHit.point.x, downHit.point.y, transform.position.z);
					goWingh = true;
					UI_Controller.instance.buttonWinch.SetActive (false);
					UI_Controller.instance.buttonWinchClose.SetActive (true);
					can = false;
				}

			} else {
				Vector3 vectorStart = transform.position + offsetRay;
				Ray ray = new Ray (vectorStart, -Vector3.up);

				if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
					position = new Vector3 (hit.point.x, hit.point.y, transform.position.z);
					goWingh = true;
					UI_Controller.instance.buttonWinch.SetActive (false);
					UI_Controller.instance.buttonWinchClose.SetActive (true);
					can = false;
				}
			}




		}
	}
}
