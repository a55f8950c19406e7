/// <summary>
/// The hints buy popup. Only its close result is used, by PauseMenuScript.
/// </summary>
public class HintsBuyCanvasScript : PopupBaseScript {

	public enum CloseResultEnum {
		JustClose		= 0,
		AttemptToBuy,
	}
}
