using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using XDno;
using AdsSDK;

using ChartboostSDK;

public enum Location { PlayNext, Back, Paused, LevelFailed, LevelClear, MainMenu }
public enum AdsProvider { Admob, UnityAds, Chartboost, AppLovin, AdColony, Vungle }
public enum BannerSize { Banner, IABBanner, Leaderboard, MediumRectangle, SmartBanner, Custom }

[Serializable]
public class Banner {
	public BannerSize	bannerSize;
	public AdPosition	bannerPosition;
	public int			width;
	public int			height;
}
public class AdsManager : MonoBehaviour {
    #region Static Variables
    
    private static AdsManager			_instance;
	#endregion

    public Action<int>                  OnRewardedVideoCompleted;

    #region Ad Variables

    private BannerView[]				bannerView; 					// Banner For Admob
	private InterstitialAd 				interstitial; 					// Interstitial For Admob
	private AdColony.InterstitialAd		videoADC, rewardedVideoADC;
	private List<int>					pendingBanners;
	private bool						isPlayNextVideoShown;
	#endregion
	
	#region Chartboost Locations
	
	public readonly CBLocation CB_VideoLocation		= CBLocation.locationFromName ("Video");
	public readonly CBLocation CB_CrossPromoLocation= CBLocation.locationFromName ("CrossPromo");
	
	#endregion

	#region Ad Variables

	private string admobBannerID				= string.Empty;
	private string admobInterstitialID			= string.Empty;
	private string unityAdsID					= string.Empty;
	private string chartboostAppID				= string.Empty;
	private string chartboostAppSignature		= string.Empty;
	private string appLovinAppID				= string.Empty;
	private string adColonyAppID				= string.Empty;
	private string vungleAppID					= string.Empty;
	private string unityRewardedVideoZoneID		= string.Empty;
	private string adColonyVideoZoneID			= string.Empty;
	private string adColonyRewardedVideoZoneID	= string.Empty;
	private string vungleVideoPlacementID		= string.Empty;
	private string vungleRewardedVideoPlacementID=string.Empty;

	#endregion

	public	static				AdsManager 			SharedInstance { get { return _instance; } }
	internal					AccountTitle 		AccountUsed    { get { return StarterPack.Configuration.SharedInstance.AccountUsed;} }
	internal					string 				GameID         { get { return StarterPack.Configuration.SharedInstance.GameID;} }
	internal 					bool 				IsTestEnabled  { get { return StarterPack.Configuration.SharedInstance.IsTestEnabled;} }
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init () {
		InitializeIDs ();
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==0) {
			interstitial = new InterstitialAd (admobInterstitialID);
			AdRequest request					= new AdRequest.Builder ().Build();
			interstitial.LoadAd (request);
		}

		bannerView								= new BannerView[StarterPack.Configuration.SharedInstance.Banners.Length];
		
		if (Advertisement.isSupported) {
			Advertisement.Initialize (unityAdsID);
		}
		
		Chartboost.CreateWithAppId			(chartboostAppID, chartboostAppSignature);
		
		if (!string.IsNullOrEmpty(adColonyAppID)){
			AdColony.AppOptions options		= new AdColony.AppOptions ();
			options.AdOrientation			= AdColony.AdOrientationType.AdColonyOrientationLandscape;
			
			string[] zoneIds				= new string[2] { adColonyVideoZoneID, adColonyRewardedVideoZoneID};
			AdColony.Ads.Configure			(adColonyAppID, options, zoneIds);
		}
		
		AppLovin.SetUnityAdListener			(this.gameObject.name);
		AppLovin.SetSdkKey					(appLovinAppID);
		AppLovin.InitializeSdk				();

		Vungle.init							(vungleAppID, new string[] { vungleVideoPlacementID, vungleRewardedVideoPlacementID});
		
		CacheInterstitialAds				();
		Chartboost.cacheRewardedVideo		(CBLocation.Default);
		Chartboost.cacheInterstitial		(CB_VideoLocation);
		
		if (!string.IsNullOrEmpty(adColonyAppID)){
			AdColony.Ads.RequestInterstitialAd	(adColonyVideoZoneID	, null);
			AdColony.Ads.RequestInterstitialAd	(adColonyRewardedVideoZoneID	, null);
		}
		
		Vungle.loadAd						(vungleRewardedVideoPlacementID);
		
		AppLovin.PreloadInterstitial		();

		AppLovin.LoadRewardedInterstitial	();
	}

	public void DisableAllAds () {
		Secure.SecurePlayerPrefs.SetInt			("noads"			, 1, true);
		Secure.SecurePlayerPrefs.Save			();
		DestroyAllBanners						();
	}

	public void ShowAds (Location location) {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			Debug.Log ("Starter Pack: Ads have been disabled, due to No Ads IAP!");
			return;
		}
		string placements						= Secure.SecurePlayerPrefs.GetString("location", string.Empty, true);
		if (!placements.Contains (location.ToString ())) {
			Debug.Log ("Starter Pack: Ads for Placement '" + location.ToString () + "' are disabled!");
			return;
		}
		switch (location){
		case Location.PlayNext:
			if (!isPlayNextVideoShown) {
				if (Advertisement.IsReady()) {
					Advertisement.Show				();
				} else if (Chartboost.hasInterstitial(CB_VideoLocation)) {
					Chartboost.showInterstitial		(CB_VideoLocation);
				}
				else {
					ShowInterstitial				();
				}
				isPlayNextVideoShown				= true;
			} else {
				ShowInterstitial					();
			}
			break;
		case Location.Back:
			ShowInterstitial						();
			break;
		case Location.Paused:
			ShowVideoInterstitial					();
			break;
		case Location.LevelFailed:
			ShowAds									();
		break;
		case Location.LevelClear:
			ShowAds									();
		break;
		case Location.MainMenu:
			ShowVideoInterstitial					();
			break;
			default:
			break;
		}
	}

	public void ShowMoreGames () {
		string url							= string.Empty;
		switch (AccountUsed) {
		case AccountTitle.CaldaTro:
			url 							= "https://play.google.com/store/apps/developer?id=Best+3D+Action+Games";
			break;
		case AccountTitle.RaldeRen:
			url 							= "https://play.google.com/store/apps/developer?id=Drag+Game+Studios";
			break;
		case AccountTitle.IxveTia:
			url 							= "https://play.google.com/store/apps/developer?id=Dolphin+Games";
			break;
		case AccountTitle.SelleLin:
			url 							= string.Empty;
			break;
		}

		#if !UNITY_WSA
		Application.OpenURL					(url);
		#endif
		
	}

	public bool ShowRewardedVideo () {
		bool success						= false;
		string[] prioritySortedAds			= Secure.SecurePlayerPrefs.GetString("rewardedVideo", string.Empty, true).Split(new char[1]{','});
		for (int i = 0; i < prioritySortedAds.Length; i++) {
			if (prioritySortedAds[i].Equals (AdsProvider.UnityAds.ToString())) {
				if (Advertisement.IsReady()) {
					ShowOptions so				= new ShowOptions();
					so.resultCallback			=  OnUnityRewardedVideoShown;
					Advertisement.Show			(unityRewardedVideoZoneID, so);
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.AdColony.ToString())) {
				if (!string.IsNullOrEmpty(adColonyAppID) && rewardedVideoADC!=null) {
					AdColony.Ads.ShowAd			(rewardedVideoADC);
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.Chartboost.ToString())) {
				if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.showRewardedVideo(CBLocation.Default);
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.AppLovin.ToString())) {
				if (AppLovin.IsIncentInterstitialReady()) {
					AppLovin.ShowRewardedInterstitial();
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.Vungle.ToString())) {
				if (Vungle.isAdvertAvailable(vungleRewardedVideoPlacementID)) {
					Vungle.playAd				(vungleRewardedVideoPlacementID);
					success						= true;
				}
			}
			if (success) {
				break;
			}
		}
		Chartboost.cacheRewardedVideo			(CBLocation.Default);

		Vungle.loadAd							(vungleRewardedVideoPlacementID);
		return success;
	}

	public bool IsRewardedVideoAvailable () {
		if (Advertisement.IsReady	(unityRewardedVideoZoneID)) {
			return true;
		}
		if (!string.IsNullOrEmpty(adColonyAppID) && rewardedVideoADC!=null) {
			return true;
		}
		if (Chartboost.hasRewardedVideo	(CBLocation.Default)) {
			return true;
		}
		if (AppLovin.IsIncentInterstitialReady()) {
			return true;
		}
		if (Vungle.isAdvertAvailable(vungleRewardedVideoPlacementID)) {
			return true;
		}
		return false;
	}

	public void ShowBanner	(int index) {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			return;
		}
		if (index < 0 || index >= StarterPack.Configuration.SharedInstance.Banners.Length) {
			Debug.LogError	("Starter Pack: Banner Index is out of Range, not showing ads. Index = " + index);
			return;
		}
		if (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed()) {
			if (pendingBanners==null) {
				pendingBanners		= new List<int>();
			}
			if (pendingBanners.Count<=0) {
				CrossPromoManager.SharedInstance.OnMoreGamesPlayGameClicked += OnCrossPromoMoreGamesPlayClickedEvent;
			}
			pendingBanners.Add	(index);
			return;
		}
		string[] prioritySortedAds	= Secure.SecurePlayerPrefs.GetString("banner", string.Empty, true).Split(new char[1]{','});
		for (int i = 0; i < prioritySortedAds.Length; i++) {
			if (prioritySortedAds[i].Equals (AdsProvider.Admob.ToString())) {
				if (bannerView[index] != null) {
					bannerView[index].Show();
				}
				else {
					AdSize adSize							= AdSize.SmartBanner;
					switch (StarterPack.Configuration.SharedInstance.Banners[index].bannerSize) {
						case BannerSize.Banner:
							adSize 							= AdSize.Banner;
						break;
						case BannerSize.IABBanner:
							adSize 							= AdSize.IABBanner;
						break;
						case BannerSize.Leaderboard:
							adSize 							= AdSize.Leaderboard;
						break;
						case BannerSize.MediumRectangle:
							adSize 							= AdSize.MediumRectangle;
						break;
						case BannerSize.SmartBanner:
							adSize 							= AdSize.SmartBanner;
						break;
						case BannerSize.Custom:
							adSize 							= new AdSize(StarterPack.Configuration.SharedInstance.Banners[index].width, StarterPack.Configuration.SharedInstance.Banners[index].height);
						break;
						default:
						break;
					}
					bannerView[index]						= new BannerView (admobBannerID, adSize, StarterPack.Configuration.SharedInstance.Banners[index].bannerPosition);
					AdRequest request						= new AdRequest.Builder().Build();
					bannerView[index].LoadAd				(request);
				}
				break;
			} else if (prioritySortedAds[i].Equals (AdsProvider.AppLovin.ToString())) {
				float xOff 	= -10000;
				float yOff 	= -40000;
				switch (StarterPack.Configuration.SharedInstance.Banners[index].bannerPosition) {
				case AdPosition.Bottom:
					xOff	= -10000;
					yOff	= -50000;
					break;
				case AdPosition.BottomLeft:
					xOff	= -20000;
					yOff	= -50000;
					break;
				case AdPosition.BottomRight:
					xOff	= -30000;
					yOff	= -50000;
					break;
				case AdPosition.Center:
					xOff	= -10000;
					yOff	= -10000;
					break;
				case AdPosition.Top:
					xOff	= -10000;
					yOff	= -40000;
					break;
				case AdPosition.TopLeft:
					xOff	= -20000;
					yOff	= -40000;
					break;
				case AdPosition.TopRight:
					xOff	= -30000;
					yOff	= -40000;
					break;
				}
				AppLovin.ShowAd(xOff, yOff);
				break;
			}
		}
	}

	public void HideBanner	(int index) {
		if (index < 0 || index >= StarterPack.Configuration.SharedInstance.Banners.Length) {
			Debug.LogError	("Banner Index is out of Range, not hiding ads. Index = " + index);
			return;
		}
		if (bannerView[index]!= null) {
			bannerView[index].Hide		();
		} else {
			AppLovin.HideAd				();
		}
	}
	
	public void DestoryBanner	(int index) {
		if (index < 0 || index >= StarterPack.Configuration.SharedInstance.Banners.Length) {
			Debug.LogError	("Banner Index is out of Range, not destroying ads. Index = " + index);
			return;
		}
		if (bannerView[index]!=null) {
			bannerView[index].Hide	();
			bannerView[index].Destroy();
		}
	}

	public void HideAllBanners () {
		for (int i = 0; i < StarterPack.Configuration.SharedInstance.Banners.Length; i++) {
			#if !UNITY_WSA
			if (bannerView[i] != null) {
				bannerView[i].Hide				();
			}
			#endif
		}
	}

	public void DestroyAllBanners () {
		for (int i = 0; i < StarterPack.Configuration.SharedInstance.Banners.Length; i++) {
			if (bannerView[i] != null) {
				#if !UNITY_WSA

				bannerView[i].Hide				();
				bannerView[i].Destroy			();
				#endif
			}
		}
	}

	#region private

	private void ShowAds () {
		int random 						= UnityEngine.Random.Range(0, 10);
		if (random <= 2) {
			ShowVideoInterstitial		();
		} else if (random >= 3 && random <= 8) {
			ShowInterstitial			();
		} else {
			
		}
	}
	
	private void CacheInterstitialAds () {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			return;
		}
		interstitial 					= new InterstitialAd (admobInterstitialID);
		AdRequest request				= new AdRequest.Builder ().Build();
		interstitial.LoadAd				(request);
		if (!Chartboost.hasInterstitial	(CBLocation.Default)) {
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		if (!AppLovin.HasPreloadedInterstitial()) {
			AppLovin.PreloadInterstitial();
		}
	}

	private void ShowInterstitial () {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			return;
		}
		bool success					= false;
		string[] prioritySortedAds		= Secure.SecurePlayerPrefs.GetString("interstitial", string.Empty, true).Split(new char[1]{','});
		for (int i = 0; i < prioritySortedAds.Length; i++) {
			if (prioritySortedAds[i].Equals (AdsProvider.Chartboost.ToString())) {
				if (Chartboost.hasInterstitial(CBLocation.Default)) {
					Chartboost.showInterstitial(CBLocation.Default);
					success					= true;
				}
			} else if (prioritySortedAds[i].Equals (AdsProvider.Admob.ToString())) {
				if (interstitial != null && interstitial.IsLoaded()) {
					interstitial.Show();
					success					= true;
				}
			} else if (prioritySortedAds[i].Equals (AdsProvider.AppLovin.ToString())) {
				if (AppLovin.HasPreloadedInterstitial()) {
					AppLovin.ShowInterstitial();
					success					= true;
				}
			} else if (prioritySortedAds[i].Equals (AdsProvider.UnityAds.ToString())) {
				if (Advertisement.IsReady()) {
					Advertisement.Show			();
					success					= true;
				}
			}
			if (success) {
				break;
			}
		}
		CacheInterstitialAds					();
	}
	
	private void ShowVideoInterstitial () {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			return;
		}
		bool success						= false;
		string[] prioritySortedAds			= Secure.SecurePlayerPrefs.GetString("video", string.Empty, true).Split(new char[1]{','});
		for (int i = 0; i < prioritySortedAds.Length; i++) {
			if (prioritySortedAds[i].Equals (AdsProvider.UnityAds.ToString())) {
				if (Advertisement.IsReady()) {
					Advertisement.Show				();
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.AdColony.ToString())) {
				if (!string.IsNullOrEmpty(adColonyAppID) && videoADC != null) {
					AdColony.Ads.ShowAd			(videoADC);
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.Chartboost.ToString())) {
				if (Chartboost.hasInterstitial(CB_VideoLocation)) {
					Chartboost.showInterstitial(CB_VideoLocation);
					success						= true;
				}
			}
			else if (prioritySortedAds[i].Equals (AdsProvider.Vungle.ToString())) {
				if (Vungle.isAdvertAvailable(vungleVideoPlacementID)) {
					Vungle.playAd				(vungleVideoPlacementID);
					success						= true;
				}
			}
			
			if (success) {
				break;
			}
		}
		
		Chartboost.cacheInterstitial			(CB_VideoLocation);
		if (!success) {
			ShowInterstitial					();
		}
	}
	#endregion

	#region Monobehaviour

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
		if (_instance == null) {
			_instance	= this;
			DontDestroyOnLoad	(this.gameObject);
		} else {
			Destroy	(this.gameObject);
		}
	}
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable () {
		Chartboost.didCompleteRewardedVideo		+= OnChartboostRewardedVideoCompleted;
		AdColony.Ads.OnRequestInterstitial		+= OnAdColonyVideoCached;
		AdColony.Ads.OnExpiring					+= OnAdColonyVideoExpired;
		AdColony.Ads.OnRewardGranted			+= OnAdColonyRewardedVideoCompleted;
		Vungle.onAdFinishedEvent				+= OnVungleVideoFinished;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable () {
		Chartboost.didCompleteRewardedVideo		-= OnChartboostRewardedVideoCompleted;
		AdColony.Ads.OnRequestInterstitial		-= OnAdColonyVideoCached;
		AdColony.Ads.OnExpiring					-= OnAdColonyVideoExpired;
		AdColony.Ads.OnRewardGranted			-= OnAdColonyRewardedVideoCompleted;
		Vungle.onAdFinishedEvent				-= OnVungleVideoFinished;
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			Vungle.onPause	();
		} else {
			Vungle.onResume	();
		}
	}
	#endregion

	#region ChartBoost Cross Promo

	void CacheCBCrossPromo () {
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1) {
			return;
		}
		Chartboost.cacheInterstitial(CB_CrossPromoLocation);
	}
	
	void ShowCBCrossPromo () {
		if(Secure.SecurePlayerPrefs.GetInt ("noads", 0, true)==1){
			return;
		}
		if(Chartboost.hasInterstitial(CB_CrossPromoLocation)) {
			Chartboost.showInterstitial(CB_CrossPromoLocation);
		}
		CacheCBCrossPromo			();
	}

	private void VideoWatchedCompletely	(int reward) {
        Debug.Log("Rewarded Video Finished!!!");
        if (OnRewardedVideoCompleted != null) {
            OnRewardedVideoCompleted.Invoke(reward);
        }
    }

	void OnCrossPromoMoreGamesPlayClickedEvent () {
		CrossPromoManager.SharedInstance.OnMoreGamesPlayGameClicked	-= OnCrossPromoMoreGamesPlayClickedEvent;
		if (pendingBanners!=null) {
			for (int i = 0; i < pendingBanners.Count; i++) {
				ShowBanner(pendingBanners[i]);
			}
			pendingBanners.Clear();
		}
	}
	#endregion

    #region Ads Callbacks

	private void OnChartboostRewardedVideoCompleted (CBLocation location, int reward) {
		VideoWatchedCompletely		(StarterPack.Configuration.SharedInstance.VideoReward);
		Time.timeScale				= 1f;
	}

	void OnChartboostRewardedVideoFinished (string arg1, string arg2) {
		Time.timeScale				= 1f;
	}

    void OnUnityRewardedVideoShown(ShowResult result) {
        switch (result){
            case ShowResult.Finished:
			VideoWatchedCompletely	(StarterPack.Configuration.SharedInstance.VideoReward);
            break;
            case ShowResult.Skipped:
            Debug.LogWarning		("Video was skipped.");
            break;
            case ShowResult.Failed:
            Debug.LogError			("Video failed to show.");
            break;
        }
		Time.timeScale				= 1f;
	}

	void onAppLovinEventReceived (string eventArgs) {
		if (eventArgs.Contains ("REWARDAPPROVEDINFO")) {
			VideoWatchedCompletely		(StarterPack.Configuration.SharedInstance.VideoReward);
		} else if (eventArgs.Contains ("HIDDENREWARDED")) {
			AppLovin.LoadRewardedInterstitial			();
		} else if (eventArgs.Contains ("HIDDENINTER")) {
			AppLovin.PreloadInterstitial				();
		}
	}

	void OnAdColonyVideoCached (AdColony.InterstitialAd ad) {
		if (ad.ZoneId.Equals(adColonyVideoZoneID)) {
			videoADC							= ad;
		} else if (ad.ZoneId.Equals(adColonyRewardedVideoZoneID)) {
			rewardedVideoADC					= ad;
		}
	}
	
	void OnAdColonyVideoExpired (AdColony.InterstitialAd ad) {
		if (ad.ZoneId.Equals(adColonyVideoZoneID)) {
			videoADC							= null;
			AdColony.Ads.RequestInterstitialAd	(adColonyVideoZoneID, null);
		} else if (ad.ZoneId.Equals(adColonyRewardedVideoZoneID)) {
			rewardedVideoADC					= null;
			AdColony.Ads.RequestInterstitialAd	(adColonyRewardedVideoZoneID, null);
		}
	}
	
	void OnAdColonyRewardedVideoCompleted (string zoneID, bool success, string name, int amount) {
		if (success && zoneID.Equals(adColonyRewardedVideoZoneID)) {
			VideoWatchedCompletely				(StarterPack.Configuration.SharedInstance.VideoReward);
			Time.timeScale						= 1f;
		}
	}


	void OnVungleVideoFinished (string placementID, AdFinishedEventArgs eventArgs) {
		if (eventArgs.IsCompletedView && placementID.Equals(vungleRewardedVideoPlacementID)) {
			VideoWatchedCompletely				(StarterPack.Configuration.SharedInstance.VideoReward);
			Time.timeScale						= 1f;
		}
	}

	#endregion

	private void InitializeIDs () {
		admobBannerID = AdKeysController.AdmobBannerID;
		admobInterstitialID = AdKeysController.AdmobInterstitialID;
		unityAdsID = AdKeysController.UnityAdsID;
		chartboostAppID = AdKeysController.ChartboostAppID;
		chartboostAppSignature = AdKeysController.ChartboostAppSignature;
		appLovinAppID = AdKeysController.ApplovinAppID;
		adColonyAppID = AdKeysController.AdColonyAppID;
		vungleAppID = AdKeysController.VungleAppID;
		unityRewardedVideoZoneID = AdKeysController.UnityRewardedVideoZoneID;
		adColonyVideoZoneID = AdKeysController.AdColonyVideoZoneID;
		adColonyRewardedVideoZoneID = AdKeysController.AdColonyRewardedVideoZoneID;
		vungleVideoPlacementID = AdKeysController.VungleVideoPlacementID;
		vungleRewardedVideoPlacementID = AdKeysController.VungleRewardedVideoPlacementID;
	}
}
