/*
 * Fills the single-reward display from one crate item. It takes the name and icon from the craft
 * as IData and tints the icon for a ColorData.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_CrateRewardOne : MonoBehaviour {
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Num;

    private void Start() {
        
    }

    private void Update() {
        
    }

    public void Setup(CrateData_Item item) {
        IData data = item.craft as IData;
        if(data == null) {
            Debug.LogError("Проверь " + item.craft.name + ", должен использовать интерфейс IData");
        }

        txt_Name.text = data.displayName;

        if(data as ColorData) {
            img_Icon.sprite = data.icon;
            img_Icon.color = (data as ColorData).color;
        } else {
            img_Icon.sprite = data.icon;
        }
        
        // Currency shows num. Flag and colour rewards list car names instead of a count, and any
        // other type shows x plus num.
        if(data as CurrencyData) {
            txt_Num.text = "x" + item.num;
        } else {
            if((data as FlagData) || (data as ColorData)) {
                txt_Num.text = "" + item.GetCarNames();
            } else {
                txt_Num.text = "x" + item.num;
            }
        }
    }
}
