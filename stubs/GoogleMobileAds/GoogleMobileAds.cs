// Stand-in for the Google Mobile Ads SDK (AdMob): banners and interstitials are ready once loaded
// with a non-empty ad unit id; showing prints what the user would see.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize
	{
		readonly string label;
		public AdSize (int width, int height) { label = width + "x" + height; }
		AdSize (string label) { this.label = label; }
		public static readonly AdSize Banner = new AdSize ("Banner");
		public static readonly AdSize IABBanner = new AdSize ("IABBanner");
		public static readonly AdSize Leaderboard = new AdSize ("Leaderboard");
		public static readonly AdSize MediumRectangle = new AdSize ("MediumRectangle");
		public static readonly AdSize SmartBanner = new AdSize ("SmartBanner");
		public override string ToString () { return label; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () { return new AdRequest (); }
		}
	}

	public class BannerView
	{
		readonly string adUnitId, label;
		bool loaded;

		public BannerView (string adUnitId, AdSize size, AdPosition position)
		{
			this.adUnitId = adUnitId;
			label = size + " " + position;
		}

		public void LoadAd (AdRequest request)
		{
			loaded = !string.IsNullOrEmpty (adUnitId);
			Show ();
		}

		public void Show ()
		{
			if (loaded)
				Debug.Log ("[AdMob] banner shown: " + label);
		}

		public void Hide () { Debug.Log ("[AdMob] banner hidden: " + label); }

		public void Destroy ()
		{
			loaded = false;
			Debug.Log ("[AdMob] banner destroyed: " + label);
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd (AdRequest request) { loaded = !string.IsNullOrEmpty (adUnitId); }
		public bool IsLoaded () { return loaded; }

		public void Show ()
		{
			if (loaded)
				Debug.Log ("[AdMob] interstitial shown");
			loaded = false;
		}
	}
}
