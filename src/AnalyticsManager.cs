/*
 * Forwards level progress and cross-promotion events to GameAnalytics through a singleton that
 * persists across scenes.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsManager : MonoBehaviour
{
	static AnalyticsManager _instance;

	public static AnalyticsManager SharedInstance{
		get{
			return _instance;
		}
	}

	/// <summary>
	/// The first instance survives scene loads; any later copy destroys its own game object at
	/// once, so SharedInstance stays on the first.
	/// </summary>
	void Awake ()
	{
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			DestroyImmediate (gameObject);
		}
	}

	/// <summary>
	/// Each level event uses the fixed progression name "Level" and passes the level number as the
	/// event score. Start, complete and fail events therefore differ only in status.
	/// </summary>
	public void LogLevelStart(int levelNumber){
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,"Level",levelNumber);
	}
	
	public void LogLevelComplete(int levelNumber){
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,"Level",levelNumber);
	}

	public void LogLevelFailed(int levelNumber){
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail,"Level",levelNumber);
	}

	/// <summary>
	/// Design event IDs are colon-separated paths that end in the game name. For example, gameName
	/// "Puzzle" gives "CrossPromo:MoreGames:Shown:Puzzle".
	/// </summary>
	public void LogCrossPromoMoreGamesShown(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:MoreGames:Shown:",gameName));
	}

	public void LogCrossPromoInterstitialShown(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Interstitial:Shown:",gameName));
	}

	public void LogCrossPromoBannerShown(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Banner:Shown:",gameName));
	}

	public void LogCrossPromoIconShown(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Icon:Shown:",gameName));
	}

	/// <summary>
	/// Exit ad events are logged under the QuitPopup segment rather than ExitAd, so reports list
	/// them under that name.
	/// </summary>
	public void LogCrossPromoExitAdShown(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:QuitPopup:Shown:",gameName));
	}

	public void LogCrossPromoMoreGamesClicked(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:MoreGames:Clicked:",gameName));
	}

	public void LogCrossPromoInterstitialClicked(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Interstitial:Clicked:",gameName));
	}

	public void LogCrossPromoBannerClicked(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Banner:Clicked:",gameName));
	}

	public void LogCrossPromoIconClicked(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:Icon:Clicked:",gameName));
	}

	public void LogCrossPromoExitAdClicked(string gameName){
		GameAnalytics.NewDesignEvent(string.Concat("CrossPromo:QuitPopup:Clicked:",gameName));
	}

}
