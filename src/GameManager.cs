using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Holds the player data, saved as a JSON text file in Application.persistentDataPath, and the
/// temporary states of the screens that are not saved.
/// </summary>
public class GameManager : Singleton<GameManager> {

	protected GameManager() {}

	private static string DATA_FILE_NAME = "playerData.json";

	private static JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	/// <summary>
	/// null until Initialize.
	/// </summary>
	public PlayerData playerData;

	/// <summary>
	/// Time.time from which a screen measures the time spent on it.
	/// </summary>
	public float screenTimeCounter;

	// temporary screen states (not saved), reset by ClearAllStates
	public Screen7State screen7State = new Screen7State();
	public Screen8State screen8State = new Screen8State();
	public Screen9State screen9State = new Screen9State();
	public Screen10State screen10State = new Screen10State();
	public Screen26State screen26State = new Screen26State();


	private string DataFilePath {
		get { return Path.Combine(Application.persistentDataPath, DATA_FILE_NAME); }
	}

	/// <summary>
	/// Loads the saved player data, or makes new data for a new player.
	/// </summary>
	public void Initialize() {
		playerData = null;

		string path = DataFilePath;
		if (File.Exists(path)) {
			try {
				playerData = JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(path), JSON_OPTIONS);
			} catch (System.Exception e) {
				Debug.LogWarning("Could not read player data (" + e.Message + "), starting as a new player");
				playerData = null;
			}
		}

		if (playerData == null) {
			Debug.Log("New player");
			playerData = CreateNewPlayerData();
			SaveData();
		} else {
			// parts missing from the file get their defaults
			if (playerData.general == null) {
				playerData.general = new PlayerGeneralData();
			}
			if (playerData.payment == null) {
				playerData.payment = new PlayerPaymentData();
			}
			if (playerData.blockUser == null) {
				playerData.blockUser = new PlayerBlockUserData();
			}
			Debug.Log("Player data loaded, last screen played: " + playerData.general.lastScreenPlayed);
		}
	}

	public void SaveData() {
		if (playerData == null) {
			return;
		}

		try {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(DataFilePath, JsonSerializer.Serialize(playerData, JSON_OPTIONS));
		} catch (System.Exception e) {
			Debug.LogError("Could not save player data: " + e.Message);
		}
	}

	/// <summary>
	/// Resets the temporary screen states, before a scene that may hold those screens is loaded.
	/// </summary>
	public void ClearAllStates() {
		screen7State = new Screen7State();
		screen8State = new Screen8State();
		screen9State = new Screen9State();
		screen10State = new Screen10State();
		screen26State = new Screen26State();
	}

	private PlayerData CreateNewPlayerData() {
		PlayerData data = new PlayerData();

		data.general.isFirstTime = true;
		data.general.ABNumber = Random.Range(1, 5);
		data.general.mSoundsEnabled = true;

		return data;
	}
}

public class Screen7State {
	public bool FirstTimeOnScreen = true;
	public bool IsLeftDoorOpen;
	public bool AlreadyGotScrewDriver;
}

public class Screen8State {
	public bool FirstTimeOnScreen = true;
	public bool WaterIsOpen;
	public bool HatchIsOpen;
	public bool InPipe;
}

public class Screen9State {
	public bool FirstTimeOnScreen = true;
}

public class Screen10State {
	public bool FirstTimeOnScreen = true;
}

public class Screen26State {
	public bool firstTimeOnScreen = true;
}
