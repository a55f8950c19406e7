/*
 * A question popup that starts hidden and shows itself with an animation and sound half a second
 * after Start. Yes, No or Escape records the choice in mStartNewGame and calls ClosePopup, which
 * plays the hide animation. Half a second later, DestroyMe raises event_newGameQuestion with that
 * choice and destroys the popup. mClosing makes the first press the only one that counts.
 */
using UnityEngine;

/// <summary>
/// "Start a new game?" popup of the opening screen. Yes, No and Escape close it, then
/// "event_newGameQuestion" is raised with true for Yes, false otherwise.
/// </summary>
public class NewGameQuestionScript : PopupBaseScript {

	/// <summary>
	/// False unless Yes was the press that closed the popup.
	/// </summary>
	bool		mStartNewGame;
	/// <summary>
	/// Set once closing starts. Every input path checks it, so the event is raised at most once.
	/// </summary>
	bool		mClosing;

	// Use this for initialization
	void Start () {

		GeneralUtilsScript.ReplaceLocalizedText("NewGameQuestionText",						LangScript.getString("NEW_GAME_QUESTION__TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("NewGameNoButtonText",						LangScript.getString("NEW_GAME_QUESTION__NO"));
		GeneralUtilsScript.ReplaceLocalizedText("NewGameYesButtonText",						LangScript.getString("NEW_GAME_QUESTION__YES"));


		gameObject.SetActive(false);
		Invoke("ShowMe", 0.5f);


		Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);
		mPopupStartTime					= Time.time;
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && !mClosing) {
			// Escape is taken as No.
			mStartNewGame = false;
			ClosePopup();
		}
	}

	public static void ShowPopup() {
		Instantiate( Resources.Load("NewGameQuestionCanvas", typeof( GameObject ) ) );
	}

	void ShowMe() {
		gameObject.SetActive(true);

		gameObject.GetComponent<Animator>().Play("NewGameQuestionShowAnimation");

		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
	}

	void ClosePopup() {
		// a second press while the popup hides changes nothing
		if (mClosing) {
			return;
		}
		mClosing = true;

		gameObject.GetComponent<Animator>().Play("NewGameQuestionHideAnimation");

		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);

		// Listeners get the choice only when DestroyMe runs, 0.5 s after the hide starts.
		Invoke("DestroyMe", 0.5f);


		// The time is cut to whole seconds, so 2.8 s is sent as 2.
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(name, (long)(Time.time - mPopupStartTime));
	}

	void DestroyMe() {

		Singleton<EventManagerScript>.Instance.TriggerEvent("event_newGameQuestion", mStartNewGame);

		Destroy(gameObject);
	}


	public void OnUIYesButtonPressed() {
		if (mClosing) {
			return;
		}

		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__YES);

		mStartNewGame									= true;

		ClosePopup();
	}


	public void OnUINoButtonPressed() {
		if (mClosing) {
			return;
		}

		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON__NO);

		mStartNewGame									= false;

		ClosePopup();
	}
}
