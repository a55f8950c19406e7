/*
 * Runs the in-game pause panel and the two hint buttons (binocular and picture) beside it, keeping
 * their counters in step with the player data held by the GameManager singleton. Start looks up
 * every UI piece by name once. After that, public methods called from buttons or other screens
 * pause and resume play through Time.timeScale, toggle and save the sound setting, and spend
 * hints. Several methods check a cached reference for null, so a call made before Start only
 * stores a flag, which Start applies later. Update closes the pause on Escape and fades each hint
 * button between half and full opacity after its active state changes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class PauseMenuScript : MonoBehaviour {
	
	private enum HintTypeEnum {
		Binocular				= 0,
		Picture,
	}
	
	/// <summary>
	/// Picks which counter OnBuyPanelClosed adds to. As an enum field it starts as Binocular, the
	/// zero value, until something assigns it.
	/// </summary>
	private HintTypeEnum	mHintType;
	
	private GameObject 		mPausePanel;
	
	private Text 		mSoundText;
	private Image 		mSoundImage;
	private GameObject  mPausePressImage;
	
	private Sprite 		mSoundOnSprite;
	private Sprite 		mSoundOffSprite;
	
	private Text		mBHintText;
	private Text		mPicHintText;

	private Image		mPicHintImage;
	private Image 		mBHintImage;
	
	private String 		mSoundOnText;
	private String 		mSoundOffText;
	
    private Animator	mAnimator;

    private bool		mPicHintActivated;
	private bool 		mBHintActivated;

	/// <summary>
	/// Y positions read in Start. PrepareUIPlacements offsets from these rather than from the
	/// current position, so repeated calls never stack the shift.
	/// </summary>
	private float		mOriginalPicHintYPosition;
	private float 		mOriginalBHintYPosition;
	
	/// <summary>
	/// Last requested visibility of the hint buttons. ShowHintButtons can set it before Start, and
	/// Start then copies it onto the images and labels.
	/// </summary>
	private bool 		mHintButtonsVisible;
	
	/// <summary>
	/// Seconds left in each fade. Update counts them down, and they restart at HINT_ICONS_SHOW_TIME
	/// whenever the matching active state flips.
	/// </summary>
	private float 		mPicHintTimer;
	private float 		mBHintTimer;

	/// <summary>
	/// Set when pausing hid visible hint buttons, so OnContinuePressed shows them again only in
	/// that case.
	/// </summary>
	private bool		mNeedToReturnHintButtons;
	
	/// <summary>
	/// Holds the placement last asked for by PrepareUIPlacements, regular by default, so Start can
	/// apply a request that arrived before the transforms were cached.
	/// </summary>
	private bool		mPendingUIButtonsPlacementRegular = true;
	
	// Use this for initialization
	void Awake () {
		// Keeps this object alive across scene loads, so the panel and its cached references
		// persist between screens.
		DontDestroyOnLoad(this);
	}
	
	void Start () {

		this.mAnimator = GetComponent<Animator>();
	
        this.mSoundOnText	= LangScript.getString("PAUSE_MENU__SOUND_ON");
        this.mSoundOffText	= LangScript.getString("PAUSE_MENU__SOUND_OFF");
       
		GeneralUtilsScript.ReplaceLocalizedText("MenuText",						LangScript.getString("PAUSE_MENU__MAIN_MENU"));
		GeneralUtilsScript.ReplaceLocalizedText("ProgressNotSavedText",			LangScript.getString("PAUSE_MENU__SOME_CHANGES_MAY_NOT_BE_SAVED"));
		GeneralUtilsScript.ReplaceLocalizedText("ContinueText",					LangScript.getString("PAUSE_MENU__CONTINUE"));
		
        mBHintText					= GameObject.Find("BHintText"				).GetComponent<Text>( );
        mPicHintText				= GameObject.Find("PicHintText"				).GetComponent<Text>( );

		mPausePressImage				= GameObject.Find("PausePressImage"			);

        mBHintText.text				= Singleton<GameManager>.Instance.playerData.payment.bHintCount.ToString();
        mPicHintText.text			= Singleton<GameManager>.Instance.playerData.payment.picHintCount.ToString();
	
		mBHintImage					= GameObject.Find("BHintImage"				).GetComponent<Image>();
		mPicHintImage				= GameObject.Find("PicHintImage"			).GetComponent<Image>();

		// The starting anchored Y values are captured before PrepareUIPlacements can move the
		// buttons, so later calls always offset from the layout's own position.
		mOriginalPicHintYPosition	= mPicHintImage.gameObject.transform.GetComponent<RectTransform> ().anchoredPosition.y;
		mOriginalBHintYPosition		= mBHintImage.gameObject.transform.GetComponent<RectTransform> ().anchoredPosition.y;
		
		// Applies any visibility set by ShowHintButtons before Start. The flag is false by
		// default, so the hint buttons start hidden.
		mBHintImage.enabled			= mHintButtonsVisible;
		mPicHintImage.enabled		= mHintButtonsVisible;
		mBHintText.enabled			= mHintButtonsVisible;
		mPicHintText.enabled		= mHintButtonsVisible;
		
		this.mSoundOnSprite			= Resources.Load<Sprite>("sound_on");
		this.mSoundOffSprite		= Resources.Load<Sprite>("sound_off");
		
		this.mPausePanel			= GameObject.Find("PausePanel");
        this.mSoundText				= GameObject.Find("SoundText").GetComponent<Text>( );
        this.mSoundImage			= GameObject.Find("SoundImage").GetComponent<Image>( );

        // The label and icon follow the saved sound flag; OnSoundPressed repeats this after each
        // toggle.
        mSoundText.text				= Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled ? this.mSoundOnText : this.mSoundOffText;
        mSoundImage.sprite			= Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled ? this.mSoundOnSprite : this.mSoundOffSprite;
		
		PrepareUIPlacements(mPendingUIButtonsPlacementRegular);

		// The panel is hidden only after all the lookups, because GameObject.Find returns only
		// active objects and would miss children of an inactive panel.
		this.mPausePanel.SetActive(false);
	}

	/// <summary>
	/// Stores the requested placement. Once Start has cached the images, it sets each hint button's
	/// anchored Y to its original value, or to 55 units higher, and leaves x unchanged. For
	/// example, an original Y of -40 becomes 15 in the non-regular layout and returns to -40 when
	/// regular is requested again.
	/// </summary>
	public void PrepareUIPlacements(bool uiButtonsPlacementRegular) {
		mPendingUIButtonsPlacementRegular = uiButtonsPlacementRegular;
		
		// mBHintImage is null until Start, so an early call only records the flag for Start to
		// apply.
		if(mBHintImage != null) {
			RectTransform bHintTransform 	= mBHintImage.gameObject.transform	as RectTransform;
			RectTransform picHintTransform 	= mPicHintImage.gameObject.transform as RectTransform;
			if(uiButtonsPlacementRegular) {
				bHintTransform.anchoredPosition		= new Vector2(bHintTransform.anchoredPosition.x, 	mOriginalBHintYPosition);
				picHintTransform.anchoredPosition	= new Vector2(picHintTransform.anchoredPosition.x,	mOriginalPicHintYPosition);
			} else {
				bHintTransform.anchoredPosition		= new Vector2(bHintTransform.anchoredPosition.x,	mOriginalBHintYPosition 	+ 55f);
				picHintTransform.anchoredPosition	= new Vector2(picHintTransform.anchoredPosition.x,	mOriginalPicHintYPosition 	+ 55f);
			}
		}
	}


	// Update is called once per frame
	void Update () {


		// Escape acts as Continue only while the panel is shown, so it does nothing during normal
		// play.
		if (Input.GetKeyDown(KeyCode.Escape) && this.mPausePanel.activeSelf) {
			OnContinuePressed();
		}
		
#region UPDATE TIMERS
		// Time.deltaTime is scaled by Time.timeScale, so these fades freeze while the game is
		// paused.
		if(mBHintTimer > 0) {
			mBHintTimer = mBHintTimer - Time.deltaTime;
			if(mBHintTimer <= 0) {
				mBHintTimer = 0;
			}
			// The ratio of time left falls from about 1 to 0. Turning a hint on raises alpha from
			// 0.5 to 1 (1 - ratio/2), and turning it off lowers alpha from 1 to 0.5 (0.5 +
			// ratio/2). Halfway through, a ratio of 0.5 gives 0.75 in both cases. RGB channels are
			// kept.
			float timePassed = mBHintTimer / AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			
			if(mBHintActivated) {
				mBHintImage.color = new Color(mBHintImage.color.r, mBHintImage.color.g, mBHintImage.color.b, 1f - timePassed / 2); 
				mBHintText.color = new Color(mBHintText.color.r, mBHintText.color.g, mBHintText.color.b, 1f - timePassed / 2); 
			} else {
				mBHintImage.color = new Color(mBHintImage.color.r, mBHintImage.color.g, mBHintImage.color.b, 0.5f + timePassed / 2); 
				mBHintText.color = new Color(mBHintText.color.r, mBHintText.color.g, mBHintText.color.b, 0.5f + timePassed / 2); 
			}
		}

		if(mPicHintTimer > 0) {
			mPicHintTimer = mPicHintTimer - Time.deltaTime;
			// Clamping to zero makes the last frame land exactly on alpha 1 or 0.5, and the outer
			// check then stops further updates.
			if(mPicHintTimer <= 0) {
				mPicHintTimer = 0;
			}

			float timePassed = mPicHintTimer / AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			if(mPicHintActivated) {
				mPicHintImage.color = new Color(mPicHintImage.color.r, mPicHintImage.color.g, mPicHintImage.color.b, 1f - timePassed / 2); 
				mPicHintText.color = new Color(mPicHintText.color.r, mPicHintText.color.g, mPicHintText.color.b, 1f - timePassed / 2); 
			} else {
				mPicHintImage.color = new Color(mPicHintImage.color.r, mPicHintImage.color.g, mPicHintImage.color.b, 0.5f + timePassed / 2); 
				mPicHintText.color = new Color(mPicHintText.color.r, mPicHintText.color.g, mPicHintText.color.b, 0.5f + timePassed / 2); 
			}
		}
#endregion UPDATE TIMERS
	}

	/// <summary>
	/// Hides the hint buttons while paused and remembers to restore them. It then shows the panel,
	/// pauses all sounds and sets Time.timeScale to 0 so scaled time stops.
	/// </summary>
	public void OnPuasePressed() {
		if(mHintButtonsVisible) {
			mNeedToReturnHintButtons = true;
			ShowHintButtons(false);
		}
		
		this.mPausePanel.SetActive(true);

		Singleton<AudioManager>.Instance.PauseAllSounds();
		Time.timeScale			= 0;
	}

	public void OnSoundPressed() {
		// The flag is flipped and saved before the audio is changed, so the audio calls and labels
		// below see the stored setting.
		Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled = !Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled;
		
		Singleton<GameManager>.Instance.SaveData();
		
		if(!Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled) {
			Singleton<AudioManager>.Instance.PauseAllSounds();
			Singleton<AudioManager>.Instance.StopBackgroundMusic();
		} else {
			Singleton<AudioManager>.Instance.PlayBackgroundMusicScreen(-1);
		}

        mSoundText.text				= Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled ? this.mSoundOnText : this.mSoundOffText;
        mSoundImage.sprite			= Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled ? this.mSoundOnSprite : this.mSoundOffSprite;
	}
	
	public void OnMenuPressed() {
		// The time scale is restored before leaving; otherwise the next screen would start frozen.
		Time.timeScale			= 1;
		
		this.mPausePanel.SetActive(false);

		Singleton<ScreensManager>.Instance.GoToMainMenu();
	}

	public void OnContinuePressed() {
		Time.timeScale			= 1;
		this.mPausePanel.SetActive(false);

		Singleton<AudioManager>.Instance.ContinueAllSounds();
		
		// Only buttons hidden by pausing come back. If they were already hidden when pause was
		// pressed, they stay hidden.
		if(mNeedToReturnHintButtons) {
			mNeedToReturnHintButtons = false;
			ShowHintButtons(true);
		}
	}

	/// <summary>
	/// Does nothing unless SetPicHintActive has turned the picture hint on. Otherwise it logs the
	/// click, adds one to the stored picture hint count, saves, refreshes the label and hands
	/// control to ScreensManager.
	/// </summary>
	public void OnPicHintPressed() {

		if(mPicHintActivated) {

			Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON_PIC_HINT);


			Singleton<GameManager>.Instance.playerData.payment.picHintCount ++;

			Debug.Log ("Player used one b hint, total left: " + Singleton<GameManager>.Instance.playerData.payment.picHintCount);

			Singleton<GameManager>.Instance.SaveData();
			
			mPicHintText.text = Singleton<GameManager>.Instance.playerData.payment.picHintCount.ToString();
			
			Singleton<ScreensManager>.Instance.OnPicHintPressed();
		}
	}

	/// <summary>
	/// Always refreshes the counter label, but restarts the fade only when the state actually
	/// changes, so repeated calls with the same value leave a running fade alone. Calls made before
	/// Start are ignored entirely, since the label is still null.
	/// </summary>
	public void SetPicHintActive(bool isActive) {
		if(mPicHintText != null) {
			this.mPicHintText.text				= Singleton<GameManager>.Instance.playerData.payment.picHintCount.ToString();
			if(isActive && !mPicHintActivated) {
				mPicHintActivated				= true;
				mPicHintTimer					= AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			} else if(!isActive && mPicHintActivated) {
				mPicHintActivated				= false;
				mPicHintTimer					= AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			}
		}
	}
	
	/// <summary>
	/// Subscribes to the popup's close event before showing the popup, so the hint buttons come
	/// back when the popup is destroyed; they stay hidden meanwhile.
	/// </summary>
	public void	ShowPicHint(string screenName, int picHintIndex) {
		Singleton<EventManagerScript>.Instance.StartListening("event__pictureHintPopupClosed", OnPictureHintPopupClosed);
		ShowHintButtons(false);
		PictureHintCanvasScript.ShowPopup(picHintIndex);
	}
	
	private void OnPictureHintPopupClosed(System.Object obj) {
		// Unsubscribes first, so each ShowPicHint registration fires only once.
		Singleton<EventManagerScript>.Instance.StopListening("event__pictureHintPopupClosed", OnPictureHintPopupClosed);
		ShowHintButtons(true);
	}
	
	public void ShowHintButtons(bool bShow) {
		// The flag is stored even before Start so Start can apply it. After Start, all four images
		// and labels follow it together.
		mHintButtonsVisible				= bShow;
		
		if(mBHintImage != null) {
			mBHintImage.enabled				= mHintButtonsVisible;
			mPicHintImage.enabled			= mHintButtonsVisible;
			mBHintText.enabled				= mHintButtonsVisible;
			mPicHintText.enabled			= mHintButtonsVisible;
		}
	}

	/// <summary>
	/// Same flow as OnPicHintPressed for the binocular hint: ignored unless activated, then the
	/// count goes up by one, the data is saved, the label is refreshed and ScreensManager shows the
	/// hint.
	/// </summary>
	public void OnBinocularHintPressed() {

		if(mBHintActivated) {

			Singleton<AnalyticsUtils>.Instance.SendButtonClicked(name, AnalyticsUtils.BUTTON_B_HINT);
			
			Singleton<GameManager>.Instance.playerData.payment.bHintCount ++;

			Debug.Log ("Player used one b hint, total left: " + Singleton<GameManager>.Instance.playerData.payment.bHintCount);


			Singleton<GameManager>.Instance.SaveData();
			
			mBHintText.text = Singleton<GameManager>.Instance.playerData.payment.bHintCount.ToString();
			
			Singleton<ScreensManager>.Instance.ShowBinocularHint();
		}
	}
	
	/// <summary>
	/// Mirrors SetPicHintActive for the binocular button: the label always refreshes, and the fade
	/// restarts only on a real state change.
	/// </summary>
	public void SetBinocularHintActive(bool isActive) {
		if(mBHintText != null) {
			this.mBHintText.text				= Singleton<GameManager>.Instance.playerData.payment.bHintCount.ToString();
			if(isActive && !mBHintActivated) {
				mBHintActivated					= true;
				mBHintTimer						= AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			} else if(!isActive && mBHintActivated) {
				mBHintActivated					= false;
				mBHintTimer						= AppConfigurationScript.HINT_ICONS_SHOW_TIME;
			}
		}
	}

	
	/// <summary>
	/// Handles the buy panel's close event. It unsubscribes itself, restores the pause press image
	/// and the hint buttons, then reads the close result from the event payload.
	/// </summary>
	private void OnBuyPanelClosed(System.Object obj) {

		Singleton<EventManagerScript>.Instance.StopListening("event__buyPanelClosed", OnBuyPanelClosed);

		mPausePressImage.SetActive(true);
		
		ShowHintButtons(true);

		// The payload is unboxed to the enum, so a null or differently typed payload throws here,
		// after the UI has already been restored.
		HintsBuyCanvasScript.CloseResultEnum closeResult = (HintsBuyCanvasScript.CloseResultEnum)obj;
		// JustClose only re-reads both counters. AttemptToBuy adds one to the counter picked by
		// mHintType and saves. Any other result changes no counts.
		if(closeResult == HintsBuyCanvasScript.CloseResultEnum.JustClose) {
			this.mBHintText.text			= Singleton<GameManager>.Instance.playerData.payment.bHintCount.ToString();
			this.mPicHintText.text			= Singleton<GameManager>.Instance.playerData.payment.picHintCount.ToString();
		} else if((closeResult == HintsBuyCanvasScript.CloseResultEnum.AttemptToBuy)) {

			if(mHintType == HintTypeEnum.Binocular) {
				Singleton<GameManager>.Instance.playerData.payment.bHintCount += 1;
				Singleton<GameManager>.Instance.SaveData();

				this.mBHintText.text			= Singleton<GameManager>.Instance.playerData.payment.bHintCount.ToString();
				
			} else if(mHintType == HintTypeEnum.Picture) {
				Singleton<GameManager>.Instance.playerData.payment.picHintCount += 1;
				Singleton<GameManager>.Instance.SaveData();
				
				this.mPicHintText.text			= Singleton<GameManager>.Instance.playerData.payment.picHintCount.ToString();
				
			}
		}
	}
}
