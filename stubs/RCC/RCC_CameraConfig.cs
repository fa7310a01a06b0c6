// Stand-in for Realistic Car Controller's RCC_CameraConfig (this game's customised build): the scene's camera
// placement settings, read by the game's camera scripts.
using UnityEngine;

/// <summary>Camera settings; the scene's one object is the static instance.</summary>
public class RCC_CameraConfig : MonoBehaviour
{
	public static RCC_CameraConfig instance;

	public float forward = 2f;
	public float height = 3f;
	public float distanceZ = 10f;
	public float fovMin = 55f;
	public float fovMax = 70f;
	public float rotationMax = 5f;
	public float moveMax = 2f;

	void Awake()
	{
		instance = this;
	}
}
