using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, from the string table of the language (Resources/Lang/LANGUAGE.txt,
/// KEY=value lines, "\n" for a line break, # for a comment). English is the one table shipped, and
/// the one used for any other language.
/// </summary>
public class LangScript {

	private static string DEFAULT_LANGUAGE = "English";

	private static Dictionary<string, string> mStrings;

	/// <summary>
	/// language: a SystemLanguage name, e.g. "English".
	/// </summary>
	public static void setLanguage(string language) {
		TextAsset table = null;
		if (!string.IsNullOrEmpty(language)) {
			table = Resources.Load<TextAsset>("Lang/" + language);
		}

		if (table == null) {
			language = DEFAULT_LANGUAGE;
			table = Resources.Load<TextAsset>("Lang/" + DEFAULT_LANGUAGE);
		}

		mStrings = new Dictionary<string, string>();
		if (table == null) {
			Debug.LogError("No string table found");
			return;
		}

		string[] lines = table.text.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) {
				continue;
			}

			int separator = line.IndexOf('=');
			if (separator <= 0) {
				continue;
			}

			string key = line.Substring(0, separator).Trim();
			string value = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			mStrings[key] = value;
		}

		Debug.Log("Language set: " + language + " (" + mStrings.Count + " strings)");
	}

	/// <summary>
	/// The text of key; a missing key gives the key itself.
	/// </summary>
	public static string getString(string key) {
		if (mStrings == null) {
			setLanguage(DEFAULT_LANGUAGE);
		}

		string value;
		if (mStrings.TryGetValue(key, out value)) {
			return value;
		}

		Debug.LogWarning("Missing string: " + key);
		return key;
	}
}
