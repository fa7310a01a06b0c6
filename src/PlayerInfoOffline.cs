/*
 * Works out which cars in CarsList count as available offline: a car qualifies when a bool pref
 * stored under its name is set, or when its CarSettings price is at or below the garage exp cast
 * to int. Setup saves the names that qualify at that moment, and CheckNewCar compares against that
 * saved list, so Setup must run first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public static class PlayerInfoOffline
{
    public static List<string> cars = new List<string>();

    private static bool isInit;

    public static void Setup()
    {
        isInit = true;
        // A fresh list on every call keeps a repeated Setup from adding duplicate names.
        cars = new List<string>();
        for (int i = 0; i < CarsList.instance.cars.Length; i++)
        {
            if (ObscuredPrefs.GetBool(CarsList.instance.cars[i].name, false) || (CarsList.instance.cars[i].GetComponent<CarSettings>().price <= (int)UI_Garage_controller.instance.exp))
            {
                cars.Add(CarsList.instance.cars[i].name);
            }
        }

    }

    public static CarSettings CheckNewCar()
    {
        // Returns null before Setup, and also when no car qualified at Setup.
        if (!isInit || cars.Count == 0) return null;

        CarSettings settings = null;
        List<CarSettings> carSettings = new List<CarSettings>();

        for (int i = 0; i < CarsList.instance.cars.Length; i++)
        {
            if (!cars.Contains(CarsList.instance.cars[i].name))
            {
                if (ObscuredPrefs.GetBool(CarsList.instance.cars[i].name, false) || (CarsList.instance.cars[i].GetComponent<CarSettings>().price <= (int)UI_Garage_controller.instance.exp))
                {
                    carSettings.Add(CarsList.instance.cars[i].GetComponent<CarSettings>());
                }
            }
        }

        // Only a price above the current best wins, so on a tie the earlier car is kept, and a car
        // priced zero or below is never picked.
        int maxPrice = 0;
        for (int i = 0; i < carSettings.Count; i++)
        {
            if (carSettings[i].price > maxPrice)
            {
                settings = carSettings[i];
                maxPrice = carSettings[i].price;
            }
        }

        return settings;
    }

    public static int GetCarID(string carName)
    {
        // If no name matches, the result stays 0, the same as for the first car.
        int carId = 0;

        for (int i = 0; i < CarsList.instance.cars.Length; i++)
        {
            if (carName == CarsList.instance.cars[i].name)
                carId = i;
        }


        return carId;
    }
}
