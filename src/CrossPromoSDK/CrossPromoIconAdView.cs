/*
 * Shows a rotating, pulsing icon for another game. While enabled, it asks the manager for a new
 * game right away and then every five seconds; the manager answers by calling InitAd, which loads
 * that game's icon image. When the image arrives, the first Text component on or below the icon is
 * destroyed and the shown event goes to the manager. A click raises the clicked event, on which
 * the manager picks a new game, and then opens the store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
    public class CrossPromoIconAdView : MonoBehaviour
    {
        public Action<CrossPromoModel> OnCrossPromoIconShown;
        public Action<CrossPromoModel> OnCrossPromoIconClicked;

        [SerializeField]
        private LazyImageLoader smartImage;
        
        public CrossPromoModel Model { get; private set; }


        void OnEnable()
        {
            // With a delay of 0 the first game is requested as soon as the icon is enabled; if no
            // other game is free, the manager leaves the current one in place.
            InvokeRepeating("ChangeAd", 0f, 5f);
            // Scales up to 1.2 times and back, 0.5 seconds each way, with no end.
            iTween.ScaleTo(gameObject, iTween.Hash(
                                            "scale", Vector3.one * 1.2f,
                                            "time", 0.5f,
                                            "looptype", iTween.LoopType.pingPong,
                                            "easetype", iTween.EaseType.linear));
        }

        void OnDisable()
        {
            // Stops the rotation while the icon is disabled; enabling it again restarts the
            // rotation with an immediate request.
            CancelInvoke("ChangeAd");
        }

        void ChangeAd()
        {
            CrossPromoManager.SharedInstance.LoadIconAd(gameObject);
        }


        public void InitAd(CrossPromoModel model)
        {
            Model = model;

            smartImage.OnImageLoaded += OnImageDisplayed;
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

            string clickURL = "market://details?id=" + Model.AndroidID;
            if (OnCrossPromoIconClicked != null)
            {
                OnCrossPromoIconClicked(Model);
            }
            Application.OpenURL(clickURL);
        }

        private void OnImageDisplayed()
        {
            smartImage.OnImageLoaded -= OnImageDisplayed;

            // GetComponentInChildren also searches this object, so the first Text found here or
            // below is the one removed.
            Destroy(GetComponentInChildren<Text>());

            if (OnCrossPromoIconShown != null)
            {
                OnCrossPromoIconShown(Model);
            }
        }
    }
}
