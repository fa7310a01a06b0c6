/*
 * Collects a pumpkin when a Player-tagged collider enters, adding one to the stored pumpkin count.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PumpkinController : MonoBehaviour {

    public GameObject part;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Detached so that hiding the pumpkin leaves the effect visible for two seconds.
            part.transform.parent = null;
            part.SetActive(true);
            Destroy(part, 2);

            int pumpkins = ObscuredPrefs.GetInt("Pumpkins", 0);
            pumpkins++;

            ObscuredPrefs.SetInt("Pumpkins", pumpkins);
            ObscuredPrefs.Save();

            gameObject.SetActive(false);
        }
    }
}
