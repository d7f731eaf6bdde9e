using UnityEngine;
using Newtonsoft.Json;
using XDno;

namespace AdsSDK {
	public class AdKeysController {

        public AdKeysController() { }

        #region Ads Keys

        public static string AdmobBannerID {
            get {
                return Secure.SecurePlayerPrefs.GetString("admobBanner", string.Empty, true);
            }
        }

        public static string AdmobInterstitialID {
            get {
                return Secure.SecurePlayerPrefs.GetString("admobInterstitial", string.Empty, true);
            }
        }

        public static string UnityAdsID {
            get {
                return Secure.SecurePlayerPrefs.GetString("unityAds", string.Empty, true);
            }
        }

        public static string ChartboostAppID {
            get {
                return Secure.SecurePlayerPrefs.GetString("chartboostAppID", string.Empty, true);
            }
        }

        public static string ChartboostAppSignature {
            get {
                return Secure.SecurePlayerPrefs.GetString("chartboostAppSig", string.Empty, true);
            }
        }

        public static string ApplovinAppID {
            get {
                return Secure.SecurePlayerPrefs.GetString("appLovinAppID", string.Empty, true);
            }
        }

        public static string AdColonyAppID {
            get {
                return Secure.SecurePlayerPrefs.GetString("adColonyAppID", string.Empty, true);
            }
        }

        public static string VungleAppID {
            get {
                return Secure.SecurePlayerPrefs.GetString("vungleAppID", string.Empty, true);
            }
        }

        #endregion

        #region Video IDs

        public static string UnityRewardedVideoZoneID {
            get {
                return Secure.SecurePlayerPrefs.GetString("unityRewardedVideoZone", string.Empty, true);
            }
        }
        
        public static string AdColonyVideoZoneID {
            get {
                return Secure.SecurePlayerPrefs.GetString("adColonyVideoZone", string.Empty, true);
            }
        }
        
        public static string AdColonyRewardedVideoZoneID {
            get {
                return Secure.SecurePlayerPrefs.GetString("adColonyRewardedVideoZone", string.Empty, true);
            }
        }

        public static string VungleVideoPlacementID {
            get {
                return Secure.SecurePlayerPrefs.GetString("vungleVideoPlacementID", string.Empty, true);
            }
        }

        public static string VungleRewardedVideoPlacementID {
            get {
                return Secure.SecurePlayerPrefs.GetString("vungleRewardedVideoPlacementID", string.Empty, true);
            }
        }

        #endregion
    }

}
