/*
 * Starts the game either fresh or as a returning player and checks the opening screen: the reports
 * sent at startup, the privacy prompt, the A/B group, the Play, Continue and New Game paths,
 * sound, the About page, the quit question and a debug start in another scene. Restart resets the
 * engine on the same data path and starts again, so a test can check what its first session saved.
 * SaveReturningPlayer with a callback edits the saved data, such as the last screen played, before
 * Start reads it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// An object that Find does not return counts as hidden.
	/// </summary>
	static bool Shown(string name) => Find(name) != null;

	static float SettingsY => ((RectTransform)Find("SettingsImage").transform).anchoredPosition.y;

	void Restart()
	{
		Engine.Reset(DataPath);
		Start();
		Do("wait 2");
	}

	[Fact]
	public void FirstStartSetsUpServicesAndOpensTheOpeningScreenWithOnlyPlay()
	{
		Start();
		// Before any wait the settings panel sits at 840; after 3.5 s in all it must reach 710 to
		// one decimal place.
		Assert.Equal(840, SettingsY);
		Do("wait 2");
		// The report text is passed as the message, so a failure names the startup report that was
		// missing.
		foreach (string r in new[] { "PlayGames: Activate", "PlayGames: Authenticate (silent)", "Facebook: ActivateApp", "Store: Initialize", "Ads: start", "ServerInit:False", "Audio: play music_opening" })
			Assert.True(Reported(r), r);
		Assert.False(Saved.general.isFirstTime);
		// The A/B event is sent exactly once on a first start and carries the group just saved.
		Assert.Equal(1, ReportCount("NewDesignEvent ABUser:" + Saved.general.ABNumber));
		Assert.True(Shown("PrivacyPolicyCanvas(Clone)"));
		Assert.Equal(0, Screens.currentScreen);
		Assert.True(Shown("PlayButton") && !Shown("ContinueButton") && !Shown("NewGameButton"));
		Assert.Equal("Version 1.0", Find("VersionNumberText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Shown("SoundOnButton") && !Shown("SoundOffButton"));
		Do("wait 1.5");
		Assert.Equal(710, SettingsY, 1);
	}

	[Fact]
	public void NewPlayersGetAnABGroupFrom1To4()
	{
		var groups = new HashSet<int>();
		// Sixty starts, each with the data file deleted so the player is new every time, must
		// between them produce each group 1 to 4 and no other value.
		for (int i = 0; i < 60; i++)
		{
			Engine.Reset(DataPath);
			File.Delete(DataFile);
			Start();
			groups.Add(Data.general.ABNumber);
			Assert.True(Reported("ABUser:" + Data.general.ABNumber));
		}
		Assert.Equal(new HashSet<int> { 1, 2, 3, 4 }, groups);
	}

	[Fact]
	public void PrivacyAgreeIsSavedAndASecondStartKeepsWhatTheFirstSaved()
	{
		Start();
		Do("wait 1.5");
		Do("click PrivacyPolicyButton");
		Do("click LicenseAgreementButton");
		// Both policy links must be opened before the player agrees.
		Assert.True(Reported("Application: OpenURL https://example.com/privacy"));
		Assert.True(Reported("Application: OpenURL https://example.com/licence"));
		Do("click AgreeButton");
		Do("wait 1.5");
		Assert.False(Shown("PrivacyPolicyCanvas(Clone)"));
		Assert.False(Screens.PrivacyPolicyShown);
		Assert.True(Saved.general.privacyPolicyAgreed);
		// Sound is switched off in the first session so the restart can show that the setting was
		// saved.
		Do("click SoundOnButton");

		Restart();
		Assert.False(Shown("PrivacyPolicyCanvas(Clone)"));
		// The second start sends no ABUser report, so the group is assigned only on the first
		// start.
		Assert.False(Reported("ABUser"));
		Assert.True(Shown("SoundOffButton") && !Shown("SoundOnButton"));
		Assert.False(Reported("Audio: play music_opening"));
	}

	[Fact]
	public void PlayClosesTheTransitionThenOpensTheIntroMovieAndSendsTheFlowEventOnce()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 1");
		Do("click PlayButton");
		// At 0.5 s the screen is still 0 while the transition closes; by 1.1 s screen 1 with the
		// intro movie is current.
		Do("wait 0.5");
		Assert.Equal(0, Screens.currentScreen);
		Do("wait 0.6");
		Assert.Equal(1, Screens.currentScreen);
		Assert.True(Shown("IntroMovie") && !Shown("OpeningScreen"));
		// At least one second of play time must already have been saved.
		float played = Saved.general.totalGameTimePlayed;
		Assert.True(played >= 1, played.ToString());
		// The opening-screen flow event is sent once; after the restart no GameFlow report
		// appears, and saved play time keeps growing from the first session.
		Assert.Equal(1, ReportCount("NewDesignEvent GameFlow:OpeningScreen:5:"));

		Restart();
		Do("click PlayButton");
		Do("wait 1.1");
		Assert.Equal(1, Screens.currentScreen);
		Assert.True(Saved.general.totalGameTimePlayed > played + 1);
		Assert.False(Reported("GameFlow:"));
	}

	[Fact]
	public void ContinueLoadsTheSavedScreensSceneKeepingTheTransitionAndTheGameMenu()
	{
		// A last screen of 5 makes the opening screen offer Continue and New Game instead of Play.
		SaveReturningPlayer(d => d.general.lastScreenPlayed = 5);
		Start();
		Do("wait 1");
		Assert.True(!Shown("PlayButton") && Shown("ContinueButton") && Shown("NewGameButton"));
		// The movie and menu are captured before Continue so the test can check that the same
		// instances outlive the scene load.
		var movie = Screens.mOpeningMovie;
		var menu = Screens.mGameMenuCanvas;
		Do("click ContinueButton");
		Do("wait 3");
		Assert.Equal("Scene3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(5, Screens.currentScreen);
		Assert.True(Shown("Screen4") && !Shown("Screen3") && !Shown("OpeningScreen"));
		Assert.True(movie != null && movie == Screens.mOpeningMovie);
		Assert.True(menu != null && menu == Screens.mGameMenuCanvas && menu.activeSelf);
	}

	[Fact]
	public void ContinueFrom10And27PresetsTheEarlierScreensStates()
	{
		foreach (int n in new[] { 10, 27 })
		{
			Engine.Reset(DataPath);
			SaveReturningPlayer(d => d.general.lastScreenPlayed = n);
			Start();
			Do("wait 1");
			Do("click ContinueButton");
			// The preset states are checked right after the click, before the three-second wait
			// that lets the screen load.
			GameManager g = Singleton<GameManager>.Instance;
			Assert.True(g.screen7State.IsLeftDoorOpen && g.screen7State.AlreadyGotScrewDriver && !g.screen7State.FirstTimeOnScreen);
			Assert.True(g.screen8State.WaterIsOpen && g.screen8State.HatchIsOpen && g.screen8State.InPipe && !g.screen8State.FirstTimeOnScreen);
			Assert.False(g.screen9State.FirstTimeOnScreen || g.screen10State.FirstTimeOnScreen);
			// Only the start from 10 leaves screen 26's first-time flag set; the start from 27
			// clears it.
			Assert.Equal(n == 10, g.screen26State.firstTimeOnScreen);
			Do("wait 3");
			Assert.Equal(n, Screens.currentScreen);
		}
	}

	[Fact]
	public void NewGameQuestionNoAndEscapeKeepTheOpeningScreenYesGoesToScreen1()
	{
		SaveReturningPlayer(d => d.general.lastScreenPlayed = 5);
		Start();
		Do("wait 1");
		// No and Escape must each dismiss the question without raising the quit question, leaving
		// Continue on screen 0.
		foreach (string answer in new[] { "click NewGameNoButton", "key Escape" })
		{
			Do("click NewGameButton");
			Do("wait 1");
			Assert.True(Shown("NewGameQuestionCanvas(Clone)"));
			Do(answer);
			Do("wait 2");
			Assert.False(Shown("NewGameQuestionCanvas(Clone)") || Shown("RUSureQuitMessageCanvas(Clone)"));
			Assert.True(Shown("ContinueButton"));
			Assert.Equal(0, Screens.currentScreen);
		}
		Do("click NewGameButton");
		Do("wait 1");
		Do("click NewGameYesButton");
		Do("wait 2");
		Assert.Equal(1, Screens.currentScreen);
		Assert.True(Shown("IntroMovie"));
	}

	[Fact]
	public void SoundButtonTurnsSoundOffAndOnSavesItAndStopsAndStartsTheMusic()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 1");
		Do("click SoundOnButton");
		Assert.False(Saved.general.mSoundsEnabled);
		Assert.True(Shown("SoundOffButton") && !Shown("SoundOnButton"));
		Assert.True(Reported("Audio: stop music_opening"));
		Do("click SoundOffButton");
		Assert.True(Saved.general.mSoundsEnabled);
		Assert.True(Shown("SoundOnButton") && !Shown("SoundOffButton"));
		// Two plays are expected: one at startup and one when sound is switched back on.
		Assert.Equal(2, ReportCount("Audio: play music_opening"));
	}

	[Fact]
	public void AboutOpensThroughTheTransitionWithoutSettingsAndBackOrEscapeReturns()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 1");
		foreach (string back in new[] { "click AboutBack", "key Escape" })
		{
			Do("click AboutButton");
			// At 0.5 s the About canvas is not shown yet while the transition runs; by 2 s it has
			// replaced the opening and settings canvases.
			Do("wait 0.5");
			Assert.False(Shown("AboutCanvas"));
			Do("wait 1.5");
			Assert.True(Shown("AboutCanvas") && !Shown("OpeningCanvas") && !Shown("SettingsCanvas"));
			Do(back);
			Do("wait 2");
			Assert.True(!Shown("AboutCanvas") && Shown("OpeningCanvas") && Shown("SettingsCanvas"));
			// Escape on the About page goes back and must not raise the quit question.
			Assert.False(Shown("RUSureQuitMessageCanvas(Clone)"));
		}
		Assert.True(Reported("ScreenStart:About"));
	}

	[Fact]
	public void EscapeAsksBeforeQuittingNoOrEscapeStaysYesQuits()
	{
		SaveReturningPlayer();
		Start();
		Do("wait 1");
		// No and Escape each close the question without quitting; only Yes sets QuitRequested.
		foreach (string answer in new[] { "click NoButton", "key Escape" })
		{
			Do("key Escape");
			Do("wait 1");
			Assert.True(Shown("RUSureQuitMessageCanvas(Clone)"));
			Do(answer);
			Do("wait 1");
			Assert.False(Shown("RUSureQuitMessageCanvas(Clone)"));
			Assert.False(Engine.QuitRequested);
		}
		Do("key Escape");
		Do("wait 1");
		Do("click YesButton");
		Do("wait 1");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DebugStartInScene3OpensScreen4WithTheGameMenuAndUIMarks()
	{
		// The debug start turns the static SHOW_UI_MARKS on, so its old value is kept and restored
		// in the finally block.
		bool marks = AppConfigurationScript.SHOW_UI_MARKS;
		try
		{
			// Starting directly in Scene3 must open screen 4 with the game menu created.
			Start("Scene3");
			Do("wait 2");
			Assert.Equal(4, Screens.currentScreen);
			Assert.True(Shown("Screen3") && Shown("GameMenuCanvas(Clone)"));
			Assert.True(AppConfigurationScript.SHOW_UI_MARKS);
		}
		finally
		{
			AppConfigurationScript.SHOW_UI_MARKS = marks;
		}
	}
}
