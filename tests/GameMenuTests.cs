/*
 * Drives a game screen and its overlay menu through the Player's commands, checking pause, the
 * binocular and picture hints, tap feedback, flow events, finishing a screen, the last screen, the
 * DLC check and the part-two purchase. Open rewrites the Scene2 layout so its screens load as
 * MenuScreen, a test subclass of ScreenBaseScript. A test can then set the picture-hint index, see
 * what the base class hands back, and reach the base class's protected steps with the "call"
 * command. Each test saves a returning player, starts a scene and advances game time with waits.
 * It then reads the live data, the saved JSON or the stubs' reports.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuScreen : ScreenBaseScript
{
	public int PicHint;
	public int SelfHandled;
	public GameObject Pressed;

	void Start()
	{
		InitBaseScript();
		HandleMarksOnUI();
		// One hint, for state "Look", on the first UI element with enableTime 2; the tap test arms
		// it and finds the arrow hidden at 1.5 s and shown at 2.5 s.
		hintsData = new ArrayList { new HintDataVO { screenState = "Look", obj = mAllUIElements[0], enableTime = 2 } };
		StartCommon();
	}

	public override int GetPicHintIndex() => PicHint;
	public override void HandleSelfPicHint(int index) => SelfHandled = index;
	public override void OnUIPress(GameObject item) => Pressed = item;
	public void Finish(bool save = true, int next = -1) => SendScreenFinishedEvent(save, next);
	public void Arm() => HintManagerCheckState("Look");
	public void Flow() => SendGameFlowEventWithCheck(5);
	public void Ready() => HideOnGoingAnimation();
}

public class GameMenuTests : GameTest
{
	/// <summary>
	/// Captured when the test object is built and put back in Dispose, since tests change this
	/// static and it would otherwise carry into later tests in the same process.
	/// </summary>
	readonly int mMinTime = AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC;

	public override void Dispose()
	{
		AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC = mMinTime;
		AppConfigurationScript.SHOW_UI_MARKS = false;
		base.Dispose();
	}

	MenuScreen Open(Action<PlayerData> change = null)
	{
		SaveReturningPlayer(change);
		// Every " ScreenBaseScript" in the layout text becomes " MenuScreen", so Screen1, and
		// Screen2 when it opens, carry the test subclass.
		UseSceneLayout("Scene2", l => l.Replace(" ScreenBaseScript", " MenuScreen"));
		Start("Scene2");
		Do("wait 1");
		return On("Screen1");
	}

	static MenuScreen On(string name) => Find(name).GetComponent<MenuScreen>();

	static string Menu => Do("dump GameMenuCanvas(Clone)");

	static bool HintButtonsShown => Find("BHintImage").GetComponent<Image>().enabled && Find("PicHintImage").GetComponent<Image>().enabled;

	/// <summary>
	/// True when the value has at most two decimals, e.g. 2.5 passes and 2.537 does not.
	/// </summary>
	static bool Rounded(float seconds) => seconds == MathF.Round(seconds, 2);

	[Fact]
	public void PauseStopsTimeAndSoundsUntilContinueAndMainMenuKeepsTheResumePoint()
	{
		Open(d => d.general.lastScreenPlayed = 3);
		Do("click PausePressImage");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Reported("Audio: pause music_scene2"));
		Assert.False(HintButtonsShown);
		// Escape acts as Continue: time and music come back and the pause panel is gone.
		Do("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Reported("Audio: resume music_scene2"));
		Assert.True(HintButtonsShown);
		Assert.Null(Find("PausePanel"));
		Do("click PausePressImage");
		Do("click PauseSoundButton");
		Assert.False(Saved.general.mSoundsEnabled);
		Do("click PauseContinueButton");
		Assert.Equal(1f, Time.timeScale);
		Do("click PausePressImage");
		Do("click PauseMenuButton");
		Do("wait 3");
		Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
		Assert.NotNull(Find("OpeningScreen"));
		Assert.Equal(3, Saved.general.lastScreenPlayed);
	}

	[Fact]
	public void BinocularHintCountsAndCirclesTheActiveItemsForTheShowTimeAndPictureHintPopsUp()
	{
		MenuScreen screen = Open();
		screen.PicHint = 3;
		// Before Ready ends the ongoing animation, this click is not counted.
		Do("click BHintImage");
		Assert.Equal(0, Data.payment.bHintCount);
		Do("call Screen1 Ready");
		GameObject item2 = Find("UIItem2");
		item2.SetActive(false);
		Do("click BHintImage");
		Assert.Equal(1, Saved.payment.bHintCount);
		// A second click while the circles are up is not counted again: the count stays 1.
		Do("click BHintImage");
		Assert.Equal(1, Data.payment.bHintCount);
		Assert.Equal("BHintImage(Clone)", Find("UIItem1").transform.GetChild(0).name);
		Assert.Equal(0, item2.transform.childCount);
		Do("click UIItem1");
		Assert.True(Find("BHintImage").GetComponent<Image>().enabled);
		// The show time plus 0.6 s of margin, after which the circle is removed and the next click
		// counts, making 2.
		Do("wait " + (AppConfigurationScript.BINOCULAR_HINT_SHOW_TIME + 0.6f).ToString(CultureInfo.InvariantCulture));
		Assert.Equal(0, Find("UIItem1").transform.childCount);
		Do("click BHintImage");
		Assert.Equal(2, Saved.payment.bHintCount);

		Do("click PicHintImage");
		Do("wait 0.5");
		Assert.NotNull(Find("PictureHintCanvas(Clone)"));
		Assert.False(HintButtonsShown);
		Do("key Escape");
		Do("wait 1");
		Assert.Null(Find("PictureHintCanvas(Clone)"));
		Assert.True(HintButtonsShown);
		Assert.Equal(1, Saved.payment.picHintCount);
	}

	[Theory]
	[InlineData(999, false)]
	[InlineData(1000, true)]
	public void PictureHintFromTheSelfHandledBaseIdIsLeftToTheScreen(int index, bool selfHandled)
	{
		// 999 opens the game's picture-hint canvas; 1000 goes to HandleSelfPicHint instead and no
		// canvas appears, while SelfHandled stays 0 when that method is not called.
		MenuScreen screen = Open();
		screen.PicHint = index;
		Do("call Screen1 Ready");
		Do("click PicHintImage");
		Do("wait 0.5");
		Assert.Equal(selfHandled ? index : 0, screen.SelfHandled);
		Assert.Equal(selfHandled, Find("PictureHintCanvas(Clone)") == null);
	}

	[Fact]
	public void TapsGiveFeedbackAtTheTapArrowHintsWaitAndFlowEventsGoOutOnce()
	{
		MenuScreen screen = Open();
		// The numbers are the tap position, and the feedback image is placed there. A miss on the
		// background plays the bad-click animation; a hit on UIItem1 plays the good one and
		// reaches OnUIPress.
		Do("click BackgroundImage 100 200");
		Assert.Contains("layer1=BadUIClickAnimation", Menu);
		Assert.Equal(new Vector3(100, 200, 0), Find("BadClickImage").transform.position);
		Do("click UIItem1 50 60");
		Assert.Contains("layer1=GoodUIClickAnimation", Menu);
		Assert.Equal(new Vector3(50, 60, 0), Find("GoodUICircleImage").transform.position);
		Assert.Equal("UIItem1", screen.Pressed.name);

		Do("call Screen1 Arm");
		Do("wait 1.5");
		Assert.False(Find("HintArrowRegularArrow").GetComponent<Image>().enabled);
		Do("wait 1");
		Assert.True(Find("HintArrowRegularArrow").GetComponent<Image>().enabled);

		// Two flow calls for event 5 send one analytics event; the saved marks then hold "2:5".
		Do("call Screen1 Flow");
		Do("call Screen1 Flow");
		Assert.Equal(1, ReportCount("GameAnalytics: NewDesignEvent GameFlow:Screen1:5:0"));
		Assert.Contains("2:5", Saved.gameFlowMarks);

		// The two taps above give the click count of 2 reported on Finish.
		Do("call Screen1 Finish");
		Assert.True(Reported("GameAnalytics: NewDesignEvent ScreenClicks:Screen1 2"));
	}

	[Fact]
	public void FinishedScreenSavesTheResumePointAddsPlayTimeAndOpensTheNextWithTheCheckpoint()
	{
		AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC = 1;
		// Open's 1 s wait and this 1 s make about 2 s of play, over the 1 s minimum set above, so
		// the Facebook event goes out with value 1.
		Open();
		Do("wait 1");
		Do("call Screen1 Finish");
		Do("wait 1.5");
		Assert.Null(Find("Screen1"));
		Assert.NotNull(Find("Screen2"));
		Assert.Equal(3, Saved.general.lastScreenPlayed);
		Assert.InRange(Saved.general.totalGameTimePlayed, 1.9f, 2.2f);
		Assert.True(Reported("Facebook: LogAppEvent UserPlayedMinTime 1"));
		Assert.Contains("layer2=CheckPointNoTextAnimation", Menu);
	}

	[Fact]
	public void FinishFollowsTheNextIndexRoundsPlayTimeAndTellsFacebookOnce()
	{
		AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC = 2;
		// Finish(false) comes after about 1 s of play. The next screen opens as 3, but no resume
		// point or checkpoint is saved, and the time is under the 2 s minimum, so Facebook hears
		// nothing.
		Open().Finish(false);
		Do("wait 1.5");
		Assert.Equal(3, Screens.currentScreen);
		Assert.Equal(0, Saved.general.lastScreenPlayed);
		Assert.True(Rounded(Saved.general.totalGameTimePlayed));
		Assert.DoesNotContain("layer2", Menu);
		Assert.False(Reported("Facebook: LogAppEvent"));

		Do("wait 0.7");
		// After 2.2 s more, Screen2 finishes with next index 2, which becomes both the current
		// screen and the resume point, and the minimum is now reached.
		On("Screen2").Finish(true, 2);
		Do("wait 1.5");
		Assert.Equal(2, Screens.currentScreen);
		Assert.Equal(2, Saved.general.lastScreenPlayed);
		Assert.True(Rounded(Saved.general.totalGameTimePlayed));
		Assert.True(Saved.general.fbMinTimeEventSent);

		On("Screen1").Finish(false);
		Do("wait 1.5");
		Assert.Equal(1, ReportCount("Facebook: LogAppEvent"));
	}

	[Fact]
	public void LastScreenHidesTheOverlaysAndItsTapReturnsToTheMainMenu()
	{
		// A resume point of 36 continues into Screen35, where the overlays are removed and the end
		// button leads back to Scene1.
		SaveReturningPlayer(d => d.general.lastScreenPlayed = 36);
		Start();
		Do("wait 2");
		Do("click ContinueButton");
		Do("wait 4");
		Assert.Contains("EndScreenAnimation", Do("dump Screen35"));
		Assert.Null(Find("GeneralNoise"));
		Assert.Null(Find("black_strips"));
		Assert.Null(Find("GameMenuCanvas(Clone)"));
		Do("click EndScreenButton");
		Do("wait 3");
		Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
		Assert.NotNull(Find("OpeningScreen"));
	}

	[Fact]
	public void DlcCheckIsTrueFromScreenEightOnceAScreenHasStarted()
	{
		SaveReturningPlayer(d => d.general.lastScreenPlayed = 8);
		Assert.False(Screens.IsCurrentScreenAfterDLC());
		Start();
		Do("wait 2");
		Assert.False(Screens.IsCurrentScreenAfterDLC());
		Do("click ContinueButton");
		Do("wait 4");
		Assert.True(Screens.IsCurrentScreenAfterDLC());
	}

	[Fact]
	public void BuyPart2OpensPartTwoAndSaves()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 2");
		Do("call OpeningScreen OnBuyPart2");
		Assert.True(Saved.payment.part2Open);
	}
}
