/*
 * Carries the player on a moving platform. Once a qualifying player root enters, it is parented to
 * the platform, and Update moves the platform toward pos_Finish at speed units per second. The
 * player's FixedUpdateInterpolation is off while riding. It is turned back on when the player
 * exits or when the platform is within one unit of pos_Finish.
 */
using UnityEngine;

public class Dynamic_Platform : MonoBehaviour
{
	private Vector3 pos_Start;
	public float speed;

	public Vector3 pos_Finish;

	public bool isMove;

	public Transform player;
	public Rigidbody rb;
	public FixedUpdateInterpolation fui;

	void Start ()
	{
		pos_Start = transform.position;
	}

	void Update()
	{
		if (isMove) {
			transform.position = Vector3.MoveTowards (transform.position, pos_Finish, speed * Time.deltaTime);
		}

		// This check runs every frame, whether or not the platform is moving; fui stays null until
		// a player has entered, so the guard skips it.
		if (Vector3.Distance (transform.position, pos_Finish) < 1f) {
			if(fui)
			fui.enabled = true;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring (0, 6) != "Sphere") {
			if (other.transform.root.tag == "Player") {
				if (other.transform.root.gameObject.GetComponent<FixedUpdateInterpolation> ()) {
					
					player = other.transform.root;
					fui = player.gameObject.GetComponent<FixedUpdateInterpolation> ();

					if(fui)
						fui.enabled = false;

					rb = player.gameObject.GetComponent<Rigidbody> ();

					// Parenting carries the player along with each change of the platform's
					// position; OnTriggerExit clears the parent again.
					player.parent = transform;
					isMove = true;
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring (0, 6) != "Sphere") {
			if (other.transform.root.tag == "Player") {
				// Unparents the player stored on entry, not the exiting collider's root.
				player.parent = null;

				if (fui)
					fui.enabled = true;
			}
		}
	}
}
