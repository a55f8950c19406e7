using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook: the SDK start with the app activation, the play time app event and the invite
/// friends request.
/// </summary>
public class FBUtils : Singleton<FBUtils> {

	protected FBUtils() {}

	private static string EVENT__PLAYED_MIN_TIME = "UserPlayedMinTime";

	public void Initialize()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(OnInitComplete);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	private void OnInitComplete()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			Debug.LogWarning("Failed to initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// The seconds are sent as the event value, so Facebook can sum them.
	/// </summary>
	public void SendUserPlayedMinTimeEvent(float seconds)
	{
		FB.LogAppEvent(EVENT__PLAYED_MIN_TIME, seconds);
	}

	public void InviteFriends()
	{
		FB.AppRequest(LangScript.getString("FB_INVITE__MESSAGE"), LangScript.getString("FB_INVITE__TITLE"));
	}
}
