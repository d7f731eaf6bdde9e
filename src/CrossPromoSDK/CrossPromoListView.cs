/*
 * Builds and shows the scrolling list of other games on the more-games screen. InitAd makes one
 * item per model under listContent and subscribes to its events. The list counts the items' cached
 * and shown reports and raises its own cached and shown events when a count reaches the number of
 * items. ShowAd turns the screen on, sets an optional background sprite and shows every item. Item
 * events are passed outward, and the play game handler only raises its event, on which the manager
 * hides the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{
    public class CrossPromoListView : MonoBehaviour
    {
        public Action OnCrossPromoListCached;
        public Action OnCrossPromoListShown;

        public Action<CrossPromoModel> OnCrossPromoListItemCached;
        public Action<CrossPromoModel> OnCrossPromoListItemShown;
        public Action<CrossPromoModel> OnCrossPromoListItemClicked;
        public Action OnCrossPromoPlayGameClicked;

        [SerializeField]
        private Transform listContent;

        [SerializeField]
        private Image localGameBG;

        /// <summary>
        /// Counts of items that have reported cached and shown. Each item reports each at most
        /// once, because the list unhooks from it after the first report.
        /// </summary>
        private List<CrossPromoListItemView> listItemViews;
        private int cachedCount;
        private int shownCount;

        public void InitAd(List<CrossPromoModel> modelList)
        {
            listItemViews = new List<CrossPromoListItemView>();
            // Loaded once and copied for each model.
            GameObject listItemPrefab = Resources.Load("Prefabs/CrossPromoMoreGamesItem") as GameObject;

            for (int counter = 0; counter < modelList.Count; counter++)
            {
                GameObject listItem = Utility.CreateChildUI(listItemPrefab, listContent);
                CrossPromoListItemView itemView = listItem.GetComponent<CrossPromoListItemView>();

                RectTransform rectTrans = listItem.GetComponent<RectTransform>();
				
                // Width delta 0 and a fixed height of LIST_ITEM_HEIGHT for each row.
                rectTrans.sizeDelta = new Vector2(0, Constants.LIST_ITEM_HEIGHT);

                itemView.OnCrossPromoListItemCached += OnListItemCached;
                itemView.OnCrossPromoListItemShown += OnListItemShown;
                itemView.OnCrossPromoListItemClicked += OnListItemClicked;
                listItemViews.Add(itemView);

                // InitAd runs after the handlers are hooked, so an image that finishes loading at
                // once is still counted.
                itemView.InitAd(modelList[counter]);
            }
        }

        public void ShowAd(Sprite moreGamesLocalImage = null)
        {
            if (moreGamesLocalImage != null)
            {
                localGameBG.sprite = moreGamesLocalImage;
            }

            // Turns on direct children and their children only; deeper objects keep their own
            // active state.
            foreach (Transform child in this.transform)
            {
                child.gameObject.SetActive(true);
                foreach (Transform g in child)
                    g.gameObject.SetActive(true);
            }

            // The first time, the items' shown events fire the list's shown event once all are shown.
            bool isShownBefore = shownCount >= listItemViews.Count;
            for (int counter = 0; counter < listItemViews.Count; counter++)
            {
                listItemViews[counter].ShowAd();
            }

            // With no items, isShownBefore is already true (0 >= 0), so the shown event still
            // fires.
            if (isShownBefore && OnCrossPromoListShown != null)
            {
                OnCrossPromoListShown();
            }
        }

        public void OnPlayGameClicked()
        {
            if (OnCrossPromoPlayGameClicked != null)
            {
                OnCrossPromoPlayGameClicked();
            }
        }

        private void OnListItemCached(CrossPromoModel model)
        {
            // GetViewByID returns the first item holding this model ID.
            GetViewByID(model.ID).OnCrossPromoListItemCached -= OnListItemCached;

            if (OnCrossPromoListItemCached != null)
            {
                OnCrossPromoListItemCached(model);
            }

            cachedCount++;
            // For example, 6 items raise the list cached event on the sixth report. With no items
            // it never fires, since no item reports.
            if (cachedCount >= listItemViews.Count)
            {
                // all items are cached
                if (OnCrossPromoListCached != null)
                {
                    OnCrossPromoListCached();
                }
            }
        }

        private void OnListItemShown(CrossPromoModel model)
        {
            GetViewByID(model.ID).OnCrossPromoListItemShown -= OnListItemShown;

            if (OnCrossPromoListItemShown != null)
            {
                OnCrossPromoListItemShown(model);
            }

            shownCount++;
            // On the first ShowAd, each item's report arrives inside the show loop, so the event
            // fires as the last item is shown.
            if (shownCount >= listItemViews.Count)
            {
                // all items are shown
                if (OnCrossPromoListShown != null)
                {
                    OnCrossPromoListShown();
                }
            }
        }

        private void OnListItemClicked(CrossPromoModel model)
        {
            GetViewByID(model.ID).OnCrossPromoListItemClicked -= OnListItemClicked;

            if (OnCrossPromoListItemClicked != null)
            {
                OnCrossPromoListItemClicked(model);
            }
        }

        /// <summary>
        /// Linear search by model ID; returns null when no item has the ID.
        /// </summary>
        private CrossPromoListItemView GetViewByID(long id)
        {
            CrossPromoListItemView view = null;

            for (int counter = 0; counter < listItemViews.Count; counter++)
            {
                view = listItemViews[counter];
                if (view.Model.ID == id)
                {
                    return view;
                }
            }
            return null;
        }
    }
}
