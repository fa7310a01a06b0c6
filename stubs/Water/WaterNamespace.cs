// Stand-in for Unity Standard Assets' UnityStandardAssets.Water namespace: src only names it in a using, and a
// namespace exists in an assembly only through a type, so this placeholder is its one type.
namespace UnityStandardAssets.Water
{
	/// <summary>Placeholder that makes the namespace exist.</summary>
	internal static class WaterNamespace
	{
	}
}
