/*
 * Drives the menu flow and holds the player's saved progress, as one instance that persists across
 * scenes. Button handlers switch which panels are active and call the audio, ads, rate-us and IAP
 * singletons. Scene changes run through a coroutine that shows a loading panel until the load
 * finishes. Cash, the selected hero and the unlocked level are read and written through
 * PlayerPrefs on every access. Pausing sets Time.timeScale to 0, and the resume, restart, main
 * menu and play next handlers set it back to 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{

    [SerializeField]
    private GameObject mainMenu;
    [SerializeField]
    private GameObject userHeroSelectionMenu;
    [SerializeField]
    private GameObject levelsMenu;
    [SerializeField]
    private GameObject gamePausedMenu;
    [SerializeField]
    private GameObject levelClearMenu;
    [SerializeField]
    private GameObject levelFailedMenu;
    [SerializeField]
    private GameObject gamePlayMenu;
    [SerializeField]
    private GameObject levelInfoPanel;

    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private Text playerCashText;
	public Text levelDetailsText;

	/// <summary>
	/// Caps CurrentSelectedLevel in OnLevelClearPlayNextClicked and sets how many buttons
	/// InitLevels creates.
	/// </summary>
	[SerializeField]
	private int numberOfLevels;

	[SerializeField]
	private GameObject levelPrefab;
	[SerializeField]
	private Transform levelsParent;

    private static UIManager _instance;
    public static UIManager SharedInstance { get { return _instance; } }
    /// <summary>
    /// Saved index of the chosen hero, defaulting to 0 on a fresh install.
    /// </summary>
    public int CurrentSelectedHero
    {
        get
        {
            return PlayerPrefs.GetInt("_selectedUserHero", 0);
        }
        set
        {
            PlayerPrefs.SetInt("_selectedUserHero", value);
        }
    }

    /// <summary>
    /// The setter saves the value and also refreshes the label. "{0:C0}" formats it as currency
    /// with no decimals in the current culture, so 1500 becomes "$1,500" under en-US.
    /// </summary>
    public int PlayerCash
    {
        get
        {
            return PlayerPrefs.GetInt("_cash", 0);
        }
        set
        {
            PlayerPrefs.SetInt("_cash", value);
            if (playerCashText != null)
            {
                playerCashText.text = string.Format("{0:C0}", value);
            }
        }
    }

    /// <summary>
    /// Defaults to 1 so that the first level is open on a fresh install.
    /// </summary>
    public int UnlockedLevelNumber
    {
        get
        {
            return PlayerPrefs.GetInt("_lvlUnlocked", 1);
        }
        set
        {
            PlayerPrefs.SetInt("_lvlUnlocked", value);
        }
    }

    /// <summary>
    /// Not saved, so it resets when the app restarts.
    /// </summary>
    public int CurrentSelectedLevel { get; set; }

    // Use this for initialization
    void Awake()
    {
        //To persist it across scene...
        if (_instance == null)
        {
            // Same keep-the-first-instance rule as the other persistent managers; duplicates are
            // destroyed.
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
        // Start state: only the main menu is visible.
        mainMenu.SetActive(true);
        levelsMenu.SetActive(false);
        userHeroSelectionMenu.SetActive(false);
        gamePausedMenu.SetActive(false);
        levelClearMenu.SetActive(false);
        levelFailedMenu.SetActive(false);
        gamePlayMenu.SetActive(false);
        loadingPanel.SetActive(false);
        // Set directly because reading PlayerCash does not update the label.
        playerCashText.text = string.Format("{0:C0}", PlayerCash);
        AudioManager.SharedInstance.PlayMenuBGSound();
        // Banner 0 is used in the menus and banner 1 during play; the two are swapped in
        // OnLevelsMenuNextClicked and OnMainMenuClicked.
        AdsManager.SharedInstance.ShowBanner(0);
    }

    public void LoadSceneAsync(string sceneName, System.Action OnSceneLoaded = null)
    {
        // The coroutine runs on this persistent object, so it keeps running through the scene
        // swap.
        StartCoroutine(SceneLoader(sceneName, OnSceneLoaded));
    }

    public void LoadSceneAsync(int sceneBuildIndex, System.Action OnSceneLoaded = null)
    {
        StartCoroutine(SceneLoader(sceneBuildIndex, OnSceneLoaded));
    }

    public void ShowLoadingPanel()
    {
        loadingPanel.SetActive(true);
    }

    public void HideLoadingPanel()
    {
        loadingPanel.SetActive(false);
    }

    public void ShowLevelFailed()
    {
        // The guard stops repeat calls from replaying the sound and ad while the menu is already
        // open.
        if (!levelFailedMenu.activeSelf)
        {
            AudioManager.SharedInstance.PlayGameOverSound();
            levelFailedMenu.SetActive(true);
            AdsManager.SharedInstance.ShowAds(Location.LevelFailed);
        }
    }

    public void ShowLevelClear()
    {
        if (!levelClearMenu.activeSelf)
        {
            AudioManager.SharedInstance.PlayGameCompleteSound();
            levelClearMenu.SetActive(true);
            // The counter is raised before the check. Example: on the second clear GamePlayNumber
            // becomes 2, the prompt opens if no rating is saved, and the level-clear ad is
            // skipped.
            RateUs.SharedInstance.GamePlayNumber++;
            if (!RateUs.SharedInstance.ShowRateUsAtLevel(2))
                AdsManager.SharedInstance.ShowAds(Location.LevelClear);
        }
    }

    public void OnNoAdsClicked()
    {
        IAPController.SharedInstance.PurchaseNonConsumableProduct(0);
    }

    public void OnRestoreClicked()
    {
        IAPController.SharedInstance.RestorePurchases();
    }

    public void OnMainMenuPlayNextClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        mainMenu.SetActive(false);
        userHeroSelectionMenu.SetActive(true);
        AdsManager.SharedInstance.ShowAds(Location.PlayNext);
    }

    public void OnMainMenuMoreGamesClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        AdsManager.SharedInstance.ShowMoreGames();
    }

    public void OnMainMenuEarnCashClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        // Assigning the callback replaces any earlier handler, so each reward is credited only
        // through the handler set last.
        AdsManager.SharedInstance.OnRewardedVideoCompleted = (int reward) =>
        {
            PlayerCash += reward;
        };
        AdsManager.SharedInstance.ShowRewardedVideo();
    }

    public void OnMainMenuRateUsClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        RateUs.SharedInstance.ShowRateUs(true);
    }

    public void OnMainMenuLikeUsClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        Application.OpenURL("https://www.facebook.com/SyraVel/");
    }

    public void OnLevelsMenuNextClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        levelsMenu.SetActive(false);
        AdsManager.SharedInstance.HideBanner(0);
        AdsManager.SharedInstance.ShowBanner(1);
        LoadSceneAsync("Game_Play");
        // The gameplay menu is shown right after the load starts, while the loading panel covers
        // the switch.
        gamePlayMenu.SetActive(true);
    }

    public void OnLevelsMenuBackClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        userHeroSelectionMenu.SetActive(true);
        levelsMenu.SetActive(false);
        AdsManager.SharedInstance.ShowAds(Location.Back);
    }

    public void OnUserHeroSelectionNextClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        userHeroSelectionMenu.SetActive(false);
        levelsMenu.SetActive(true);
    }

    public void OnUserHeroSelectionBackClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        mainMenu.SetActive(true);
        userHeroSelectionMenu.SetActive(false);
        AdsManager.SharedInstance.ShowAds(Location.Back);
    }

    public void OnPauseGameClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        // Time.timeScale 0 stops scaled time until resume, restart, main menu or play next sets it
        // back to 1.
        Time.timeScale = 0;
        gamePausedMenu.SetActive(true);
        AdsManager.SharedInstance.ShowAds(Location.Paused);
    }

    public void OnLevelRestartClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        Time.timeScale = 1;
        gamePausedMenu.SetActive(false);
        levelClearMenu.SetActive(false);
        levelFailedMenu.SetActive(false);
        LoadSceneAsync("Game_Play");
    }

    public void OnMainMenuClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        Time.timeScale = 1;
        gamePausedMenu.SetActive(false);
        levelClearMenu.SetActive(false);
        levelFailedMenu.SetActive(false);
        gamePlayMenu.SetActive(false);
        mainMenu.SetActive(true);
        AdsManager.SharedInstance.ShowAds(Location.MainMenu);
        AdsManager.SharedInstance.HideBanner(1);
        AdsManager.SharedInstance.ShowBanner(0);
        LoadSceneAsync("UI_Scene");
        AudioManager.SharedInstance.PlayMenuBGSound();
    }

    public void OnPauseMenuResumeClicked()
    {
        AudioManager.SharedInstance.PlayButtonClickedSound();
        Time.timeScale = 1;
        gamePausedMenu.SetActive(false);
    }

    public void OnLevelClearPlayNextClicked()
    {
        Time.timeScale = 1;
        AudioManager.SharedInstance.PlayButtonClickedSound();
        // Example: with 10 levels and level 10 selected, the value stays 10 and the last level is
        // replayed.
        if (CurrentSelectedLevel < numberOfLevels)
        {
            CurrentSelectedLevel++;
        }
        levelClearMenu.SetActive(false);
        LoadSceneAsync("Game_Play");
    }

    private IEnumerator SceneLoader(string sceneName, System.Action OnSceneLoaded)
    {
        ShowLoadingPanel();
        // Waits until the load completes, then hides the loading panel and runs the callback, if
        // one was given.
        yield return SceneManager.LoadSceneAsync(sceneName);
        HideLoadingPanel();
        if (OnSceneLoaded != null)
        {
            OnSceneLoaded();
        }
    }

    private IEnumerator SceneLoader(int sceneBuildIndex, System.Action OnSceneLoaded)
    {
        ShowLoadingPanel();
        yield return SceneManager.LoadSceneAsync(sceneBuildIndex);
        HideLoadingPanel();
        if (OnSceneLoaded != null)
        {
            OnSceneLoaded();
        }
    }

    public void ShowLevelInfo()
    {
        levelInfoPanel.SetActive(true);
    }

    public void HideLevelInfo()
    {
        // The level timer starts only when the info panel is dismissed.
        GamePlayController.SharedInstance.StartTimer();
        levelInfoPanel.SetActive(false);
    }

	[ContextMenu("Init Levels")]
	void InitLevels()
	{
		// Runs from the editor context menu. It creates one prefab instance per level, named "1"
		// up to numberOfLevels, and resets local scale and position after parenting.
		for(int i = 0; i < numberOfLevels; i++)
		{
			GameObject level = Instantiate(levelPrefab, levelsParent);
			level.name = (i + 1).ToString();
			level.transform.localScale = Vector3.one;
			level.transform.localPosition = Vector3.zero;
		}
	}
}
