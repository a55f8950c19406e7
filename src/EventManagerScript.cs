using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named events between the game's objects: TriggerEvent calls each handler listening to that name
/// with the value.
/// </summary>
public class EventManagerScript : Singleton<EventManagerScript> {

	protected EventManagerScript() {}

	private Dictionary<string, List<Action<object>>> mEventDictionary = new Dictionary<string, List<Action<object>>>();

	public void StartListening(string eventName, Action<object> listener) {
		List<Action<object>> listeners;
		if (!mEventDictionary.TryGetValue(eventName, out listeners)) {
			listeners = new List<Action<object>>();
			mEventDictionary.Add(eventName, listeners);
		}
		listeners.Add(listener);
	}

	public void StopListening(string eventName, Action<object> listener) {
		List<Action<object>> listeners;
		if (mEventDictionary.TryGetValue(eventName, out listeners)) {
			listeners.Remove(listener);
		}
	}

	public void TriggerEvent(string eventName, object value) {
		List<Action<object>> listeners;
		if (mEventDictionary.TryGetValue(eventName, out listeners)) {
			// A handler may stop listening while it is called: the handlers are taken first, and one
			// removed meanwhile is not called.
			Action<object>[] handlers = listeners.ToArray();
			for (int i = 0; i < handlers.Length; i++) {
				if (listeners.Contains(handlers[i])) {
					handlers[i](value);
				}
			}
		}
	}
}
