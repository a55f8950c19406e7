// Stand-in for Unity Analytics (UnityEngine.Analytics): reports each custom event with its data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics {

	public static class Analytics {
		/// <summary>Reports "Analytics: CustomEvent NAME {key=value, ...}", the data in its own order.</summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			IEnumerable<string> pairs = (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			Engine.Report("Analytics: CustomEvent " + customEventName + " {" + string.Join(", ", pairs) + "}");
		}
	}
}
