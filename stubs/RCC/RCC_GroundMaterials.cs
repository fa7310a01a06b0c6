// Stand-in for Realistic Car Controller's RCC_GroundMaterials asset: only its per-ground entry type is used.
using System;
using UnityEngine;

/// <summary>Ground materials and their frictions.</summary>
public class RCC_GroundMaterials : ScriptableObject
{
	/// <summary>One ground: its physic material.</summary>
	[Serializable]
	public class GroundMaterialFrictions
	{
		public PhysicMaterial groundMaterial;
	}
}
