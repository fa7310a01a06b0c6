// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.EnhancedScrollerCellView: base of a cell prefab.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>Base component of a cell view that an EnhancedScroller creates from a prefab.</summary>
	public class EnhancedScrollerCellView : MonoBehaviour
	{
	}
}
