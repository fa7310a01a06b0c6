/*
 * Makes a prop react to the object tagged Player, in one of two ways. A solid prop hides its mesh
 * and collider and plays a particle burst with a randomly pitched sound. A trigger prop shows its
 * particle object, hides go_ForDisable and, when isDestroy is set, destroys itself after
 * timerDestroy seconds. Both paths report money and crate pickups to TrickDetect.
 */
using UnityEngine;

public class DestController : MonoBehaviour
{
	public ParticleSystem destr;
	public MeshRenderer mr;
	public MeshCollider mc;

	public AudioSource audio;
	public AudioClip d;

	public bool isTrigger;

	public bool isDestroy;
	public float timerDestroy;

	public GameObject go_ForDisable;
	public Transform tr_particle;

	public int money;

	public bool isCrate;

	void OnCollisionEnter(Collision collision)
	{
		// Trigger props are handled only by OnTriggerEnter, so one hit is not counted twice.
		if(isTrigger)
		{
			return;
		}
		if (collision.gameObject.tag == "Player") {
			audio.pitch = Random.Range(1.01f, 1.5f);
			audio.PlayOneShot(d);

			// Анимация разрушения
			mr.enabled = false;
			mc.enabled = false;

			destr.Play ();

			AddTrick();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player") {

			AddTrick();

			if(isDestroy)
			{
				tr_particle.gameObject.SetActive (true);
				go_ForDisable.SetActive (false);
				if(isDestroy)
				Destroy (gameObject, timerDestroy);
			}
		}
	}

	void AddTrick()
	{
		if (TrickDetect.instance) {
			// Zero money adds no money stat, and a crate prop always adds exactly one crate.
			if (money > 0) {
				TrickDetect.instance.trick_Money.AddStat (money);
			}
			if (isCrate) {
				TrickDetect.instance.trick_Crates.AddStat (1f);
			}
        }
    }
}
