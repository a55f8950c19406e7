// Stand-in for Unity's UI: UnityEngine.Events (UnityEvent), UnityEngine.UI (Image, Text, Button, InputField) and UnityEngine.EventSystems (EventTrigger).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners set in the editor (the layout's bindings) run first and outlive RemoveAllListeners; then those added in code.</summary>
	internal class Listeners<T> where T : Delegate {
		internal readonly List<T> persistent = new List<T>(), runtime = new List<T>();

		/// <summary>Calls each listener of the moment; one that throws is logged and the rest still run.</summary>
		internal void Invoke(Action<T> call) {
			List<T> all = new List<T>(persistent);
			all.AddRange(runtime);
			foreach (T listener in all) {
				try { call(listener); }
				catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
			}
		}
	}

	public class UnityEvent {
		private readonly Listeners<UnityAction> mListeners = new Listeners<UnityAction>();

		public void AddListener(UnityAction call) { mListeners.runtime.Add(call); }
		public void RemoveListener(UnityAction call) { mListeners.runtime.Remove(call); }
		public void RemoveAllListeners() { mListeners.runtime.Clear(); }
		internal void AddPersistentListener(UnityAction call) { mListeners.persistent.Add(call); }
		public void Invoke() { mListeners.Invoke(l => l()); }
	}

	public class UnityEvent<T0> {
		private readonly Listeners<UnityAction<T0>> mListeners = new Listeners<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { mListeners.runtime.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { mListeners.runtime.Remove(call); }
		public void RemoveAllListeners() { mListeners.runtime.Clear(); }
		internal void AddPersistentListener(UnityAction<T0> call) { mListeners.persistent.Add(call); }
		public void Invoke(T0 arg0) { mListeners.Invoke(l => l(arg0)); }
	}
}

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		private string mText = "";

		public string text { get { return mText; } set { mText = value ?? ""; } }

		internal override string Describe() { return "Text \"" + mText + "\""; }
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;

		public bool IsInteractable() { return interactable; }
		public bool IsActive() { return isActiveAndEnabled; }
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>A tap: onClick runs when the button is active, enabled and interactable.</summary>
		public void OnPointerClick(PointerEventData eventData) {
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}

		internal override string Describe() { return "Button" + (interactable ? "" : " (not interactable)"); }
	}

	public class InputField : Selectable {
		public class OnChangeEvent : UnityEvent<string> {}

		private string mText = "";
		private Text mTextComponent;

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		/// <summary>The Text that shows the input: unless set, the first Text among the children.</summary>
		public Text textComponent {
			get { if (mTextComponent == null) mTextComponent = GetComponentInChildren<Text>(true); return mTextComponent; }
			set { mTextComponent = value; }
		}

		/// <summary>Setting a different text shows it in textComponent and raises onValueChanged, as in Unity.</summary>
		public string text {
			get { return mText; }
			set {
				value = value ?? "";
				if (value == mText) return;
				mText = value;
				if (textComponent != null) textComponent.text = value;
				onValueChanged.Invoke(value);
			}
		}

		internal override string Describe() { return "InputField \"" + mText + "\""; }
	}
}

namespace UnityEngine.EventSystems {

	public enum EventTriggerType {
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
		UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
		Submit = 15, Cancel = 16
	}

	public class BaseEventData {}

	public class PointerEventData : BaseEventData {
		/// <summary>The object the press went to.</summary>
		public GameObject pointerPress;
		/// <summary>The pointer's screen position in pixels.</summary>
		public Vector2 position;
	}

	public class EventTrigger : MonoBehaviour {
		public class TriggerEvent : UnityEvent<BaseEventData> {}

		public class Entry {
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers { get; set; } = new List<Entry>();

		public void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }

		/// <summary>Runs each entry for that event; the list is read once, so entries added meanwhile wait for the next event.</summary>
		private void Execute(EventTriggerType id, BaseEventData eventData) {
			foreach (Entry entry in triggers.ToArray())
				if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
		}
	}
}
