// Stand-in for the GameAnalytics SDK (not the SDK's code): records each event in a list that anyone can read and logs it; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Sink,
	}

	public static class GameAnalytics
	{
		/// <summary>
		/// Every event so far, as "design:<id>" or "resource:<flow>:<currency>:<amount>:<itemType>:<itemId>".
		/// </summary>
		public static List<string> m_Events = new List<string>();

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
			m_Events.Add(gaEvent);
			Debug.Log("GameAnalytics " + gaEvent);
		}
	}
}
