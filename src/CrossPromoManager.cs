/*
 * Keeps one persistent manager that gets the cross-promotion game list from ServerData and hands
 * models to banner, icon, exit, interstitial and more-games views. When the list arrives, the
 * more-games list and one interstitial are built as children of this object. Banners, icons and
 * exit ads are attached to views the caller passes in. Each view reports loaded, shown and clicked
 * back through events, which the manager uses to set its cached flags, log analytics and pick a
 * new game for the view. Every picker starts at a random index, walks the list circularly and
 * skips the entry whose ID equals the configured CrossPromoID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CrossPromoSDK;
using Secure;

public class CrossPromoManager : MonoBehaviour
{
    /// <summary>
    /// Raised after the more-games list has been hidden by its play game handler.
    /// </summary>
    public Action OnMoreGamesPlayGameClicked;
    /// <summary>
    /// Raised each time the list view reports it is shown, after IsMoreGamesDisplayed has turned
    /// true.
    /// </summary>
    public Action OnMoreGamesDisplayed;

    /// <summary>
    /// The _instance of this singleton.
    /// </summary>
    private static CrossPromoManager _instance = null;

    /// <summary>
    /// Game list from ServerData: null until a load finishes, and an empty list after a failed
    /// load, so the pickers must not run before one of the two handlers has run.
    /// </summary>
    private List<CrossPromoModel> crossPromoAds;

    private CrossPromoInterstitialAdView crossPromoInter;
    /// <summary>
    /// Set when the interstitial image has loaded and cleared once it is shown; ShowInterstitial
    /// needs it true.
    /// </summary>
    private bool isCrossPromoInterCached;

    /// <summary>
    /// Banner views keyed by the ID of the game they currently show; pickers skip existing keys, so
    /// no game is on two banners at once.
    /// </summary>
    private Dictionary<long, CrossPromoBannerAdView> crossPromoBanners;

    /// <summary>
    /// Icon views keyed the same way as banners.
    /// </summary>
    private Dictionary<long, CrossPromoIconAdView> crossPromoIcons;

    /// <summary>
    /// Exit ad views keyed by model ID, cleared and refilled by each CacheExitCrossPromos call.
    /// </summary>
    private Dictionary<long, CrossPromoExitAdView> crossPromoExitAds;

    private CrossPromoListView crossPromoListView;
    /// <summary>
    /// Set once every list item image has loaded and never cleared, so ShowMoreGamesIfLoaded keeps
    /// working after the first show.
    /// </summary>
    private bool isCrossPromoListCached;
    /// <summary>
    /// True from the list's shown event until its play game handler runs.
    /// </summary>
    private bool isCrossPromoListDisplayed;

    public bool IsDeviceOrientationLandscape()
    {
		// Always true, so the landscape interstitial prefab and landscape interstitial images are
		// always chosen.
		return true;
    }

    public static CrossPromoManager SharedInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first manager to wake becomes the shared instance and survives scene loads; any later
    /// copy is destroyed at once, so only one set of subscriptions exists and SharedInstance stays
    /// on the first one.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        // Handlers are attached before Init so a load that completes during Init still reaches
        // them.
        ServerData.SharedInstance.OnDataLoadedSuccess += OnDataLoadedSuccessEventHandler;
        ServerData.SharedInstance.OnDataLoadedFailed += OnDataLoadedFailedEventHandler;

        ServerData.SharedInstance.Init();

        // The view dictionaries exist only from here on, so the Load and Cache methods must not be
        // called before this Start has run.
        crossPromoBanners = new Dictionary<long, CrossPromoBannerAdView>();
        crossPromoIcons = new Dictionary<long, CrossPromoIconAdView>();
        crossPromoExitAds = new Dictionary<long, CrossPromoExitAdView>();
    }

    public bool ShowInterstitial()
    {
        // A stored noads value of 1 blocks the interstitial; the return value tells the caller
        // whether anything was shown.
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1)
        {
            return false;
        }
        else if (isCrossPromoInterCached && crossPromoInter != null)
        {
            crossPromoInter.ShowAd();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gives the banner a game not shown by any banner, including its own current one, so a reload
    /// always switches games. Returns false and leaves the banner unchanged when no game qualifies.
    /// </summary>
    public bool LoadBannerAd(GameObject viewGO)
    {
        CrossPromoBannerAdView banner = viewGO.GetComponent<CrossPromoBannerAdView>();
        CrossPromoModel model = GetBannerCrossPromo();
        if (model != null)
        {
            if (crossPromoBanners.ContainsValue(banner))
            {
                // The banner is still keyed under its old game's ID, so that key finds it for
                // unhooking before it is re-added.
                crossPromoBanners[banner.Model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;
                crossPromoBanners[banner.Model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;
                crossPromoBanners.Remove(banner.Model.ID);
            }
            // Add cannot meet a duplicate key, because the picker excluded every current key.
            crossPromoBanners.Add(model.ID, banner);
            banner.OnCrossPromoBannerClicked += OnCrossPromoBannerClickedEvent;
            banner.OnCrossPromoBannerShown += OnCrossPromoBannerShownEvent;
            banner.InitAd(model);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Works like LoadBannerAd for icons, but also returns false when viewGO is null or has no icon
    /// view; icons call it on a timer to rotate their game.
    /// </summary>
    public bool LoadIconAd(GameObject viewGO)
    {
        CrossPromoIconAdView icon = null;
        if (viewGO != null)
        {
            icon = viewGO.GetComponent<CrossPromoIconAdView>();
        }
        CrossPromoModel model = GetIconCrossPromo();
        if (icon != null && model != null)
        {
            if (crossPromoIcons.ContainsValue(icon))
            {
                crossPromoIcons[icon.Model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;
                crossPromoIcons[icon.Model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;
                crossPromoIcons.Remove(icon.Model.ID);
            }
            crossPromoIcons.Add(model.ID, icon);
            icon.OnCrossPromoIconClicked += OnCrossPromoIconClickedEvent;
            icon.OnCrossPromoIconShown += OnCrossPromoIconShownEvent;
            icon.InitAd(model);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The list is only activated and shown, not rebuilt, so later calls can show it again without
    /// reloading.
    /// </summary>
    public bool ShowMoreGamesIfLoaded()
    {
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1)
        {
            return false;
        }
        else if (isCrossPromoListCached && crossPromoListView != null)
        {
            crossPromoListView.gameObject.SetActive(true);
            crossPromoListView.ShowAd(StarterPack.Configuration.SharedInstance.MoreGamesLocalImage);
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsMoreGamesDisplayed()
    {
        return isCrossPromoListDisplayed;
    }
	

    /// <summary>
    /// Each adViewObjects[i] gets models[i]. Only up to adViewObjects.Count games are picked, so
    /// the index stays in range, and views past the number of games found stay untouched. Nothing
    /// is set up when the game list is empty.
    /// </summary>
    public void CacheExitCrossPromos(List<GameObject> adViewObjects)
    {
        crossPromoExitAds.Clear();
        List<CrossPromoModel> models = GetExitCrossPromos(adViewObjects.Count);
        if (models != null)
        {
            for (int i = 0; i < models.Count; i++)
            {
                CrossPromoExitAdView view = adViewObjects[i].GetComponent<CrossPromoExitAdView>();
                crossPromoExitAds.Add(models[i].ID, view);
            
                view.OnCrossPromoExitAdShown += OnCrossPromoExitAdShownEvent;
                view.OnCrossPromoExitAdClicked += OnCrossPromoExitAdClickedEvent;
                view.OnCrossPromoExitAdCached += OnCrossPromoExitAdCachedEvent;
                view.InitAd(models[i]);
            }
        }
    }

    /// <summary>
    /// Builds one interstitial as a child of this object. It runs on data load and again after each
    /// close, since a closed interstitial destroys itself.
    /// </summary>
    private void CacheInterstitial()
    {
        CrossPromoModel model = GetInterstitialCrossPromo();
        if (model == null)
        {
            return;
        }
        // The prefab is saved inactive, so the copy is woken before it loads its image.
        GameObject interObject = Resources.Load(IsDeviceOrientationLandscape() ? Constants.LANDSCAPE_INTER_PREFAB_PATH : Constants.PORTRAIT_INTER_PREFAB_PATH) as GameObject;
        crossPromoInter = CrossPromoSDK.Utility.CreateChildUI(interObject, this.transform).GetComponent<CrossPromoInterstitialAdView>();
        crossPromoInter.OnCrossPromoInterCached += OnCrossPromoInterCachedEvent;
        crossPromoInter.OnCrossPromoInterShown += OnCrossPromoInterShownEvent;
        crossPromoInter.OnCrossPromoInterClosed += OnCrossPromoInterClosedEvent;
        crossPromoInter.gameObject.SetActive(true);
        crossPromoInter.InitAd(model);
    }

    /// <summary>
    /// Builds the more-games list for up to LIST_ITEMS_MAX_THRESHOLD games; ShowMoreGamesIfLoaded
    /// needs it cached before it shows anything.
    /// </summary>
    private void CacheListView()
    {
        if (!isCrossPromoListCached)
        {
            List<CrossPromoModel> models = GetListCrossPromos();

            crossPromoListView = null;
            GameObject crossPromoObject = Resources.Load("Prefabs/CrossPromoMoreGames") as GameObject;
            GameObject resultObject = CrossPromoSDK.Utility.CreateChildUI(crossPromoObject, this.transform);
            crossPromoListView = resultObject.GetComponent<CrossPromoListView>();
            crossPromoListView.OnCrossPromoListCached += OnCrossPromoListCachedHandler;
            crossPromoListView.OnCrossPromoListShown += OnCrossPromoListShownHandler;
            crossPromoListView.OnCrossPromoListItemShown += OnCrossPromoListItemShownHandler;
            crossPromoListView.OnCrossPromoListItemClicked += OnCrossPromoListItemClickedHandler;
            crossPromoListView.OnCrossPromoPlayGameClicked += OnPlayGameClicked;
            crossPromoListView.InitAd(models);
        }
    }

    /// <summary>
    /// Starts at a random index and checks each entry at most once, wrapping round; for example,
    /// with 3 games and start 2 it checks 2, 0, 1. The first entry that is not this game and has a
    /// non-empty interstitial image URL wins. Returns null if none qualifies or the list is empty.
    /// </summary>
    private CrossPromoModel GetInterstitialCrossPromo()
    {
        if (crossPromoAds.Count > 0)
        {
            int index = -1;
            CrossPromoModel crossPromo = null;
            index = UnityEngine.Random.Range(0, crossPromoAds.Count);
            for (int i = 0; i < crossPromoAds.Count && crossPromo == null; i++)
            {
                ImageResource image = IsDeviceOrientationLandscape() ? crossPromoAds[index].LandscapeInterImage : crossPromoAds[index].PortraitInterImage;
                if (crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID
                    && image != null && !string.IsNullOrEmpty(image.ImageURL))
                {
                    crossPromo = crossPromoAds[index];
                }
                index = (index + 1) % crossPromoAds.Count;
            }
            return crossPromo;
        }
        else
        {
            return null;
        }
    }

    private CrossPromoModel GetBannerCrossPromo()
    {
        // Banners can cover at most one fewer game than the list holds, since this game is
        // excluded. For example, 5 games and 4 banners returns null. An empty list gives 0 >= -1,
        // so it also returns null.
        if (crossPromoBanners.Count >= crossPromoAds.Count - 1)
        {
            return null;
        }
        else
        {
            int index = -1;
            CrossPromoModel crossPromo = null;
            index = UnityEngine.Random.Range(0, crossPromoAds.Count);
            // Same circular scan from a random start as the interstitial picker, skipping games
            // already on a banner or without a banner image.
            for (int i = 0; i < crossPromoAds.Count && crossPromo == null; i++)
            {
                if (!crossPromoBanners.ContainsKey(crossPromoAds[index].ID)
                    && crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID
                    && !string.IsNullOrEmpty(crossPromoAds[index].BannerImage.ImageURL))
                {
                    crossPromo = crossPromoAds[index];
                }
                index = (index + 1) % crossPromoAds.Count;
            }
            return crossPromo;
        }
    }

    private CrossPromoModel GetIconCrossPromo()
    {
        // Same limit as banners: with 5 games, the fourth icon is the last that can be filled.
        if (crossPromoIcons.Count >= crossPromoAds.Count - 1)
        {
            return null;
        }
        else
        {
            int index = -1;
            CrossPromoModel crossPromo = null;
            index = UnityEngine.Random.Range(0, crossPromoAds.Count);
            for (int i = 0; i < crossPromoAds.Count && crossPromo == null; i++)
            {
                if (!crossPromoIcons.ContainsKey(crossPromoAds[index].ID)
                    && crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID
                    && !string.IsNullOrEmpty(crossPromoAds[index].IconImage.ImageURL))
                {
                    crossPromo = crossPromoAds[index];
                }
                index = (index + 1) % crossPromoAds.Count;
            }
            return crossPromo;
        }
    }

    /// <summary>
    /// Walks the whole list once from a random start, collecting every game except this one until
    /// LIST_ITEMS_MAX_THRESHOLD are taken. For example, 4 games and start 2 visits 2, 3, 0, 1.
    /// Returns an empty list when there are no games.
    /// </summary>
    private List<CrossPromoModel> GetListCrossPromos()
    {
        List<CrossPromoModel> models = new List<CrossPromoModel>();
        if (crossPromoAds.Count == 0)
        {
            return models;
        }
        int index = UnityEngine.Random.Range(0, crossPromoAds.Count);
        CrossPromoModel model = null;
        int counter = index;
        do
        {
            model = crossPromoAds[counter];
            counter = (counter + 1) % crossPromoAds.Count;
            if (model.ID != StarterPack.Configuration.SharedInstance.CrossPromoID)
            {
                models.Add(model);
            }
        } while (counter != index && models.Count < Constants.LIST_ITEMS_MAX_THRESHOLD);
        return models;
    }

    /// <summary>
    /// Collects up to count games that have an icon image, checking each entry once from a random
    /// start. Returns null, not an empty list, when there are no games.
    /// </summary>
    private List<CrossPromoModel> GetExitCrossPromos(int count)
    {
        if (crossPromoAds.Count > 0)
        {
            int index = -1;
            List<CrossPromoModel> crossPromos = new List<CrossPromoModel>();
            index = UnityEngine.Random.Range(0, crossPromoAds.Count);
            for (int i = 0; i < crossPromoAds.Count && crossPromos.Count < count; i++)
            {
                if (crossPromoAds[index].ID != StarterPack.Configuration.SharedInstance.CrossPromoID
                    && !string.IsNullOrEmpty(crossPromoAds[index].IconImage.ImageURL))
                {
                    crossPromos.Add(crossPromoAds[index]);
                }
                index = (index + 1) % crossPromoAds.Count;
            }
            return crossPromos;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Stores the list and builds the list view and first interstitial; the handler removes itself,
    /// so they are not built again.
    /// </summary>
    private void OnDataLoadedSuccessEventHandler(List<CrossPromoModel> list)
    {
        ServerData.SharedInstance.OnDataLoadedSuccess -= OnDataLoadedSuccessEventHandler;
        crossPromoAds = list;
        CacheListView();
        CacheInterstitial();
    }

    private void OnDataLoadedFailedEventHandler()
    {
        ServerData.SharedInstance.OnDataLoadedFailed -= OnDataLoadedFailedEventHandler;
        // With an empty list the pickers return null or empty results, so the Load and Cache calls
        // do nothing.
        crossPromoAds = new List<CrossPromoModel>();
    }

    /// <summary>
    /// The view handlers below each remove themselves from the view that raised them, so each
    /// reports once per subscription.
    /// </summary>
    private void OnCrossPromoInterCachedEvent()
    {
        crossPromoInter.OnCrossPromoInterCached -= OnCrossPromoInterCachedEvent;
        isCrossPromoInterCached = true;
    }

    private void OnCrossPromoInterShownEvent()
    {
        crossPromoInter.OnCrossPromoInterShown -= OnCrossPromoInterShownEvent;
        // Clearing the flag stops ShowInterstitial from showing this view again; a new
        // interstitial is built when this one closes.
        isCrossPromoInterCached = false;
        AnalyticsManager.SharedInstance.LogCrossPromoInterstitialShown(crossPromoInter.Model.GameName);
    }

    private void OnCrossPromoInterClosedEvent(bool isClickedOnAd)
    {
        crossPromoInter.OnCrossPromoInterClosed -= OnCrossPromoInterClosedEvent;
        // The closing view destroys itself right after this handler returns, so a fresh one is
        // built now.
        CacheInterstitial();
    }

    private void OnCrossPromoBannerShownEvent(CrossPromoModel model)
    {
        // Looks the view up by the game's ID, so the banner must still be keyed under that game.
        crossPromoBanners[model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;

        CrossPromoSDK.Utility.Log("CrossPromoManager", "OnCrossPromoBannerShownEvent", "Banner Displayed");
        AnalyticsManager.SharedInstance.LogCrossPromoBannerShown(model.GameName);
    }

    private void OnCrossPromoBannerClickedEvent(CrossPromoModel model)
    {
        // Removing the entry first frees the clicked game's ID, so the banner's next pick may be
        // that same game again.
        crossPromoBanners[model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;
        CrossPromoBannerAdView view = crossPromoBanners[model.ID];
        crossPromoBanners.Remove(model.ID);

		LoadBannerAd(view.gameObject);
        AnalyticsManager.SharedInstance.LogCrossPromoBannerClicked(model.GameName);
    }

    private void OnCrossPromoIconShownEvent(CrossPromoModel model)
    {
        crossPromoIcons[model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;

        CrossPromoSDK.Utility.Log("CrossPromoManager", "OnCrossPromoIconShownEvent", "Icon Displayed");
        AnalyticsManager.SharedInstance.LogCrossPromoIconShown(model.GameName);
    }

    private void OnCrossPromoIconClickedEvent(CrossPromoModel model)
    {
        // As with banners, the icon is unkeyed and then reloaded with a fresh pick after a click.
        crossPromoIcons[model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;
        CrossPromoIconAdView view = crossPromoIcons[model.ID];
        crossPromoIcons.Remove(model.ID);

		LoadIconAd(view.gameObject);
        AnalyticsManager.SharedInstance.LogCrossPromoIconClicked(model.GameName);
    }

    private void OnCrossPromoExitAdCachedEvent(CrossPromoModel model)
    {
        // Only unhooks; exit ads reach analytics on show and click.
        crossPromoExitAds[model.ID].OnCrossPromoExitAdCached -= OnCrossPromoExitAdCachedEvent;
        CrossPromoSDK.Utility.Log("CrossPromoManager", "OnCrossPromoExitAdShownEvent", "Exit Ad Displayed");
    }

    private void OnCrossPromoExitAdShownEvent(CrossPromoModel model)
    {
        crossPromoExitAds[model.ID].OnCrossPromoExitAdShown -= OnCrossPromoExitAdShownEvent;

        CrossPromoSDK.Utility.Log("CrossPromoManager", "OnCrossPromoExitAdShownEvent", "Icon Displayed");
        AnalyticsManager.SharedInstance.LogCrossPromoExitAdShown(model.GameName);
    }

    private void OnCrossPromoExitAdClickedEvent(CrossPromoModel model)
    {
        crossPromoExitAds[model.ID].OnCrossPromoExitAdClicked -= OnCrossPromoExitAdClickedEvent;

        AnalyticsManager.SharedInstance.LogCrossPromoExitAdClicked(model.GameName);
    }

    private void OnCrossPromoListCachedHandler()
    {
        crossPromoListView.OnCrossPromoListCached -= OnCrossPromoListCachedHandler;
        isCrossPromoListCached = true;
    }

    private void OnCrossPromoListShownHandler()
    {
        // The list view raises this once per show of the list.
        isCrossPromoListDisplayed = true;
        if (OnMoreGamesDisplayed != null)
        {
            OnMoreGamesDisplayed();
        }
    }

    private void OnCrossPromoListItemShownHandler(CrossPromoModel model)
    {
        crossPromoListView.OnCrossPromoListItemClicked -= OnCrossPromoListItemShownHandler;

        AnalyticsManager.SharedInstance.LogCrossPromoMoreGamesShown(model.GameName);
    }

    private void OnCrossPromoListItemClickedHandler(CrossPromoModel model)
    {
        crossPromoListView.OnCrossPromoListItemClicked -= OnCrossPromoListItemClickedHandler;

        AnalyticsManager.SharedInstance.LogCrossPromoMoreGamesClicked(model.GameName);
    }

    private void OnPlayGameClicked()
    {
        // Deactivating the list lets ShowMoreGamesIfLoaded activate and show it again later.
        crossPromoListView.gameObject.SetActive(false);
        isCrossPromoListDisplayed = false;

        if (OnMoreGamesPlayGameClicked != null)
        {
            OnMoreGamesPlayGameClicked();
        }
    }
}
