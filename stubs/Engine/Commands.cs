// Stands in for a player's hands on the device: the Player's commands of DESIGN.md "The Player".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

	public static partial class Engine {
		/// <summary>Runs one command; returns what it printed for dump or an error, else "".</summary>
		public static string Command(string line) {
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return "";
			try {
				switch (w[0]) {
					case "wait": Wait(Number(w[1])); return "";
					case "click": return Click(w);
					case "drag": return Drag(w);
					case "swipe": return Swipe(w);
					case "key": return Key(w[1]);
					case "type": return TypeText(w[1], line.Trim().Substring(w[0].Length).TrimStart().Substring(w[1].Length).TrimStart());
					case "spawn": return Spawn(w[1]);
					case "call": return CallMethod(w[1], w[2]);
					case "dump": return Dump(w.Length > 1 ? w[1] : null);
					case "quit": return "";
					default: return Fail("Unknown command: " + line.Trim());
				}
			} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
				return Fail("Bad arguments: " + line.Trim());
			}
		}

		private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		private static string Fail(string message) {
			Output(message);
			return message;
		}

		private static string NoObject(string name) { return Fail("No active object named " + name); }

		private static PointerEventData Pointer(GameObject go, Vector2 position) {
			// The mouse position is set here, unlike Unity, where Input.mousePosition is read-only
			// and follows the real pointer.
			Input.mousePosition = position;
			return new PointerEventData { pointerPress = go, position = position };
		}

		/// <summary>The Button's click (if interactable and enabled) and each EventTrigger's PointerClick entries, then a frame.</summary>
		private static string Click(string[] w) {
			GameObject go = GameObject.Find(w[1]);
			if (go == null) return NoObject(w[1]);
			PointerEventData data = Pointer(go, w.Length >= 4 ? new Vector2(Number(w[2]), Number(w[3])) : (Vector2)go.transform.position);
			// The click goes straight to this object's Button and EventTrigger, with no raycast,
			// so an object covering it never blocks it as Unity's EventSystem would.
			foreach (Button b in go.GetComponents<Button>()) b.OnPointerClick(data);
			foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnPointerClick(data);
			Frame();
			return "";
		}

		private static string Drag(string[] w) {
			GameObject go = GameObject.Find(w[1]);
			if (go == null) return NoObject(w[1]);
			Vector2 from = new Vector2(Number(w[2]), Number(w[3])), to = new Vector2(Number(w[4]), Number(w[5]));
			foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnBeginDrag(Pointer(go, from));
			Frame();
			foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnDrag(Pointer(go, to));
			Frame();
			foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnEndDrag(Pointer(go, to));
			Frame();
			return "";
		}

		/// <summary>Mouse button 0 down at the first point for a frame, up at the second the next frame.</summary>
		private static string Swipe(string[] w) {
			Input.mousePosition = new Vector2(Number(w[1]), Number(w[2]));
			Input.buttonDown[0] = true;
			Frame();
			Input.mousePosition = new Vector2(Number(w[3]), Number(w[4]));
			Input.buttonUp[0] = true;
			Frame();
			return "";
		}

		private static string Key(string name) {
			if (!Enum.TryParse(name, true, out KeyCode key)) return Fail("Unknown key: " + name);
			Input.keys.Add(key);
			Frame();
			return "";
		}

		/// <summary>Sets the InputField's text (which raises its onValueChanged), then a frame.</summary>
		private static string TypeText(string name, string text) {
			GameObject go = GameObject.Find(name);
			if (go == null) return NoObject(name);
			InputField field = go.GetComponent<InputField>();
			if (field == null) return Fail(name + " has no InputField");
			field.text = text;
			Frame();
			return "";
		}

		private static string Spawn(string path) {
			Object prefab = Resources.Load(path, typeof(GameObject));
			if (prefab == null) return Fail("No prefab Resources/" + path + ".layout");
			Object.Instantiate(prefab);
			Frame();
			return "";
		}

		/// <summary>METHOD (any visibility, its parameters optional) on each component of NAME that has it, then a frame.</summary>
		private static string CallMethod(string name, string method) {
			GameObject go = GameObject.Find(name);
			if (go == null) return NoObject(name);
			bool any = false;
			foreach (Component c in go.components.ToList()) {
				MethodInfo m = null;
				for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().All(p => p.IsOptional));
				if (m == null) continue;
				any = true;
				Run(c, m, m.GetParameters().Select(p => p.DefaultValue).ToArray());
			}
			if (!any) return Fail(name + " has no method " + method);
			Frame();
			return "";
		}

		/// <summary>The active objects (under NAME), indented, each with its components, a Text's text and an Animator's state.</summary>
		private static string Dump(string name) {
			List<GameObject> tops = name == null ? roots.Where(r => r.activeSelf).ToList() : new List<GameObject> { GameObject.Find(name) };
			if (name != null && tops[0] == null) return NoObject(name);
			List<string> lines = new List<string>();
			foreach (GameObject top in tops)
				foreach (Transform t in top.transform.Tree(false)) {
					int depth = 0;
					for (Transform p = t; p != top.transform; p = p.parent) depth++;
					IEnumerable<string> parts = t.gameObject.components.Where(c => !(c is Transform))
						.Select(c => (c.Describe() ?? c.GetType().Name) + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
					lines.Add(new string(' ', depth * 2) + t.gameObject.name + (parts.Any() ? ": " + string.Join(", ", parts).Replace("\n", "\\n") : ""));
				}
			foreach (string l in lines) Output(l);
			return string.Join("\n", lines);
		}
	}
}
