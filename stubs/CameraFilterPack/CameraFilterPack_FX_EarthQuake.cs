// Stand-in for CameraFilterPack's CameraFilterPack_FX_EarthQuake camera effect: holds its settings; nothing is rendered.
using UnityEngine;

/// <summary>Camera shake effect settings.</summary>
public class CameraFilterPack_FX_EarthQuake : MonoBehaviour
{
	public float Speed;
	public float X;
	public float Y;
}
