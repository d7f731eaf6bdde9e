/*
 * Shows one other game's icon in the exit dialog and reports its state to the manager through
 * three events. InitAd hooks the scene's ExitDialog and starts loading the icon image. The loaded
 * image raises the cached event, the dialog being shown raises the shown event, and a click raises
 * the clicked event before the store page opens. Each internal subscription removes itself after
 * its first call.
 */
using System;
using UnityEngine;

namespace CrossPromoSDK
{
    public class CrossPromoExitAdView : MonoBehaviour
    {
        public Action<CrossPromoModel> OnCrossPromoExitAdShown;
        public Action<CrossPromoModel> OnCrossPromoExitAdClicked;
        /// <summary>
        /// Raised when the icon image has loaded, which can come before the dialog is on screen.
        /// </summary>
        public Action<CrossPromoModel> OnCrossPromoExitAdCached;

        [SerializeField]
        private LazyImageLoader smartImage;

        public CrossPromoModel Model { get; private set; }

        public void InitAd(CrossPromoModel model)
        {
            Model = model;

            // FindObjectOfType needs an ExitDialog in the scene at InitAd time, and again when the
            // dialog is shown and this handler unhooks.
            FindObjectOfType<ExitDialog>().OnExitDialogShown += OnExitDialogDisplayedEvent;

            smartImage.OnImageLoaded += OnAdShown;
            smartImage.ResetImage();
            smartImage.LoadImage(Model.IconImage);
        }

        public void OnClickAd()
        {
            if (Model == null)
            {
                Debug.Log("Ad Data Null in OnClickAd");
                return;
            }

            // Listeners are told of the click before the store URL built from AndroidID is opened.
            string clickURL = "market://details?id=" + Model.AndroidID;
            if (OnCrossPromoExitAdClicked != null)
            {
                OnCrossPromoExitAdClicked(Model);
            }
            Application.OpenURL(clickURL);
        }

        private void OnAdShown()
        {
            smartImage.OnImageLoaded -= OnAdShown;

            if (OnCrossPromoExitAdCached != null)
            {
                OnCrossPromoExitAdCached(Model);
            }
        }

        private void OnExitDialogDisplayedEvent()
        {
            FindObjectOfType<ExitDialog>().OnExitDialogShown -= OnExitDialogDisplayedEvent;

            if (OnCrossPromoExitAdShown != null)
            {
                OnCrossPromoExitAdShown(Model);
            }
        }
    }
}
