// Stand-in for the Vungle ads plug-in (not its code): a plain service that does nothing when started; no ads are shown.
public static class Vungle
{
	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
	}
}
