/*
 * Sets the main camera's orthographic size from a fixed width and the aspect ratio.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		Debug.Log("Screen aspect ratio: " + Camera.main.aspect);


		Camera.main.orthographicSize = (Constants.SCREEN_WIDTH / 200.0f) / Camera.main.aspect;
	}
}
