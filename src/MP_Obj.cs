/*
 * Makes a scene object act as a bomb: when the local player's unfinished car enters its trigger,
 * it reports the hit through MP_Events with its GameObject name as ID, and Bang plays the
 * explosion and removes the object.
 */
using UnityEngine;

public class MP_Obj : MonoBehaviour {

    public string ID;
    public GameObject bangPrefab;

    // Use this for initialization
    void Start () {
        ID = gameObject.name;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter(Collider other) {
        if (other.transform.root.tag == "Player" && other.transform.root.gameObject.GetComponent<PhotonView>() && other.transform.root.gameObject.GetComponent<PhotonView>().isMine) {
            if (!other.transform.root.gameObject.GetComponent<MP_Car>().isFinish) {
                MP_Controller.instance.mp_Events.Send_Bomb(other.transform.root.gameObject.GetComponent<PhotonView>().viewID.ToString(), ID);
            }
        }
    }

    public void Bang () {
        // Returns if the object is already gone or has no explosion prefab.
        if (!this || !this.transform || !this.gameObject || !bangPrefab) { return; }

        Instantiate(bangPrefab, transform.position, transform.rotation);
        Destroy(this.gameObject);
    }
}
