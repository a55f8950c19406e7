/*
 * Asks whether to quit and reports the answer. Start localizes the labels and shows the popup with
 * an animation after half a second. Yes, No and Escape all close it, and half a second later
 * DestroyMe raises the quit event carrying mQuitAfterClose, then destroys the object.
 */
using UnityEngine;

public class RUSureQuitMessageCanvasScript : PopupBaseScript {

	/// <summary>
	/// Stays false unless Yes is pressed, so Escape closes the popup as a No.
	/// </summary>
	bool		mQuitAfterClose;
	
	// Use this for initialization
	void Start () {
		
		GeneralUtilsScript.ReplaceLocalizedText("RUSureText",								LangScript.getString("RUSURE_MESSAGE__RUSURE"));
		GeneralUtilsScript.ReplaceLocalizedText("NoButtonText",								LangScript.getString("RUSURE_MESSAGE__NO"));
		GeneralUtilsScript.ReplaceLocalizedText("YesButtonText",							LangScript.getString("RUSURE_MESSAGE__YES"));
		
		
		gameObject.SetActive(false);
		Invoke("ShowMe", 0.5f);


        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);
		mPopupStartTime					= Time.time;
	}
	
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			ClosePopup();
		}
	}
	
	public static void ShowPopup() {
		Instantiate( Resources.Load("RUSureQuitMessageCanvas", typeof( GameObject ) ) );
	}
	
	void ShowMe() {
		gameObject.SetActive(true);
		
		gameObject.GetComponent<Animator>().Play("RUSureQuitMessageShowAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
	}
	
	void ClosePopup() {
		// Once DestroyMe is scheduled, further closes return early, so Escape after a button press
		// does not replay the animation, the sound or the timing report.
		if (IsInvoking("DestroyMe")) {
			return;
		}
		gameObject.GetComponent<Animator>().Play("RUSureQuitMessageHideAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
		
		Invoke("DestroyMe", 0.5f);


        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(name, (long)(Time.time - mPopupStartTime));
	}
	
	void DestroyMe() {

		// The event is raised before Destroy, with the answer boxed as a bool payload.
		Singleton<EventManagerScript>.Instance.TriggerEvent("event__quitAfterClose", mQuitAfterClose);
		
		Destroy(gameObject);
	}
	
	
	public void OnUIYesButtonPressed() {
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);

        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__YES);

		mQuitAfterClose									= true;

		ClosePopup();
	}

	
	public void OnUINoButtonPressed() {
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
		
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__NO);
		
		mQuitAfterClose									= false;
		
		ClosePopup();
	}
}
