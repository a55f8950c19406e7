using UnityEngine;
using UnityEngine.UI;

public class GeneralUtilsScript {

	/// <summary>
	/// Sets the Text of the active object named objectName; an object that is not there is passed
	/// over.
	/// </summary>
	public static void ReplaceLocalizedText(string objectName, string text) {
		GameObject textObject = GameObject.Find(objectName);
		if (textObject == null) {
			return;
		}

		Text textComponent = textObject.GetComponent<Text>();
		if (textComponent == null) {
			textComponent = textObject.GetComponentInChildren<Text>();
		}

		if (textComponent != null) {
			textComponent.text = text;
		}
	}
}
