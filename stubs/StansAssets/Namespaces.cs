// Stand-in for Stan's Assets (SA.Common.Models, SA.Android.Stores): src only names these namespaces in a
// using and calls nothing from them, so each holds one empty placeholder type.
namespace SA.Common.Models
{
	public static class CommonModelsPlaceholder
	{
	}
}

namespace SA.Android.Stores
{
	public static class AndroidStoresPlaceholder
	{
	}
}
