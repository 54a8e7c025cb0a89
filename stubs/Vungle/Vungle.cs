// Stand-in for the Vungle ads plug-in (not its code): a plain service that only records that it was started; no ads are shown.
public static class Vungle
{
	public static bool m_Started;

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		m_Started = true;
	}
}
