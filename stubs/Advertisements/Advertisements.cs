// Stand-in for Unity Ads' UnityEngine.Advertisements: the scripts only name the namespace (GameController's using);
// a namespace exists in an assembly only through a type, so it holds one empty type.
namespace UnityEngine.Advertisements
{
	internal static class Advertisement
	{
	}
}
