// Stand-in for the GameAnalytics SDK (not the SDK's code): logs each event; nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Sink,
	}

	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Record("design:" + eventName);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("resource:" + flowType + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId);
		}

		static void Record(string gaEvent)
		{
			Debug.Log("GameAnalytics " + gaEvent);
		}
	}
}
