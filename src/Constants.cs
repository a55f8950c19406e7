public class Constants {

	// the width the game is laid out for, in pixels (100 pixels a world unit)
	public const float SCREEN_WIDTH = 1280f;

	// the settings panel's "more games" buttons, in order
	public static string[] MORE_GAMES_LINKS = {
		"https://example.com/games/1",
		"https://example.com/games/2",
		"https://example.com/games/3",
		"https://example.com/games/4",
		"https://example.com/games/5",
		"https://example.com/games/6",
	};

	// store product ids; the "a" ids are the other A/B groups' (see ABTestingUtils)
	public const string IAP_GAME_PART_2			= "game_part_2";
	public const string IAP_GAME_PART_2a		= "game_part_2a";

	public const string IAP_HAPPY_BUNDLE1		= "happy_bundle_1";
	public const string IAP_HAPPY_BUNDLE2		= "happy_bundle_2";
	public const string IAP_HAPPY_BUNDLE3		= "happy_bundle_3";
	public const string IAP_HAPPY_BUNDLE4		= "happy_bundle_4";
	public const string IAP_HAPPY_BUNDLE5		= "happy_bundle_5";

	public const string IAP_HAPPY_BUNDLE1a		= "happy_bundle_1a";
	public const string IAP_HAPPY_BUNDLE2a		= "happy_bundle_2a";
	public const string IAP_HAPPY_BUNDLE3a		= "happy_bundle_3a";
	public const string IAP_HAPPY_BUNDLE4a		= "happy_bundle_4a";
	public const string IAP_HAPPY_BUNDLE5a		= "happy_bundle_5a";

	public class HappyBundle {

		public string productId;

		public HappyBundle(string productId) {
			this.productId = productId;
		}
	}

	// bundles 1 to 5 of each A/B set, paired with ABTestingUtils' id sets
	public static HappyBundle[] HappyBundleSetA = {
		new HappyBundle(IAP_HAPPY_BUNDLE1),
		new HappyBundle(IAP_HAPPY_BUNDLE2),
		new HappyBundle(IAP_HAPPY_BUNDLE3),
		new HappyBundle(IAP_HAPPY_BUNDLE4),
		new HappyBundle(IAP_HAPPY_BUNDLE5),
	};

	public static HappyBundle[] HappyBundleSetB = {
		new HappyBundle(IAP_HAPPY_BUNDLE1a),
		new HappyBundle(IAP_HAPPY_BUNDLE2a),
		new HappyBundle(IAP_HAPPY_BUNDLE3a),
		new HappyBundle(IAP_HAPPY_BUNDLE4a),
		new HappyBundle(IAP_HAPPY_BUNDLE5a),
	};
}
