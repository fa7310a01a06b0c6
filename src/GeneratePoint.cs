/*
 * Spawns a fuel pickup at this point when the car is 7 to 20 units behind it on x and the car's
 * fuel is below half. The point registers with the GenerateBlock on its parent, so it must be
 * placed as a child of one.
 */
using UnityEngine;
using SmartLocalization;

public class GeneratePoint : MonoBehaviour
{
    GenerateBlock genBlock;

    public PointType pointType;
    GameObject prefab;
    [HideInInspector]
    public GameObject obj;
    [HideInInspector]
    bool isSpawned;
    [HideInInspector]
    public float distToCar;
    void Start ()
    {
        genBlock = transform.parent.GetComponent<GenerateBlock>();
        genBlock.spawnPoints.Add(this);
	}

    void Update()
    {
        if (RCC_CarControllerV3.instance)
        {
            // distToCar is positive while the point is ahead of the car. Without a car it keeps
            // its last value.
            distToCar = transform.position.x - RCC_CarControllerV3.instance.gameObject.transform.position.x;
        }

		if(distToCar>7 && distToCar<20 )
        {
            prefab = GenerateController.instance.GetGenerateObj(pointType);
            switch (pointType)
            {
                case PointType.Fuel:
                    {
                        if (pointType == PointType.Fuel)
                        {
                            // For example, fuel 20 of fuelMax 50 gives 40 percent, so a pickup is
                            // spawned. At 50 percent or more, any spawned pickup is destroyed.
                            if ((100 * (RCC_CarControllerV3.instance.fuel / RCC_CarControllerV3.instance.fuelMax)) < 50)
                            {
                                if (!isSpawned)
                                {
                                    obj = Instantiate(prefab, transform.position, prefab.transform.rotation);
                                }
                            }
                            else
                            {
                                Destroy(obj);
                            }
                        }

                    }
                    break;
            }
            // isSpawned is never cleared in this class, so each point instantiates at most once.
            if (obj)
            {
                isSpawned = true;
            }

        }
    }
}
