using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games sign-in and achievements. The platform must be activated first
/// (ScreensManager.Initialize does it).
/// </summary>
public class SocialServicesHelper : Singleton<SocialServicesHelper> {

	protected SocialServicesHelper() {}

	/// <summary>
	/// userAsked false signs in silently, which works only for a player who already chose an
	/// account; true lets the player choose one.
	/// </summary>
	public void SignIn(bool userAsked)
	{
		PlayGamesPlatform.Instance.Authenticate(OnSignInResult, !userAsked);
	}

	private void OnSignInResult(bool success, string error)
	{
		if (success)
		{
			Debug.Log("Signed in to Google Play Games");
		}
		else
		{
			Debug.Log("Google Play Games sign-in failed: " + error);
		}
	}

	public bool IsAuthenticated()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void ShowAchievements()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
}
