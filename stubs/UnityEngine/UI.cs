// Stand-in for the Unity engine's UI: Text, Image, Toggle, Slider, InputField and CanvasGroup hold what is set on them.
// Nothing is drawn; the host reads them back.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Selectable : UIBehaviour { }

	/// <summary>Setting isOn does not call handlers: the host calls what the scene would wire.</summary>
	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	/// <summary>The value stays within [minValue, maxValue].</summary>
	public class Slider : Selectable
	{
		float min, max = 1f, current;

		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
		public float value { get { return current; } set { current = Mathf.Clamp(value, min, max); } }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}
}
