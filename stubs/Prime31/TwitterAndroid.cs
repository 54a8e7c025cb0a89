// Stand-in for Prime31's TwitterAndroid plug-in (not its code): a plain service that does nothing when started.
namespace Prime31
{
	public static class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
		}
	}
}
