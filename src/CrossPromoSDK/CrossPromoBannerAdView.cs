/*
 * Displays one cross-promo banner. When the banner is enabled it asks CrossPromoManager to fill
 * it, InitAd loads the model's banner image, and a click opens the promoted game's store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
	public class CrossPromoBannerAdView : MonoBehaviour
	{
		[SerializeField]LazyImageLoader smartImage;

		public CrossPromoModel Model { get; private set; }
		public Action<CrossPromoModel> OnCrossPromoBannerShown;
		public Action<CrossPromoModel> OnCrossPromoBannerClicked;

		void OnEnable ()
		{
			CrossPromoManager.SharedInstance.LoadBannerAd (gameObject);
		}

		public void InitAd (CrossPromoModel model)
		{
			Model = model;
			// OnImageDisplayed removes this handler again, so the shown callback fires once per
			// InitAd.
			smartImage.OnImageLoaded += OnImageDisplayed;
			smartImage.ResetImage ();
			smartImage.LoadImage (Model.BannerImage);
		}

		public void OnClickAd ()
		{
			if (Model == null) {
				Debug.Log ("Ad Data Null in OnClickAd");
				return;
			}
			// Only the Android ID is used, so the link always targets the Android market scheme.
			string link = "market://details?id=" + Model.AndroidID;

			if (null != OnCrossPromoBannerClicked) {
				OnCrossPromoBannerClicked (Model);
			}
			Application.OpenURL (link);
		}

		void OnImageDisplayed ()
		{
			smartImage.OnImageLoaded -= OnImageDisplayed;
			Destroy (GetComponentInChildren<Text> ());
			if (null != OnCrossPromoBannerShown) {
				OnCrossPromoBannerShown (Model);
			}
		}
	}
}
