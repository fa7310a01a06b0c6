/*
 * Copies on-screen control values into the active RCC car each frame, using one of two control
 * layouts. Awake sets the static instance and falls back gas1/brake1 to gas/brake when they are
 * unassigned. It then reads the saved layout from PlayerPrefs (default 1) and calls SetType to
 * show the matching panel. Update sends gas and brake for layout 1, or gas1, brake1, left and
 * right for any other value, to RCC_CarControllerV3.instance whenever one exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class MobileInputController : MonoBehaviour {
    public RCC_UIController gas, brake, gas1, brake1, left, right;
    float gasInput = 0;
    RCC_CarControllerV3 car;
    public GameObject type1, type2;
    public static MobileInputController instance;
    // Use this for initialization
    void Awake () {
        instance = this;
        // With this fallback, layout 2 still drives throttle and brake when only the first pair is
        // wired in the inspector; otherwise Update would read input from a null gas1.
        if(gas1 == null) {
            gas1 = gas;
        }
        if(brake1 == null) {
            brake1 = brake;
        }
        type = PlayerPrefs.GetInt("typeControll", 1);
        SetType();
	}
    public int type = 1;
    /// <summary>
    /// Saves type before switching panels, so a value set from outside and applied here is restored
    /// by the next Awake. Any value other than 1 shows type2.
    /// </summary>
    public void SetType()
    {

        PlayerPrefs.SetInt("typeControll", type);
        PlayerPrefs.Save();
        if (type == 1)
        {
            type1.SetActive(true);
            type2.SetActive(false);
        }
        else
        {
            type1.SetActive(false);
            type2.SetActive(true);
        }
       
    }
    // Update is called once per frame
    void Update ()
    {
        // Layout 1 writes only gas and brake, so the car's left and right inputs keep whatever
        // values they last had.
        if (type == 1)
        {
            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.gasInput = gas.input;
            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.brakeInput = brake.input;
        }
        else
        {
            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.gasInput = gas1.input;
            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.brakeInput = brake1.input;

            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.leftInput = left.input;
            if (RCC_CarControllerV3.instance) RCC_CarControllerV3.instance.rightInput = right.input;
        }
	}
}
