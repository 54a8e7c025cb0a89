// Stand-in for Prime31's TwitterAndroid plug-in (not its code): a plain service that only records that it was started.
namespace Prime31
{
	public static class TwitterAndroid
	{
		public static bool m_Started;

		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
			m_Started = true;
		}
	}
}
