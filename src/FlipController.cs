/*
 * Counts flips toward a quest target. Setup runs one second after start, zeroes the count and
 * shows the counter. Each AddFlip raises the count and redraws the "n/max" text, and reaching
 * flipsMax marks the level's quest finished.
 */
using UnityEngine;

public class FlipController : MonoBehaviour {

    public static FlipController instance;

    public int flips;
    public int flipsMax;

    public bool isCan;

    void Awake()
    {
        instance = this;
    }

    void Start () {
        Invoke("Setup", 1);
    }
	
	void Update () {
	
	}

    public void AddFlip()
    {
        // Flips are ignored before Setup and after the target is reached.
        if (!isCan) return;

        flips++;

        UI_Controller.instance.txt_flips.text = "" + flips + "/" + (flipsMax);

        if (flips >= flipsMax)
        {
            isCan = false;
            Finish();
        }
    }

    public void Setup()
    {
        flips = 0;
        isCan = true;

        UI_Controller.instance.go_flips.SetActive(true);


        UI_Controller.instance.txt_flips.text = "" + flips + "/" + (flipsMax);
    }

    void Finish()
    {
        LevelController.instance.isFinishQuest = true;
    }
}
