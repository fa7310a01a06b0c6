/*
 * Shows the consent window until the agree pref is 1; Agree stores that value, DisAgree shows the
 * exit object, and PP and Term open the policy and terms pages.
 */
using UnityEngine;

public class gdrp : MonoBehaviour
{
    public GameObject exit;
    public GameObject win;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("agree", 0) == 1)
        {
            win.SetActive(false);
        }
        else
        {
            win.SetActive(true);
        }
    }

    public void PP()
    {
        Application.OpenURL("https://unity3d.com/ru/legal/privacy-policy");
    }

    public void Term()
    {
        Application.OpenURL("https://gamestudio.example/terms-service/");
    }

    public void Agree()
    {
        // Saves consent for later launches; the window itself is not hidden here.
        PlayerPrefs.SetInt("agree", 1);
        PlayerPrefs.Save();
    }

    public void DisAgree()
    {
        exit.SetActive(true);
    }
}
