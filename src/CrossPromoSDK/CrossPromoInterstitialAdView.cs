/*
 * Full-screen ad for one other game, created as a child of the manager. InitAd picks the landscape
 * or portrait image by the manager's orientation check and starts loading it, and the handler
 * wired in Awake raises the cached event when it arrives. ShowAd turns on the active Image
 * components and reports shown. Closing through the ad click, OnCrossClicked or the Escape key
 * reports whether the ad was clicked and then destroys the whole object, so each instance is shown
 * at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
    public class CrossPromoInterstitialAdView : MonoBehaviour
    {
        public Action OnCrossPromoInterCached;
        public Action OnCrossPromoInterShown;
        /// <summary>
        /// The argument is true when the ad was closed by clicking it.
        /// </summary>
        public Action<bool> OnCrossPromoInterClosed;

        [SerializeField]
        private LazyImageLoader smartImage;

        public CrossPromoModel Model { get; private set; }

        void Awake()
        {
            // Wired once for the life of the view, so every image load on it raises the cached
            // event.
            smartImage.OnImageLoaded += () => { if (OnCrossPromoInterCached != null) OnCrossPromoInterCached(); };
        }

        void Update()
        {
            // Unity reports the Android back button as Escape, so back closes the ad as not
            // clicked.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCrossClicked();
            }
        }

        public void InitAd(CrossPromoModel model)
        {
            Model = model;
            ImageResource resource = CrossPromoManager.SharedInstance.IsDeviceOrientationLandscape() ? model.LandscapeInterImage : model.PortraitInterImage;
            smartImage.LoadImage(resource);
        }

        public void ShowAd()
        {
            // Only Images on active objects are returned, since includeInactive defaults to false.
            var imageComps = GetComponentsInChildren<Image>();
            for (int i = 0; i < imageComps.Length; i++)
            {
                imageComps[i].enabled = true;
            }

            if (OnCrossPromoInterShown != null)
            {
                OnCrossPromoInterShown();
            }
        }

        public void OnClickAd()
        {
            if (Model == null)
            {
                Debug.Log("Ad Data Null in OnClickAd");
                return;
            }

            AnalyticsManager.SharedInstance.LogCrossPromoInterstitialClicked(Model.GameName);
            string clickURL = "market://details?id=" + Model.AndroidID;
            // The URL is built before closing, so opening it does not depend on the view that
            // closing destroys.
            CloseCrossPromo(true);
            Application.OpenURL(clickURL);
        }

        public void OnCrossClicked()
        {
            CloseCrossPromo(false);
        }

        private void CloseCrossPromo(bool isClickedOnAd)
        {
            if (OnCrossPromoInterClosed != null)
            {
                OnCrossPromoInterClosed(isClickedOnAd);
            }
            // The closed event runs first, while Model can still be read, and then the object is
            // removed at once.
            DestroyImmediate(gameObject);
        }
    }
}
