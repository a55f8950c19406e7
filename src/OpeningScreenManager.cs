/*
 * Runs the opening menu. Start localizes labels and finds buttons, sound toggles and the version
 * text by object name. It also caches the canvases, hides About and the developer settings panel,
 * and then calls StartCommon. OnStartScreen shows either Play alone or Continue and New Game,
 * based on the saved last screen, syncs the sound toggles and subscribes to the opening movie's
 * stop event; OnPrepareToCloseScreen removes that subscription. About and Back both play the
 * movie's "close" sequence, and the canvases are swapped only when it stops. The quit and new-game
 * popups report back through named events, which are listened for before each popup is shown and
 * released in its handler.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpeningScreenManager : ScreenBaseScript {

	private GameObject mPlayButton = null;
	private GameObject mContinueButton = null;
	private GameObject mNewGameButton = null;

	private GameObject mSoundOnPressImage = null;
	private GameObject mSoundOffPressImage = null;
	private GameObject mAboutCanvas;
	private GameObject mOpeningCanvas;

	private GameObject mSettingsPanel;
	private GameObject mSettingsCanvas;
	private SettingsCanvasScript mSettingsCanvasScript;

	/// <summary>
	/// Counts presses on the settings control; the developer panel opens on exactly the fifth
	/// press, and the count is reset only in Start.
	/// </summary>
	private uint mDevSettingsCounter;

	/// <summary>
	/// Keeps Escape from opening a second quit popup and registering a second listener while one is
	/// already open.
	/// </summary>
	private bool mRUSureQuitMessageShowed = false;
	private bool mNewGameQuestionShown = false;

	void Start() {
		GeneralUtilsScript.ReplaceLocalizedText("PlayButtonText", LangScript.getString("OPEN_SCREEN__PLAY"));
		GeneralUtilsScript.ReplaceLocalizedText("ContinueButtonText", LangScript.getString("OPEN_SCREEN__CONTINUE_GAME"));
		GeneralUtilsScript.ReplaceLocalizedText("NewButtonText", LangScript.getString("OPEN_SCREEN__NEW_GAME"));

		GeneralUtilsScript.ReplaceLocalizedText("AboutBack", LangScript.getString("OPEN_SCREEN__BACK"));
		GeneralUtilsScript.ReplaceLocalizedText("DevelopmentTitle", LangScript.getString("OPEN_SCREEN__DEVELOPER_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("MusicTitle", LangScript.getString("OPEN_SCREEN__MUSIC_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("ArtTitle", LangScript.getString("OPEN_SCREEN__ART_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("PublisherTitle", LangScript.getString("OPEN_SCREEN__PUBLISHER_TITLE"));

		GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyButtonText", LangScript.getString("PRIVACY_POLICY__PRIVACY_BUTTON"));
		GeneralUtilsScript.ReplaceLocalizedText("LicenseAgreementButtonText", LangScript.getString("PRIVACY_POLICY__LICENSE_BUTTON"));

		mDevSettingsCounter = 0;

		// Fields whose object name is not found stay null. GetComponentsInChildren skips inactive
		// objects by default, so these buttons must be active when Start runs.
		Button[] lButtons = GetComponentsInChildren<Button>();
		for (int i = 0; i < lButtons.Length; ++i) {
			if (lButtons[i].gameObject.name == "PlayButton") {
				mPlayButton = lButtons[i].gameObject;
			} else if (lButtons[i].gameObject.name == "ContinueButton") {
				mContinueButton = lButtons[i].gameObject;
			} else if (lButtons[i].gameObject.name == "NewGameButton") {
				mNewGameButton = lButtons[i].gameObject;
			}
		}

		Image[] lImages = GetComponentsInChildren<Image>();
		for (int i = 0; i < lImages.Length; ++i) {
			if (lImages[i].gameObject.name == "SoundOnImage") {
				// Stores the image's parent, the pressable object that the sound handlers show and
				// hide.
				mSoundOnPressImage = lImages[i].gameObject.transform.parent.gameObject;
			}
			else if (lImages[i].gameObject.name == "SoundOffImage") {
				mSoundOffPressImage = lImages[i].gameObject.transform.parent.gameObject;
			}
		}

		Text[] lTexts = GetComponentsInChildren<Text>();
		for(int i = 0; i< lTexts.Length; ++i) {
			if (lTexts[i].gameObject.name == "VersionNumberText") {
				lTexts[i].text = LangScript.getString("OPEN_SCREEN__VERSION") + " " + Application.version;
			}
		}

		// GameObject.Find only finds active objects, so each canvas is looked up before it is
		// deactivated and is kept in a field for later toggling.
		mAboutCanvas = GameObject.Find("AboutCanvas");
		mAboutCanvas.SetActive(false);

		mOpeningCanvas = GameObject.Find("OpeningCanvas");

		mSettingsCanvas = GameObject.Find("SettingsCanvas");
		mSettingsCanvasScript = mSettingsCanvas.GetComponent<SettingsCanvasScript>();

		mSettingsPanel = GameObject.Find("SettingsPanel");
		mSettingsPanel.SetActive(false);

		StartCommon();

	}


	void Update() {
		// Escape does nothing while the new-game question or the privacy policy is showing.
		// Otherwise it closes About if that is open, or else opens the quit confirmation if
		// settings are closed.
		if (Input.GetKeyDown(KeyCode.Escape)) {

			if (mNewGameQuestionShown) {
				return;
			}

			if ( Singleton<ScreensManager>.Instance.PrivacyPolicyShown) {
				return;
			}

			if (mAboutCanvas.activeInHierarchy) {
				OnUIBackPressed();
			} else if (!mSettingsCanvasScript.SettingsAreOpen && !mRUSureQuitMessageShowed) {
				mRUSureQuitMessageShowed = true;
				// Listening starts before the popup is shown so that its close event cannot be
				// missed.
				Singleton<EventManagerScript>.Instance.StartListening("event__quitAfterClose", OnRUSurePopupClosed);
				RUSureQuitMessageCanvasScript.ShowPopup();
			}
		}
	}

	private void OnRUSurePopupClosed(object obj) {
		Singleton<EventManagerScript>.Instance.StopListening("event__quitAfterClose", OnRUSurePopupClosed);
		// The popup sends a bool, and true means quit; any other payload type would make this cast
		// throw.
		bool lQuitUI = (bool)obj;
		mRUSureQuitMessageShowed = false;
		if (lQuitUI) {
			Application.Quit();
		}
	}

	public override void OnStartScreen() {
		Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
		// A saved last screen of 0 means no progress, so only Play is offered; otherwise Play is
		// hidden and Continue and New Game remain.
		if (Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed == 0) {
			Debug.Log("Show only play option");
			mContinueButton.SetActive(false);
			mNewGameButton.SetActive(false);
		} else {
			mPlayButton.SetActive(false);
		}

		Singleton<AudioManager>.Instance.PlayBackgroundMusicScreen(-1);
		// If the developer panel is already visible when the screen starts, its buttons are wired
		// again.
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mSettingsPanel.activeSelf) {
			PrepareDevSettings();
		}
		mSoundOnPressImage.SetActive(Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		mSoundOffPressImage.SetActive(!Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);

		// Paired with the removal in OnPrepareToCloseScreen, so the handler does not keep toggling
		// canvases after this screen closes.
		Singleton<ScreensManager>.Instance.mOpeningMovie.on_stop_play += OnOpeningMovieStop;
	}

	public override void OnPrepareToCloseScreen() {
		Debug.Log("Preparing to close opening screen");

		// Clears the listeners that PrepareDevSettings added, under the same condition used when
		// wiring them.
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mSettingsPanel.activeSelf) {
			GameObject.Find("SettingsButton1").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton2").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton3").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton4").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton5").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton6").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton7").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton8").GetComponent<Button>().onClick.RemoveAllListeners();
		}

		Singleton<ScreensManager>.Instance.mOpeningMovie.on_stop_play -= OnOpeningMovieStop;

	}

	public void OnUIPlayPressed() {
		TurnOffAllMarks();

		// Seconds spent on this screen; the cast to long truncates, so 12.7 s is sent as 12.
		float lTimeOnScreen = Time.time - Singleton<GameManager>.Instance.screenTimeCounter;
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)lTimeOnScreen);
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__PLAY);
		SendScreenFinishedEvent(false);
		SendGameFlowEventWithCheck(AnalyticsUtils.OPENING_SCREEN__NEW_GAME);
	}

	public void OnUIContinuePressed() {
		TurnOffAllMarks();

		float lTimeOnScreen = Time.time - Singleton<GameManager>.Instance.screenTimeCounter;
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)lTimeOnScreen);

		//if continue in game.. turn off popups
		if (Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed == 27) {
			Singleton<GameManager>.Instance.screen26State.firstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen10State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen9State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen8State.WaterIsOpen = true;
			Singleton<GameManager>.Instance.screen8State.HatchIsOpen = true;
			Singleton<GameManager>.Instance.screen8State.InPipe = true;
			Singleton<GameManager>.Instance.screen8State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen7State.IsLeftDoorOpen = true;
			Singleton<GameManager>.Instance.screen7State.FirstTimeOnScreen = false;
			Singleton<GameManager>.Instance.screen7State.AlreadyGotScrewDriver = true;
		} else if (Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed == 10) {
			Singleton<GameManager>.Instance.screen10State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen9State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen8State.WaterIsOpen = true;
			Singleton<GameManager>.Instance.screen8State.HatchIsOpen = true;
			Singleton<GameManager>.Instance.screen8State.InPipe = true;
			Singleton<GameManager>.Instance.screen8State.FirstTimeOnScreen = false;

			Singleton<GameManager>.Instance.screen7State.IsLeftDoorOpen = true;
			Singleton<GameManager>.Instance.screen7State.FirstTimeOnScreen = false;
			Singleton<GameManager>.Instance.screen7State.AlreadyGotScrewDriver = true;
		}

		// Passes the saved last screen, unlike the Play and New Game paths, which call the
		// single-argument form.
		SendScreenFinishedEvent(false, Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed);
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__CONTINUE);
	}

	public void OnUINewGamePressed() {

		// Set before the popup appears so that Escape is ignored until OnNewGameQuestionClosed
		// clears it.
		mNewGameQuestionShown = true;
		Singleton<EventManagerScript>.Instance.StartListening("event_newGameQuestion", OnNewGameQuestionClosed);
		NewGameQuestionScript.ShowPopup();
	}

	private void OnNewGameQuestionClosed(object obj) {
		bool lStartNewGame = (bool)obj;
		mNewGameQuestionShown = false;
		// Released on every close so that the next time New Game is pressed, the listener is
		// registered only once.
		Singleton<EventManagerScript>.Instance.StopListening("event_newGameQuestion", OnNewGameQuestionClosed);
		if (lStartNewGame) {
			StartNewGame();
		}
	}

	/// <summary>
	/// Follows the Play path, but without the game-flow event and with the New Game button label.
	/// </summary>
	private void StartNewGame() {
		TurnOffAllMarks();

		float lTimeOnScreen = Time.time - Singleton<GameManager>.Instance.screenTimeCounter;
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)lTimeOnScreen);
		SendScreenFinishedEvent(false);
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__NEW_GAME);
	}

	/// <summary>
	/// Pressing the visible "on" control turns sound off: it swaps the two controls, saves the
	/// setting at once and stops music.
	/// </summary>
	public void OnUISoundOnPressed() {
		mSoundOnPressImage.SetActive(false);
		mSoundOffPressImage.SetActive(true);
		Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled = false;
		Singleton<GameManager>.Instance.SaveData();
		Singleton<AudioManager>.Instance.StopBackgroundMusic();
	}

	/// <summary>
	/// The reverse of OnUISoundOnPressed: it re-enables sound, saves the setting and restarts
	/// background music with the same -1 argument used in OnStartScreen.
	/// </summary>
	public void OnUISoundOffPressed() {
		mSoundOnPressImage.SetActive(true);
		mSoundOffPressImage.SetActive(false);
		Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled = true;
		Singleton<GameManager>.Instance.SaveData();
		Singleton<AudioManager>.Instance.PlayBackgroundMusicScreen(-1);
	}

	public void OnUIAboutPressed() {
		Singleton<AnalyticsUtils>.Instance.SendScreenEvent("About");
		// Only plays the closing animation; OnOpeningMovieStop does the actual canvas swap when
		// the animation ends.
		Singleton<ScreensManager>.Instance.mOpeningMovie.setSequence("close");
	}

	public void OnUIBackPressed() {
		// Identical to About apart from analytics, because the swap in OnOpeningMovieStop is a
		// toggle and the same call switches back.
		Singleton<ScreensManager>.Instance.mOpeningMovie.setSequence("close");
	}

	private void OnOpeningMovieStop(GAFInternal.Core.IGAFMovieClip movieClip) {
		// Only the end of the "close" sequence swaps canvases; the end of "open" is ignored, so
		// the two sequences do not loop.
		string lStringName = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());
		if (lStringName == "close") {
			mAboutCanvas.SetActive(!mAboutCanvas.activeInHierarchy);
			mOpeningCanvas.SetActive(!mOpeningCanvas.activeInHierarchy);
			// This reads About's state after it was toggled above, so settings are shown exactly
			// when About is hidden. For example, going from the menu to About leaves About active
			// and both the opening and settings canvases inactive.
			mSettingsCanvas.SetActive(!mAboutCanvas.activeInHierarchy);

			Singleton<ScreensManager>.Instance.mOpeningMovie.setSequence("open");
		}

	}

	public void OnUIShowSettings() {
		mDevSettingsCounter++;
		// Uses == rather than >=, so only the fifth press opens and wires the panel; later presses
		// do nothing.
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mDevSettingsCounter == 5) {
			mSettingsPanel.SetActive(true);
			PrepareDevSettings();
		}

	}

	public void OnUILicenseAgreementButtonPressed() {
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LICENSE_AGREEMENT);
		Application.OpenURL(AppConfigurationScript.LICENCE_AGREEMENT_URL);
	}

	public void OnUIPrivayPolicyButtonPressed() {
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__PRIVACY_POLICY);
		Application.OpenURL(AppConfigurationScript.PRIVACY_POLICY_UTL);
	}

	private void PrepareDevSettings() {
		// Each developer button jumps straight to a fixed screen index through SetScreen, with
		// both flags false.
		GameObject.Find("SettingsButton1").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(2, false, false);
		});
		GameObject.Find("SettingsButton2").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(3, false, false);
		});
		GameObject.Find("SettingsButton3").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(4, false, false);
		});
		GameObject.Find("SettingsButton4").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(5, false, false);
		});
		GameObject.Find("SettingsButton5").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(6, false, false);
		});
		GameObject.Find("SettingsButton6").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(8, false, false);
		});
		GameObject.Find("SettingsButton7").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(28, false, false);
		});
		GameObject.Find("SettingsButton8").GetComponent<Button>().onClick.AddListener(() =>
		{
			Singleton<ScreensManager>.Instance.SetScreen(34, false, false);
		});
	}

	public void OnBuyPart2() {
		// Marks part 2 as bought and saves immediately, so the unlock is persisted before anything
		// else runs.
		Singleton<GameManager>.Instance.playerData.payment.part2Open = true;
        Singleton<GameManager>.Instance.SaveData();
    }
}
