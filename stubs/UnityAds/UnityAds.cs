// Stand-in for the Unity Ads SDK: ready once initialised with a non-empty game id; a shown ad is
// watched to the end and reported Finished through the show options' callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static string gameId;

		static Advertisement () { Player.Resetting += () => gameId = null; }

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }

		public static void Initialize (string id) { gameId = id; }

		public static bool IsReady (string placementId = null) { return !string.IsNullOrEmpty (gameId); }

		public static void Show (string placementId = null, ShowOptions options = null)
		{
			if (IsReady (placementId))
				Debug.Log ("[UnityAds] video shown" + (placementId == null ? "" : ": " + placementId));
			if (options != null && options.resultCallback != null)
				options.resultCallback (IsReady (placementId) ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
