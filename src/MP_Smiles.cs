/*
 * Shows an emoji above one car for three seconds and reports it to MP_UI, which learns whether the
 * car is the local one by comparing view IDs.
 */
using UnityEngine;

public class MP_Smiles : Photon.MonoBehaviour {

    public GameObject[] smiles;
    
    // Use this for initialization
    void Start () {
        Clear();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ViewSmile (string smileID) {
        // Clear also cancels the pending Clear, so a new smile restarts the three-second window.
        Clear();
        for (int i = 0; i < smiles.Length; i++) {
            if (smiles[i].name == smileID) {
                smiles[i].SetActive(true);
            }
        }
        Debug.Log("Показываем смайл");
        Invoke("Clear", 3);

        MP_UI.instance.ViewSmile(MP_Controller.instance.car_my_viewID == photonView.viewID, smileID);
    }

    void Clear () {
        Debug.Log("Стираем предыдущие смайлы");
        CancelInvoke("Clear");
        for (int i = 0; i < smiles.Length; i++) {
            smiles[i].SetActive(false);
        }
    }

    /// <summary>
    /// Sprites are assigned by index, so emojiData.emojis needs at least as many entries as smiles.
    /// </summary>
    public void Setup (EmojiData emojiData) {
        for (int i = 0; i < smiles.Length; i++) {
            smiles[i].GetComponent<SpriteRenderer>().sprite = emojiData.emojis[i];
        }
    }
}
