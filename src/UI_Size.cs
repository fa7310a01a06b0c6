/*
 * Garage panel for wheel size and suspension. OnEnable loads slider bounds and current values from
 * CarSettings and records them as the starting values. UpdateSliders previews the sliders on the
 * live RCC car, recomputes both prices, and shows a buy button only for a slider that moved. A buy
 * spends money, stores the value in CarSettings and in ObscuredPrefs under a per-car key, and
 * makes it the new start value. OnDisable calls CarSettings.SetSizeAndSuspension, where currSize
 * and currSuspension change only on a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Size : MonoBehaviour {

    [Header("SLIDERS")]
    public Slider slider_Size;
    public Slider slider_Suspension;

    [Header("TEXTS")]
    public Text txt_PriceSize;
    public Text txt_PriceSuspension;

    [Header("BUTTONS")]
    public GameObject btnSize;
    public GameObject btnSuspension;

    /// <summary>
    /// Value at open or at the last purchase; a buy button shows only while the rounded slider
    /// value differs from it.
    /// </summary>
    private float valSizeStart;
    private float valSuspensionStart;

    private void Start() {

    }

    private void OnEnable() {
        slider_Size.minValue = CarSettings.instance.minSize;
        slider_Size.maxValue = CarSettings.instance.maxSize;
        slider_Size.value = CarSettings.instance.currSize;

        slider_Suspension.minValue = CarSettings.instance.minSuspension;
        slider_Suspension.maxValue = CarSettings.instance.maxSuspension;
        slider_Suspension.value = CarSettings.instance.currSuspension;

        // Recorded after the slider values are set, so both start values match what CarSettings
        // holds.
        valSizeStart = slider_Size.value;
        valSuspensionStart = slider_Suspension.value;

        // Nothing has changed yet, so both buy buttons start hidden.
        btnSize.SetActive(false);
        btnSuspension.SetActive(false);
    }

    private void OnDisable() {
        CarSettings.instance.SetSizeAndSuspension();
    }

    private void Update() {

    }

    public void UpdateSliders() {
        // 100 is the neutral value, and the price grows linearly toward full price at either
        // bound. With priceSize 500 and maxSize 150, a value of 125 costs 500*25/50=250; with
        // minSize 50, a value of 75 also costs 250.
        if (slider_Size.value >= 100f) {
            txt_PriceSize.text = "" + Mathf.RoundToInt(CarSettings.instance.priceSize * ((slider_Size.value - 100f) / (CarSettings.instance.maxSize - 100f)));
        } else {
            txt_PriceSize.text = "" + Mathf.RoundToInt(CarSettings.instance.priceSize * ((100f - slider_Size.value) / (100f - CarSettings.instance.minSize)));
        }

        if (slider_Suspension.value >= 100f) {
            txt_PriceSuspension.text = "" + Mathf.RoundToInt(CarSettings.instance.priceSuspension * ((slider_Suspension.value - 100f) / (CarSettings.instance.maxSuspension - 100f)));
        } else {
            txt_PriceSuspension.text = "" + Mathf.RoundToInt(CarSettings.instance.priceSuspension * ((100f - slider_Suspension.value) / (100f - CarSettings.instance.minSuspension)));
        }

        // Each wheel is scaled from its stored defaults, not from its current size, so repeated
        // calls never compound.
        for (int i = 0; i < RCC_CarControllerV3.instance.allWheelColliders.Length; i++) {
            RCC_CarControllerV3.instance.allWheelColliders[i].radius = RCC_CarControllerV3.instance.allWheelColliders[i].defSize * (slider_Size.value / 100f);
            RCC_CarControllerV3.instance.allWheelColliders[i].wheelCollider.radius = RCC_CarControllerV3.instance.allWheelColliders[i].defSize * (slider_Size.value / 100f);
            RCC_CarControllerV3.instance.allWheelColliders[i].wheelCollider.suspensionDistance = RCC_CarControllerV3.instance.allWheelColliders[i].defSuspension * (slider_Suspension.value / 100f);
            // The visible wheel model is scaled by the same factor as the collider radius.
            RCC_CarControllerV3.instance.allWheelColliders[i].wheelModel.localScale = RCC_CarControllerV3.instance.allWheelColliders[i].defSizeWheel * (slider_Size.value / 100f);
        }

        // Track width as a percentage of defDistWheel, where 100 keeps the default.
        float distWheel = 100f;

        if (slider_Size.value > 100f) {
            // For example, with maxDistWheel 120 and a size of 150, 150/1.2 gives 125, so the
            // wheels sit 1.25 times defDistWheel from the centre.
            distWheel = slider_Size.value / (CarSettings.instance.maxDistWheel / 100f);
        }

        // Small enlargements can give under 100 (size 110 gives about 91.7), so the track never
        // ends up narrower than the default.
        if (distWheel < 100f) {
            distWheel = 100f;
        }

        // Tractors keep their wheel positions; only the radius and suspension change.
        if (!CarSettings.instance.isTractor) {
            // Right wheels go to +x and left wheels to -x; y and z are kept.
            RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition = new Vector3(CarSettings.instance.defDistWheel * (distWheel / 100f), RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition = new Vector3(-CarSettings.instance.defDistWheel * (distWheel / 100f), RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.FrontLeftWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition = new Vector3(CarSettings.instance.defDistWheel * (distWheel / 100f), RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.RearRightWheelCollider.transform.localPosition.z);
            RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition = new Vector3(-CarSettings.instance.defDistWheel * (distWheel / 100f), RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition.y, RCC_CarControllerV3.instance.RearLeftWheelCollider.transform.localPosition.z);
        }

        // Both sides are rounded to whole numbers so that tiny slider drift does not show a buy
        // button.
        btnSize.SetActive(!(Mathf.RoundToInt(slider_Size.value) == Mathf.RoundToInt(valSizeStart)));
        btnSuspension.SetActive(!(Mathf.RoundToInt(slider_Suspension.value) == Mathf.RoundToInt(valSuspensionStart)));
    }

    public void Click_Size() {
        // The price is read back from the text UpdateSliders wrote, so the charge matches the
        // displayed figure.
        int price = int.Parse(txt_PriceSize.text);

        // Money is truncated to int before it is compared with the price.
        if ((int) UI_Garage_controller.instance.money >= price) {
            PlayerInfo.SetCurrency(Currency.MoneySingle, false, price);
            CarSettings.instance.currSize = slider_Size.value;

            // The key is Size plus the current car, so each car keeps its own size; Save writes it
            // out straight away.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("Size" + GarageController.instance.currentCar, CarSettings.instance.currSize);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

            // The bought value becomes the new baseline, so the button stays hidden until the
            // slider moves again.
            valSizeStart = slider_Size.value;
        } else {
            // If money is short, the coin shop opens and the preview stays on the car until
            // OnDisable.
            UI_SingleShopController.instance.OpenMainWindow();
            UI_SingleShopController.instance.OpenWindow("coins");
        }

        // Hidden after either outcome.
        btnSize.SetActive(false);
    }

    /// <summary>
    /// Works like Click_Size, but for suspension, under a per-car Suspension key.
    /// </summary>
    public void Click_Suspension() {
        int price = int.Parse(txt_PriceSuspension.text);

        if ((int) UI_Garage_controller.instance.money >= price) {
            PlayerInfo.SetCurrency(Currency.MoneySingle, false, price);
            CarSettings.instance.currSuspension = slider_Suspension.value;

            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("Suspension" + GarageController.instance.currentCar, CarSettings.instance.currSuspension);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

            valSuspensionStart = slider_Suspension.value;
        } else {
            UI_SingleShopController.instance.OpenMainWindow();
            UI_SingleShopController.instance.OpenWindow("coins");
        }

        // Hidden whether the suspension was bought or the coin shop was opened instead.
        btnSuspension.SetActive(false);
    }

}
