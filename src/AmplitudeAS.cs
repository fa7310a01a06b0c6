/*
 * Sets up the Amplitude analytics client, with logging and session tracking, when this object
 * wakes, and logs a session-end event when onApplicationQuit is called.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AmplitudeAS : MonoBehaviour {

	// Use this for initialization

    void Awake()
    {
        Amplitude amp = Amplitude.Instance;
        amp.logging = true;
        amp.trackSessionEvents(true);
        amp.init("YOUR_AMPLITUDE_API_KEY");
        Debug.Log(amp.getDeviceId());

    }
	void Start ()
    {
        Amplitude amp = Amplitude.Instance;
        
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnApplicationFocus(bool focus)
    {
       
    }
    public void OnApplicationPause(bool pause)
    {
       
    }
    public void onApplicationQuit()
    {
        // Uses the same Amplitude singleton that Awake set up.
        Amplitude.Instance.logEvent("session over");
    }
}
