using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CrossPromoSDK;
using SA.Common.Pattern;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

/// <summary>The starter pack's services, played from scene 0: purchases, ads, cross-promo, dialogs and the device.</summary>
public class ServiceTests
{
	[Fact] // 16
	public void OwnedItemsAreAwardedAtInitAndRestoreGoesToTheIOSStore ()
	{
		System.Action owned = () => AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add (new GooglePurchaseTemplate { SKU = "hero_pack" });
		using (var game = AtMainMenu (device: owned)) {
			Assert.Contains ("In App Purchase Manger Initialized", game.Output);
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (3));
			Assert.True (UserHeroController.SharedInstance.IsUserHeroUnlocked (4));
			Assert.Contains ("[StoreKit] restore: nothing to restore", RulesTests.Capture (game, IAPController.SharedInstance.RestorePurchases));
		}
	}

	[Fact] // 16
	public void OnIPhoneTheStoreLoadsAndAnUnpaidPurchaseReachesTheControllerAsAFailure ()
	{
		using (var game = AtMainMenu (device: () => Application.platform = RuntimePlatform.IPhonePlayer)) {
			Assert.Contains ("[StoreKit] store loaded: noads, hero_pack", game.Output);
			Assert.True (IAPController.SharedInstance.IsIAPInitialized);
			string printed = game.Run ("click NoAds");
			Assert.Contains ("[StoreKit] purchase of noads: not paid", printed);
			Assert.Contains ("[iOS] preloader hidden", printed);
			Assert.Contains ("InApp Purchase Failed. Reason = Payment was not completed.", printed);
			Assert.Equal (0, SecurePlayerPrefs.GetInt ("noads", 0, true));
		}
	}

	[Fact] // 17, 18
	public void BannersWaitWhileMoreGamesShowsAndAppPauseReachesVungle ()
	{
		using (var game = AtMainMenu (feed: true)) {
			Assert.DoesNotContain ("banner shown", game.Output);
			Assert.Contains ("[AdMob] banner shown: SmartBanner Bottom", game.Run ("click Play"));
			Assert.False (Active ("CrossPromoMoreGames(Clone)"));
			Assert.False (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
			Assert.Contains ("[AdMob] banner hidden: SmartBanner Bottom", RulesTests.Capture (game, () => AdsManager.SharedInstance.HideBanner (0)));
			Assert.Contains ("[AdMob] banner destroyed", RulesTests.Capture (game, () => AdsManager.SharedInstance.DestoryBanner (0)));
			Assert.Contains ("Banner Index is out of Range", RulesTests.Capture (game, () => AdsManager.SharedInstance.ShowBanner (2)));
			Assert.Contains ("[Vungle] paused", game.Run ("pause"));
			Assert.Contains ("[Vungle] resumed", game.Run ("resume"));
		}
	}

	/// <summary>Edits the cross-promo server's feed before the game's first frame asks for it.</summary>
	static System.Action EditFeed (System.Func<string, string> edit)
	{
		return () => {
			string feed = Path.Combine (System.Environment.GetEnvironmentVariable ("GAME_WWW_ROOT"), "crosspromo-prod.example", "crossPromos.json");
			File.WriteAllText (feed, edit (File.ReadAllText (feed)));
		};
	}

	[Fact] // 18
	public void MoreGamesListsOtherGamesWithImagesKeptByHashAndReportsItself ()
	{
		string data;
		using (var game = new Session (feed: true)) {
			int displayed = 0;
			CrossPromoManager.SharedInstance.OnMoreGamesDisplayed += () => displayed++;
			game.Run ("wait 3");
			Assert.Equal (1, displayed);
			string screen = game.Run ("show");
			Assert.Contains ("CrossPromoMoreGames(Clone)/Content/102 (image 600x350)", screen);
			Assert.Contains ("CrossPromoMoreGames(Clone)/Content/103 (image 600x350)", screen);
			Assert.DoesNotContain ("Content/101", screen);
			Assert.Contains ("CrossPromo:MoreGames:Shown:Sky Racer", game.Output);
			string saved = Path.Combine (game.Data, "CrossPromoAds", "102_listItem");
			Assert.Equal (Sha1 (Png (600, 350)), Utility.GetSHA1Hash (saved));
			Assert.Contains ("OpenURL: market://details?id=com.example.102", game.Run ("click Content/102"));
			Assert.Contains ("CrossPromo:MoreGames:Clicked:Sky Racer", game.Output);
			// Shown again once Play closed it: reported, and Play closes it again.
			game.Run ("click Play");
			Assert.True (CrossPromoManager.SharedInstance.ShowMoreGamesIfLoaded ());
			Assert.Equal (2, displayed);
			Assert.True (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
			game.Run ("click Play");
			Assert.False (Active ("CrossPromoMoreGames(Clone)"));
			Assert.False (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
			data = game.Data;
		}
		// On iPhone the games with an App Store id are listed; a feed with none leaves More Games off.
		using (var game = AtMainMenu (feed: true, device: () => Application.platform = RuntimePlatform.IPhonePlayer)) {
			string screen = game.Run ("show");
			Assert.Contains ("CrossPromoMoreGames(Clone)/Content/102 (image 600x350)", screen);
			Assert.DoesNotContain ("Content/103", screen);
		}
		using (var game = AtMainMenu (feed: true, device: EditFeed (json => "[]")))
			Assert.False (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
		// Same feed version: the saved copy and the saved images serve without the server's files.
		using (var game = new Session (feed: true, data: data)) {
			Directory.Delete (Path.Combine (game.Www, "crosspromo-prod.example", "img"), true);
			File.Delete (Path.Combine (game.Www, "crosspromo-prod.example", "crossPromos.json"));
			game.Run ("wait 3");
			Assert.True (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ());
		}
		// A new version is fetched again.
		using (var game = new Session (feed: true, data: data, feedVersion: 2)) {
			game.Run ("wait 3");
			Assert.Equal (2, SecurePlayerPrefs.GetInt ("version", -1, true));
		}
	}

	[Fact] // 18
	public void BannerIconAndExitAdsShowOtherGamesAndTheIconChangesEveryFiveSeconds ()
	{
		using (var game = AtMainMenu (feed: true)) {
			game.Run ("click Play", "click Back");
			CrossPromoIconAdView icon = Find ("CrossPromoIcon").GetComponent<CrossPromoIconAdView> ();
			long first = icon.Model.ID;
			Assert.NotEqual (101, first);
			Assert.Contains ("CrossPromo:Icon:Shown:", game.Output);
			Assert.Contains ("CrossPromo:Banner:Shown:", game.Output);
			game.Run ("wait 5");
			Assert.NotEqual (first, icon.Model.ID);
			long banner = Find ("CrossPromoBanner").GetComponent<CrossPromoBannerAdView> ().Model.ID;
			Assert.Contains ("OpenURL: market://details?id=com.example." + banner, game.Run ("click CrossPromoBanner"));
			Assert.Contains ("CrossPromo:Banner:Clicked:", game.Output);

			string printed = game.Run ("click Quit", "show");
			Assert.Contains ("UI/ExitDialog/ExitAd1 (image 128x128)", printed);
			Assert.Contains ("CrossPromo:QuitPopup:Shown:", printed);
			Assert.Contains ("CrossPromo:QuitPopup:Clicked:", game.Run ("click ExitAd2"));
		}
		// 103 has no banner or icon image: 102 fills and keeps them, and fills one exit ad.
		string url = "https://crosspromo-prod.example/img/103";
		using (var game = AtMainMenu (feed: true, device: EditFeed (json => json.Replace (url + "bannerImage.png", "").Replace (url + "iconImage.png", "")))) {
			game.Run ("click Play", "click Play", "click Back", "wait 5");
			Assert.Equal (102, Find ("CrossPromoBanner").GetComponent<CrossPromoBannerAdView> ().Model.ID);
			Assert.Equal (102, Find ("CrossPromoIcon").GetComponent<CrossPromoIconAdView> ().Model.ID);
			Assert.Equal (102, Find ("ExitAd1", true).GetComponent<CrossPromoExitAdView> ().Model.ID);
		}
	}

	[Fact] // 18
	public void InterstitialShowsClicksClosesAndIsCachedAgain ()
	{
		using (var game = AtMainMenu (feed: true)) {
			Assert.False (CrossPromoManager.SharedInstance.ShowInterstitial ());
		}
		using (var game = AtMainMenu (feed: true, interstitials: true)) {
			Assert.Contains ("CrossPromoInterstitialLandscape(Clone) (image 1280x720)", RulesTests.Capture (game, () => {
				Assert.True (CrossPromoManager.SharedInstance.ShowInterstitial ());
				game.Run ("show");
			}));
			Assert.Contains ("CrossPromo:Interstitial:Shown:", game.Output);
			Assert.False (CrossPromoManager.SharedInstance.ShowInterstitial ());
			game.Run ("click Close", "wait 0.1");
			Assert.True (CrossPromoManager.SharedInstance.ShowInterstitial ());
			Assert.Contains ("OpenURL: market://details?id=com.example.", game.Run ("click CrossPromoInterstitialLandscape(Clone)"));
			Assert.Contains ("CrossPromo:Interstitial:Clicked:", game.Output);
			game.Run ("wait 0.1");
			Assert.True (CrossPromoManager.SharedInstance.ShowInterstitial ());
			game.Run ("key escape", "wait 0.1");
			Assert.True (CrossPromoManager.SharedInstance.ShowInterstitial ());
		}
	}

	[Fact] // 19, 21
	public void ExitDialogTogglesAndYesSchedulesNotificationsAndQuits ()
	{
		using (var game = AtMainMenu ()) {
			game.Run ("click Quit");
			Assert.True (Active ("ExitDialog/Yes"));
			game.Run ("click No");
			Assert.False (Active ("ExitDialog/Yes"));
			Assert.False (Find ("ExitDialog").GetComponent<Image> ().enabled);
			game.Run ("click Quit", "click Quit");
			Assert.False (Active ("ExitDialog/Yes"));
			string printed = game.Run ("click Quit", "click Yes");
			Assert.Contains ("scheduled #", printed);
			Assert.True (Player.HasQuit);
			Assert.True (File.Exists (Path.Combine (game.Data, "PlayerPrefs.json")));
		}
	}

	[Fact] // 20
	public void BackStackPushesPopsKeepsTheBottomAndIgnoresEscapeUnderMoreGames ()
	{
		using (var game = AtMainMenu ()) {
			BackStackController stack = BackStackController.SharedInstance;
			GameObject main = Find ("UI/MainMenu"), heroes = Find ("HeroSelection", true), levels = Find ("LevelsMenu", true);
			stack.PushScene (main);
			stack.PushScene (heroes);
			Assert.False (main.activeSelf);
			Assert.True (heroes.activeSelf);
			game.Run ("key escape");
			Assert.True (main.activeSelf);
			Assert.False (heroes.activeSelf);
			game.Run ("key escape");
			Assert.True (main.activeSelf);
			stack.ReplaceAllWithScene (levels);
			Assert.False (main.activeSelf);
			game.Run ("key escape");
			Assert.True (levels.activeSelf);
			stack.Replace (main);
			stack.PushScene (heroes);
			game.Run ("key escape");
			Assert.True (heroes.activeSelf);
		}
		using (var game = AtMainMenu (feed: true)) {
			BackStackController.SharedInstance.PushScene (Find ("UI/MainMenu"));
			BackStackController.SharedInstance.PushScene (Find ("HeroSelection", true));
			game.Run ("key escape");
			Assert.True (Find ("HeroSelection").activeSelf);
		}
	}

	[Fact] // 21
	public void NotificationsAreScheduledOnPauseAndCancelledOnResumeUnlessDisabled ()
	{
		using (var game = AtMainMenu ()) {
			List<AndroidNotificationBuilder> scheduled = Singleton<AndroidNotificationManager>.Instance.Scheduled;
			string printed = game.Run ("pause");
			Assert.Equal (2, scheduled.Count);
			Assert.Contains ("\"Free cash\" in 259200 s, icon ic_hero, sound hero_call, vibration True", printed);
			Assert.Null (scheduled [0].IconName);
			Assert.NotNull (scheduled [0].BigPicture);
			game.Run ("resume");
			Assert.Empty (scheduled);
			LocalNotifications.LocalNotificationManager.SharedInstance.AddLocalNotificationToScheduler (new LocalNotifications.LocalNotificationModel { title = "Back!", timeDelayInSeconds = 60 });
			game.Run ("pause");
			Assert.Equal (3, scheduled.Count);
			game.Run ("resume");
			typeof (StarterPack.Configuration).GetField ("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (StarterPack.Configuration.SharedInstance, false);
			game.Run ("pause");
			Assert.Empty (scheduled);
		}
	}

	[Fact] // 24, 26
	public void ShareAndGenericPopupShowWhatTheyAreGiven ()
	{
		using (var game = AtMainMenu ()) {
			Assert.Contains ("[Share] City Heroes: I rescued the city!", RulesTests.Capture (game, () => SocialSharingManager.ShowNativeShareDialog ("City Heroes", "I rescued the city!")));
			var picture = new Texture2D (2, 2);
			picture.LoadImage (Png (64, 32));
			Assert.Contains ("I rescued the city! (image 64x32)", RulesTests.Capture (game, () => SocialSharingManager.ShowNativeShareDialog ("City Heroes", "I rescued the city!", picture)));

			var clicks = new List<string> ();
			GenericPopup.SharedInstance.Create ("Heading", "Body", "One", p => clicks.Add ("one"));
			Assert.True (Active ("Popup(Clone)/Button1"));
			Assert.False (Active ("Popup(Clone)/Button2"));
			Assert.False (Active ("Popup(Clone)/Button3"));
			game.Run ("click Button1");
			PopupView view = GenericPopup.SharedInstance.Create ("Three", "Body", "One", p => clicks.Add ("1"), "Two", p => clicks.Add ("2"), "Three", p => Object.Destroy (p));
			Assert.Equal ("Three", Text (view.name + "/Button3/Text"));
			game.Run ("click " + view.name + "/Button2", "click " + view.name + "/Button3");
			Assert.Equal (new List<string> { "one", "2" }, clicks);
			Assert.True (view == null);
		}
	}

	[Fact] // 25
	public void SoundsAndMusicFollowTheGame ()
	{
		using (var game = AtMainMenu ()) {
			AudioSource music = Find ("Music").GetComponent<AudioSource> (), sfx = Find ("SFX").GetComponent<AudioSource> ();
			Assert.Equal ("menuBG", music.clip.name);
			Assert.True (music.loop && music.isPlaying);
			game.Run ("click Play");
			Assert.Equal ("button", sfx.lastOneShot.name);
			game.StartLevel ();
			Assert.Equal ("gamePlayBG", music.clip.name);
			game.Run ("send Monster1 Die", "send Monster2 Die", "send Monster3 Die", "wait 1");
			Assert.Equal ("gameComplete", sfx.lastOneShot.name);
			game.Run ("click Next", "click Start", "send Hero1(Clone) Die", "wait 5");
			Assert.Equal ("gameOver", sfx.lastOneShot.name);
			AudioManager.SharedInstance.PauseBGMusic ();
			Assert.False (music.isPlaying);
			game.Run ("click LevelFailedMenu/MainMenu");
			Assert.Equal ("menuBG", music.clip.name);
			Assert.True (music.isPlaying);
		}
	}

	[Fact] // 27
	public void PlatformSpecificButtonShowsOnlyWhereEnabled ()
	{
		using (var game = AtMainMenu ()) {
			GameObject restore = Find ("Restore", true);
			Assert.False (restore.activeSelf);
			typeof (PlatformSpecificButton).GetField ("enableAndroid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (restore.GetComponent<PlatformSpecificButton> (), true);
			restore.SetActive (true);
			Assert.True (Active ("MainMenu/Restore"));
		}
	}
}
