using UnityEngine;

/// <summary>
/// The start object of every scene.
/// </summary>
public class GameStartScript : MonoBehaviour {

	void Start () {
		// The first call starts the game; a call after a scene load only resets the screen state,
		// so SetScreen shows the first screen of the newly loaded scene.
		Singleton<ScreensManager>.Instance.Initialize();
	}
}
