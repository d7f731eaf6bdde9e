// Stand-in for the Vungle SDK: a placement is available once the SDK is initialised and the ad was
// loaded; a played ad is watched to the end and reported by onAdFinishedEvent as a completed view.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	static bool initialized;
	static HashSet<string> loaded = new HashSet<string> ();

	public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

	static Vungle ()
	{
		Player.Resetting += () => {
			initialized = false;
			loaded.Clear ();
		};
	}

	public static void init (string appId, string[] placements) { initialized = !string.IsNullOrEmpty (appId); }

	public static void loadAd (string placementID)
	{
		if (initialized && !string.IsNullOrEmpty (placementID))
			loaded.Add (placementID);
	}

	public static bool isAdvertAvailable (string placementID) { return loaded.Contains (placementID); }

	public static void playAd (string placementID)
	{
		if (!loaded.Remove (placementID))
			return;
		Debug.Log ("[Vungle] ad shown: " + placementID);
		if (onAdFinishedEvent != null)
			onAdFinishedEvent (placementID, new AdFinishedEventArgs { IsCompletedView = true });
	}

	public static void onPause () { Debug.Log ("[Vungle] paused"); }
	public static void onResume () { Debug.Log ("[Vungle] resumed"); }
}
