using UnityEngine;

/// <summary>
/// One arrow hint of a screen: it is armed when the screen enters screenState, and shown on obj
/// once enableTime seconds have passed (see ScreenBaseScript).
/// </summary>
public class HintDataVO {

	public enum STATE {
		NotInitialized		= 0,
		WaitingForActivation,
		Active,
	}

	public enum TYPE {
		Regular			= 0,
		Rounded,
	}

	public STATE		state = STATE.NotInitialized;
	public TYPE			type = TYPE.Regular;

	// the screen state the hint belongs to
	public string		screenState;

	// the object the arrow points at
	public GameObject	obj;

	// seconds from arming to showing
	public float		enableTime;

	// Time.time when the hint was armed
	public float		timeCounter;

	// arrow placement relative to obj, in world units and degrees
	public float		xOffset;
	public float		yOffset;
	public float		angle;
}
