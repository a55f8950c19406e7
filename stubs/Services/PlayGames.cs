// Stands in for Google Play Games (GooglePlayGames.PlayGamesPlatform): a silent sign-in is refused, one the player asks for succeeds.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		bool mAuthenticated;

		// A fresh platform: nobody signed in yet.
		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			Engine.Report("PlayGames: Activate");
			return Instance;
		}

		public void Authenticate(Action<bool, string> callback, bool silent)
		{
			string error = null;
			if (silent && !mAuthenticated)
				error = "no account chosen yet";
			else
				mAuthenticated = true;
			Engine.Report("PlayGames: Authenticate" + (silent ? " (silent)" : "") + " -> " + (error == null ? "signed in" : "refused: " + error));
			if (callback != null)
				callback(error == null, error);
		}

		public bool IsAuthenticated()
		{
			return mAuthenticated;
		}

		public void ShowAchievementsUI()
		{
			Engine.Report("PlayGames: ShowAchievementsUI");
		}
	}
}
