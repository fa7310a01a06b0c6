/*
 * Keeps one persistent instance that stores the screen size at its first Start and applies a
 * full-screen resolution scaled from that size by a saved choice.
 */
using UnityEngine;

public class ResolutionController : MonoBehaviour
{
    public static ResolutionController instance;
    int h, w;

    // Start is called before the first frame update
    void Start()
    {
        if (instance != null)
        {
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);

        h = Screen.height;
        w = Screen.width;
        // Choice 0 gives half size, 1 (the default) gives 70%, and any other value gives full
        // size; at choice 1, 1920x1080 becomes 1344x756.
        SetRes(PlayerPrefs.GetInt("Resolutions", 1));
    }

    public void SetRes(int i){
        if(i == 0){
            Screen.SetResolution((int)(w * 0.5f), (int)(h * 0.5f), true);
        }
        else if(i == 1){
            Screen.SetResolution((int)(w * 0.7f), (int)(h * 0.7f), true);
        }
        else
            Screen.SetResolution(w, h, true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
