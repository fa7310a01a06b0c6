// Stand-in for Realistic Car Controller's RCC_Chassis (sways the car body): only enabled and disabled; nothing moves.
using UnityEngine;

/// <summary>The car body's chassis component.</summary>
public class RCC_Chassis : MonoBehaviour
{
}
