// Stand-in for Realistic Car Controller's RCC_WheelCollider (this game's customised build): one wheel's parts and
// its default size values (taken in Awake); no wheel physics is simulated.
using UnityEngine;

/// <summary>A car wheel; its WheelCollider (when not set) and default sizes are taken in Awake.</summary>
public class RCC_WheelCollider : MonoBehaviour
{
	/// <summary>The WheelCollider on this object.</summary>
	public WheelCollider wheelCollider;
	/// <summary>The wheel's visible model, scaled with the wheel size.</summary>
	public Transform wheelModel;

	public float radius;
	/// <summary>Default radius (the WheelCollider's radius at Awake).</summary>
	public float defSize;
	/// <summary>Default suspension distance (the WheelCollider's at Awake).</summary>
	public float defSuspension;
	/// <summary>Default model scale (the model's at Awake).</summary>
	public Vector3 defSizeWheel;

	/// <summary>Whether the wheel touches the ground: what its WheelCollider reports.</summary>
	public bool ground
	{
		get { return wheelCollider != null && wheelCollider.isGrounded; }
	}
	/// <summary>The ground material the wheel is on, if any.</summary>
	public RCC_GroundMaterials.GroundMaterialFrictions groundMaterial;

	public ParticleSystem dirtParticle;
	public ParticleSystem.EmissionModule emission;

	void Awake()
	{
		if (wheelCollider == null)
			wheelCollider = GetComponent<WheelCollider>();
		if (wheelCollider != null)
		{
			defSize = wheelCollider.radius;
			defSuspension = wheelCollider.suspensionDistance;
		}
		if (wheelModel != null)
			defSizeWheel = wheelModel.localScale;
	}
}
