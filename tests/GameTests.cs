using System.Linq;
using Secure;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Session;

/// <summary>The game's jobs, played from scene 0 with the commands a player types.</summary>
public class GameTests
{
	static int Cash { get { return UIManager.SharedInstance.PlayerCash; } }

	[Fact] // 1
	public void SplashShowsVersionFillsTheBarAndOpensTheMenuOnBuiltInDefaults ()
	{
		using (var game = new Session ()) {
			Assert.Equal ("v1.0.7", Text ("Version"));
			game.Run ("wait 1");
			Assert.InRange (Find ("LoadingBar").GetComponent<Image> ().fillAmount, 0.1f, 0.99f);
			game.Run ("wait 2");
			Assert.Equal ("UI_Scene", SceneManager.GetActiveScene ().name);
			Assert.Contains ("Does Data loaded from Server : False", game.Output);
			Assert.Equal ("Admob,AppLovin", SecurePlayerPrefs.GetString ("banner"));
			Assert.False (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
		}
	}

	[Fact] // 1
	public void SplashTakesTheServerConfigAndShowsMoreGamesFirst ()
	{
		using (var game = AtMainMenu (feed: true, config: true)) {
			Assert.Contains ("Does Data loaded from Server : True", game.Output);
			Assert.Equal ("Admob", SecurePlayerPrefs.GetString ("banner"));
			Assert.Equal ("2", SecurePlayerPrefs.GetString ("_version", "-1"));
			Assert.True (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
			Assert.True (Active ("CrossPromoMoreGames(Clone)/Play"));
		}
	}

	[Fact] // 2
	public void PlayOpensHeroSelectionAndCashShowsAsCurrency ()
	{
		using (var game = AtMainMenu ()) {
			Assert.Equal ("$0", Text ("Cash"));
			UIManager.SharedInstance.PlayerCash = 1500;
			Assert.Equal ("$1,500", Text ("Cash"));
			game.Run ("click Play");
			Assert.True (Active ("UI/HeroSelection"));
			Assert.False (Active ("UI/MainMenu"));
		}
	}

	[Fact] // 3
	public void HeroSelectionCyclesHeroesShowsLocksAndPricesAndNavigates ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Play", "click Next");
			Assert.True (Active ("UserHeroesRepo/Hero2"));
			Assert.True (Active ("HeroSelection/Unlock"));
			Assert.Equal ("1000", Text ("Price"));
			Assert.False (Find ("Select").GetComponent<Button> ().interactable);
			game.Run ("click Previous", "click Previous");
			Assert.True (Active ("UserHeroesRepo/Hero5"));
			Assert.Equal ("5000", Text ("Price"));
			game.Run ("click Next");
			Assert.False (Active ("HeroSelection/Unlock"));
			Assert.Equal (0, UIManager.SharedInstance.CurrentSelectedHero);
			game.Run ("click Select");
			Assert.True (Active ("UI/LevelsMenu"));
			game.Run ("click Back");
			Assert.True (Active ("UI/HeroSelection"));
			game.Run ("click Back");
			Assert.True (Active ("UI/MainMenu"));
		}
	}

	[Fact] // 4
	public void HeroesUnlockByCashVideoCashLevelAndNotByAnUnpaidPurchase ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Play", "click Next", "click Unlock");
			Assert.Equal ("Out of Cash!", Text ("Heading"));
			game.Run ("click Button2");
			Assert.Equal (500, Cash);
			Assert.Null (Find ("Popup(Clone)"));
			UIManager.SharedInstance.PlayerCash = 1500;
			game.Run ("click Unlock");
			Assert.Equal (500, Cash);
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (1));
			Assert.False (Active ("HeroSelection/Unlock"));

			game.Run ("click Next", "click Unlock");
			Assert.False (UserHeroController.SharedInstance.IsUserHeroUnlocked (2));
			UIManager.SharedInstance.UnlockedLevelNumber = 3;
			game.Run ("click Unlock");
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (2));

			Assert.Contains ("purchase of hero_pack: not paid", game.Run ("click Next", "click Unlock"));
			Assert.False (UserHeroController.SharedInstance.IsUserHeroUnlocked (3));
			Assert.Contains ("purchase of hero_pack: not paid", game.Run ("click Next", "click Unlock"));
			UIManager.SharedInstance.PlayerCash = 5000;
			game.Run ("click Unlock");
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (4));
			Assert.Equal (0, Cash);
		}
	}

	[Fact] // 4, 16
	public void APaidAnswerForTheHeroProductUnlocksTheIAPHero ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Play", "click Previous", "click Previous");
			Assert.True (Active ("HeroSelection/Unlock"));
			// The store's answer for a paid purchase, raised by the test.
			AndroidInAppPurchaseManager.ActionProductPurchased (new BillingResult (BillingResult.OK, "", new GooglePurchaseTemplate { SKU = "hero_pack" }));
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (3));
			Assert.False (Active ("HeroSelection/Unlock"));
			Assert.Equal (0, SecurePlayerPrefs.GetInt ("noads", 0, true));
		}
	}

	[Fact] // 5
	public void LockedLevelsStayOffAndPickingOneLoadsTheGame ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Play", "click Select");
			Assert.False (Find ("2").GetComponent<Button> ().interactable);
			Assert.False (Active ("Levels/2/Number"));
			Assert.Contains ("no active button 2", game.Run ("click 2"));
			Find ("1").GetComponent<Button> ().onClick.Invoke ();
			Assert.True (Active ("UI/Loading"));
			game.Run ("wait 0.1");
			Assert.Equal ("Game_Play", SceneManager.GetActiveScene ().name);
			Assert.False (Active ("UI/Loading"));
			Assert.Equal (1, UIManager.SharedInstance.CurrentSelectedLevel);
		}
	}

	[Fact] // 6
	public void LevelStartsWithHeroMonstersTimerTutorialThenLevelInfo ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Play", "click Select", "click 1");
			Assert.NotNull (Find ("Hero1(Clone)"));
			Assert.Equal (new[] { "Monster1", "Monster2", "Monster3" }, Object.FindObjectOfType<MiniMapUI> ().enemies.Select (e => e.destination.name));
			Assert.Equal ("03m:00s", Text ("Timer"));
			Assert.Equal ("Hunt all 3 Monsters and Rescue the City", UIManager.SharedInstance.levelDetailsText.text);
			Assert.False (Active ("Tutorial"));
			game.Run ("wait 3.1");
			Assert.True (Active ("Tutorial/Step1"));
			Assert.False (Active ("TutorialNext"));
			game.Run ("wait 1", "click TutorialNext", "wait 1", "click TutorialNext");
			Assert.True (Active ("Tutorial/Step3"));
			Assert.False (Active ("TutorialPlay"));
			game.Run ("wait 1", "click TutorialPlay");
			Assert.False (Active ("Tutorial"));
			Assert.False (GamePlayController.SharedInstance.TutorialWorking);
			Assert.True (Active ("UI/LevelInfo"));
			game.Run ("click Start", "wait 2");
			Assert.Equal ("02m:57s", Text ("Timer"));
			game.Run ("click Pause", "click Restart");
			Assert.True (Active ("UI/LevelInfo"));
			Assert.Equal ("03m:00s", Text ("Timer"));
		}
	}

	[Fact] // 7, 9
	public void KillingEveryMonsterClearsTheLevelUnlocksTheNextAndPays ()
	{
		using (var game = AtMainMenu ()) {
			game.StartLevel ();
			game.Run ("send Monster1 Die", "send Monster2 Die", "wait 2");
			Assert.False (Active ("LevelClearMenu"));
			game.Run ("send Monster3 Die", "wait 0.9");
			Assert.False (Active ("LevelClearMenu"));
			game.Run ("wait 0.1");
			Assert.True (Active ("LevelClearMenu"));
			Assert.Equal (2, UIManager.SharedInstance.UnlockedLevelNumber);
			Assert.Equal (300, Cash);
			Assert.False (Active ("RateUsPopup"));

			game.Run ("click Next", "click Start");
			Assert.Equal (2, UIManager.SharedInstance.CurrentSelectedLevel);
			game.Run ("send Monster1 Die", "send Monster2 Die", "send Monster3 Die", "send Monster4 Die", "wait 1");
			Assert.Equal (3, UIManager.SharedInstance.UnlockedLevelNumber);
			Assert.Equal (700, Cash);
			Assert.True (Active ("RateUsPopup"));

			game.Run ("click Later", "click LevelClearMenu/MainMenu");
			game.StartLevel ("1");
			game.Run ("send Monster1 Die", "send Monster2 Die", "send Monster3 Die", "wait 1");
			Assert.Equal (3, UIManager.SharedInstance.UnlockedLevelNumber);
			Assert.Equal (1000, Cash);
		}
	}

	[Fact] // 8
	public void TheHerosDeathOrTheTimerRunningOutFailsTheLevel ()
	{
		using (var game = AtMainMenu ()) {
			game.StartLevel ();
			game.Run ("send Hero1(Clone) Die", "wait 4.9");
			Assert.False (Active ("LevelFailedMenu"));
			game.Run ("wait 0.1");
			Assert.True (Active ("LevelFailedMenu"));
			Assert.Equal (0, Find ("Health").GetComponent<Slider> ().value);

			game.Run ("click LevelFailedMenu/Restart", "click Start", "wait 178");
			Assert.False (Active ("LevelFailedMenu"));
			game.Run ("wait 1");
			Assert.Equal ("00m:00s", Text ("Timer"));
			Assert.True (Active ("LevelFailedMenu"));
		}
	}

	[Fact] // 9, 17
	public void PauseStopsTimeResumeRestartsItAndMainMenuSwapsTheBanners ()
	{
		using (var game = AtMainMenu ()) {
			game.StartLevel ();
			Assert.Contains ("[UnityAds] video shown", game.Run ("click Pause"));
			Assert.Equal (0, Time.timeScale);
			string timer = Text ("Timer");
			game.Run ("wait 2");
			Assert.Equal (timer, Text ("Timer"));
			game.Run ("click Resume");
			Assert.Equal (1, Time.timeScale);
			Assert.False (Active ("PausedMenu"));
			string printed = game.Run ("click Pause", "click PausedMenu/MainMenu");
			Assert.Contains ("[AdMob] banner hidden: Banner Top", printed);
			Assert.EndsWith ("[AdMob] banner shown: SmartBanner Bottom\n", printed.Replace ("\r", ""));
			Assert.Equal ("UI_Scene", SceneManager.GetActiveScene ().name);
			Assert.True (Active ("UI/MainMenu"));
			Assert.False (Active ("UI/GamePlayMenu"));
		}
	}

	[Fact] // 10
	public void MiniMapIconsFollowPinFarMonstersAndDropDeadOnes ()
	{
		using (var game = AtMainMenu ()) {
			game.StartLevel ();
			MiniMapUI map = Object.FindObjectOfType<MiniMapUI> ();
			Transform hero = Find ("Hero1(Clone)").transform;
			hero.position = new Vector3 (10, 0, 0);
			game.Run ("wait 0.1");
			Assert.Equal ("(10.00, -95.00, 0.00)", MiniMapUI.instPlayerIcon.transform.position.ToString ());
			Assert.Equal ("(20.00, -95.00, 30.00)", map.enemies [0].icon.transform.position.ToString ());
			// Monster3 stands 150 away at (0, 0, -150): pinned 95 away toward it.
			Vector3 pinned = map.enemies [2].icon.transform.position;
			Assert.Equal (95, Vector3.Distance (new Vector3 (10, -95, 0), pinned), 2);
			hero.position = new Vector3 (0, 0, -100);
			game.Run ("wait 0.1");
			Assert.Equal ("(0.00, -95.00, -150.00)", map.enemies [2].icon.transform.position.ToString ());
			game.Run ("mouse 3 0");
			Assert.Equal (225, Find ("MiniMapCamera").transform.eulerAngles.y, 2);
			GameObject icon = map.enemies [0].icon;
			game.Run ("send Monster1 Die");
			Assert.Equal (2, map.enemies.Count);
			Assert.True (icon == null);
		}
	}

	[Fact] // 11
	public void MouseLookTurnsTheCameraWithinItsLimits ()
	{
		using (var game = AtMainMenu ()) {
			game.StartLevel ();
			Transform camera = Camera.main.transform;
			Assert.True (camera.GetComponent<Rigidbody> ().freezeRotation);
			game.Run ("mouse 2 1");
			Assert.Equal (30, camera.localEulerAngles.y, 3);
			Assert.Equal (345, camera.localEulerAngles.x, 3);
			game.Run ("mouse 0 10");
			Assert.Equal (300, camera.localEulerAngles.x, 3);
			Assert.Equal (30, camera.localEulerAngles.y, 3);
		}
	}

	[Fact] // 12, 17
	public void EarnCashWatchesARewardedVideoInTheConfiguredOrder ()
	{
		using (var game = AtMainMenu ()) {
			Assert.Contains ("[UnityAds] video shown: rewardedVideoZone", game.Run ("click EarnCash"));
			Assert.Equal (500, Cash);
		}
		using (var game = AtMainMenu (config: true)) {
			Assert.Contains ("[Vungle] ad shown: R1", game.Run ("click EarnCash"));
			Assert.Equal (500, Cash);
		}
	}

	[Fact] // 13
	public void MoreGamesAndLikeUsOpenTheirPages ()
	{
		using (var game = AtMainMenu ()) {
			const string store = "OpenURL: https://play.google.com/store/apps/developer?id=Dolphin+Games";
			Assert.Contains (store, game.Run ("click MoreGames"));
			Assert.Contains ("OpenURL: https://www.facebook.com/SyraVel/", game.Run ("click LikeUs"));
			Assert.Contains (store, game.Run ("click Quit", "click ExitDialog/MoreGames"));
		}
	}

	[Fact] // 14
	public void RateUsFillsStarsRatesOrMailsFeedbackAndCloses ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click RateUs");
			Assert.True (Active ("RateUsPopup"));
			Assert.False (Active ("RateUsPopup/Cancel"));
			game.Run ("click Star4");
			Assert.True (Active ("Star4/Filled"));
			Assert.False (Active ("Star5/Filled"));
			Assert.Equal ("Rate", Text ("Rate/Text"));
			Assert.Contains ("OpenURL: market://details?id=com.example.cityheroes", game.Run ("click Rate"));
			Assert.False (Active ("RateUsPopup"));
			Assert.Equal (1, PlayerPrefs.GetInt ("isRated"));

			game.Run ("click RateUs", "click Star3");
			Assert.Equal ("Feedback", Text ("Rate/Text"));
			Assert.Same (Find ("Feedback"), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
			game.Run ("type Feedback Too hard");
			Assert.Contains ("OpenURL: mailto:support3@mail.example?subject=Feedback%20-%20City%20Heroes&body=Review%3A%203%20Stars%0D%0A%0D%0AToo%20hard",
				game.Run ("click Rate"));

			PlayerPrefs.SetInt ("isRated", 0);
			game.Run ("click RateUs", "click Later");
			Assert.False (Active ("RateUsPopup"));
			Assert.Equal (0, PlayerPrefs.GetInt ("isRated"));
			game.Run ("click RateUs", "wait 1.5", "click Cancel");
			Assert.Equal (1, PlayerPrefs.GetInt ("isRated"));
		}
	}

	[Fact] // 15
	public void NoAdsStaysOffUnpaidAndAPaidAnswerDisablesAdsForGood ()
	{
		string data;
		using (var game = AtMainMenu ()) {
			Assert.Contains ("InApp Purchase Failed. Reason = Payment was not completed.", game.Run ("click NoAds"));
			Assert.Equal (0, SecurePlayerPrefs.GetInt ("noads", 0, true));
			string printed = RulesTests.Capture (game, () => AndroidInAppPurchaseManager.ActionProductPurchased (
				new BillingResult (BillingResult.OK, "", new GooglePurchaseTemplate { SKU = "noads" })));
			Assert.Contains ("[AdMob] banner destroyed: SmartBanner Bottom", printed);
			Assert.Contains ("Ads have been disabled", RulesTests.Capture (game, () => AdsManager.SharedInstance.ShowAds (Location.Paused)));
			data = game.Data;
		}
		using (var game = new Session (data: data)) {
			game.Run ("wait 3");
			Assert.DoesNotContain ("banner shown", game.Output);
			Assert.False (CrossPromoManager.SharedInstance.ShowInterstitial ());
		}
	}
}
