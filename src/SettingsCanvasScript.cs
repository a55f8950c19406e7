/*
 * Drives a pull-down settings panel hung on a rope. The panel's anchored y runs from 710 (closed,
 * at rest) down to 0 (fully open), with 840 as an off-screen spot above. Rope drag handlers move
 * the panel directly and, on release, set up a timed eased snap that Update plays out. The close
 * button, Escape key, upward swipe and rope click reuse the same animation fields. The open flag
 * changes only when an animation ends, and two pending flags let the About screen or the
 * more-games list run after a close finishes. A dark backdrop's alpha tracks the panel position
 * throughout.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsCanvasScript : MonoBehaviour
{
/////////////////////////////////////////////////////////////////////////////////
// Private Class Members
/////////////////////////////////////////////////////////////////////////////////
#region Local Members

    private static float MAX_SETTINGS_Y = 710f;

	private static float MIN_SETTINGS_Y = 0; 

	private static float OFF_STAGE_POSITION = 840f;

	/// <summary>
	/// Release threshold: a drag let go below y 500 snaps open, and one at or above it snaps back
	/// closed.
	/// </summary>
	private static float SETTING_OPEN_VALUE = 500f;

	/// <summary>
	/// Speed in anchored units per second for every snap, so durations scale with distance: 710
	/// units take about 0.65 s.
	/// </summary>
	private static float SETTINGS_CLOSE_SPEED = 1100;



	private RectTransform mRopeImageRT;


	private RectTransform mSettingsImageRT;

	private Image mSettingsBKPanel;

    private Button mPurchaseRestoreButton;

    private GameObject mSettingsButtons;
	private GameObject mMoreGames;

	

	/// <summary>
	/// Rest y read at Start; drag offsets are added to this value, not to where the panel currently
	/// sits.
	/// </summary>
	private float mOriginalYSettingsPosition;

	private float mMouseDragStartYPosition;


	/// <summary>
	/// Countdown for the running snap; any value above 0 means an animation is playing and blocks
	/// rope dragging.
	/// </summary>
	private float mSettingsAnimationCurrentMoveTime;

	private float mSettingsAnimationTotalMoveTime;

	private float mSettingsAnimationFinalPosition;

	private float mSettingsAnimationStartPosition;

	/// <summary>
	/// Start minus final y, so one eased formula works in both directions: +710 for a full open and
	/// -710 for a full close.
	/// </summary>
	private float mSettingsAnimationMoveRange;


	private bool mSettingsAreOpen = false;

	public bool SettingsAreOpen
	{ get{return mSettingsAreOpen;} set{mSettingsAreOpen = value;} }


	private Vector2 mFirstPressPos; 


	private bool mTextesAreUpdated = false;

	/// <summary>
	/// Set by the About and more-games buttons, then checked and cleared in Update once the close
	/// animation lands.
	/// </summary>
	private bool mShowAboutScreenAfterClose = false;
	private bool mShowMoreGamesAfterClose = false;

	/// <summary>
	/// Seconds left in the first-run bounce that drops the panel from off-screen to its rest spot;
	/// 0 means no bounce is running.
	/// </summary>
	private float mFirstTimeShowTime;


    #endregion Local Members

    /////////////////////////////////////////////////////////////////////////////
// Unity Monobehaviour Overloading
/////////////////////////////////////////////////////////////////////////////////
#region Unity Monobehaviour
	private void Start()
	{
        Destroy (GameObject.Find ("RestorePurchaseButton"));
        Destroy(GameObject.Find("Game5Button"));
        Destroy(GameObject.Find("Game6Button"));
		
		mMoreGames = GameObject.Find ("MoreGamesContainer");
        mSettingsButtons = GameObject.Find("SettingButtonsContainer");
		mMoreGames.SetActive (false);


		mSettingsImageRT = GameObject.Find("SettingsImage").transform as RectTransform;
	
		mRopeImageRT = GameObject.Find("RopeImage").transform as RectTransform;
		mOriginalYSettingsPosition = mSettingsImageRT.anchoredPosition.y;

		mSettingsBKPanel = GameObject.Find("SettingsBKPanel").GetComponent<Image>();



		// When the rope has never been used, or no player data is loaded, the panel is parked
		// off-screen and a bounce-in is scheduled 1.5 s later.
		if (Singleton<GameManager>.Instance.playerData != null)
		{

			if (Singleton<GameManager>.Instance.playerData.general.usedSettingsRope == false)
			{
				mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, OFF_STAGE_POSITION);


				Invoke("ShowEffectFirstTimeDelayed", 1.5f);
			}
		}
		else
		{
			mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, OFF_STAGE_POSITION);
			
			
			Invoke("ShowEffectFirstTimeDelayed", 1.5f);
		}




	}

	private void ShowEffectFirstTimeDelayed()
	{

		// Starting the countdown is all that is needed, because Update runs the bounce while it is
		// above 0.
		mFirstTimeShowTime = AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME;

	}

	public void UpdateTexts()
	{
		GeneralUtilsScript.ReplaceLocalizedText("SettingsContactUsText", LangScript.getString("SETTINGS__CONTACT_US"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsRestorePText", LangScript.getString("SETTINGS__RESTORE_PURCHASE"));
		GeneralUtilsScript.ReplaceLocalizedText("SettingsLikeUsFBText", LangScript.getString("SETTINGS__LIKE_US_FB"));
		GeneralUtilsScript.ReplaceLocalizedText("SettingsGPGText", LangScript.getString("SETTINGS__GOGGLE_PLAY_GAMES"));
		GeneralUtilsScript.ReplaceLocalizedText("SettingsGetMoreGamesText", LangScript.getString("SETTINGS__MORE_GAMES"));
		GeneralUtilsScript.ReplaceLocalizedText("SettingsAboutText", LangScript.getString("SETTINGS__ABOUT"));
		GeneralUtilsScript.ReplaceLocalizedText("SettingsAppInviteText", LangScript.getString("SETTINGS__FB_APP_INVITE"));


		// The invite button is removed when the Facebook SDK isn't initialized.
		if (Facebook.Unity.FB.IsInitialized == false)
		{
			Debug.Log ("Taking off the invite friends button because FB is not initialized");
			Destroy(GameObject.Find ("FBAppInvite"));
		}


		mTextesAreUpdated = true;
	}
	
	private void Update()
	{



		if (mFirstTimeShowTime > 0)
		{

			mFirstTimeShowTime -= Time.deltaTime;

			if (mFirstTimeShowTime < 0)
			{
				mFirstTimeShowTime = 0;
			}

			// t falls from 1 to 0 over the show time. yMovement is 840 when the eased value is 1
			// and 710 when it is 0; an eased 0.5 gives 840 - 130*0.5 = 775.
			float t = mFirstTimeShowTime/AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME;
			float testTime = (float)Easing.BounceEaseIn(t, 0, 1, 1);
			float yMovement = OFF_STAGE_POSITION - (OFF_STAGE_POSITION-MAX_SETTINGS_Y)  *(1-testTime);
			
			mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, yMovement);

		}



		// Close settings by pressing the Escape key of the keyboard
		if ((Input.GetKeyDown(KeyCode.Escape)) && (SettingsAreOpen))
		{
			OnSettingsClosePressed();

		}

	
		// Plays the snap set up by OnRopeDragEnd, OnSettingsClosePressed or OnSettingsOpen. The
		// frame that reaches 0 still falls through and positions the panel with t = 0.
		if (mSettingsAnimationCurrentMoveTime > 0)
		{

			mSettingsAnimationCurrentMoveTime -= Time.deltaTime;
			
			if (mSettingsAnimationCurrentMoveTime <= 0)
			{
				mSettingsAnimationCurrentMoveTime = 0;
				
				// Open is decided only by where the animation ended, so a snap back to 710 leaves
				// settings closed.
				SettingsAreOpen = mSettingsAnimationFinalPosition == MIN_SETTINGS_Y;

				Debug.Log("mSettingsAreOpen: " + SettingsAreOpen);

				if (SettingsAreOpen == false)
				{
					// Stops the dark backdrop from catching clicks once closed; OnRopeDragStart
					// turns it back on.
					mSettingsBKPanel.raycastTarget = false;


					if (mShowAboutScreenAfterClose == true)
					{
						mShowAboutScreenAfterClose = false;
					
						GameObject.Find("OpeningScreen").GetComponent<OpeningScreenManager>().OnUIAboutPressed();
					
					}
					else if (mShowMoreGamesAfterClose == true)
					{
						mShowMoreGamesAfterClose = false;
						mMoreGames.SetActive (true);
                        mSettingsButtons.SetActive(false);

						// The open flag is already false here, so this reopens the panel, now
						// showing the more-games list instead of the buttons.
						OnSettingsOpen();
					}
					else
					{
						// A plain close resets the panel contents, so the next open shows the
						// settings buttons.
						mMoreGames.SetActive (false);
                        mSettingsButtons.SetActive(true);
					}
				}


			}

			
			float t = mSettingsAnimationCurrentMoveTime/mSettingsAnimationTotalMoveTime;
			
			float timeNEW = (float)Easing.ExpoEaseIn(t, 0, 1, 1);
			
			// With start 710 and range 710, an eased value of 0.25 puts the panel at 710 -
			// 710*0.75 = 177.5.
			float newValue = (mSettingsAnimationStartPosition - (mSettingsAnimationMoveRange * (1-timeNEW)));
			
			mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, newValue);
			

			

			// Backdrop alpha is 0.75 when fully open at y 0 and 0 at y 710; y 355 gives 0.375.
			float scalingFactor = 1 - ((mSettingsImageRT.anchoredPosition.y-MIN_SETTINGS_Y)/(MAX_SETTINGS_Y-MIN_SETTINGS_Y));
			mSettingsBKPanel.color = new Color(0,0,0, scalingFactor*0.75f );
	
		}
		
		
		
		//Code for "swiping up" to close the settings
		
		if (SettingsAreOpen)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Records the press point so the release point in the next branch can be compared
				// with it.
				mFirstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
			}
			// Last touch position of the swipe
			
			else if (Input.GetMouseButtonUp(0))
			{
				Vector2 secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
				
				//create vector form the two points
				Vector2 currentSwipe = new Vector2(secondPressPos.x - mFirstPressPos.x, secondPressPos.y - mFirstPressPos.y);
				
				
				//normalize the 2d vector
				currentSwipe.Normalize();
				
				
				// After normalising, x between -0.5 and 0.5 with positive y means an upward swipe
				// within 30 degrees of vertical. A diagonal swipe of (0.7, 0.7) is ignored.
				if ((currentSwipe.y > 0) && (currentSwipe.x > -0.5f) && (currentSwipe.x < 0.5f))
				{
					OnSettingsClosePressed();
					
				}
				
			}
		}

	
	}
#endregion Unity Monobehaviour

/////////////////////////////////////////////////////////////////////////////////
// Private Methods
/////////////////////////////////////////////////////////////////////////////////
#region Private Methods
    public void OnContactUsButtonPressed()
	{
		SendEmailToContactUs();

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__CONTACT_US);
	}

    public void OnRestorePurchase() {
        // The listener is registered before the restore starts and is removed by
        // OnPurchaseRestoreResult, so each press handles one result event.
        Singleton<EventManagerScript>.Instance.StartListening("event__purchaseRestoreResut", this.OnPurchaseRestoreResult);
        Singleton<MyIAPManager>.Instance.RestoreTransactions();
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__RESTORE_PURCHASE);

    }
    
    private void OnPurchaseRestoreResult(object obj) {
        Singleton<EventManagerScript>.Instance.StopListening("event__purchaseRestoreResut", this.OnPurchaseRestoreResult);

        // The event payload is cast straight to bool, so any other payload type throws here.
        bool success = (bool)obj;

        if (success) {
            //Disable the purchase button
            mPurchaseRestoreButton.enabled = false;
            PopupMessageCanvasScript.ShowPopup(LangScript.getString("SETTINGS__PURCHASE_RESTORED"));
        } else {
            PopupMessageCanvasScript.ShowPopup(LangScript.getString("SETTINGS__ERROR_PURCHASE_RESTORE"));
        }

    }

	public void OnLIkeUsOnFBButton()
	{
		Application.OpenURL(AppConfigurationScript.FACEBOOK_LIKE_URL);
		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LIKE_US_FB);
	}

	public void OnGooglePlayGames()
	{
		//Authenticate if needed and check achievements

		if (Singleton<SocialServicesHelper>.Instance.IsAuthenticated()) {
			Singleton<SocialServicesHelper>.Instance.ShowAchievements();
		} else {
			Singleton<SocialServicesHelper>.Instance.SignIn(true);
		}

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__GOOGLE_PLAY_GAMES);
	}

    public void OnGetMoreGames()
    {

		// This only closes the panel and sets a flag; Update opens the more-games list after the
		// close animation ends.
		mShowMoreGamesAfterClose = true;
		OnSettingsClosePressed();

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__GET_MORE_GAMES);
    }

    public void OnAboutUs()
    {
		// The About screen is opened by Update once the close finishes, not here.
		mShowAboutScreenAfterClose = true;
		OnSettingsClosePressed();


		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__ABOUT_US);
    }

    public void OnAppInvite() {

		Singleton<FBUtils>.Instance.InviteFriends();

		Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__INVITE_FRIENDS);
    }




	private void SendEmailToContactUs()
	{

		string email = AppConfigurationScript.CONTACT_US_EMAIL;
		string subject = MyEscapeURL("TheOfficeQuest game contact us");
		
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject);


	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}




	public void OnRopeClick()
	{
		OnSettingsOpen();
	}



	
	public void OnRopeDragStart()
	{
		
		// Can't start the drag while animation is needed
		if (mSettingsAnimationCurrentMoveTime == 0)
		{
			mMouseDragStartYPosition = Input.mousePosition.y;
			mSettingsBKPanel.raycastTarget = true;
			
			if (mTextesAreUpdated == false)
			{
				UpdateTexts();
			}


			// Marking the rope as used and saving stops the first-run bounce on later launches.
			if (Singleton<GameManager>.Instance.playerData.general.usedSettingsRope == false)
			{
				Singleton<GameManager>.Instance.playerData.general.usedSettingsRope = true;
				Singleton<GameManager>.Instance.SaveData();
			}
		}
		
		
		
	}
	
	public void OnRopeDrag()
	{
		
		//Can't do re-drag while animation is needed
		if (mSettingsAnimationCurrentMoveTime == 0)
		{
			float dragDistanceY = Input.mousePosition.y - mMouseDragStartYPosition;
			
			// Pointer movement in screen pixels is added unscaled: dragging 200 down from 710
			// gives 510, then the result is clamped to 0..710.
			float newYPos = mOriginalYSettingsPosition + dragDistanceY;
			
			
			if (newYPos < MIN_SETTINGS_Y)
			{
				newYPos = MIN_SETTINGS_Y;
			}
			else if (newYPos > MAX_SETTINGS_Y)
			{
				newYPos = MAX_SETTINGS_Y;
			}
			
			
			mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, newYPos);
			
			float scalingFactor = 1 - ((mSettingsImageRT.anchoredPosition.y-MIN_SETTINGS_Y)/(MAX_SETTINGS_Y-MIN_SETTINGS_Y));
			mSettingsBKPanel.color = new Color(0,0,0, scalingFactor*0.75f );
			
			
		}
		
		
	}
	
	public void OnRopeDragEnd()
	{
		
		mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;
		
		
		// Release below 500 snaps open to 0, otherwise back to 710. Releasing at 330 gives
		// 330/1100 = 0.3 s to open.
		if (mSettingsImageRT.anchoredPosition.y < SETTING_OPEN_VALUE)
		{
			
			mSettingsAnimationTotalMoveTime = (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y)/SETTINGS_CLOSE_SPEED;
			
			mSettingsAnimationFinalPosition = MIN_SETTINGS_Y;
			
			
			
		}
		else
		{
			mSettingsAnimationTotalMoveTime = (MAX_SETTINGS_Y - mSettingsImageRT.anchoredPosition.y)/SETTINGS_CLOSE_SPEED;
			mSettingsAnimationFinalPosition = MAX_SETTINGS_Y;
		}
		
		
		mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
		
		
		mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;
		
		// Releasing exactly at 0 or 710 gives zero duration. A tiny nonzero time still lets Update
		// run one frame that sets the open flag, and it keeps the t division away from zero.
		if (mSettingsAnimationCurrentMoveTime == 0)
		{
			mSettingsAnimationTotalMoveTime = mSettingsAnimationCurrentMoveTime = 0.00001f;
		}
		
		
		
	}

	
	public void OnSettingsClosePressed()
	{
		
		// Ignored unless the open flag is set. That flag stays true until a close ends, so a
		// second press mid-close restarts the snap from the current y.
		if (SettingsAreOpen)
		{
			
			mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;
			
			mSettingsAnimationTotalMoveTime = (MAX_SETTINGS_Y - mSettingsImageRT.anchoredPosition.y)/SETTINGS_CLOSE_SPEED;
			
			mSettingsAnimationFinalPosition = MAX_SETTINGS_Y;
			
			
			mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
			
			
			mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;
			
		}
		
		
	}
	
	
	private void OnSettingsOpen()
	{
		
		if (!SettingsAreOpen)
		{
			
			
			mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;
			
			// From the rest y of 710 this takes 710/1100 ≈ 0.65 s.
			mSettingsAnimationTotalMoveTime = (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y)/SETTINGS_CLOSE_SPEED;
			
			mSettingsAnimationFinalPosition = MIN_SETTINGS_Y;
			
			
			mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
			
			
			mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;
			
			
		}
		
		
		
		
		
	}

	#endregion Private Methods


    #region More Games UI Handlers
	public void OnUIMoreGames1Pressed() {
		OnMoreGamesHelper(0);
	}

	public void OnUIMoreGames2Pressed() {
		OnMoreGamesHelper(1);
	}

	public void OnUIMoreGames3Pressed() {
		OnMoreGamesHelper(2);
	}

	public void OnUIMoreGames4Pressed() {
        OnMoreGamesHelper(3);
	}

	public void OnUIMoreGames5Pressed() {
        OnMoreGamesHelper(4);
	}

	public void OnUIMoreGames6Pressed() {
        OnMoreGamesHelper(5);
	}

	/// <summary>
	/// gameIndex 0..5 picks the link, and analytics gets the 1-based number, so button 3 sends
	/// BUTTON__MORE_GAMES plus "3".
	/// </summary>
	private void OnMoreGamesHelper(int gameIndex) { //0 to 5
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__MORE_GAMES + (gameIndex + 1).ToString());
        Application.OpenURL(Constants.MORE_GAMES_LINKS[gameIndex]);
	}

    #endregion

}
