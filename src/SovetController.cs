/*
 * Shows a random localized tip and swaps it for another one every ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SovetController : MonoBehaviour {

    public Text textSovet;
    private float timer;

	// Use this for initialization
	void Start () {
        textSovet.text = GetSovet();
        timer = 10;
	}

    string GetSovet()
    {
        // The int form of Random.Range excludes the upper bound, so the keys are sovet1 to sovet6.
        // The same tip can come up twice in a row.
        return SmartLocalization.Localisation.instance.GetText("sovet" + UnityEngine.Random.Range(1, 7));
    }
	
    
	// Update is called once per frame
	void Update () {
        if (timer > 0) timer -= Time.deltaTime;
        else
        {

            timer = 10;
            textSovet.text = GetSovet();
        }
	}

   
}
