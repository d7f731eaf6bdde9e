// Stand-in for the AdColony SDK: once configured with an app id, a requested zone reports its ad
// through OnRequestInterstitial; a shown ad is watched to the end and reports OnRewardGranted.
using System;
using UnityEngine;

namespace AdColony
{
	public enum AdOrientationType { AdColonyOrientationPortrait, AdColonyOrientationLandscape, AdColonyOrientationAll }

	public class AppOptions
	{
		public AdOrientationType AdOrientation;
	}

	public class AdOptions { }

	public class InterstitialAd
	{
		public string ZoneId { get; internal set; }
	}

	public static class Ads
	{
		static bool configured;

		public static event Action<InterstitialAd> OnRequestInterstitial;
#pragma warning disable CS0067 // the stand-in's ads never expire
		public static event Action<InterstitialAd> OnExpiring;
#pragma warning restore CS0067
		public static event Action<string, bool, string, int> OnRewardGranted;

		static Ads () { Player.Resetting += () => configured = false; }

		public static void Configure (string appId, AppOptions options, string[] zoneIds) { configured = !string.IsNullOrEmpty (appId); }

		public static void RequestInterstitialAd (string zoneId, AdOptions adOptions)
		{
			if (configured && !string.IsNullOrEmpty (zoneId) && OnRequestInterstitial != null)
				OnRequestInterstitial (new InterstitialAd { ZoneId = zoneId });
		}

		public static void ShowAd (InterstitialAd ad)
		{
			Debug.Log ("[AdColony] ad shown: " + ad.ZoneId);
			if (OnRewardGranted != null)
				OnRewardGranted (ad.ZoneId, true, "reward", 1);
		}
	}
}
