/*
 * Shows the privacy and license popup. Start fills the localized labels, hides the canvas and
 * brings it in with an animation after one second. Accepting plays the exit animation, reports the
 * click and the time shown, raises the privacy-closed event at once and destroys the popup a
 * second later. The two link buttons open configured pages through Application.OpenURL and leave
 * the popup open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class PricavyPolicyScript : PopupBaseScript {

	// Use this for initialization
	void Start () {
		
		GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyText",						LangScript.getString("PRIVACY_POLICY__TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("AgreeButtonText",							LangScript.getString("PRIVACY_POLICY__AGREE"));
		GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyButtonText",					LangScript.getString("PRIVACY_POLICY__PRIVACY_BUTTON"));
		GeneralUtilsScript.ReplaceLocalizedText("LicenseAgreementButtonText",				LangScript.getString("PRIVACY_POLICY__LICENSE_BUTTON"));

		
		gameObject.SetActive(false);
		Invoke("ShowMe", 1);


        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);

		mPopupStartTime					= Time.time;
	}
	
	
	public void OnUIAcceptButtonPressed() {
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
		
		gameObject.GetComponent<Animator>().Play("PrivacyPolicyCanvasPopIOutAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
		
		// Destruction waits one second, leaving time for the exit animation to play.
		Invoke("DestroyMe", 1);

        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__AGREE);

		// Time on screen is truncated to whole seconds, so 2.7 is reported as 2.
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(name, (long)(Time.time - mPopupStartTime));

        // The event goes out immediately, while the exit animation is still playing, not when the
        // object is destroyed.
        Singleton<EventManagerScript>.Instance.TriggerEvent("event_privacyPopupClosed", null);
	}
	
	void ShowMe() {
		gameObject.SetActive(true);
		
		gameObject.GetComponent<Animator>().Play("PrivacyPolicyCanvasPopInAnimation");
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
	}
	
	void DestroyMe() {
		Destroy(gameObject);
	}

	public void OnUILicenseAgreementButtonPressed() {
		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);


        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__LICENSE_AGREEMENT);
		
		Application.OpenURL (AppConfigurationScript.LICENCE_AGREEMENT_URL);
	}
	
	public void OnUIPrivayPolicyButtonPressed() {

		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
		
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__PRIVACY_POLICY);
		Application.OpenURL (AppConfigurationScript.PRIVACY_POLICY_UTL);
	}
}
