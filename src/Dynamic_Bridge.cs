/*
 * When isStart is set, the bridge trigger hides any entering object whose name starts with
 * "Sphere". When it is not set, a leaving player root with a CollisionController gets its s1 and
 * s2 objects turned back on.
 */
using UnityEngine;

public class Dynamic_Bridge : MonoBehaviour
{
	public bool isStart;

	void Start ()
	{
		
	}

	void Update()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if (isStart) {
			// The length check keeps Substring from throwing on names shorter than six characters.
			if (other.transform.name.Length >= 6 && other.transform.name.Substring (0, 6) == "Sphere") {
				other.transform.gameObject.SetActive (false);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (!isStart) {
			if (other.transform.root.tag == "Player") {
					if(other.transform.root.gameObject.GetComponent<CollisionController> ()) {
					CollisionController cc = other.transform.root.gameObject.GetComponent<CollisionController> ();
					cc.s1.gameObject.SetActive (true);
					cc.s2.gameObject.SetActive (true);
				}
			}
		}
	}
}
