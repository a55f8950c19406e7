// Stands in for the Unity engine's player loop and its static services: Time, Input, Resources, Application, Debug, SceneManager.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>The engine's state and frame loop; the API the Player and the tests drive it with.</summary>
	public static partial class Engine {
		/// <summary>Folders holding Resources/ and Scenes/, searched in order.</summary>
		public static List<string> ContentRoots = new List<string> { AppContext.BaseDirectory };
		/// <summary>Where printed lines go.</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Every Debug.Log, LogWarning, LogError and LogException line, as printed.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>Every line a stand-in reported.</summary>
		public static readonly List<string> Reports = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal class Invocation { internal MonoBehaviour target; internal string method; internal double due; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		/// <summary>The step of the frame running (1-5), 0 between frames.</summary>
		internal static int phase;
		internal static string activeScene = "";
		private static string sPendingScene;
		private static AsyncOperation sPendingLoad;
		private static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A stand-in reports what it is asked to do.</summary>
		public static void Report(string line) {
			Reports.Add(line);
			Output(line);
		}

		internal static void Log(string line) {
			Logs.Add(line);
			Output(line);
		}

		/// <summary>Drops every object, scene, coroutine and invoke (dropped objects then equal null), and clears time, input, logs and reports.</summary>
		public static void Reset(string dataPath) {
			foreach (GameObject go in AllObjects(true).ToList()) Kill(go);
			Resources.Clear();
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			sPendingLoad = null;
			activeScene = "";
			phase = 0;
			Time.Reset();
			Input.Clear();
			Input.mousePosition = Vector3.zero;
			Logs.Clear();
			Reports.Clear();
			QuitRequested = false;
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
		}

		/// <summary>Loads the first scene and runs one frame.</summary>
		public static void Start(string sceneName) {
			SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
			Frame();
		}

		/// <summary>Frames for that many seconds of game time, 30 a second; stops once the game quits.</summary>
		public static void Wait(float seconds) {
			for (int i = (int)Math.Round(seconds * 30, MidpointRounding.AwayFromZero); i > 0 && !QuitRequested; i--) Frame();
		}

		/// <summary>One frame of 1/30 s in Unity's order.</summary>
		public static void Frame() {
			Time.Advance();
			phase = 1;
			CompleteLoad();

			phase = 2;
			for (int pass = 0; pass < 10; pass++) {
				List<Behaviour> fresh = Behaviours().Where(b => !b.started && b.enabled).ToList();
				if (fresh.Count == 0) break;
				foreach (Behaviour b in fresh) {
					if (b.started || !b.enabled || !Running(b)) continue;
					b.started = true;
					Call(b, "Start");
				}
			}

			phase = 3;
			foreach (Behaviour b in Behaviours().ToList())
				if (b.started && b.enabled && Running(b)) Call(b, "Update");

			phase = 4;
			foreach (Invocation inv in invokes.Where(i => i.due <= Time.now + 1e-6).OrderBy(i => i.due).ToList()) {
				if (!invokes.Remove(inv) || inv.target.destroyed) continue;
				MethodInfo m = Method(inv.target.GetType(), inv.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Run(inv.target, m);
			}
			RunCoroutines(4);

			phase = 5;
			RunCoroutines(5);
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToList())
				if (d.Value <= Time.now + 1e-6) {
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			Input.Clear();
			phase = 0;
		}

		private static void RunCoroutines(int step) {
			foreach (Coroutine co in coroutines.ToList()) {
				if (co.done) continue;
				if (!Running(co.owner)) co.done = true;
				else if (co.Ready(step)) co.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static AsyncOperation LoadScene(string name) {
			if (FindFile(Path.Combine("Scenes", name + ".layout")) == null) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: there is no Scenes/" + name + ".layout.");
				return null;
			}
			sPendingScene = name;
			return sPendingLoad = new AsyncOperation();
		}

		/// <summary>The old scene's objects go (DontDestroyOnLoad ones stay), the new one's are made and woken.</summary>
		private static void CompleteLoad() {
			if (sPendingLoad == null) return;
			AsyncOperation op = sPendingLoad;
			sPendingLoad = null;
			foreach (GameObject root in roots.ToList())
				if (!root.keep) DestroyNow(root);
			activeScene = sPendingScene;
			List<GameObject> made = Layout.Read(FindFile(Path.Combine("Scenes", sPendingScene + ".layout")));
			foreach (GameObject root in made) root.SetLive();
			foreach (GameObject root in made)
				if (root.activeSelf && !root.destroyed) Activate(root);
			op.isDone = true;
		}

		internal static string FindFile(string relativePath) {
			return ContentRoots.Select(r => Path.Combine(r, relativePath)).FirstOrDefault(File.Exists);
		}

		/// <summary>The scene's objects, depth first from each root; only the active ones unless includeInactive.</summary>
		internal static IEnumerable<GameObject> AllObjects(bool includeInactive) {
			return roots.ToList().Where(r => includeInactive || r.activeSelf).SelectMany(r => r.transform.Tree(includeInactive)).Select(t => t.gameObject);
		}

		private static IEnumerable<Behaviour> Behaviours() { return AllObjects(false).SelectMany(go => go.components.OfType<Behaviour>()); }

		private static bool Running(Component c) { return !c.destroyed && c.gameObject.live && c.gameObject.activeInHierarchy; }

		/// <summary>Awake (once) and OnEnable for each component of the object's active tree.</summary>
		internal static void Activate(GameObject go) {
			foreach (Transform t in go.transform.Tree(false).ToList())
				foreach (Component c in t.gameObject.components.ToList()) {
					if (c.destroyed || !t.gameObject.activeInHierarchy) break;
					if (!c.awoken) Wake(c);
					else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
				}
		}

		internal static void Wake(Component c) {
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && Running(c)) Call(c, "OnEnable");
		}

		/// <summary>OnDisable for the tree that was active under go; its coroutines stop.</summary>
		internal static void Deactivate(GameObject go) {
			foreach (Transform t in go.transform.Tree(false).ToList())
				foreach (Component c in t.gameObject.components.ToList()) {
					if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
					foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
				}
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				if (go.live && go.activeInHierarchy) Deactivate(go);
				List<Transform> tree = go.transform.Tree().ToList();
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.components.ToList())
						if (c.awoken) Call(c, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				else roots.Remove(go);
				foreach (Transform t in tree) Kill(t.gameObject);
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (obj is Component c) {
				if (c.awoken && c is Behaviour b && b.enabled && Running(c)) Call(c, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}

		private static void Kill(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		/// <summary>The most derived instance method of that name without parameters, any visibility.</summary>
		internal static MethodInfo Method(Type type, string name) {
			if (sMethods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return sMethods[(type, name)] = found;
		}

		/// <summary>Calls a lifecycle method if the component has one; an exception is logged.</summary>
		internal static void Call(Component c, string name) {
			MethodInfo m = Method(c.GetType(), name);
			if (m != null) Run(c, m);
		}

		internal static void Run(object target, MethodInfo m, params object[] args) {
			try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public static class Time {
		internal static double now, real;

		/// <summary>Game time, scaled by timeScale.</summary>
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			deltaTime = timeScale / 30f;
			now += timeScale / 30.0;
			real += 1 / 30.0;
		}

		internal static void Reset() {
			now = real = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>The Player's commands set this frame's key and mouse flags; they clear at the end of the frame.</summary>
	public static class Input {
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly bool[] buttonDown = new bool[3], buttonUp = new bool[3];

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && buttonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && buttonUp[button]; }

		internal static void Clear() {
			keys.Clear();
			Array.Clear(buttonDown, 0, 3);
			Array.Clear(buttonUp, 0, 3);
		}
	}

	/// <summary>GameObject: the prefab layout Resources/PATH.layout; Sprite .png, AudioClip .wav, TextAsset .txt; null when there is no such file.</summary>
	public static class Resources {
		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance) {
			Type type = systemTypeInstance;
			string ext = type == typeof(GameObject) ? ".layout" : type == typeof(Sprite) ? ".png" : type == typeof(AudioClip) ? ".wav" : type == typeof(TextAsset) ? ".txt" : null;
			if (ext == null) return null;
			if (sLoaded.TryGetValue(path + ext, out Object cached) && cached != null) return cached;
			string file = Engine.FindFile(Path.Combine("Resources", path + ext));
			if (file == null) return null;
			string name = Path.GetFileName(path);
			Object asset = type == typeof(GameObject) ? Layout.ReadPrefab(file)
				: type == typeof(Sprite) ? new Sprite(name)
				: type == typeof(AudioClip) ? new AudioClip(name)
				: (Object)new TextAsset(name, File.ReadAllText(file));
			return sLoaded[path + ext] = asset;
		}

		public static void UnloadAsset(Object assetToUnload) {
			foreach (string key in sLoaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) sLoaded.Remove(key);
		}

		internal static void Clear() {
			foreach (Object o in sLoaded.Values) Engine.DestroyNow(o);
			sLoaded.Clear();
		}
	}

	public enum RuntimePlatform { Android = 11 }

	public enum SystemLanguage { English = 10 }

	public static class Application {
		public static string version { get { return "1.0"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>Set by Engine.Reset (the Player's --data, a test's folder).</summary>
		public static string persistentDataPath { get; internal set; }

		public static void OpenURL(string url) { Engine.Report("Application: OpenURL " + url); }

		public static void Quit() {
			Engine.Report("Application: Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Debug {
		public static bool developerConsoleVisible { get; set; }
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
		public static void LogError(object message) { Engine.Log("Error: " + message); }

		/// <summary>One line: the exception's type and message, and the method it came from.</summary>
		public static void LogException(Exception exception) {
			while (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
			MethodBase where = new StackTrace(exception, false).GetFrames().Select(f => f.GetMethod()).FirstOrDefault(m => m != null);
			Engine.Log("Exception: " + exception.GetType().Name + ": " + exception.Message + (where == null ? "" : " (in " + where.DeclaringType?.Name + "." + where.Name + ")"));
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) {}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) {}
		public static void Break() {}
		public static void DebugBreak() {}
		public static void ClearDeveloperConsole() {}
	}

	public static class StackTraceUtility {
		/// <summary>The calling frames, one a line: "Class:Method (ArgType, ArgType)", this method's own frame left out.</summary>
		public static string ExtractStackTrace() {
			return string.Concat(new StackTrace(1, false).GetFrames().Select(f => f.GetMethod()).Where(m => m != null)
				.Select(m => TypeName(m.DeclaringType) + ":" + m.Name + "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name)) + ")\n"));
		}

		private static string TypeName(Type t) {
			if (t == null) return "";
			return t.IsNested ? TypeName(t.DeclaringType) + "+" + t.Name : (t.Namespace == null ? "" : t.Namespace + ".") + t.Name;
		}
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

		/// <summary>Single mode only: completes at the start of the next frame; null (and an error) when there is no such scene.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.LoadScene(sceneName); }
	}
}
