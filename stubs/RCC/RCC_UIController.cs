// Stand-in for Realistic Car Controller's RCC_UIController (an on-screen pedal or steering button): its pressed state
// and input value, set by whoever presses it.
using UnityEngine;

/// <summary>An on-screen control button.</summary>
public class RCC_UIController : MonoBehaviour
{
	/// <summary>Input value 0..1.</summary>
	public float input;
	public bool pressing;
}
