/*
 * Reports game events to two analytics back ends at once: each Send method builds a GameAnalytics
 * design event whose id is its fields joined with colons, then sends a Unity Analytics custom
 * event carrying the same facts as a dictionary. Most payloads also carry the app version, the
 * platform and, where added, the sound setting and the player's AB number, all read from
 * GameManager's playerData when the call is made. The version is parsed lazily into one field
 * shared by every Send method. The static fields are fixed strings and step numbers that callers
 * pass in as event values. SendGameFlowEventWithCheck wraps SendGameFlow so that a screen step is
 * reported only the first time playerData marks it, and saves player data after that mark.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Analytics;

public class AnalyticsUtils : Singleton<AnalyticsUtils> {

	/// <summary>
	/// The BUTTON strings are plain values: whatever is passed to SendButtonClicked as buttonname
	/// is embedded in the design-event id and in the "button" field, so editing a label's text
	/// starts a new series in both back ends.
	/// </summary>
	public static string BUTTON__PLAY 			= "play";
	public static string BUTTON__CONTINUE		= "Continue";
	public static string BUTTON__NEW_GAME 		= "new game";
	public static string BUTTON__YES 			= "Yes";
	public static string BUTTON__NO 			= "No";
	public static string BUTTON__CONTACT_US 	= "Contact us";
	public static string BUTTON__RATE_US 		= "Rate us";
	public static string BUTTON__ASK_LATER 		= "Ask me later";
	public static string BUTTON__NEVER_AGAIN	= "Never show again";
	public static string BUTTON__LICENSE_AGREEMENT = "License agreement";
	public static string BUTTON__AGREE			= "Agree";
	public static string BUTTON__PRIVACY_POLICY	= "privacy policy";
	public static string BUTTON__MAIN_MENU		= "Main Menu";
	public static string BUTTON__BUY			= "Buy";
	public static string BUTTON__SEND_EMAIL		= "Sending email";
	public static string BUTTON_B_HINT			= "B Hint";
	public static string BUTTON_PIC_HINT		= "Pic Hint";
	public static string BUTTON__MORE_GAMES     = "MORE_GAMES";
	public static string BUTTON__RESTORE_PURCHASE  = "Restore purchase";
	public static string BUTTON__LIKE_US_FB        = "Like us FB";
	public static string BUTTON__GOOGLE_PLAY_GAMES = "Google play games";
	public static string BUTTON__GET_MORE_GAMES    = "more games";
	public static string BUTTON__ABOUT_US          = "about us";
	public static string BUTTON__INVITE_FRIENDS    = "invite friends";

	/// <summary>
	/// A step number on the opening screen, in the same small-number style as the FLOW ids below.
	/// </summary>
	public static int OPENING_SCREEN__NEW_GAME = 5;

	/// <summary>
	/// FLOW ids number the steps within one screen and restart for each screen, so a number alone
	/// is ambiguous: FLOW__SCREEN3__PUSH_BUTTON and FLOW__SCREEN5__ENABLE_FIRE_COFFEE are both 28.
	/// Reports pair the id with the screen name, and the first-time check pairs it with the screen
	/// index.
	/// </summary>
	public static int FLOW__INTRO_MOVIE__SKIP             = 5;
	public static int FLOW__SCREEN1__CLICK_FLOWER         = 5;
	public static int FLOW__SCREEN1__CLICK_RED_LIGHT      = 10;
	public static int FLOW__SCREEN1__TRY_TO_ESCAPE_RIGHT  = 15;
	public static int FLOW__SCREEN1__SMILING_AT_WOMAN     = 20;
	public static int FLOW__SCREEN2__GO_TO_LIGHT          = 5;
	public static int FLOW__SCREEN2__PRESS_RED_LIGHT      = 10;
	public static int FLOW__SCREEN2__GO_TO_TABLE          = 15;
	public static int FLOW__SCREEN2__TAKE_CUP             = 20;
	public static int FLOW__SCREEN2__FILL_WATER           = 25;
	public static int FLOW__SCREEN3__KICK_PINIYATA        = 5;
	public static int FLOW__SCREEN3__TAKE_BROOM           = 10;
	public static int FLOW__SCREEN3__BREAK_PINIYATA       = 15;
	public static int FLOW__SCREEN3__SWITCH_HAMMER        = 20;
	public static int FLOW__SCREEN3__BREAK_GLASS          = 25;
	public static int FLOW__SCREEN3__PUSH_BUTTON           = 28;
	public static int FLOW__SCREEN3__HIDE_IN_MACHINE      = 32;
	public static int FLOW__SCREEN3__CATCH_BY_BOSS        = 33;
	public static int FLOW__SCREEN3__ESCAPE_ROOM          = 37;
	public static int FLOW__SCREEN4__ORDER_ELEVATOR       = 5;
	public static int FLOW__SCREEN4__PLAY_RIDDLE          = 10;
	public static int FLOW__SCREEN4__RIDDLE_SOLVED        = 15;
	public static int FLOW__SCREEN5__TAKE_LIGHT_BOLB      = 5;
	public static int FLOW__SCREEN5__PIC_RIDDLE_OPEN      = 8;
	public static int FLOW__SCREEN5__WIN_PIC_GAME         = 11;
	public static int FLOW__SCREEN5__PIC_REMOVE           = 14;
	public static int FLOW__SCREEN5__SHOW_LOCKER          = 17;
	public static int FLOW__SCREEN5__SHOW_PIC_RIDDLE      = 20;
	public static int FLOW__SCREEN5__TAKE_PEPER_FROM_SAFE = 22;
	public static int FLOW__SCREEN5__TOOK_PEPPER_FROM_TABLE = 25;
	public static int FLOW__SCREEN5__ENABLE_FIRE_COFFEE   = 28;
	public static int FLOW__SCREEN5__MAKE_FIRE_COFFEE     = 30;
	public static int FLOW__SCREEN5__ENABLE_LOVE_COFFEE   = 31;
	public static int FLOW__SCREEN5__MAKE_LOVE_COFFEE     = 32;
	public static int FLOW__SCREEN5__START_FLY_GAME       = 35;
	public static int FLOW__SCREEN6__OPEN_BOOK         = 3;
	public static int FLOW__SCREEN6__TAKE_WORM         = 5;
	public static int FLOW__SCREEN6__SWITCH_PIG_COFFEE_FIRE = 7;
	public static int FLOW__SCREEN6__SWITCH_PIG_COFFEE_LOVE = 9;
	public static int FLOW__SCREEN6__TAKE_BIRD_HEAD       = 11;
	public static int FLOW__SCREEN6__OPEN_LIGHT           = 13;
	public static int FLOW__SCREEN6__PUT_LIGHT_BOLB       = 15;
	public static int FLOW__SCREEN6__FLY_OUT              = 17;
	public static int FLOW__SCREEN6__WORM_NEAR_BUNNY      = 19;
	public static int FLOW__SCREEN6__TAKE_CANDY           = 21;
	public static int FLOW__SCREEN6__TAKE_PEN             = 23;
	public static int FLOW__SCREEN6__CARROT_JUMP_DURING_FIRE = 26;
	public static int FLOW__SCREEN6__TOOK_LEAF           = 28;
	public static int FLOW__SCREEN6__SWITCH_PINEAPPLE_COFFEE_FIRE = 30;
	public static int FLOW__SCREEN6__SWITCH_PINEAPPLE_COFFEE_LOVE = 32;
	public static int FLOW__SCREEN6__BOARD_SWITCH         = 34;
	public static int FLOW__SCREEN7__KNOCK_ON_RIGHT_DOOR_NEED_PAPER = 3;
	public static int FLOW__SCREEN7__KNOCK_ON_RIGHT_DOOR  =  5;
	public static int FLOW__SCREEN7__OPEN_LEFT_DOOR       =  7;
	public static int FLOW__SCREEN7__FLUSH_EMPTY          = 10;
	public static int FLOW__SCREEN7__TOOK_SCREWSRIVER     = 13;
	public static int FLOW__SCREEN7__START_RIDDLE_GAME    = 20;
	public static int FLOW__SCREEN7__WON_RIDDLE_GAME      = 25;
	public static int FLOW__SCREEN8__OPEN_WATER           = 3;
	public static int FLOW__SCREEN8__HATCH_OPENED         = 10;
	public static int FLOW__SCREEN8__GOT_INTO_HATCH       = 15;
	/// <summary>
	/// Every ENTER id from here on is 5; only the screen they are sent from tells them apart.
	/// </summary>
	public static int FLOW__SCREEN9__ENTER       = 5;
	public static int FLOW__SCREEN10__ENTER      = 5;
	public static int FLOW__SCREEN11__ENTER      = 5;
	public static int FLOW__SCREEN11__PUT_WHEEL_IN  = 10;
	public static int FLOW__SCREEN11__START_WHEEL_GAME  = 15;
	public static int FLOW__SCREEN11__WON_WHEEL_GAME    = 20;
	public static int FLOW__SCREEN12__ENTER      = 5;
	public static int FLOW__SCREEN13__ENTER      = 5;
	public static int FLOW__SCREEN14__ENTER      = 5;
	public static int FLOW__SCREEN15__ENTER      = 5;
	public static int FLOW__SCREEN16__ENTER      = 5;
	public static int FLOW__SCREEN17__ENTER      = 5;
	public static int FLOW__SCREEN18__ENTER      = 5;
	public static int FLOW__SCREEN19__ENTER      = 5;
	public static int FLOW__SCREEN20__ENTER      = 5;

	public static int FLOW__SCREEN21__ENTER      = 5;
	public static int FLOW__SCREEN22__ENTER      = 5;
	public static int FLOW__SCREEN23__ENTER      = 5;
	public static int FLOW__SCREEN24__ENTER      = 5;
	public static int FLOW__SCREEN25__ENTER      = 5;
	public static int FLOW__SCREEN26__ENTER      = 5;
	public static int FLOW__SCREEN26__TOOK_TOILET_PAPER = 10;

	public static int FLOW__SCREEN27__ENTER      = 5;
	public static int FLOW__SCREEN27__PRESS_OWL_REGULAR = 8;
	public static int FLOW__SCREEN27__PRESS_OWL_TURNED  = 13;
	public static int FLOW__SCREEN27__TAKE_COIN = 18;

	public static int FLOW__SCREEN28__ENTER      = 5;
	public static int FLOW__SCREEN28__TAKE_STRING = 8;
	/// <summary>
	/// The VODO parts take consecutive ids 10 to 16, so their order can be read straight from the
	/// numbers.
	/// </summary>
	public static int FLOW__SCREEN28__VODO_PART1 = 10;
	public static int FLOW__SCREEN28__VODO_PART2 = 11;
	public static int FLOW__SCREEN28__VODO_PART3 = 12;
	public static int FLOW__SCREEN28__VODO_PART4 = 13;
	public static int FLOW__SCREEN28__VODO_PART5 = 14;
	public static int FLOW__SCREEN28__VODO_PART6 = 15;
	public static int FLOW__SCREEN28__VODO_PART7 = 16;
	public static int FLOW__SCREEN28__TAKE_SPOON = 24;
	public static int FLOW__SCREEN28__OPEN_TV = 26;

	public static int FLOW__SCREEN29__ENTER      = 5;
	public static int FLOW__SCREEN29__GAME_START_LEVEL1 = 10;
	public static int FLOW__SCREEN29__GAME_START_LEVEL2 = 11;
	public static int FLOW__SCREEN29__GAME_START_LEVEL3 = 12;
	public static int FLOW__SCREEN29__GAME_START_LEVEL4 = 13;
	public static int FLOW__SCREEN29__GAME_START_LEVEL5 = 14;

	public static int FLOW__SCREEN29__GAME_START_LEVEL6 = 15;

	public static int FLOW__SCREEN30__ENTER      = 5;
	public static int FLOW__SCREEN30__TOOK_REMOTE = 10;

	public static int FLOW__SCREEN31__ENTER      = 5;
	public static int FLOW__SCREEN31__TOOK_COIN1 = 10;
	public static int FLOW__SCREEN31__TOOK_SCISSORS = 12;
	public static int FLOW__SCREEN31__TOOK_COIN2 = 14;

	public static int FLOW__SCREEN32__ENTER      = 5;
	public static int FLOW__SCREEN32__START_GAME = 10;
	public static int FLOW__SCREEN32__WIN_GAME = 15;

	public static int FLOW__SCREEN33__ENTER      = 5;

	public static int FLOW__SCREEN34__ENTER      = 5;
	public static int FLOW__SCREEN34__TAKE_FLOWER      = 10;

	public static int FLOW__SCREEN35__ENTER      = 5;

	/// <summary>
	/// Cached Application.version as a float; 0 means "not parsed yet". The parse uses the
	/// invariant culture, so "1.5" gives 1.5 on any device locale. A version such as "1.2.3" is not
	/// a valid float, so TryParse fails and writes 0; the parse then runs again on every send and
	/// the reported version stays 0.
	/// </summary>
	private float   mVersion = 0.0f;

	/// <summary>
	/// The constructor is protected, so the single instance comes from
	/// Singleton&lt;AnalyticsUtils&gt;.Instance.
	/// </summary>
	protected AnalyticsUtils () {}

	/// <summary>
	/// Sends a flow event only once per screen and event id. The screen index is used for the
	/// once-only check and the screen name for the report, so both must refer to the same current
	/// screen when this is called.
	/// </summary>
	public void SendGameFlowEventWithCheck(int eventId, long param = 0) {
		// MarkFlowWithCheck returning true is treated as "not seen before"; on false nothing is
		// logged, sent or saved.
		if(Singleton<GameManager>.Instance.playerData.MarkFlowWithCheck(Singleton<ScreensManager>.Instance.currentScreen, eventId)) {
			Debug.Log("First time with this flow (screen index: " + Singleton<ScreensManager>.Instance.currentScreen +
				", eventId: " + eventId + ")");
			// The name sent is the current screen's object name, as a screen's own flow events send.
			AnalyticsUtils.Instance.SendGameFlow(Singleton<ScreensManager>.Instance.currentScreenName, eventId, param);
			// Player data is saved only after a new mark, so the mark is written to storage
			// without saving on every repeated step.
			Singleton<GameManager>.Instance.SaveData();
		}
	}

	/// <summary>
	/// Sends a screen-start event; the GameAnalytics id is "ScreenStart:" plus the name, for
	/// example "ScreenStart:Screen3".
	/// </summary>
	public void SendScreenEvent(string screenName){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ScreenStart:" + screenName);

		string eventName = "ScreenStart";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		// The version goes in as the parsed float, not the raw version string.
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Reports time spent on a screen. GameAnalytics gets the interval as a float value, Unity gets
	/// the raw long under "time"; above 16,777,216 the float can no longer hold every whole number
	/// exactly.
	/// </summary>
	public void SendScreenTiming(string screenName, long interval){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ScreenTime:" + screenName, (float)interval);

		string eventName = "ScreenTime";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		eventData.Add ("time", interval);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Builds the id "GameFlow:" + screen + ":" + eventId + ":" + param, so eventId 28 on Screen5
	/// with no param gives "GameFlow:Screen5:28:0"; param is always in the id, even when 0.
	/// </summary>
	public void SendGameFlow(string screenName, int eventId, long param = 0){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("GameFlow:" + screenName + ":" + eventId + ":" + param);

		string eventName = "GameFlow";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		eventData.Add ("eventId", eventId);
		eventData.Add ("param", param);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Reports a click count for a screen, as the design-event value and as "clicks" in the Unity
	/// payload.
	/// </summary>
	public void SendScreenClicks(string screenName, int clicks){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ScreenClicks:" + screenName, (float)clicks);

		string eventName = "ScreenClicks";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		eventData.Add ("clicks", clicks);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Each click is sent as a design event with value 1 under "ButtonClick:screen:button", so
	/// totals come from summing these events.
	/// </summary>
	public void SendButtonClicked(string screenName, string buttonname){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ButtonClick:" + screenName + ":" + buttonname, 1);

		string eventName = "ButtonClick";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		eventData.Add ("button", buttonname);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The bool is written into the id as "True" or "False", giving ids like
	/// "RiddleGameProgress:3:2:True". This payload has no "AB" or "name" field, unlike the screen
	/// events.
	/// </summary>
	public void SendRiddleGameProgress(string levelId, string riddleLevel, bool result){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("RiddleGameProgress:" + levelId + ":" + riddleLevel + ":" + result, 1);

		string eventName = "RiddleGameProgress";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("levelId", levelId);
		eventData.Add ("riddleLevel", riddleLevel);
		eventData.Add ("result", result);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The int level id is part of the design id, for example "LightsGameLevelStart:4"; the Unity
	/// payload has no AB field.
	/// </summary>
	public void SendLightsGameLevelStart(int levelId){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("LightsGameLevelStart:" + levelId, 1);

		string eventName = "LightsGameLevelStart";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("levelId", levelId);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Counterpart of SendLightsGameLevelStart, sent under "LightsGameLevelSuccess" with the same
	/// fields.
	/// </summary>
	public void SendLightsGameLevelSuccess(int levelId){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("LightsGameLevelSuccess:" + levelId, 1);

		string eventName = "LightsGameLevelSuccess";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("levelId", levelId);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Only the success flag goes into the GameAnalytics id ("ServerInit:True" or
	/// "ServerInit:False"); the error text and the elapsed time appear only in the Unity payload.
	/// </summary>
	public void SendServerInit(bool success, string errorStr, float time){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ServerInit:" + success);

		string eventName = "ServerInit";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("success", success);
		eventData.Add ("time", time);
		eventData.Add ("errorStr", errorStr);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Despite the method name, both back ends receive the event as "ServerSendEmail", keyed by the
	/// success flag, with the time only in the Unity payload.
	/// </summary>
	public void SendUserSentEmail(bool success, float time){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ServerSendEmail:" + success);

		string eventName = "ServerSendEmail";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("success", success);
		eventData.Add ("time", time);
		eventData.Add ("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The installer name is put into the GameAnalytics id as is, so each distinct name becomes its
	/// own event id.
	/// </summary>
	public void SendAndroidStonlen(string installerName){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("AndroidStonlen:" + installerName);

		string eventName = "AndroidStonlen";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("installerName", installerName);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Reports the group number passed in, not the ABNumber stored in player data, and the payload
	/// has no soundActive field.
	/// </summary>
	public void SendABTestingInit(int ABUser){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("ABUser:" + ABUser);

		string eventName = "ABUser";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("ABUser", ABUser);
		eventData.Add ("platform", Application.platform);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The Unity event name here is "BHint Activated:" including the trailing colon, so queries on
	/// the Unity side must use that exact text.
	/// </summary>
	public void SendBHIntActivated(string screenName){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("BHint Activated:" + screenName, 1);

		string eventName = "BHint Activated:";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
		eventData.Add ("name", screenName);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// The hint index is in both the design id ("Pic Hint Activated:screen:index") and the Unity
	/// payload.
	/// </summary>
	public void SendPicHIntActivated(string screenName, int hintIndex){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("Pic Hint Activated:" + screenName + ":" + hintIndex, 1);

		string eventName = "Pic Hint Activated:";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("hintIndex", hintIndex);
		eventData.Add ("name", screenName);
		Analytics.CustomEvent (eventName, eventData);
	}

	/// <summary>
	/// Records one boss-game attempt as "BossGameStat:try:level:True/False"; the Unity event name
	/// also ends with a colon.
	/// </summary>
	public void SendBossGameStat(int tryIndex, int level, bool result){
		if(this.mVersion == 0.0f) { float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out this.mVersion);}

		GameAnalytics.NewDesignEvent ("BossGameStat:" + tryIndex + ":" + level + ":" + result, 1);

		string eventName = "BossGameStat:";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add ("version", this.mVersion);
		eventData.Add ("platform", Application.platform);
		eventData.Add ("tryIndex", tryIndex);
		eventData.Add ("level", level);
		eventData.Add ("result", result);
		Analytics.CustomEvent (eventName, eventData);
	}
}
