/*
 * Holds compile-time constants for the cross-promotion code: resource paths for the landscape and
 * portrait interstitial, more-games list and list item prefabs, list sizing numbers and two key
 * names. Because they are const, their values are copied into each use at compile time.
 */
namespace CrossPromoSDK
{
    internal sealed class Constants
    {
        public const int LIST_ITEMS_MAX_THRESHOLD = 5;
        public const float LIST_ITEM_HEIGHT = 350f;
        public const string LANDSCAPE_INTER_PREFAB_PATH = "Prefabs/CrossPromoInterstitialLandscape";
		public const string PORTRAIT_INTER_PREFAB_PATH = "Prefabs/CrossPromoInterstitialPortrait";
        public const string LIST_VIEW_PREFAB_PATH = "Prefabs/CrossPromoMoreGames";
        public const string LIST_ITEM_PREFAB_PATH = "Prefabs/CrossPromoMoreGamesItem";
        public const string VERSION_KEY = "version";
        public const string LOCAL_CROSS_KEY = "myCrossPromos";
    }
}
