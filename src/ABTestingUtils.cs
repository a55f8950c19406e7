/// <summary>
/// Maps the player's stored ABNumber to store bundle identifiers for the current A/B variant. Each
/// method reads that number again on every call. ABNumber 1 or 3 picks the standard part-2 id, and
/// 1 or 4 picks the first happy-bundle ids and set. Every other value falls to the alternative.
/// </summary>
public class ABTestingUtils {

    public static string GetPart2BundleAccordingToAB() {

        string bundleId;
        if (Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 3) {
            bundleId = Constants.IAP_GAME_PART_2;
        } else {
            bundleId = Constants.IAP_GAME_PART_2a;
        }
        return bundleId;
    }

    /// <summary>
    /// Both arrays hold five ids in the same order, so a 1-based bundleIndex picks the matching
    /// slot in either variant.
    /// </summary>
    private static string[] BundleIdType1 = { Constants.IAP_HAPPY_BUNDLE1, Constants.IAP_HAPPY_BUNDLE2, Constants.IAP_HAPPY_BUNDLE3, Constants.IAP_HAPPY_BUNDLE4, Constants.IAP_HAPPY_BUNDLE5 };
    private static string[] BundleIdType2 = { Constants.IAP_HAPPY_BUNDLE1a, Constants.IAP_HAPPY_BUNDLE2a, Constants.IAP_HAPPY_BUNDLE3a, Constants.IAP_HAPPY_BUNDLE4a, Constants.IAP_HAPPY_BUNDLE5a };

    /// <summary>
    /// bundleIndex must be 1 to 5: an index of 3 reads slot 2, while 0 or 6 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetHappyBundleAccordingToAB(int bundleIndex) {
        string bundleId;
        if (Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 4) {
            bundleId = BundleIdType1[bundleIndex - 1];
        } else {
            bundleId = BundleIdType2[bundleIndex - 1];
        }
        return bundleId;
    }


    public static Constants.HappyBundle[] GetHappyBundleSetAccordingToAB() {
        Constants.HappyBundle[] bundleSet;
        bool setA = Singleton<GameManager>.Instance.playerData.general.ABNumber == 1 || Singleton<GameManager>.Instance.playerData.general.ABNumber == 4;
        if (setA) {
            bundleSet = Constants.HappyBundleSetA;
        } else {
            bundleSet = Constants.HappyBundleSetB;
        }
        return bundleSet;
    }
}
