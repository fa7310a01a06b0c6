/*
 * A popup for a car. Setup stores the car and shows its icon and name. Click_Continue, which needs
 * Setup to have run, opens the garage car window with that car selected (its id looked up from the
 * car object's name) and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_NewCar : MonoBehaviour
{
    public Text txt_CarName;
    public Image img_CarIcon;

    CarSettings car;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Setup(CarSettings car_)
    {
        car = car_;

        img_CarIcon.sprite = car.icon;
        txt_CarName.text = car.name;
    }

    public void Click_Continue()
    {
        UI_Garage_controller.instance.winMain.SetActive(false);
        UI_Garage_controller.instance.winCars.SetActive(true);
        GarageController.instance.currentCar = PlayerInfoOffline.GetCarID(car.gameObject.name);
        GarageController.instance.ChangeCar3(0);

        gameObject.SetActive(false);
    }
}
