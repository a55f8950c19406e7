// Stands in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour, Transform and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		private string mName;
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		// Unity's null rule: a destroyed object equals null.
		private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Instantiate(original, null, true); }

		/// <summary>A GameObject (or a Component's GameObject) is copied with its whole tree, live in the active scene.</summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Cloner.Copy(source, map);
			root.name = source.name + "(Clone)";
			Vector3 world = source.transform.position;
			root.SetLive();
			if (parent != null) root.transform.SetParent(parent, false);
			if (worldPositionStays) root.transform.position = world;
			if (root.activeInHierarchy) Engine.Activate(root);
			return map[original];
		}

		public static void Destroy(Object obj, float t = 0f) {
			if (!IsNull(obj)) Engine.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Only the root of the object's tree is marked to be kept. Unity keeps only a root
			// object, or a component on one, and for a child object it just logs a warning.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		/// <summary>The first component of that type on an active object.</summary>
		public static T FindObjectOfType<T>() where T : Object {
			return Engine.AllObjects(false).SelectMany(go => go.components.OfType<T>()).FirstOrDefault();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool live, keep;
		internal List<KeyValuePair<string, string>> bindings;
		private bool mActive = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) { SetLive(); }

		/// <summary>Not in a scene yet (a prefab template or a copy being built).</summary>
		internal GameObject(string name, bool active) {
			this.name = name;
			mActive = active;
			// Every object gets a RectTransform here. In Unity, a GameObject created from code
			// gets a plain Transform.
			transform = (Transform)AddComponentNow(typeof(RectTransform));
		}

		/// <summary>Puts a new tree (a root) into the active scene; no lifecycle call yet.</summary>
		internal void SetLive() {
			foreach (Transform t in transform.Tree()) t.gameObject.live = true;
			if (transform.parent == null && !Engine.roots.Contains(this)) Engine.roots.Add(this);
		}

		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (mActive == value) return;
			bool was = activeInHierarchy;
			mActive = value;
			if (!live || destroyed) return;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public static GameObject Find(string name) {
			// This matches a whole name only. Unity's GameObject.Find also takes a path such as
			// a/b and looks for the object under that path.
			return Engine.AllObjects(false).FirstOrDefault(go => go.name == name);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>On an active object in the scene the new component's Awake and OnEnable run at once.</summary>
		public Component AddComponent(Type type) {
			Component c = AddComponentNow(type);
			if (live && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		internal Component AddComponentNow(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		/// <summary>This object's and its children's, depth first; inactive objects skipped unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return transform.Tree(includeInactive).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>What `dump` shows for this component; null: its type name.</summary>
		internal virtual string Describe() { return null; }
	}

	public class Behaviour : Component {
		private bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set {
				if (mEnabled == value) return;
				mEnabled = value;
				if (!awoken || destroyed || !gameObject.live || !gameObject.activeInHierarchy) return;
				Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine's first step at once, as Unity does; nothing on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine co in Engine.coroutines) if (co.owner == this && co.routine == routine) co.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.done = true; }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.now + time }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == (object)this); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.target == (object)this && i.method == methodName); }
	}

	public class Transform : Component {
		private Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 local;
		public Vector3 eulerAngles;

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position {
			// Only the parents' positions are added. Unity's world position also applies each
			// parent's rotation and scale.
			get { return mParent == null ? local : mParent.position + local; }
			set { local = mParent == null ? value : value - mParent.position; }
		}

		/// <summary>
		/// This only adds axis times angle to eulerAngles, and nothing here reads eulerAngles to
		/// place anything. Unity's Rotate turns the rotation by a quaternion about the axis, which
		/// moves and turns the children too.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) { eulerAngles = eulerAngles + axis * angle; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent == mParent) return;
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			if (mParent != null) mParent.children.Remove(this); else Engine.roots.Remove(go);
			mParent = newParent;
			if (newParent != null) newParent.children.Add(this); else if (go.live) Engine.roots.Add(go);
			if (worldPositionStays) position = world;
			if (!go.live || go.destroyed) return;
			if (!was && go.activeInHierarchy) Engine.Activate(go);
			else if (was && !go.activeInHierarchy) Engine.Deactivate(go);
		}

		/// <summary>This transform and those under it, depth first; unless includeInactive, none under an inactive child.</summary>
		internal IEnumerable<Transform> Tree(bool includeInactive = true) {
			yield return this;
			foreach (Transform child in children.ToList())
				if (includeInactive || child.gameObject.activeSelf)
					foreach (Transform t in child.Tree(includeInactive)) yield return t;
		}
	}

	public class RectTransform : Transform {
		internal Vector2 anchored;

		/// <summary>Moving the anchored position moves the object (and its children) as much.</summary>
		public Vector2 anchoredPosition {
			get { return anchored; }
			// This shifts the local position by the change and ignores anchors, pivot and the
			// parent's size. Unity's anchoredPosition depends on all three.
			set { local = local + (Vector3)(value - anchored); anchored = value; }
		}
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	/// <summary>Waited on until keepWaiting turns false, looked at once a frame from the next frame on.</summary>
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() {}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame, phase;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			mStack.Push(routine);
		}

		/// <summary>Whether what it waits on is over, in frame phase 4 (all but end of frame) or 5 (end of frame).</summary>
		internal bool Ready(int framePhase) {
			if (wait is WaitForEndOfFrame) return framePhase == 5 && (frame < Time.frameCount || phase < 5);
			if (framePhase != 4 || frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.now >= until - 1e-6;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is Coroutine co) return co.done;
			if (wait is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		/// <summary>Runs up to the next yield; a yielded IEnumerator runs nested at once, and its end resumes this one.</summary>
		internal void Step() {
			while (!done) {
				if (mStack.Count == 0) { done = true; return; }
				IEnumerator top = mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { mStack.Pop(); continue; }
				wait = top.Current;
				if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) { mStack.Push(nested); continue; }
				frame = Time.frameCount;
				phase = Engine.phase;
				if (wait is WaitForSeconds w) until = Time.now + w.seconds;
				return;
			}
		}
	}

	/// <summary>Instantiate's copy: the tree, each component's fields, references inside the tree remapped, layout listeners bound anew.</summary>
	internal static class Cloner {
		private static readonly Type[] sEngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

		internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
			GameObject root = Build(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			foreach (Transform t in root.transform.Tree())
				if (t.gameObject.bindings != null)
					foreach (KeyValuePair<string, string> b in t.gameObject.bindings.ToList()) Layout.Bind(t.gameObject, b.Key, b.Value, false);
			return root;
		}

		private static GameObject Build(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, source.activeSelf);
			copy.bindings = source.bindings?.ToList();
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponentNow(c.GetType());
			foreach (Transform child in source.transform.children)
				Build(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Transform ft) {
				Transform tt = (Transform)to;
				tt.local = ft.local;
				tt.eulerAngles = ft.eulerAngles;
				if (ft is RectTransform fr) ((RectTransform)tt).anchored = fr.anchored;
				return;
			}
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			for (Type t = from.GetType(); !sEngineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					if (Copyable(f.FieldType, value)) f.SetValue(to, Remap(value, map));
				}
		}

		/// <summary>Plain values, engine objects and lists or arrays of them; anything else keeps the fresh instance's own value.</summary>
		private static bool Copyable(Type type, object value) {
			// A field of any other class type, even one marked Serializable, keeps the new
			// instance's value. Unity copies the contents of such a serializable field into the
			// copy.
			if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			if (value == null) return false;
			Type element = Element(value.GetType());
			return element != null && (element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element));
		}

		private static Type Element(Type t) {
			if (t.IsArray) return t.GetElementType();
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return o != null && map.TryGetValue(o, out Object copy) ? copy : value;
			if (value is Array a) {
				Array na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
				return na;
			}
			if (value is IList list) {
				IList nl = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) nl.Add(Remap(item, map));
				return nl;
			}
			return value;
		}
	}
}
