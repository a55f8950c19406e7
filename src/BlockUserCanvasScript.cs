using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup shown when the game's server blocks the player (ScreensManager), with the server's
/// message.
/// </summary>
public class BlockUserCanvasScript : PopupBaseScript {

	void Start () {
		Singleton<AnalyticsUtils>.Instance.SendScreenEvent(name);

		mPopupStartTime					= Time.time;
	}

	/// <summary>
	/// Shows the message in the popup's Text (BlockMessageText, else the first Text); an empty
	/// message shows the string table's one.
	/// </summary>
	public void SetMessage(string message) {
		if (string.IsNullOrEmpty(message)) {
			message = LangScript.getString("BLOCK_USER__MESSAGE");
		}

		Text[] texts = GetComponentsInChildren<Text>();
		Text messageText = null;
		for (int i = 0; i < texts.Length; i++) {
			if (texts[i].name == "BlockMessageText") {
				messageText = texts[i];
				break;
			}
		}
		if (messageText == null && texts.Length > 0) {
			messageText = texts[0];
		}

		if (messageText != null) {
			messageText.text = message;
		}
	}
}
