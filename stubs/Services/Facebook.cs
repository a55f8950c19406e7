// Stands in for the Facebook SDK (Facebook.Unity.FB): initialisation always succeeds; app events and requests are reported.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Sets the flag and calls back before returning; the real SDK calls back later, once
		/// initialised.
		/// </summary>
		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			Engine.Report("Facebook: Init");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Engine.Report("Facebook: ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null)
		{
			Engine.Report("Facebook: LogAppEvent " + logEvent
				+ (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : ""));
		}

		public static void AppRequest(string message, string title = "")
		{
			Engine.Report("Facebook: AppRequest title=\"" + title + "\" message=\"" + message + "\"");
		}
	}
}
