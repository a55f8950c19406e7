// Stand-in for the Unity engine's rendering side: Screen, Camera, Animator, Sprite and TextAsset.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Screen {
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public class Camera : Behaviour {
		/// <summary>The first active Camera.</summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Orthographic: the screen's height spans 2 * orthographicSize world units around the camera's position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 center = transform.position;
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			return new Vector3(center.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				center.y + (position.y - Screen.height / 2f) * unitsPerPixel,
				center.z + position.z);
		}
	}

	/// <summary>Plays nothing: remembers the state last asked for on each layer.</summary>
	public class Animator : Behaviour {
		private readonly SortedDictionary<int, string> mStates = new SortedDictionary<int, string>();

		/// <summary>Layer -1 (not given) is layer 0.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			mStates[layer < 0 ? 0 : layer] = stateName;
		}

		internal override string Describe() {
			return "Animator " + (mStates.Count == 0 ? "(no state)" : string.Join(" ", mStates.Select(s => "layer" + s.Key + "=" + s.Value)));
		}
	}

	public class Sprite : Object {
		internal Sprite(string name) { this.name = name; }
	}

	public class TextAsset : Object {
		public string text { get; private set; }

		internal TextAsset(string name, string text) { this.name = name; this.text = text; }
	}
}
