/*
 * Unity asset holding one medal's icon, texts, experience and money rewards, maximum value and
 * trick.
 */
using UnityEngine;

/// <summary>
/// Adds a Create menu entry so these assets can be made in the editor.
/// </summary>
[CreateAssetMenu(menuName = "Medal Data", order = 70, fileName = "New MedalData")]
public class MedalData : ScriptableObject
{
	#region Fields

	public Sprite icon;
	public string displayName;
	public string displayDesc;
	public int reward_Exp;
	public int reward_Money;
	public int valMax;
	public TrickType trick;

	#endregion
}
