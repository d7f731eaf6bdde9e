// Stand-in for the GameAnalytics SDK: GameAnalytics hands events on to the project's own
// GA_Progression/GA_Design (src/GameAnalyticsSDK/Events); GA_Wrapper, the native bridge, prints and
// keeps each event instead of sending it.
using System.Collections.Generic;
using GameAnalyticsSDK.Events;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
	public enum GAResourceFlowType { Undefined, Source, Sink }

	public static class GameAnalytics
	{
		public static void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, int score)
		{
			GA_Progression.NewEvent (progressionStatus, progression01, score);
		}

		public static void NewDesignEvent (string eventName) { GA_Design.NewEvent (eventName); }
	}
}

namespace GameAnalyticsSDK.Wrapper
{
	public static class GA_Wrapper
	{
		public static readonly List<string> Events = new List<string> ();

		static GA_Wrapper () { Player.Resetting += Events.Clear; }

		static void Add (string e)
		{
			Events.Add (e);
			Debug.Log ("[GameAnalytics] " + e);
		}

		public static void AddDesignEvent (string eventName, float eventValue) { Add ("design " + eventName + " " + eventValue); }
		public static void AddDesignEvent (string eventName) { Add ("design " + eventName); }

		public static void AddProgressionEvent (GAProgressionStatus status, string p1, string p2, string p3)
		{
			Add ("progression " + status + " " + string.Join (":", new[] { p1, p2, p3 }).TrimEnd (':'));
		}

		public static void AddProgressionEventWithScore (GAProgressionStatus status, string p1, string p2, string p3, int score)
		{
			Add ("progression " + status + " " + string.Join (":", new[] { p1, p2, p3 }).TrimEnd (':') + " score " + score);
		}

		public static void AddResourceEvent (GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Add ("resource " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
		}
	}
}
