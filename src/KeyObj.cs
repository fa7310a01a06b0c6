/*
 * Registers each key with KeyController one second after start, retrying every second until the
 * controller exists. A qualifying player body that touches a key counts it and hides it.
 */
using UnityEngine;

public class KeyObj : MonoBehaviour {
    void Start () {
        Invoke("Init", 1);
    }

    void Init()
    {
        // Clears any pending Init first, so retries never stack.
        CancelInvoke("Init");

        if (KeyController.instance == null)
        {
            Invoke("Init", 1);
            return;
        }

        KeyController.instance.list_Keys.Add(this);
    }
	
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.name.Length >= 6 && other.transform.root.name.Substring(0, 6) != "Sphere" && other.transform.root.tag == "Player" && other.transform.root.gameObject.GetComponent<FixedUpdateInterpolation>())
        {
            KeyController.instance.AddKey();
            gameObject.SetActive(false);
        }
    }
}
