public class HintsManager {

	/// <summary>
	/// Picture hint indices from this one on are handled by the screen itself, lower ones are shown
	/// in the picture hint popup (Resources/Hints/hintNNNN). 0 means no picture hint.
	/// </summary>
	public static int PIC_HINT_SELF_HANDLED_BASE_ID = 1000;
}
