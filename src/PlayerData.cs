using System.Collections.Generic;

/// <summary>
/// What is saved of the player (GameManager writes it as JSON text, public fields only).
/// </summary>
public class PlayerData {

	public PlayerGeneralData	general = new PlayerGeneralData();
	public PlayerPaymentData	payment = new PlayerPaymentData();
	public PlayerBlockUserData	blockUser = new PlayerBlockUserData();

	// "screenIndex:eventId" of every game flow step already reached
	public List<string>			gameFlowMarks = new List<string>();

	/// <summary>
	/// Marks a game flow step of a screen; true only the first time the pair is marked.
	/// </summary>
	public bool MarkFlowWithCheck(int screenIndex, int eventId) {
		if (gameFlowMarks == null) {
			gameFlowMarks = new List<string>();
		}

		string mark = screenIndex + ":" + eventId;
		if (gameFlowMarks.Contains(mark)) {
			return false;
		}

		gameFlowMarks.Add(mark);
		return true;
	}
}

public class PlayerGeneralData {

	// true until the first start has been handled
	public bool		isFirstTime;

	// A/B test group, 1 to 4
	public int		ABNumber;

	public bool		privacyPolicyAgreed;

	// seconds, two decimals
	public float	totalGameTimePlayed;

	public bool		fbMinTimeEventSent;

	// the resume point (0: nothing to continue)
	public int		lastScreenPlayed;

	public bool		mSoundsEnabled;

	public bool		usedSettingsRope;
}

public class PlayerPaymentData {

	// hints used so far
	public int		bHintCount;
	public int		picHintCount;

	public bool		part2Open;
}

public class PlayerBlockUserData {

	// set from the server's answer
	public bool		blockUser;
	public string	blockMessage;
}
