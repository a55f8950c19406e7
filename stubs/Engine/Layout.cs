// Stands in for Unity's scene and prefab files: reads the plain-text layouts of DESIGN.md "Layouts".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

	internal static class Layout {
		private static readonly Dictionary<string, EventTriggerType> sTriggerKeys = new Dictionary<string, EventTriggerType> {
			{ "beginDrag", EventTriggerType.BeginDrag }, { "drag", EventTriggerType.Drag }, { "endDrag", EventTriggerType.EndDrag }, { "pointerClick", EventTriggerType.PointerClick }
		};
		private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

		/// <summary>The file's root objects, built but not in a scene: no lifecycle call yet.</summary>
		internal static List<GameObject> Read(string file) {
			List<GameObject> roots = new List<GameObject>(), open = new List<GameObject>();
			List<KeyValuePair<GameObject, string>> bindings = new List<KeyValuePair<GameObject, string>>();
			string[] lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++) {
				string line = lines[n];
				string where = "Layout " + Path.GetFileName(file) + ":" + (n + 1) + ": ";
				if (line.IndexOf('#') >= 0) line = line.Substring(0, line.IndexOf('#'));
				if (line.Trim().Length == 0) continue;
				int level = Math.Min((line.Length - line.TrimStart(' ').Length) / 2, open.Count);
				string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				bool active = !words[0].StartsWith("-");
				GameObject go = new GameObject(active ? words[0] : words[0].Substring(1), active);
				open.RemoveRange(level, open.Count - level);
				if (level == 0) roots.Add(go);
				else go.transform.SetParent(open[level - 1].transform, false);
				open.Add(go);
				foreach (string word in words.Skip(1)) {
					int eq = word.IndexOf('=');
					if (eq < 0) {
						Type type = FindType(word);
						if (type == null) Debug.LogError(where + "no component type " + word);
						else if (!typeof(Transform).IsAssignableFrom(type)) go.AddComponentNow(type);
					} else if (word.StartsWith("pos=")) {
						string[] xy = word.Substring(4).Split(',');
						Vector2 pos = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
						go.transform.position = pos;
						((RectTransform)go.transform).anchored = pos;
					} else if (word.StartsWith("click=") || word.StartsWith("change=") || sTriggerKeys.ContainsKey(word.Substring(0, eq))) {
						bindings.Add(new KeyValuePair<GameObject, string>(go, word));
					} else {
						Debug.LogError(where + "unknown key " + word);
					}
				}
			}
			foreach (KeyValuePair<GameObject, string> b in bindings) {
				int eq = b.Value.IndexOf('=');
				Bind(b.Key, b.Value.Substring(0, eq), b.Value.Substring(eq + 1), true);
			}
			return roots;
		}

		internal static GameObject ReadPrefab(string file) {
			List<GameObject> roots = Read(file);
			if (roots.Count != 1) Debug.LogError("Layout " + Path.GetFileName(file) + ": a prefab has one root object, not " + roots.Count);
			return roots.FirstOrDefault();
		}

		/// <summary>
		/// A listener as the editor sets one: on the first of the game's components, from the object up
		/// through its parents, that has the method (no parameter or one). Recorded so that a copy binds it again.
		/// </summary>
		internal static void Bind(GameObject go, string key, string method, bool record) {
			if (record) (go.bindings = go.bindings ?? new List<KeyValuePair<string, string>>()).Add(new KeyValuePair<string, string>(key, method));
			Component target = null;
			MethodInfo m = null;
			// In the Unity editor, a listener calls whichever object was set in its slot. Here the
			// target is found by searching from the object up through its parents, and components
			// from this engine's own assembly are skipped.
			for (Transform t = go.transform; t != null && m == null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c.GetType().Assembly != typeof(Layout).Assembly && (m = ListenerMethod(c.GetType(), method)) != null) { target = c; break; }
			if (m == null) {
				Debug.LogError("Layout: no component on " + go.name + " or above it has a method " + method + " for " + key);
				return;
			}
			if (key == "click") {
				(go.GetComponent<Button>() ?? (Button)go.AddComponentNow(typeof(Button))).onClick.AddPersistentListener(() => Call(target, m, null));
			} else if (key == "change") {
				(go.GetComponent<InputField>() ?? (InputField)go.AddComponentNow(typeof(InputField))).onValueChanged.AddPersistentListener(s => Call(target, m, s));
			} else {
				EventTrigger.Entry entry = new EventTrigger.Entry { eventID = sTriggerKeys[key] };
				entry.callback.AddPersistentListener(data => Call(target, m, data));
				(go.GetComponent<EventTrigger>() ?? (EventTrigger)go.AddComponentNow(typeof(EventTrigger))).triggers.Add(entry);
			}
		}

		private static void Call(Component target, MethodInfo m, object arg) {
			if (target != null) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}

		private static MethodInfo ListenerMethod(Type type, string name) {
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>A component type by its simple name, in the loaded assemblies that use the engine (loading those they reference if need be).</summary>
		private static Type FindType(string name) {
			if (sTypes.TryGetValue(name, out Type found)) return found;
			for (int attempt = 0; attempt < 2 && found == null; attempt++) {
				if (attempt == 1) LoadReferencedAssemblies();
				found = EngineAssemblies().SelectMany(Types)
					.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
			}
			if (found != null) sTypes[name] = found;
			return found;
		}

		private static IEnumerable<Assembly> EngineAssemblies() {
			Assembly engine = typeof(Object).Assembly;
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a == engine || a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name));
		}

		private static IEnumerable<Type> Types(Assembly a) {
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		/// <summary>Assemblies load when first used; a game's or a test's may not be yet.</summary>
		private static void LoadReferencedAssemblies() {
			for (bool more = true; more;) {
				more = false;
				HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
				foreach (AssemblyName r in EngineAssemblies().SelectMany(a => a.GetReferencedAssemblies()).ToList())
					if (!loaded.Contains(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && r.Name != "netstandard") {
						try { Assembly.Load(r); more = true; } catch (Exception) {}
						loaded.Add(r.Name);
					}
			}
		}
	}
}
