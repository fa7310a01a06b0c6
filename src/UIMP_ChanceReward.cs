/*
 * Fills one crate reward row from a crate item. It reads the name and icon from the item's craft
 * as IData, tints the icon for colours, and picks the count text by reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_ChanceReward : MonoBehaviour {
    public Image img_icon;
    public Text txt_Name;
    public Text txt_Num;

    private void Start() {
        
    }

    private void Update() {

    }

    public void Setup(CrateData_Item item) {
        IData data  = item.craft as IData;
        if (data == null) {
            Debug.LogError("Проверь " + item.craft.name + ", должен использовать интерфейс IData");
        }

        txt_Name.text = data.displayName;

        // The cast gives null for other types, and null tests false, so only colour rewards are
        // tinted.
        if(data as ColorData) {
            img_icon.sprite = data.icon;
            img_icon.color = (data as ColorData).color;
        } else {
            img_icon.sprite = data.icon;
        }

        // Currency rows show the upper bound num_max, not num.
        if(data as CurrencyData) {
            txt_Num.text = "x" + item.num_max;
        } else {
            // Flag and colour rewards list car names instead of a count; any other type shows x
            // plus num.
            if((data as FlagData) || (data as ColorData)) {
                txt_Num.text = "" + item.GetCarNames();
            } else {
                txt_Num.text = "x" + item.num;
            }
        }
    }
}
