/*
 * Trigger volumes that act only on bot cars owned by this client: a nitro volume asks the bot to
 * boost, and an off volume stops its torque while it stays inside.
 */
using UnityEngine;

public class MP_Trigger : MonoBehaviour {

    public bool isNitro;
	public bool isOff;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter (Collider other) {
        if (other.transform.root.tag == "Player" && other.transform.root.gameObject.GetComponent<PhotonView>() && other.transform.root.gameObject.GetComponent<PhotonView>().isMine) {
            if (isNitro && other.transform.root.gameObject.GetComponent<MP_Car>().isBot) {
                // ApplyNitro refuses while the tank is not full, so entering with a partial tank
                // does nothing.
                other.transform.root.gameObject.GetComponent<MP_Nitro>().ApplyNitro(true);
            }
			if (isOff && other.transform.root.gameObject.GetComponent<MP_Car>().isBot) {
				other.transform.root.gameObject.GetComponent<MP_Car>().isCanTorque = false;
			}
        }
    }
	
	void OnTriggerExit (Collider other) {
		if (other.transform.root.tag == "Player" && other.transform.root.gameObject.GetComponent<PhotonView>() && other.transform.root.gameObject.GetComponent<PhotonView>().isMine) {
			if (isOff && other.transform.root.gameObject.GetComponent<MP_Car>().isBot) {
				// Exit undoes the entry, so torque is off only for the time spent inside.
				other.transform.root.gameObject.GetComponent<MP_Car>().isCanTorque = true;
			}
		}
	}
}
