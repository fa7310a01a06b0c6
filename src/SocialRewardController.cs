/*
 * Hides the social-network reward panels whose reward flag is already stored. Once all three flags
 * are set, it also hides the whole social window and the garage button. Awake publishes the static
 * instance so that other code can call CheckActive.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SocialRewardController : MonoBehaviour {

    public GameObject vkPanel;
    public GameObject fbPanel;
    public GameObject instPanel;

    public static SocialRewardController instance;

    public GameObject win_Social;

    // Use this for initialization
    void Awake () {
        instance = this;
	
	}

    /// <summary>
    /// Panels are only ever hidden here. A panel already hidden stays hidden even if its flag reads
    /// false later.
    /// </summary>
    public void CheckActive()
    {
        Debug.Log("Check");
        if (ObscuredPrefs.GetBool("subMoney", false))
        {
            vkPanel.SetActive(false);
        }

        if (ObscuredPrefs.GetBool("subMoneyfb", false))
        {
            fbPanel.SetActive(false);
        }

        if (ObscuredPrefs.GetBool("subMoneyinst", false))
        {
            instPanel.SetActive(false);
        }

        if (ObscuredPrefs.GetBool("subMoneyfb", false) && ObscuredPrefs.GetBool("subMoneyinst", false) && ObscuredPrefs.GetBool("subMoney", false))
        {
            UI_Garage_controller.instance.vk.SetActive(false);
            win_Social.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
