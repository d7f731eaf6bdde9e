/*
 * Downloads ad-network configuration for one game from a remote server and caches it in encrypted
 * player prefs, falling back to built-in defaults when that fails. Init picks the server base
 * address and either goes straight to the fallback (test mode or the macOS editor) or starts
 * UpdateIfRequired. UpdateIfRequired compares a remote version file with the cached version and
 * downloads the platform data file only when they differ. ParseData splits that file into keys,
 * preferences and placements, each written under fixed pref names. On its normal paths the flow
 * ends by invoking OnDataLoaded with true for current or fresh server data, or false after the
 * fallback.
 */
using UnityEngine;
using System.Collections;
using Secure;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace AdsSDK
{
	internal class ServerData : MonoBehaviour
	{
		/// <summary>
		/// Set by the caller before Init. It receives true when server data is current or freshly
		/// stored, and false when the fallback ran; a null value is skipped.
		/// </summary>
		public Action<bool> OnDataLoaded;
		string baseURL = "https://config-one.example/";
		static ServerData _instance;
		void Awake ()
		{
			// The first ServerData to wake becomes the shared instance; any later duplicate
			// destroys its own game object, so SharedInstance keeps pointing at the first.
			if (_instance == null) {
				_instance = this;
			} else {
				DestroyImmediate (gameObject);
			}
		}
		public static ServerData SharedInstance {
			get {
				return _instance;
			}
		}

		public void Init (string gameID, bool isTestEnabled, AccountTitle accountUsed)
		{
			// Two of the four account titles use the alternate base address. This must run before
			// the coroutine starts, because every URL is built from baseURL.
			if (accountUsed == AccountTitle.IxveTia || accountUsed == AccountTitle.SelleLin) {
				baseURL = "https://config-two.example/";
			}
			// Test mode and the macOS editor never contact the server. They go straight to the
			// fallback, so OnDataLoaded still fires, with false.
			if (isTestEnabled || Application.platform == RuntimePlatform.OSXEditor)
			{
				OnDataFailedToLoad ();
			}
			else
				StartCoroutine (UpdateIfRequired (gameID));
		}

		IEnumerator UpdateIfRequired (string gameID)
		{
			var www = new WWW (baseURL + gameID + "/_version.json");
			yield return www;
			if (www.isDone) {
				if (!string.IsNullOrEmpty (www.error)) {
					OnDataFailedToLoad ();
				} else {
					// The cached version defaults to "-1" when it was never stored, so the first
					// run always downloads. Example: cached "3" and server "4" differ, so the data
					// file is fetched; equal texts skip the download and report success with the
					// prefs already stored.
					if (SecurePlayerPrefs.GetString ("_version", "-1") != www.text) {
						string url = baseURL + gameID + "/data/android.json";
						// Every platform other than the iPhone player fetches the Android data
						// file.
						if (Application.platform == RuntimePlatform.IPhonePlayer) {
							url = baseURL + gameID + "/data/iOS.json";
						}
						var content = new WWW (url);
						yield return content;
						if (content.isDone) {
							if (!string.IsNullOrEmpty (content.error)) {
								OnDataFailedToLoad ();
							} else {
								ParseData (content.text);
								// The version is stored only after ParseData has written every
								// value, so a parse that throws leaves the old version in place
								// and the next launch downloads again.
								SecurePlayerPrefs.SetString ("_version", www.text);
								if (OnDataLoaded != null) {
									OnDataLoaded (true);
								}
							}
						}
					} else {
						if (OnDataLoaded != null) {
							OnDataLoaded (true);
						}
					}
				}
			}
		}

		void ParseData (string data)
		{
			// The top-level JSON must hold adKeys, adPreferences and adPlacements. Each nested
			// object is turned back into JSON text with ToString and parsed again by its own Save
			// method; a missing key throws KeyNotFoundException from the dictionary indexer.
			var dic = JsonConvert.DeserializeObject<Dictionary<string, object>> (data);
			SaveKeys (dic ["adKeys"].ToString ());
			SavePreferences (dic ["adPreferences"].ToString ());
			SavePlacements (dic ["adPlacements"].ToString ());
		}

		void SaveKeys (string keyStr)
		{
			var dic = JsonConvert.DeserializeObject<Dictionary<string, object>> (keyStr);
			SecurePlayerPrefs.SetString ("adColonyAppID", dic ["adColonyAppID"].ToString ());
			SecurePlayerPrefs.SetString ("admobBanner", dic ["admobBanner"].ToString ());
			SecurePlayerPrefs.SetString ("admobInterstitial", dic ["admobInterstitial"].ToString ());
			SecurePlayerPrefs.SetString ("chartboostAppID", dic ["chartboostAppID"].ToString ());
			SecurePlayerPrefs.SetString ("chartboostAppSig", dic ["chartboostAppSig"].ToString ());
			SecurePlayerPrefs.SetString ("unityAds", dic ["unityAds"].ToString ());
			// The AppLovin key is written from a fixed value here, not taken from the server data.
			SecurePlayerPrefs.SetString ("appLovinAppID", "APPLOVIN_SDK_KEY");
			SecurePlayerPrefs.SetString ("vungleAppID", dic ["vungleAppID"].ToString ());
		}

		void SavePreferences (string prefsStr)
		{
			var dic = JsonConvert.DeserializeObject<Dictionary<string, object>> (prefsStr);
			// Values are stored as given; the defaults in SaveDefaultAdKeys show the expected
			// form, a comma-separated list of network names.
			SecurePlayerPrefs.SetString ("banner", dic ["banner"].ToString ());
			SecurePlayerPrefs.SetString ("interstitial", dic ["interstitial"].ToString ());
			SecurePlayerPrefs.SetString ("video", dic ["video"].ToString ());
			SecurePlayerPrefs.SetString ("rewardedVideo", dic ["rewardedVideo"].ToString ());
		} 

		void SavePlacements (string placementsStr)
		{
			var dic = JsonConvert.DeserializeObject<Dictionary<string, object>> (placementsStr);
			SecurePlayerPrefs.SetString ("unityRewardedVideoZone", dic ["unityRewardedVideoZone"].ToString ());
			SecurePlayerPrefs.SetString ("adColonyVideoZone", dic ["adColonyVideoZone"].ToString ());
			SecurePlayerPrefs.SetString ("adColonyRewardedVideoZone", dic ["adColonyRewardedVideoZone"].ToString ());
			SecurePlayerPrefs.SetString ("location", dic ["location"].ToString ());
			SecurePlayerPrefs.SetString ("vungleVideoPlacementID", dic ["vungleVideoPlacementID"].ToString ());
			SecurePlayerPrefs.SetString ("vungleRewardedVideoPlacementID", dic ["vungleRewardedVideoPlacementID"].ToString ());
		}

		void OnDataFailedToLoad () 
		{
			// Defaults are written only when no version has ever been saved, that is, when server
			// data never loaded. Otherwise previously downloaded values stay in place for offline
			// launches.
			if (!SecurePlayerPrefs.HasKey ("_version")) {
				SaveDefaultAdKeys ();
			}
			if (OnDataLoaded != null) {
				OnDataLoaded (false);
			}
		}

		void SaveDefaultAdKeys ()
		{
			// Network IDs are written only on Android and iPhone. On any other platform, such as
			// the editor, only the shared lists below are set.
			if (Application.platform == RuntimePlatform.Android) {
				SecurePlayerPrefs.SetString ("adColonyAppID", "ADCOLONY_APP_ID_ANDROID");
				SecurePlayerPrefs.SetString ("admobBanner", "ADMOB_BANNER_ID_ANDROID");
				SecurePlayerPrefs.SetString ("admobInterstitial", "ADMOB_INTERSTITIAL_ID_ANDROID");
				SecurePlayerPrefs.SetString ("chartboostAppID", "CHARTBOOST_APP_ID_ANDROID");
				SecurePlayerPrefs.SetString ("chartboostAppSig", "CHARTBOOST_APP_SIGNATURE_ANDROID");
				SecurePlayerPrefs.SetString ("unityAds", "UNITY_ADS_GAME_ID_ANDROID");
				SecurePlayerPrefs.SetString ("appLovinAppID", "APPLOVIN_SDK_KEY");
				SecurePlayerPrefs.SetString ("unityRewardedVideoZone", "rewardedVideoZone");
				SecurePlayerPrefs.SetString ("adColonyVideoZone", "ADCOLONY_VIDEO_ZONE_ANDROID");
				SecurePlayerPrefs.SetString ("adColonyRewardedVideoZone", "ADCOLONY_REWARDED_ZONE_ANDROID");
				SecurePlayerPrefs.SetString ("vungleAppID", "VUNGLE_APP_ID_ANDROID");
				SecurePlayerPrefs.SetString ("vungleVideoPlacementID", "VUNGLE_VIDEO_PLACEMENT_ANDROID");
				SecurePlayerPrefs.SetString ("vungleRewardedVideoPlacementID", "VUNGLE_REWARDED_PLACEMENT_ANDROID");
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				SecurePlayerPrefs.SetString ("adColonyAppID", "ADCOLONY_APP_ID_IOS");
				SecurePlayerPrefs.SetString ("admobBanner", "ADMOB_BANNER_ID_IOS");
				SecurePlayerPrefs.SetString ("admobInterstitial", "ADMOB_INTERSTITIAL_ID_IOS");
				SecurePlayerPrefs.SetString ("chartboostAppID", "CHARTBOOST_APP_ID_IOS");
				SecurePlayerPrefs.SetString ("chartboostAppSig", "CHARTBOOST_APP_SIGNATURE_IOS");
				SecurePlayerPrefs.SetString ("unityAds", "UNITY_ADS_GAME_ID_IOS");
				SecurePlayerPrefs.SetString ("appLovinAppID", "APPLOVIN_SDK_KEY");
				SecurePlayerPrefs.SetString ("unityRewardedVideoZone", "rewardedVideoZone");
				SecurePlayerPrefs.SetString ("adColonyVideoZone", "ADCOLONY_VIDEO_ZONE_IOS");
				SecurePlayerPrefs.SetString ("adColonyRewardedVideoZone", "ADCOLONY_REWARDED_ZONE_IOS");
				SecurePlayerPrefs.SetString ("vungleAppID", "VUNGLE_APP_ID_IOS");
				SecurePlayerPrefs.SetString ("vungleVideoPlacementID", "VUNGLE_VIDEO_PLACEMENT_IOS");
				SecurePlayerPrefs.SetString ("vungleRewardedVideoPlacementID", "VUNGLE_REWARDED_PLACEMENT_IOS");
			}

			// These format lists and the location list are written on every platform, in the same
			// comma-separated form that SavePreferences and SavePlacements store.
			SecurePlayerPrefs.SetString ("banner", "Admob,AppLovin");
			SecurePlayerPrefs.SetString ("interstitial", "AppLovin,UnityAds,Admob,Chartboost");
			SecurePlayerPrefs.SetString ("rewardedVideo", "UnityAds,Chartboost,AppLovin,Vungle,AdColony");
			SecurePlayerPrefs.SetString ("video", "UnityAds,Chartboost,Vungle,AdColony");
			SecurePlayerPrefs.SetString ("location", "Paused,LevelClear,MainMenu");
		}
	}
}
