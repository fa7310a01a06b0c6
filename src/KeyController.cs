using System.Collections.Generic;
using UnityEngine;

public class KeyController : MonoBehaviour {

    public static KeyController instance;

    public int keys;
    public int keysMax;

    public bool isCan;

    public List<KeyObj> list_Keys = new List<KeyObj>();

    void Awake()
    {
        instance = this;
    }

    void Start () {
        Invoke("Setup", 1);
    }
	
	void Update () {
	
	}

    public void AddKey()
    {
        if (!isCan) return;

        keys++;

        UI_Controller.instance.txt_keys.text = "" + keys + "/" + (keysMax);

        if (keys >= keysMax)
        {
            isCan = false;
            Finish();
        }
    }

    public void Setup()
    {
        keys = 0;
        // keysMax comes from the keys registered so far. Keys register themselves in KeyObj.Init
        // after at least 1 second, so keys that register later than Setup are not counted.
        keysMax = list_Keys.Count;
        isCan = true;

        UI_Controller.instance.go_keys.SetActive(true);
        

        UI_Controller.instance.txt_keys.text = "" + keys + "/" + (keysMax);

        for (int i = 0; i < list_Keys.Count; i++)
        {
            list_Keys[i].gameObject.SetActive(true);
        }
    }

    void Finish()
    {
        LevelController.instance.isFinishQuest = true;
    }
}
