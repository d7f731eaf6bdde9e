using UnityEngine;

namespace AdsSDK {
    internal sealed class Constants {

        public const int DISPLAY_VERSION                        = 7;
        public const string VERSION_KEY                         = "_version";
        public const string AD_KEYS                             = "adKeys";
        public const string AD_PREFS                            = "adPreferences";
        public const string AD_PLACEMENTS                       = "adPlacements";

        public const string AD_COLONY_APP_ID                    = "adColonyAppID";
        public const string ADMOB_BANNER_ID                     = "admobBanner";
        public const string ADMOB_INTER_ID                      = "admobInterstitial";
        public const string CB_APP_ID                           = "chartboostAppID";
        public const string CB_APP_SIG                          = "chartboostAppSig";
        public const string UNITY_ADS_ID                        = "unityAds";
        public const string APP_LOVIN_APP_ID                    = "appLovinAppID";
        public const string VUNGLE_APP_ID                       = "vungleAppID";

        public const string BANNER_PREF_KEY                     = "banner";
        public const string INTER_PREF_KEY                      = "interstitial";
        public const string VIDEO_PREF_KEY                      = "video";
        public const string REWARDED_VIDEO_PREF_KEY             = "rewardedVideo";

        public const string UNITY_REWARDED_VIDEO_ZONE_KEY       = "unityRewardedVideoZone";
        public const string AD_COLONY_VIDEO_ZONE_KEY            = "adColonyVideoZone";
        public const string AD_COLONY_REWARDED_VIDEO_ZONE_KEY   = "adColonyRewardedVideoZone";

        public const string PLACEMENT_LOCATION_KEY              = "location";
        public const string VUNGLE_VIDEO_PLACEMENT_ID           = "vungleVideoPlacementID";
        public const string VUNGLE_REWARDED_VIDEO_PLACEMENT_ID  = "vungleRewardedVideoPlacementID";
        
    }
}
