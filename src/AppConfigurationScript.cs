/// <summary>
/// The game's settings. Plain static fields, so a debug start or a test may change them.
/// </summary>
public class AppConfigurationScript {

	// seconds the hint buttons take to light up or dim
	public static float HINT_ICONS_SHOW_TIME = 0.5f;

	// seconds of the settings panel's bounce on the first run
	public static float SETTINGS_FIRST_TIME_SHOW_TIME = 1.5f;

	// seconds the binocular hint circles stay
	public static float BINOCULAR_HINT_SHOW_TIME = 3.0f;

	// total play time after which Facebook is told once
	public static int MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC = 600;

	// the developer panel on the opening screen (off as shipped)
	public static bool DEV_SETTINGS_VISIBLE = false;

	// marks on the screens' UI items (set by a debug start)
	public static bool SHOW_UI_MARKS = false;

	public static string CONTACT_US_EMAIL = "support@example.com";

	public static string LICENCE_AGREEMENT_URL = "https://example.com/licence";

	public static string PRIVACY_POLICY_UTL = "https://example.com/privacy";

	public static string FACEBOOK_LIKE_URL = "https://example.com/facebook";

	// the game's server (stubs/GameServer on this machine)
	public static string SERVER_URL = "http://127.0.0.1:5080/";
}
