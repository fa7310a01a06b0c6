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
        // After the keys, which register themselves one second after their start (KeyObj.Init).
        Invoke("Setup", 1.1f);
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
        // 1 second after their start, before the first Setup; keys that register later are not
        // counted.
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
