using UnityEngine;
using UnityEngine.UI;

public class UI_BestTime : MonoBehaviour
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

    /// <summary>
    /// Fills the icon and name from the car. A null car throws an exception here.
    /// </summary>
    public void Setup(CarSettings car_)
    {
        car = car_;

        img_CarIcon.sprite = car.icon;
        txt_CarName.text = car.name;
    }
}
