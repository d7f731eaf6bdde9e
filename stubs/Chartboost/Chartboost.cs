// Stand-in for the Chartboost SDK: ads are ready once the SDK is created with an app id and
// signature and the ad was cached at its location; a rewarded video reports completion through
// didCompleteRewardedVideo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation (string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation ("Default");
		public static CBLocation locationFromName (string name) { return new CBLocation (name); }
		public override string ToString () { return name; }
	}

	public static class Chartboost
	{
		static bool created;
		static HashSet<string> interstitials = new HashSet<string> (), rewardedVideos = new HashSet<string> ();

		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		static Chartboost ()
		{
			Player.Resetting += () => {
				created = false;
				interstitials.Clear ();
				rewardedVideos.Clear ();
			};
		}

		public static void CreateWithAppId (string appId, string appSignature) { created = !string.IsNullOrEmpty (appId) && !string.IsNullOrEmpty (appSignature); }

		public static void cacheInterstitial (CBLocation location)
		{
			if (created)
				interstitials.Add (location.ToString ());
		}

		public static bool hasInterstitial (CBLocation location) { return interstitials.Contains (location.ToString ()); }

		public static void showInterstitial (CBLocation location)
		{
			if (interstitials.Remove (location.ToString ()))
				Debug.Log ("[Chartboost] interstitial shown: " + location);
		}

		public static void cacheRewardedVideo (CBLocation location)
		{
			if (created)
				rewardedVideos.Add (location.ToString ());
		}

		public static bool hasRewardedVideo (CBLocation location) { return rewardedVideos.Contains (location.ToString ()); }

		public static void showRewardedVideo (CBLocation location)
		{
			if (!rewardedVideos.Remove (location.ToString ()))
				return;
			Debug.Log ("[Chartboost] rewarded video shown: " + location);
			if (didCompleteRewardedVideo != null)
				didCompleteRewardedVideo (location, 1);
		}
	}
}
