using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One row of the rim (type 0) or tyre (type 1) list of WindowDiskTireController. Buy pays price in
/// single-player money, opens the part for the current car and chooses it; Choose puts an opened
/// part on the car. Keys go by the car object's name, e.g. "Jeep(Clone)diskOpen2" and "Jeep(Clone)disk".
/// </summary>
public class ItemListWheelsTires : MonoBehaviour
{
    public Image icon;
    public int count;
    public int type;
    public int price;
    public Text priceText;
    public GameObject buttonBuy;

    string Key()
    {
        return RCC_CarControllerV3.instance.gameObject.name + (type == 0 ? "disk" : "tire");
    }

    public void Buy()
    {
        // The balance is read where PlayerInfo.SetCurrency takes it from: the garage's copy when
        // there is one.
        int money = ObscuredPrefs.GetInt("money", 0);
        if (UI_Garage_controller.instance)
            money = UI_Garage_controller.instance.money;

        if (money >= price)
        {
            PlayerInfo.SetCurrency(Currency.MoneySingle, false, price);
            ObscuredPrefs.SetBool(Key() + "Open" + count, true);
            buttonBuy.SetActive(false);
            Choose();
        }
        else
        {
            UI_SingleShopController.instance.OpenMainWindow();
            UI_SingleShopController.instance.OpenWindow("coins");
        }
    }

    /// <summary>
    /// Row 0 is owned from the start, as the list shows it; other rows must be bought first.
    /// </summary>
    public void Choose()
    {
        if (count != 0 && !ObscuredPrefs.GetBool(Key() + "Open" + count, false))
            return;

        ObscuredPrefs.SetInt(Key(), count);
        ObscuredPrefs.Save();

        // The wheels already on the car switch at once, as WheelsTiresCarController shows them
        // after a respawn.
        foreach (DiskTire diskTire in WheelsTiresCarController.instance.GetComponentsInChildren<DiskTire>())
        {
            GameObject[] parts = type == 0 ? diskTire.disks : diskTire.tires;
            for (int i = 0; i < parts.Length; i++)
                parts[i].SetActive(i == count);
        }
    }
}
