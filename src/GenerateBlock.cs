/*
 * A track block that destroys itself once the player's car is more than 250 units past it on x;
 * Restart destroys the obj held by each spawn point still present.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateBlock : MonoBehaviour
{
	public Transform connectPoint;
	[HideInInspector]
	public List<GeneratePoint> spawnPoints = new List<GeneratePoint>();
	public void Start()
	{
	}

	[HideInInspector]
	public float distToCar;


	private void Update()
	{
		if (!RCC_CarControllerV3.instance)
		{
			return;
		}

		distToCar = RCC_CarControllerV3.instance.gameObject.transform.position.x - transform.position.x;
		if (distToCar > 250)
			Destroy(gameObject);
	}

	public void Restart()
    {
		for (int i = 0; i < spawnPoints.Count; i++)
		{
			if(spawnPoints[i] && spawnPoints[i].gameObject)
            {
				Destroy(spawnPoints[i].obj);
			}
		}
	}
}
