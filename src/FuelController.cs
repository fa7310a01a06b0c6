/*
 * A fuel pickup: when an object tagged Player enters its trigger, it credits the missing fuel to a
 * task counter, refills the current car, shows a short effect and hides itself.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class FuelController : MonoBehaviour
{
    public GameObject fullFuel;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            int fuelProgress = ObscuredPrefs.GetInt("fuelTaskprogress", 0);
            // Progress is added before the refill, so it counts the amount topped up, truncated:
            // fuelMax 100 and fuel 37.5 add 62.
            ObscuredPrefs.SetInt("fuelTaskprogress", fuelProgress + (int)(RCC_CarControllerV3.instance.fuelMax - RCC_CarControllerV3.instance.fuel));
            ObscuredPrefs.Save();
            if (AudioController.instance)
                AudioController.instance.Play("fuel");
            if(AudioController.instance)
                AudioController.instance.Play("upgrade");
            RCC_CarControllerV3.instance.fuel = CarSettings.instance.fuelMax;
            GameObject fullFuelEffect = Instantiate(fullFuel, new Vector3(transform.position.x + 1.5f, transform.position.y + 2f, transform.position.z - 3), new Quaternion());
            Destroy(fullFuelEffect, 2);
            gameObject.SetActive(false);
        }
    }
}
