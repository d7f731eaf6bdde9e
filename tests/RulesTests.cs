using System.Collections.Generic;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;
using IAP;
using Secure;
using UnityEngine;
using Xunit;

public class RulesTests
{
	static void FreshDevice () { Player.Reset (Session.Temp ()); }

	[Fact] // 23
	public void SecurePrefsRoundTripEncryptedAndFallBackToDefaults ()
	{
		FreshDevice ();
		SecurePlayerPrefs.SetInt ("cash", 1500);
		SecurePlayerPrefs.SetFloat ("volume", 0.25f);
		SecurePlayerPrefs.SetString ("name", "Hero");
		SecurePlayerPrefs.SetBool ("music", true);
		SecurePlayerPrefs.SetInt ("plain", 7, false);
		SecurePlayerPrefs.Save ();
		PlayerPrefs.Unload ();

		Assert.NotEqual ("1500", PlayerPrefs.GetString ("cash"));
		Assert.Equal (1500, SecurePlayerPrefs.GetInt ("cash"));
		Assert.Equal (0.25f, SecurePlayerPrefs.GetFloat ("volume"));
		Assert.Equal ("Hero", SecurePlayerPrefs.GetString ("name"));
		Assert.True (SecurePlayerPrefs.GetBool ("music"));
		Assert.Equal (7, SecurePlayerPrefs.GetInt ("plain", 0, false));
		Assert.Equal (3, SecurePlayerPrefs.GetInt ("missing", 3));
		Assert.Equal (int.MinValue, SecurePlayerPrefs.GetInt ("missing"));
		Assert.Equal (string.Empty, SecurePlayerPrefs.GetString ("missing"));
		Assert.True (SecurePlayerPrefs.GetBool ("missing", true, true));
		SecurePlayerPrefs.DeleteKey ("cash");
		Assert.False (SecurePlayerPrefs.HasKey ("cash"));
	}

	[Fact] // 22
	public void AnalyticsEventsReachTheWrapperThroughGameAnalytics ()
	{
		FreshDevice ();
		AnalyticsManager analytics = new GameObject ("AnalyticsManager", typeof (AnalyticsManager)).GetComponent<AnalyticsManager> ();
		analytics.LogLevelStart (3);
		analytics.LogLevelComplete (3);
		analytics.LogLevelFailed (4);
		analytics.LogCrossPromoBannerClicked ("Sky Racer");
		GA_Design.NewEvent ("Shop:Open", 0);
		GA_Progression.NewEvent (GAProgressionStatus.Start, "World", "Level");
		GA_Resource.NewEvent (GAResourceFlowType.Sink, "cash", 1000, "hero", "Hero2");
		Assert.Equal (new List<string> {
			"progression Start Level score 3", "progression Complete Level score 3", "progression Fail Level score 4",
			"design CrossPromo:Banner:Clicked:Sky Racer", "design Shop:Open 0", "progression Start World:Level",
			"resource Sink 1000 cash hero:Hero2"
		}, GA_Wrapper.Events);
	}

	[Fact] // 16
	public void IAPInitLoadsProductsAndAnUnpaidPurchaseFails ()
	{
		FreshDevice ();
		var purchases = new List<string> ();
		int inits = 0;
		System.Action init = () => inits++;
		System.Action<string, bool, string, bool> purchased = (id, ok, error, consumable) => purchases.Add (id + " " + ok + " " + consumable);
		IAPManager.SharedInstance.OnIAPInitializedEvent += init;
		IAPManager.SharedInstance.OnProductPurchasedEvent += purchased;
		try {
			IAPManager.SharedInstance.InitIAP (null, new List<string> { "noads", "hero_pack" }, "");
			Assert.Equal (0, inits);
			IAPManager.SharedInstance.InitIAP (null, new List<string> { "noads", "hero_pack" }, "KEY");
			Assert.Equal (1, inits);
			Assert.True (IAPManager.SharedInstance.IsInAppInitialized ());
			Assert.Equal ("hero_pack", IAPManager.SharedInstance.GetProductDetails ("hero_pack").title);
			Assert.Null (IAPManager.SharedInstance.GetProductDetails ("coins").productId);

			IAPManager.SharedInstance.PurchaseNonConsumableItem ("noads");
			IAPManager.SharedInstance.PurchaseConsumableItem ("hero_pack");
			// The store's answer for a paid consumable, raised by the test.
			AndroidInAppPurchaseManager.ActionProductPurchased (new BillingResult (BillingResult.OK, "", new GooglePurchaseTemplate { SKU = "hero_pack" }));
			Assert.Equal (new List<string> { "noads False False", "hero_pack False True", "hero_pack True True" }, purchases);
		} finally {
			IAPManager.SharedInstance.OnIAPInitializedEvent -= init;
			IAPManager.SharedInstance.OnProductPurchasedEvent -= purchased;
		}
	}

	[Fact] // 17
	public void BuiltInAdDefaultsDrivePlacementsInProviderOrderWithFallback ()
	{
		using (Session game = Session.AtMainMenu ()) {
			Assert.Equal ("Paused,LevelClear,MainMenu", SecurePlayerPrefs.GetString ("location"));
			Assert.Contains ("Ads for Placement 'PlayNext' are disabled", game.Run ("click Play"));
			Assert.Contains ("[UnityAds] video shown", Capture (game, () => AdsManager.SharedInstance.ShowAds (Location.Paused)));
			SecurePlayerPrefs.SetString ("video", "Vungle,Chartboost,UnityAds");
			Assert.Contains ("[Chartboost] interstitial shown: Video", Capture (game, () => AdsManager.SharedInstance.ShowAds (Location.MainMenu)));
			SecurePlayerPrefs.SetString ("video", "Vungle");
			Assert.Contains ("[AppLovin] interstitial shown", Capture (game, () => AdsManager.SharedInstance.ShowAds (Location.Paused)));
		}
	}

	internal static string Capture (Session game, System.Action action)
	{
		int start = game.Output.Length;
		action ();
		return game.Output.Substring (start);
	}
}
