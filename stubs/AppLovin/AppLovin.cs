// Stand-in for the AppLovin SDK: ready once initialised with an SDK key and preloaded; events go to
// the listener object by SendMessage("onAppLovinEventReceived", ...), as the SDK does.
using UnityEngine;

public static class AppLovin
{
	static string listener, sdkKey;
	static bool initialized, interstitial, rewarded, banner;

	static AppLovin () { Player.Resetting += () => initialized = interstitial = rewarded = banner = false; }

	public static void SetUnityAdListener (string gameObjectName) { listener = gameObjectName; }
	public static void SetSdkKey (string key) { sdkKey = key; }
	public static void InitializeSdk () { initialized = !string.IsNullOrEmpty (sdkKey); }

	public static void PreloadInterstitial () { interstitial = initialized; }
	public static bool HasPreloadedInterstitial () { return interstitial; }

	public static void ShowInterstitial ()
	{
		if (!interstitial)
			return;
		interstitial = false;
		Debug.Log ("[AppLovin] interstitial shown");
		Notify ("HIDDENINTER");
	}

	public static void LoadRewardedInterstitial () { rewarded = initialized; }
	public static bool IsIncentInterstitialReady () { return rewarded; }

	public static void ShowRewardedInterstitial ()
	{
		if (!rewarded)
			return;
		rewarded = false;
		Debug.Log ("[AppLovin] rewarded video shown");
		Notify ("REWARDAPPROVEDINFO");
		Notify ("HIDDENREWARDED");
	}

	public static void ShowAd (float x, float y)
	{
		if (!initialized)
			return;
		banner = true;
		Debug.Log ("[AppLovin] banner shown at " + x + ", " + y);
	}

	public static void HideAd ()
	{
		if (banner)
			Debug.Log ("[AppLovin] banner hidden");
		banner = false;
	}

	static void Notify (string eventName)
	{
		GameObject go = GameObject.Find (listener);
		if (go != null)
			go.SendMessage ("onAppLovinEventReceived", eventName);
	}
}
