/*
 * Sells one-time access to multiplayer for 10000 money; the panel hides itself once the accessMP
 * flag is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MP_OpenController : MonoBehaviour
{
    public GameObject nmoney;
    void OnEnable()
    {
        gameObject.SetActive(!ObscuredPrefs.GetBool("accessMP", false));
    }
    public void GetAccess()
    {
        int cash = ObscuredPrefs.GetInt("money", 0);
        // With 12500 money the purchase leaves 2500. The flag and balance are saved together and
        // then pushed to Playfab if its controller exists; a short balance shows nmoney instead.
        if (cash >= 10000)
        {
            if (AnalyticEvents.instance)
            {
                AnalyticEvents.instance.MP_GetAccess();
            }
            cash -= 10000;
            UI_Garage_controller.instance.money = cash;
            ObscuredPrefs.SetBool("accessMP", true);
            ObscuredPrefs.SetInt("money", cash);
            ObscuredPrefs.Save();
            gameObject.SetActive(false);
            PlayerInfo.isAvailableMP = true;
            if (PlayfabController.instance)
                PlayfabController.instance.SaveDataToPlayfab();
        }
        else
        {
            nmoney.SetActive(true);
        }
    }
}
