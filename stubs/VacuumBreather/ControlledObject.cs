// Stand-in for VacuumBreather's ControlledObject (a PID controller turning a body towards an orientation):
// it only holds its gains and target; nothing is turned.
using UnityEngine;

namespace VacuumBreather
{
	/// <summary>Holds the PID gains and the desired orientation set by the game.</summary>
	public class ControlledObject : MonoBehaviour
	{
		public float Kp;
		public float Ki;
		public float Kd;
		public Quaternion DesiredOrientation;
	}
}
