/*
 * Acts as a jump pad for a collider whose root is tagged Player, is not named with a "Sphere"
 * prefix and has FixedUpdateInterpolation. On entry, that root's Rigidbody gets one impulse along
 * the pad's up direction.
 */
using UnityEngine;

public class Dynamic_Jump : MonoBehaviour
{
	public float force;

	public Transform player;
	public Rigidbody rb;
	public FixedUpdateInterpolation fui;

	void Start()
	{
		
	}

	void Update()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring (0, 6) != "Sphere") {
			if (other.transform.root.tag == "Player") {
				if (other.transform.root.gameObject.GetComponent<FixedUpdateInterpolation> ()) {
					
					player = other.transform.root;
					fui = player.gameObject.GetComponent<FixedUpdateInterpolation> ();
					// Interpolation is switched off only around the AddForce call and switched
					// back on within the same callback.
					fui.enabled = false;

					rb = player.gameObject.GetComponent<Rigidbody> ();
					rb.AddForce (transform.up * force, ForceMode.Impulse);

					fui.enabled = true;
				}
			}
		}
	}
}
