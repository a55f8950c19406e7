/*
 * Drives the settings panel through scripted taps, drags, swipes and key presses, then checks
 * where it rests, whether it reports open, and which URLs or service calls its buttons report. The
 * panel is judged by its anchored y: 840 before the first-run bounce, 710 at rest while closed,
 * and 0 when open. StartReturning saves an existing player before Start, and OpenByTap builds on
 * it, so most tests begin from a tapped-open panel rather than a first run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// Reads the anchored y each time it is used, so an assert sees the position after the waits
	/// before it.
	/// </summary>
	static float PanelY => ((RectTransform)Find("SettingsImage").transform).anchoredPosition.y;

	static bool IsOpen => Find("SettingsCanvas").GetComponent<SettingsCanvasScript>().SettingsAreOpen;

	void StartReturning()
	{
		// Saving first makes Start load an existing player instead of a first run, and the
		// two-second wait lets the opening settle before any input.
		SaveReturningPlayer();
		Start();
		Do("wait 2");
	}

	void OpenByTap()
	{
		StartReturning();
		Do("click RopeImage");
		Do("wait 1");
	}

	[Fact]
	public void FirstRunPanelBouncesInFromOffStage()
	{
		Start();
		Do("wait 1");
		Assert.Equal(840, PanelY);
		// The wait covers the configured first-time show time plus 0.6 s, after which the bounce
		// must have ended at 710.
		Do("wait " + (0.6f + AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME));
		Assert.Equal(710, PanelY);
	}

	[Fact]
	public void RopeUseIsSavedSoTheNextStartRestsWithoutBounce()
	{
		Start();
		Do("wait 4");
		Do("drag RopeImage 100 700 100 400");
		Assert.True(Saved.general.usedSettingsRope);
		// After the reset the same data path is started again, and the saved rope use must leave
		// the panel at 710 after one second, where a first run shows 840.
		Engine.Reset(DataPath);
		Start();
		Do("wait 1");
		Assert.Equal(710, PanelY);
	}

	[Fact]
	public void RopeTapOpensAndEscapeCloses()
	{
		OpenByTap();
		Assert.True(IsOpen);
		Assert.Equal(0, PanelY);
		Do("key Escape");
		Do("wait 1");
		Assert.False(IsOpen);
		Assert.Equal(710, PanelY);
		// Escape with the panel open only closes it and must not raise the quit question.
		Assert.Null(Find("RUSureQuitMessageCanvas(Clone)"));
	}

	[Theory]
	[InlineData(-300, 0)]
	[InlineData(-100, 710)]
	public void RopeDragSnapsOpenOnlyWhenReleasedBelow500(int dragBy, float rest)
	{
		StartReturning();
		// Every drag starts at y 700, so -300 releases at 400 and snaps open to 0, while -100
		// releases at 600 and falls back to 710.
		Do("drag RopeImage 100 700 100 " + (700 + dragBy));
		Do("wait 1");
		Assert.Equal(rest, PanelY);
		// Open is expected exactly when the rest position is 0.
		Assert.Equal(rest == 0, IsOpen);
	}

	[Fact]
	public void DraggedOpenPanelHasItsTextsAndInviteSendsAFacebookRequest()
	{
		StartReturning();
		Do("drag RopeImage 100 700 100 400");
		Do("wait 1");
		Assert.Equal("Contact us", Find("SettingsContactUsText").GetComponent<Text>().text);
		Do("click FBAppInvite");
		Assert.True(Reported("Facebook: AppRequest"));
	}

	[Fact]
	public void SwipeClosesOnlyWhenMostlyUpward()
	{
		OpenByTap();
		// The first swipe is mostly sideways and the second goes down from 500 to 200, so the
		// panel stays open; only the third, up from 200 to 500, closes it.
		Do("swipe 100 300 400 350");
		Do("swipe 100 500 120 200");
		Do("wait 1");
		Assert.True(IsOpen);
		Do("swipe 100 200 150 500");
		Do("wait 1");
		Assert.False(IsOpen);
	}

	[Fact]
	public void ContactUsAndLikeUsOpenTheirUrls()
	{
		OpenByTap();
		Do("click ContactUsButton");
		// Single demands exactly one matching report, and the asserts after it require the subject
		// to be percent-encoded with %20, with no plus signs and no spaces after the prefix.
		string mail = Engine.Reports.Single(line => line.StartsWith("Application: OpenURL mailto:" + AppConfigurationScript.CONTACT_US_EMAIL + "?subject="));
		Assert.Contains("%20game%20contact%20us", mail);
		Assert.DoesNotContain("+", mail);
		Assert.DoesNotContain(" ", mail.Substring("Application: OpenURL ".Length));
		Do("click LikeUsOnFBButton");
		Assert.True(Reported("Application: OpenURL " + AppConfigurationScript.FACEBOOK_LIKE_URL));
	}

	[Fact]
	public void PlayGamesSignsInFirstThenShowsAchievements()
	{
		OpenByTap();
		Do("click GooglePlayGamesButton");
		Assert.True(Reported("PlayGames: Authenticate -> signed in"));
		// The first tap only signs in; the achievements screen appears only on the second tap.
		Assert.False(Reported("PlayGames: ShowAchievementsUI"));
		Do("click GooglePlayGamesButton");
		Assert.True(Reported("PlayGames: ShowAchievementsUI"));
	}

	[Fact]
	public void MoreGamesReopensWithTheGameListUntilClosed()
	{
		OpenByTap();
		Do("click GetMoreGamesButton");
		Do("wait 2");
		Assert.True(IsOpen);
		// The button container is gone and the game list is active while the panel itself stays
		// open.
		Assert.Null(Find("SettingButtonsContainer"));
		Assert.True(Find("MoreGamesContainer").activeSelf);
		for (int i = 1; i <= 4; i++)
		{
			Do("click Game" + i + "Button");
			// Button i must open entry i - 1 of MORE_GAMES_LINKS.
			Assert.True(Reported("Application: OpenURL " + Constants.MORE_GAMES_LINKS[i - 1]));
		}
		Do("key Escape");
		Do("wait 1");
		Assert.NotNull(Find("SettingButtonsContainer"));
		Assert.Null(Find("MoreGamesContainer"));
	}

	[Fact]
	public void AboutUsClosesThePanelAndShowsTheAboutPage()
	{
		OpenByTap();
		Do("click AboutUsButton");
		Do("wait 3");
		Assert.True(Find("AboutCanvas").activeSelf);
		Assert.Null(Find("SettingsCanvas"));
	}

	[Fact]
	public void DevPanelShowsOnTheFifthTapAndItsButtonsJumpToScreens()
	{
		// screens[i - 1] is the screen that dev button i must jump to from screen 0.
		int[] screens = { 2, 3, 4, 5, 6, 8, 28, 34 };
		// The flag is static, so the finally block switches it off again for later tests.
		AppConfigurationScript.DEV_SETTINGS_VISIBLE = true;
		try
		{
			for (int i = 1; i <= 8; i++)
			{
				// Each button is tried on a fresh engine and returning player, so every jump
				// starts from screen 0.
				Engine.Reset(DataPath);
				StartReturning();
				for (int tap = 0; tap < 4; tap++)
					Do("click SettingsButton");
				// Four taps leave the dev panel hidden and the fifth shows it.
				Assert.Null(Find("SettingsPanel"));
				Do("click SettingsButton");
				Assert.NotNull(Find("SettingsPanel"));
				Do("click SettingsButton" + i);
				Assert.True(Logged("Screen changed from: 0 to: " + screens[i - 1]));
			}
			// Only the last jump, to screen 34, is left to finish loading, and it must land in
			// Scene9.
			Do("wait 3");
			Assert.Equal("Scene9", SceneManager.GetActiveScene().name);
			Assert.True(Logged("Starting screen: 34"));
		}
		finally
		{
			AppConfigurationScript.DEV_SETTINGS_VISIBLE = false;
		}
	}
}
