using UnityEngine;

public class Dynamic_Air : MonoBehaviour
{
	public float force;

	public Transform player;
	public Rigidbody rb;
	public FixedUpdateInterpolation fui;

	private bool isJump;

	void Start ()
	{
		
	}

	/// <summary>
	/// Pushes every physics step while the player is inside. Acceleration mode ignores the car's mass.
	/// </summary>
	void FixedUpdate()
	{
		if (isJump) {
			// The parent's up is a world direction, so the push follows the zone whatever the car's
			// rotation.
			rb.AddForce (transform.parent.up * force, ForceMode.Acceleration);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Only a root named with at least 6 characters, not starting with "Sphere", tagged Player
		// and carrying FixedUpdateInterpolation counts. Shorter names are ignored.
		if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring (0, 6) != "Sphere") {
			if (other.transform.root.tag == "Player") {
				if (other.transform.root.gameObject.GetComponent<FixedUpdateInterpolation> ()) {
					
					isJump = true;

					player = other.transform.root;
					fui = player.gameObject.GetComponent<FixedUpdateInterpolation> ();

					rb = player.gameObject.GetComponent<Rigidbody> ();
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring (0, 6) != "Sphere") {
			if (other.transform.root.tag == "Player") {
				if (other.transform.root.gameObject.GetComponent<FixedUpdateInterpolation> ()) {

					// Leaving stops the push. rb stays set.
					isJump = false;
				}
			}
		}
	}
}
