// Stands in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): each design event is reported.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Engine.Report("GameAnalytics: NewDesignEvent " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Engine.Report("GameAnalytics: NewDesignEvent " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}
