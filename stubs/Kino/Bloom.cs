// Stand-in for KinoBloom's Kino.Bloom camera effect: holds its settings; nothing is rendered.
using UnityEngine;

namespace Kino
{
	/// <summary>Bloom effect settings.</summary>
	public class Bloom : MonoBehaviour
	{
		public float intensity { get; set; }
		public float radius { get; set; }
	}
}
