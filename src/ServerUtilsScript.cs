using UnityEngine;
using System.Collections;

/// <summary>
/// Talks to the game's server at AppConfigurationScript.SERVER_URL: the data update at start-up
/// and the e-mail address of the "to be continued" popup. Each request, answered or not, ends
/// with "event__serverTransactionFinished" carrying its success.
/// </summary>
public class ServerUtilsScript : Singleton<ServerUtilsScript> {

	protected ServerUtilsScript() {}

	private static string BLOCK_KEY = "block=";
	private static string MESSAGE_KEY = "message=";

	/// <summary>
	/// The server answers "block=0|1" and then "message=...". An answer that does not start with
	/// the block line counts as a failure and changes nothing.
	/// </summary>
	public IEnumerator UpdataDataFromServer(bool firstRun)
	{
		float startTime = Time.realtimeSinceStartup;

		WWWForm form = new WWWForm();
		form.AddField("firstRun", firstRun ? 1 : 0);
		form.AddField("ab", Singleton<GameManager>.Instance.playerData.general.ABNumber);
		form.AddField("version", Application.version);

		WWW www = new WWW(AppConfigurationScript.SERVER_URL + "update", form);
		yield return www;

		OnUpdateAnswered(www, Time.realtimeSinceStartup - startTime);
	}

	private void OnUpdateAnswered(WWW www, float time)
	{
		string error = www.error;

		if (error == null)
		{
			// The message is everything after "message=", so it may hold more than one line.
			string answer = www.text.Replace("\r\n", "\n");
			if (answer.StartsWith(BLOCK_KEY))
			{
				int messageIndex = answer.IndexOf("\n" + MESSAGE_KEY);
				bool block = answer.Substring(BLOCK_KEY.Length).StartsWith("1");
				string message = messageIndex >= 0 ? answer.Substring(messageIndex + 1 + MESSAGE_KEY.Length).TrimEnd('\n') : "";

				Singleton<GameManager>.Instance.playerData.blockUser.blockUser = block;
				Singleton<GameManager>.Instance.playerData.blockUser.blockMessage = message;
				Singleton<GameManager>.Instance.SaveData();
			}
			else
			{
				error = "Unexpected server answer: " + www.text;
			}
		}

		bool success = error == null;
		if (success)
		{
			Debug.Log("Server update done in " + time + " sec, blocked: " + Singleton<GameManager>.Instance.playerData.blockUser.blockUser);
		}
		else
		{
			Debug.LogWarning("Server update failed: " + error);
		}

		Singleton<AnalyticsUtils>.Instance.SendServerInit(success, success ? "" : error, time);
		Singleton<EventManagerScript>.Instance.TriggerEvent("event__serverTransactionFinished", success);
	}

	/// <summary>
	/// Success means the server answered "ok".
	/// </summary>
	public IEnumerator SendEmailAddressToServer(string address)
	{
		float startTime = Time.realtimeSinceStartup;

		WWWForm form = new WWWForm();
		form.AddField("email", address);

		WWW www = new WWW(AppConfigurationScript.SERVER_URL + "email", form);
		yield return www;

		OnEmailAnswered(www, Time.realtimeSinceStartup - startTime);
	}

	private void OnEmailAnswered(WWW www, float time)
	{
		bool success = www.error == null && www.text.Trim() == "ok";
		if (success)
		{
			Debug.Log("Email address sent in " + time + " sec");
		}
		else
		{
			Debug.LogWarning("Sending the email address failed: " + (www.error != null ? www.error : www.text));
		}

		Singleton<AnalyticsUtils>.Instance.SendUserSentEmail(success, time);
		Singleton<EventManagerScript>.Instance.TriggerEvent("event__serverTransactionFinished", success);
	}
}
