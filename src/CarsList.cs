/*
 * Holds the car prefabs as a singleton that persists across scenes and looks cars up by prefab
 * name or by type. Every lookup reads instance.cars rather than this object's own array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarsList : MonoBehaviour
{
    public GameObject[] cars;

    public DiskTire diskTire;
    public DiskTire diskTireTrucks;

    public static CarsList instance;

    void Awake()
    {
        if (instance != null)
        {
            // A second copy destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    private void Update()
    {

    }

    /// <summary>
    /// Returns the index of the first car whose name matches; with no match it returns 0, the same
    /// as the first car.
    /// </summary>
    public int GetCarID(string carName)
    {

        for (int a = 0; a < instance.cars.Length; a++)
        {
            if (instance.cars[a].name == carName)
            {
                return a;
            }
        }
        return 0;
    }

    public CarSettings GetCarSettings(string carName)
    {
        for (int a = 0; a < instance.cars.Length; a++)
        {
            if (instance.cars[a].name == carName)
            {
                return instance.cars[a].GetComponent<CarSettings>();
            }
        }
        return null;
    }

    /// <summary>
    /// Picks uniformly among cars whose CarSettings.typeCar matches; every prefab needs a
    /// CarSettings. With no match the list is empty and the indexing throws.
    /// </summary>
    public GameObject GetRandomCarByType(int typeCar)
    {
        List<GameObject> carChooses = new List<GameObject>();

        for (int a = 0; a < instance.cars.Length; a++)
        {
            if (instance.cars[a].GetComponent<CarSettings>().typeCar == typeCar)
            {
                carChooses.Add(instance.cars[a]);
            }
        }

        return carChooses[Random.Range(0, carChooses.Count)];
    }

    /// <summary>
    /// A component's name is its GameObject's name, so this matches the prefab name and returns it,
    /// or an empty string when none matches.
    /// </summary>
    public string GetPrefabName(string carSettingsName)
    {
        for (int a = 0; a < instance.cars.Length; a++)
        {
            if (instance.cars[a].GetComponent<CarSettings>().name == carSettingsName)
            {
                return instance.cars[a].gameObject.name;
            }
        }

        return string.Empty;
    }
}
