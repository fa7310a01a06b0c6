// Stand-in for the FixedUpdateInterpolation component (smooths a body's drawn motion between physics steps):
// nothing is drawn, so it only exists to be added, found and enabled.
using UnityEngine;

/// <summary>Marker component for interpolated physics bodies.</summary>
public class FixedUpdateInterpolation : MonoBehaviour
{
}
