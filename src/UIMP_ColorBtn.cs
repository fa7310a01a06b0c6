/*
 * A paint swatch for one car. Setup tints it with the colour, shows the lock unless the car's
 * colour inventory holds that colour, and shows the selected mark when it is the car's current
 * colour. Click passes the button to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_ColorBtn : MonoBehaviour {
    public ColorData colorData;
    public Image img_Color;
    public GameObject go_Lock;
    public GameObject go_Selected;

    private void Start() {
        
    }

    private void Update() {
        
    }

    public void Setup(CarInfo carInfo, ColorData colorData_) {
        colorData = colorData_;

        img_Color.color = colorData.color;
        go_Lock.SetActive(!carInfo.colors_inventory.Contains(colorData));
        go_Selected.SetActive(carInfo.color_curr == colorData);
    }

    public void Click() {
        UIMP_MainMenu.instance.Click_Color_Select(this);
    }
}
