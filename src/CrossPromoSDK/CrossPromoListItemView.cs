/*
 * One entry in the more-games list, driven by the list view. Awake takes the Image and
 * LazyImageLoader on the same object and hides the image. InitAd names the object after the model
 * ID and loads its list image, reporting cached once. ShowAd reveals the image and reports shown,
 * and a click reports clicked before opening the game's store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace CrossPromoSDK
{
    public class CrossPromoListItemView : MonoBehaviour
    {
        public Action<CrossPromoModel> OnCrossPromoListItemCached;
        public Action<CrossPromoModel> OnCrossPromoListItemShown;
        public Action<CrossPromoModel> OnCrossPromoListItemClicked;
        private LazyImageLoader smartImage;
        private Image image;
        public CrossPromoModel Model { get; private set; }

        void Awake()
        {
            image = GetComponent<Image>();
            // Stays hidden until ShowAd, which the manager only reaches once every item has
            // reported cached.
            image.enabled = false;
            smartImage = GetComponent<LazyImageLoader>();
        }

        public void InitAd(CrossPromoModel model)
        {
            name = model.ID.ToString();
            Model = model;

            smartImage.OnImageLoaded += OnImageLoadedHandler;
            smartImage.ResetImage();
            smartImage.LoadImage(model.ListItemImage);
        }

        public void ShowAd()
        {
            image.enabled = true;

            if (OnCrossPromoListItemShown != null)
            {
                OnCrossPromoListItemShown(Model);
            }
        }

        public void OnClickAd()
        {
            if (Model == null)
            {
                Debug.Log("Ad Data Null in OnClickAd");
                return;
            }

            string clickURL = "market://details?id=" + Model.AndroidID;
            if (OnCrossPromoListItemClicked != null)
            {
                OnCrossPromoListItemClicked(Model);
            }
            Application.OpenURL(clickURL);
        }

        private void OnImageLoadedHandler()
        {
            // Unhooking here makes the cached report fire once per InitAd.
            smartImage.OnImageLoaded -= OnImageLoadedHandler;

            if (OnCrossPromoListItemCached != null)
            {
                OnCrossPromoListItemCached(Model);
            }
        }
    }
}
