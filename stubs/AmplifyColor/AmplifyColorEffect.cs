// Stand-in for Amplify Color's AmplifyColorEffect camera effect: holds its settings; nothing is rendered.
using UnityEngine;

/// <summary>Colour-grading effect settings.</summary>
public class AmplifyColorEffect : MonoBehaviour
{
	public Texture LutTexture;
	public float BlendAmount;
}
