/*
 * Shows a text message popup from the PopupMessageCanvas prefab. ShowPopup sets the text before
 * Start runs, and Start hides the canvas and shows it with an animation after a quarter second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMessageCanvasScript : PopupBaseScript {
	
	private Text mMessageTextComponent;
	
	public string messageText;
	
	// Use this for initialization
	void Start () {
		
		mMessageTextComponent	= this.GetComponentInChildren<Text>();
		
		mMessageTextComponent.text = messageText;
		
		gameObject.SetActive(false);
		Invoke("ShowMe", 0.25f);


        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);

		mPopupStartTime					= Time.time;
	}
	
	void ShowMe() {
		gameObject.SetActive(true);
		
		// The text is assigned again here, so a message set after Start still appears.
		mMessageTextComponent.text = messageText;
		
		
		gameObject.GetComponent<Animator>().Play("PopupMessageCanvasShowMessageAnimation");
	}
	
	public static void ShowPopup(string message) {
		GameObject canvas = Instantiate( Resources.Load("PopupMessageCanvas", typeof( GameObject ) ) ) as GameObject;
		canvas.GetComponent<PopupMessageCanvasScript>().messageText = message;
	}
	
	/// <summary>
	/// Destroys the whole popup; nothing else in this class removes it.
	/// </summary>
	public void ShowAnimationFinished() {
		Destroy(gameObject);
	}
}
