/*
 * Checks the game's use of outside services through the stubs' reports, the saved data and the
 * local game server. It covers the start-up block and server-down paths, the e-mail popup's
 * checks, sending and retry, the message popup and the light's flicker. It also covers the camera
 * size, the pairing of analytics events, the quit question, the A/B bundle choice and the log line
 * format. Only tests that call StartServer have a server; the rest keep GameTest's address and
 * expect the game's requests to fail.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : GameTest
{
	static string TextOf(string name) => Find(name).GetComponent<Text>().text;

	static bool SendEnabled => Find("SendButton").GetComponent<Button>().interactable;

	/// <summary>
	/// The popup is spawned directly, 2 s after start-up, and given 1 s to appear.
	/// </summary>
	void OpenToBeContinued(string scene = "Scene1")
	{
		SaveReturningPlayer();
		Start(scene);
		Do("wait 2");
		Do("spawn ToBeContinuedCanvas");
		Do("wait 1");
	}

	[Fact]
	public void BlockedPlayerSeesTheServersMessage()
	{
		// The server answers /update with block=1 and this message; the test checks that it is
		// shown and the block flag saved.
		StartServer("Pirated copy");
		Start();
		Do("wait 1");
		Assert.Equal("Pirated copy", TextOf("BlockMessageText"));
		Assert.True(Saved.blockUser.blockUser);
	}

	[Fact]
	public void ServerDownAtStartUpStillStartsTheGameUnblocked()
	{
		Start();
		Do("wait 2");
		Assert.True(Reported("GameAnalytics: NewDesignEvent ServerInit:False"));
		Assert.Null(Find("BlockUserCanvas(Clone)"));
		Assert.NotNull(Find("PlayButton"));
	}

	/// <summary>
	/// Valid: a plain dotted address, and a quoted local part with a space plus a mixed-case
	/// domain. Invalid: no dot in the domain, a double dot, a leading dot, a domain starting with a
	/// hyphen, and a digit in the last label.
	/// </summary>
	[Theory]
	[InlineData("john.doe@mail.example.com", true)]
	[InlineData("\"j d\"@Mail.COM", true)]
	[InlineData("john@mail", false)]
	[InlineData("john..doe@mail.com", false)]
	[InlineData(".john@mail.com", false)]
	[InlineData("john@-mail.com", false)]
	[InlineData("john@mail.c0m", false)]
	public void SendIsEnabledOnlyForAValidAddress(string address, bool valid)
	{
		OpenToBeContinued();
		Assert.False(SendEnabled);
		Do("type EmailInputField " + address);
		Assert.Equal(valid, SendEnabled);
	}

	// The popup ends the game's part 1, so it is opened in the last scene.
	[Fact]
	public void SentAddressIsStoredAndMainMenuReturnsToTheOpeningScreen()
	{
		// The fresh data folder has no e-mails file yet, so the file holds exactly the one line
		// the server appended.
		StartServer();
		OpenToBeContinued("Scene9");
		Do("type EmailInputField me@mail.com");
		Do("click SendButton");
		Do("wait 1");
		Assert.Equal("me@mail.com\n", File.ReadAllText(Server.EmailsFile));
		Assert.Equal(LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT"), TextOf("SentResultText"));
		Assert.Null(Find("TryAgainButton"));
		Do("click MainMenuButton");
		// The popup is still there 0.4 s after Main Menu and gone 4 s later, with the opening
		// screen's Play button back.
		Do("wait 0.4");
		Assert.NotNull(Find("ToBeContinuedCanvas(Clone)"));
		Do("wait 4");
		Assert.Null(Find("ToBeContinuedCanvas(Clone)"));
		Assert.NotNull(Find("PlayButton"));
	}

	[Fact]
	public void FailedSendOffersTryAgain()
	{
		// No server is started, so the send fails; after Try Again the Send button is enabled
		// without retyping.
		OpenToBeContinued();
		Do("type EmailInputField me@mail.com");
		Do("click SendButton");
		Do("wait 1");
		Assert.Equal(LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT_FAIL"), TextOf("SentResultText"));
		Assert.Null(Find("EmailLine"));
		Do("click TryAgainButton");
		Assert.NotNull(Find("EmailLine"));
		Assert.Null(Find("SentResultLine"));
		Assert.True(SendEnabled);
	}

	[Fact]
	public void MessagePopupShowsAfterAQuarterSecondAndGoesAtItsAnimationEnd()
	{
		Start();
		PopupMessageCanvasScript.ShowPopup("Hello there");
		// Not shown at 0.2 s, shown by 0.3 s.
		Do("wait 0.2");
		Assert.Null(Find("MessageText"));
		Do("wait 0.1");
		Assert.Equal("Hello there", TextOf("MessageText"));
		Do("call PopupMessageCanvas(Clone) ShowAnimationFinished");
		Assert.Null(Find("PopupMessageCanvas(Clone)"));
	}

	[Fact]
	public void LightFadesInFlickersAndStaysOffWhenSwitchedOff()
	{
		Start();
		LightScript light = new GameObject("Light").AddComponent<LightScript>();
		Image image = new GameObject("LightOn").AddComponent<Image>();
		image.transform.SetParent(light.transform);
		// Switched on at 0.1 s, the fade is part way (0.7 to 0.9) after 0.2 s and full after 0.3
		// s. The flicker then keeps alpha between 0.8 and 1, with at least one dip below 1 in 6 s.
		Do("wait 0.1");
		light.SwitchLight(true);
		Do("wait 0.2");
		Assert.InRange(image.color.a, 0.7f, 0.9f);
		Do("wait 0.1");
		Assert.Equal(1f, image.color.a);
		float lowest = 1f;
		for (int i = 0; i < 60; i++)
		{
			Do("wait 0.1");
			Assert.InRange(image.color.a, 0.8f, 1f);
			lowest = Math.Min(lowest, image.color.a);
		}
		Assert.True(lowest < 1f);
		light.SwitchLight(false);
		// Off: after 0.3 s alpha is 0 and stays so for 6 s.
		Do("wait 0.3");
		for (int i = 0; i < 30; i++)
		{
			Assert.Equal(0f, image.color.a);
			Do("wait 0.2");
		}
		// Switched on again while on, it still runs one flicker: a 0.7 s change every 1-2 s leaves
		// the light still about half the time.
		light.SwitchLight(true);
		light.SwitchLight(true);
		int still = 0;
		float last = -1f;
		// 600 ticks of 0.1 s. A tick counts as still when alpha equals the previous tick's; the
		// first never does, since last starts at -1.
		for (int i = 0; i < 600; i++)
		{
			Do("wait 0.1");
			still += image.color.a == last ? 1 : 0;
			last = image.color.a;
		}
		Assert.InRange(still, 225, 600);
	}

	[Fact]
	public void CameraShowsTheScreenWidth()
	{
		Start();
		Do("wait 0.1");
		// E.g. a width of 1600 at aspect 16/9 gives 1600 / 200 / 1.78, about 4.5.
		Assert.Equal(Constants.SCREEN_WIDTH / 200f / Camera.main.aspect, Camera.main.orthographicSize);
	}

	[Fact]
	public void EachAnalyticsSendReachesBothServices()
	{
		SaveReturningPlayer(d => { d.general.ABNumber = 3; d.general.lastScreenPlayed = 28; });
		Start();
		Do("wait 2");
		Do("click ContinueButton");
		Do("wait 4");
		AnalyticsUtils a = Singleton<AnalyticsUtils>.Instance;
		// Head opens every custom event but ABUser's; Sound adds soundActive for the events that
		// carry it.
		const string Head = "version=1, platform=Android, ";
		const string Sound = Head + "soundActive=True, ";
		(Action send, string ga, string ce)[] cases =
		{
			(() => a.SendScreenEvent("S"), "ScreenStart:S", "ScreenStart {" + Sound + "name=S, AB=3}"),
			(() => a.SendScreenTiming("S", 7), "ScreenTime:S 7", "ScreenTime {" + Sound + "name=S, time=7, AB=3}"),
			(() => a.SendGameFlow("S", 10, 3), "GameFlow:S:10:3", "GameFlow {" + Sound + "name=S, eventId=10, param=3, AB=3}"),
			(() => a.SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN28__ENTER), "GameFlow:Screen27:5:0", "GameFlow {" + Sound + "name=Screen27, eventId=5, param=0, AB=3}"),
			(() => a.SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN28__TAKE_STRING), "GameFlow:Screen27:8:0", "GameFlow {" + Sound + "name=Screen27, eventId=8, param=0, AB=3}"),
			(() => a.SendScreenClicks("S", 4), "ScreenClicks:S 4", "ScreenClicks {" + Sound + "name=S, clicks=4, AB=3}"),
			(() => a.SendButtonClicked("S", "B"), "ButtonClick:S:B 1", "ButtonClick {" + Sound + "name=S, button=B, AB=3}"),
			(() => a.SendRiddleGameProgress("3", "2", true), "RiddleGameProgress:3:2:True 1", "RiddleGameProgress {" + Sound + "levelId=3, riddleLevel=2, result=True}"),
			(() => a.SendLightsGameLevelStart(2), "LightsGameLevelStart:2 1", "LightsGameLevelStart {" + Sound + "levelId=2}"),
			(() => a.SendLightsGameLevelSuccess(2), "LightsGameLevelSuccess:2 1", "LightsGameLevelSuccess {" + Sound + "levelId=2}"),
			(() => a.SendServerInit(false, "err", 1.5f), "ServerInit:False", "ServerInit {" + Head + "success=False, time=1.5, errorStr=err, AB=3}"),
			(() => a.SendUserSentEmail(true, 0.5f), "ServerSendEmail:True", "ServerSendEmail {" + Head + "success=True, time=0.5, AB=3}"),
			(() => a.SendAndroidStonlen("inst"), "AndroidStonlen:inst", "AndroidStonlen {" + Head + "installerName=inst}"),
			(() => a.SendABTestingInit(2), "ABUser:2", "ABUser {version=1, ABUser=2, platform=Android}"),
			(() => a.SendBHIntActivated("S"), "BHint Activated:S 1", "BHint Activated: {" + Sound + "name=S}"),
			(() => a.SendPicHIntActivated("S", 1), "Pic Hint Activated:S:1 1", "Pic Hint Activated: {" + Head + "hintIndex=1, name=S}"),
			(() => a.SendBossGameStat(2, 3, false), "BossGameStat:2:3:False 1", "BossGameStat: {" + Head + "tryIndex=2, level=3, result=False}"),
		};
		foreach (var c in cases)
		{
			c.send();
			// Each send must leave exactly these two as the last reports, the GameAnalytics design
			// event first, then the Analytics custom event.
			Assert.Equal(new[] { "GameAnalytics: NewDesignEvent " + c.ga, "Analytics: CustomEvent " + c.ce }, Engine.Reports.TakeLast(2));
		}
	}

	[Fact]
	public void QuitQuestionReportsYesAndNo()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 2");
		// Each answer is reached by Escape, which opens the quit question; both answers must be
		// reported as button clicks of its canvas.
		foreach (string answer in new[] { "No", "Yes" })
		{
			Do("key Escape");
			Do("wait 1");
			Do("click " + answer + "Button");
			Do("wait 1");
			Assert.True(Reported("GameAnalytics: NewDesignEvent ButtonClick:RUSureQuitMessageCanvas(Clone):" + answer + " 1"));
		}
	}

	[Theory]
	[InlineData(1, true, true)]
	[InlineData(2, false, false)]
	[InlineData(3, true, false)]
	[InlineData(4, false, true)]
	public void BundlesFollowTheABGroup(int group, bool part2, bool setA)
	{
		// Groups 1 and 3 get IAP_GAME_PART_2, 2 and 4 the 2a bundle; 1 and 4 get set A, 2 and 3
		// set B; happy bundles 1 to 5 are the set's entries 0 to 4.
		SaveReturningPlayer(d => d.general.ABNumber = group);
		Start();
		Assert.Equal(part2 ? Constants.IAP_GAME_PART_2 : Constants.IAP_GAME_PART_2a, ABTestingUtils.GetPart2BundleAccordingToAB());
		Constants.HappyBundle[] set = ABTestingUtils.GetHappyBundleSetAccordingToAB();
		Assert.Same(setA ? Constants.HappyBundleSetA : Constants.HappyBundleSetB, set);
		for (int i = 1; i <= 5; i++)
			Assert.Equal(set[i - 1].productId, ABTestingUtils.GetHappyBundleAccordingToAB(i));
	}

	[Fact]
	public void LogLinesNameTheirCaller()
	{
		Debug.Log("m0");
		Debug.LogWarning("m1");
		Debug.LogError("m2");
		Debug.Instance.printToConsole("m3");
		// Log and printToConsole add no prefix; each line then holds three two-digit time fields,
		// the calling class and method in brackets, and the message.
		string[] kinds = { "", "Warning: ", "Error: ", "" };
		string[] lines = Engine.Logs.TakeLast(4).ToArray();
		for (int i = 0; i < 4; i++)
			Assert.Matches(@"^" + kinds[i] + @"\d\d:\d\d:\d\d \[ServicesTests:LogLinesNameTheirCaller\] m" + i + "$", lines[i]);
	}
}
