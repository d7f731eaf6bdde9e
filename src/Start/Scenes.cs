using System;
using System.Collections.Generic;
using System.Reflection;
using CrossPromoSDK;
using GoogleMobileAds.Api;
using LocalNotifications;
using StarterPack;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes (Splash 0, UI_Scene 1, Game_Play 2) and the prefabs in code, as the
/// editor's scene and prefab files would hold them. Art and audio are blank placeholders.
/// </summary>
internal static class Scenes
{
	static GameObject popupPrefab, levelPrefab, monsterPrefab, playerIconPrefab, enemyIconPrefab;
	static GameObject[] heroPrefabs;

	public static void Register ()
	{
		BuildPrefabs ();
		Player.AddScene ("Splash", Splash);
		Player.AddScene ("UI_Scene", UIScene);
		Player.AddScene ("Game_Play", GamePlay);
	}

	#region Helpers

	static GameObject Obj (string name, Transform parent, params Type[] components)
	{
		var go = new GameObject (name, components);
		go.transform.SetParent (parent);
		return go;
	}

	static GameObject Ui (string name, Transform parent, params Type[] components)
	{
		var types = new List<Type> { typeof (RectTransform) };
		types.AddRange (components);
		return Obj (name, parent, types.ToArray ());
	}

	/// <summary>Sets a serialized field, as the inspector does.</summary>
	static T Set<T> (T target, string field, object value)
	{
		for (Type t = target.GetType (); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) {
				f.SetValue (target, value);
				return target;
			}
		}
		throw new MissingFieldException (target.GetType ().Name, field);
	}

	static Text Label (string name, Transform parent, string text)
	{
		Text label = Ui (name, parent, typeof (Text)).GetComponent<Text> ();
		label.text = text;
		return label;
	}

	static Button Btn (string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
	{
		Button button = Ui (name, parent, typeof (Image), typeof (Button)).GetComponent<Button> ();
		if (target != null)
			button.onClick.AddPersistentListener (target, method, args);
		return button;
	}

	static GameObject Panel (string name, Transform parent, bool active = true)
	{
		GameObject panel = Ui (name, parent, typeof (Image));
		panel.SetActive (active);
		return panel;
	}

	static Sprite Blank (int width, int height)
	{
		return Sprite.Create (new Texture2D (width, height), new Rect (0, 0, width, height), new Vector2 (0.5f, 0.5f));
	}

	/// <summary>An image whose LazyImageLoader fills it; the view is wired to the loader and clicks go to OnClickAd.</summary>
	static T AdView<T> (string name, Transform parent, string loaderField = "smartImage") where T : MonoBehaviour
	{
		GameObject go = Ui (name, parent, typeof (Image), typeof (LazyImageLoader), typeof (T), typeof (Button));
		Set (go.GetComponent<LazyImageLoader> (), "image", go.GetComponent<Image> ());
		T view = go.GetComponent<T> ();
		if (loaderField != null)
			Set (view, loaderField, go.GetComponent<LazyImageLoader> ());
		go.GetComponent<Button> ().onClick.AddPersistentListener (view, "OnClickAd");
		return view;
	}

	#endregion

	#region Prefabs

	static void BuildPrefabs ()
	{
		popupPrefab = Player.Prefab ("Popup", () => {
			GameObject popup = Ui ("Popup", null, typeof (Image), typeof (PopupView));
			PopupView view = popup.GetComponent<PopupView> ();
			Set (view, "headingText", Label ("Heading", popup.transform, ""));
			Set (view, "bodyText", Label ("Body", popup.transform, ""));
			string[] names = { "left", "middle", "right" };
			for (int i = 0; i < 3; i++) {
				Button button = Btn ("Button" + (i + 1), popup.transform, null, null);
				Set (view, names [i] + "Button", button);
				Set (view, names [i] + "ButtonText", Label ("Text", button.transform, ""));
			}
			return popup;
		});
		levelPrefab = Player.Prefab ("Level", () => {
			GameObject level = Ui ("Level", null, typeof (Image), typeof (Button), typeof (LevelView));
			Set (level.GetComponent<LevelView> (), "levelNumberLabel", Label ("Number", level.transform, ""));
			level.GetComponent<Button> ().onClick.AddPersistentListener (level.GetComponent<LevelView> (), "OnLevelSelected");
			return level;
		});
		heroPrefabs = new GameObject[5];
		for (int i = 0; i < heroPrefabs.Length; i++) {
			string name = "Hero" + (i + 1);
			heroPrefabs [i] = Player.Prefab (name, () => {
				GameObject hero = Obj (name, null, typeof (SkinnedMeshRenderer), typeof (DiedMan));
				hero.tag = "Player";
				return hero;
			});
		}
		monsterPrefab = Player.Prefab ("Monster", () => {
			GameObject monster = Obj ("Monster", null, typeof (SkinnedMeshRenderer), typeof (MiniMapIcon));
			monster.GetComponent<MiniMapIcon> ().col = new Color (1, 0, 0);
			return monster;
		});
		playerIconPrefab = Player.Prefab ("PlayerIcon", () => Obj ("PlayerIcon", null, typeof (SpriteRenderer)));
		enemyIconPrefab = Player.Prefab ("EnemyIcon", () => Obj ("EnemyIcon", null, typeof (SpriteRenderer)));
		Player.Prefab (Constants.LIST_VIEW_PREFAB_PATH, () => {
			GameObject list = Ui ("CrossPromoMoreGames", null, typeof (CrossPromoListView));
			CrossPromoListView view = list.GetComponent<CrossPromoListView> ();
			Set (view, "localGameBG", Panel ("LocalGame", list.transform, false).GetComponent<Image> ());
			Set (view, "listContent", Ui ("Content", list.transform).transform);
			Btn ("Play", list.transform, view, "OnPlayGameClicked").gameObject.SetActive (false);
			return list;
		});
		Player.Prefab (Constants.LIST_ITEM_PREFAB_PATH, () => AdView<CrossPromoListItemView> ("CrossPromoMoreGamesItem", null, null).gameObject);
		foreach (string path in new[] { Constants.LANDSCAPE_INTER_PREFAB_PATH, Constants.PORTRAIT_INTER_PREFAB_PATH })
			Player.Prefab (path, () => {
				CrossPromoInterstitialAdView view = AdView<CrossPromoInterstitialAdView> (path.Substring (path.IndexOf ('/') + 1), null);
				view.GetComponent<Image> ().enabled = false;
				Btn ("Close", view.transform, view, "OnCrossClicked").GetComponent<Image> ().enabled = false;
				view.gameObject.SetActive (false);
				return view.gameObject;
			});
	}

	#endregion

	#region Splash

	static void Splash ()
	{
		Configuration config = Obj ("StarterPack", null, typeof (Configuration)).GetComponent<Configuration> ();
		Set (config, "gameIcon", new Texture2D (512, 512));
		Set (config, "androidAppID", "com.example.cityheroes");
		Set (config, "localNotifiactions", new List<LocalNotificationModel> {
			new LocalNotificationModel { title = "The city needs you!", message = "Monsters are back in town. Hunt them down!", timeDelayInSeconds = 86400 },
			new LocalNotificationModel { title = "Free cash", message = "Watch a video and unlock a new hero.", timeDelayInSeconds = 259200, useCustomParams = true,
				customParams = new LocalNotificationSettings { isVibrationEnabled = true, soundName = "hero_call", iconName = "ic_hero" } }
		});
		Set (config, "androidSecretKey", "ANDROID_BILLING_PUBLIC_KEY");
		Set (config, "androidSKU", new List<string> { "noads", "hero_pack" });
		Set (config, "iosProductID", new List<string> { "noads", "hero_pack" });
		Set (config, "accountUsed", AccountTitle.IxveTia);
		Set (config, "gameID", "city-heroes");
		Set (config, "isTestEnabled", false);
		Set (config, "banners", new[] {
			new Banner { bannerSize = BannerSize.SmartBanner, bannerPosition = AdPosition.Bottom },
			new Banner { bannerSize = BannerSize.Banner, bannerPosition = AdPosition.Top }
		});
		Set (config, "videoReward", 500);
		Set (config, "crossPromoID", 101L);
		Set (config, "moreGamesLocalImage", Blank (1280, 720));

		Obj ("AdsManager", null, typeof (AdsManager), typeof (AdsSDK.ServerData));
		Ui ("CrossPromoManager", null, typeof (Canvas), typeof (CrossPromoManager), typeof (CrossPromoSDK.ServerData));
		Obj ("AnalyticsManager", null, typeof (AnalyticsManager));

		AudioManager audio = Obj ("AudioManager", null, typeof (AudioManager)).GetComponent<AudioManager> ();
		Set (audio, "musicSource", Obj ("Music", audio.transform, typeof (AudioSource)).GetComponent<AudioSource> ());
		Set (audio, "sfxSource", Obj ("SFX", audio.transform, typeof (AudioSource)).GetComponent<AudioSource> ());
		foreach (string clip in new[] { "button", "levelButton", "gameOver", "gameComplete", "menuBG", "gamePlayBG" })
			Set (audio, clip + "Clip", new AudioClip { name = clip });

		Obj ("IAPController", null, typeof (IAPController));
		Obj ("LocalNotificationManager", null, typeof (LocalNotificationManager));
		Set (Ui ("GenericPopup", null, typeof (Canvas), typeof (GenericPopup)).GetComponent<GenericPopup> (), "popupPrefab", popupPrefab);
		RateUsPopup ();

		UserHeroController heroes = Obj ("UserHeroController", null, typeof (UserHeroController)).GetComponent<UserHeroController> ();
		Set (heroes, "userStats", new[] { new UserHeroStats (), new UserHeroStats (), new UserHeroStats (), new UserHeroStats (), new UserHeroStats () });
		Set (heroes, "userHeroUnlockMeta", new[] {
			new UserHeroMetadata { isLocked = false },
			new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.VirtualCurrency, primaryUnlockValue = 1000 },
			new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.LevelBased, primaryUnlockValue = 3 },
			new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.IAP, primaryUnlockValue = 1 },
			new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.Both, primaryUnlockValue = 5000, secondaryUnlockValue = 1 }
		});

		Obj ("BackStackController", null, typeof (BackStackController));
		Obj ("EventSystem", null, typeof (EventSystem));

		GameObject canvas = Ui ("Canvas", null, typeof (Canvas), typeof (AdsSDK.SplashLoader));
		Set (canvas.GetComponent<AdsSDK.SplashLoader> (), "versionTxt", Label ("Version", canvas.transform, ""));
		Image bar = Ui ("LoadingBar", canvas.transform, typeof (Image)).GetComponent<Image> ();
		bar.fillAmount = 0;
		Set (canvas.GetComponent<AdsSDK.SplashLoader> (), "loadingBar", bar);
	}

	static void RateUsPopup ()
	{
		RateUs rateUs = Ui ("RateUs", null, typeof (Canvas), typeof (RateUs)).GetComponent<RateUs> ();
		GameObject popup = Panel ("RateUsPopup", rateUs.transform, false);
		Label ("Title", popup.transform, "Enjoying the game? Rate us!");
		var filled = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			Button star = Btn ("Star" + (i + 1), popup.transform, rateUs, "OnRatingSelected", i + 1);
			filled [i] = Panel ("Filled", star.transform);
		}
		Btn ("Dislike", popup.transform, rateUs, "OnRatingSelected", 0);
		Btn ("Later", popup.transform, rateUs, "OnLaterClicked");
		Button rate = Btn ("Rate", popup.transform, rateUs, "OnRateClicked");
		Label ("Text", rate.transform, "Rate");
		Set (rateUs, "popup", popup);
		Set (rateUs, "bg", popup.transform);
		Set (rateUs, "cancelButton", Btn ("Cancel", popup.transform, rateUs, "OnCancelClicked").gameObject);
		Set (rateUs, "rateButton", rate.gameObject);
		Set (rateUs, "filledStars", filled);
		Set (rateUs, "feebackText", Ui ("Feedback", popup.transform, typeof (InputField)).GetComponent<InputField> ());
	}

	#endregion

	#region UI_Scene

	static void UIScene ()
	{
		Obj ("Main Camera", null, typeof (Camera)).tag = "MainCamera";
		GameObject repo = Obj ("UserHeroesRepo", null);
		repo.tag = "UserHeroesRepo";
		for (int i = 1; i <= 5; i++)
			Obj ("Hero" + i, repo.transform, typeof (SkinnedMeshRenderer));
		Obj ("EventSystem", null, typeof (EventSystem));

		GameObject ui = Ui ("UI", null, typeof (Canvas), typeof (UIManager));
		UIManager manager = ui.GetComponent<UIManager> ();
		ExitDialog exit = Ui ("ExitDialog", null, typeof (Image), typeof (ExitDialog)).GetComponent<ExitDialog> ();

		GameObject main = Panel ("MainMenu", ui.transform);
		Set (manager, "playerCashText", Label ("Cash", main.transform, ""));
		Btn ("Play", main.transform, manager, "OnMainMenuPlayNextClicked");
		Btn ("MoreGames", main.transform, manager, "OnMainMenuMoreGamesClicked");
		Btn ("EarnCash", main.transform, manager, "OnMainMenuEarnCashClicked");
		Btn ("RateUs", main.transform, manager, "OnMainMenuRateUsClicked");
		Btn ("LikeUs", main.transform, manager, "OnMainMenuLikeUsClicked");
		Btn ("NoAds", main.transform, manager, "OnNoAdsClicked");
		Btn ("Restore", main.transform, manager, "OnRestoreClicked").gameObject.AddComponent<PlatformSpecificButton> ();
		Btn ("Quit", main.transform, exit, "ToggleExitDialog");
		Label ("Text", AdView<CrossPromoBannerAdView> ("CrossPromoBanner", main.transform).transform, "Loading...");
		Label ("Text", AdView<CrossPromoIconAdView> ("CrossPromoIcon", main.transform).transform, "Loading...");

		GameObject heroMenu = Panel ("HeroSelection", ui.transform, false);
		UserHeroSelection selection = heroMenu.AddComponent<UserHeroSelection> ();
		Btn ("Next", heroMenu.transform, selection, "OnNextHeroClicked");
		Btn ("Previous", heroMenu.transform, selection, "OnPreviousHeroClicked");
		Set (selection, "unlockButton", Btn ("Unlock", heroMenu.transform, selection, "OnHeroUnlockClicked").gameObject);
		Set (selection, "selectButton", Btn ("Select", heroMenu.transform, manager, "OnUserHeroSelectionNextClicked"));
		Btn ("Back", heroMenu.transform, manager, "OnUserHeroSelectionBackClicked");
		selection.price = Label ("Price", heroMenu.transform, "");

		GameObject levelsMenu = Panel ("LevelsMenu", ui.transform, false);
		Transform levels = Ui ("Levels", levelsMenu.transform).transform;
		for (int i = 1; i <= 10; i++) {
			GameObject level = UnityEngine.Object.Instantiate (levelPrefab, levels);
			level.name = i.ToString ();
		}
		Btn ("Back", levelsMenu.transform, manager, "OnLevelsMenuBackClicked");

		GameObject gamePlayMenu = Panel ("GamePlayMenu", ui.transform, false);
		Btn ("Pause", gamePlayMenu.transform, manager, "OnPauseGameClicked");
		GameObject paused = Panel ("PausedMenu", ui.transform, false);
		Btn ("Resume", paused.transform, manager, "OnPauseMenuResumeClicked");
		Btn ("Restart", paused.transform, manager, "OnLevelRestartClicked");
		Btn ("MainMenu", paused.transform, manager, "OnMainMenuClicked");
		GameObject clear = Panel ("LevelClearMenu", ui.transform, false);
		Label ("Title", clear.transform, "Level Clear!");
		Btn ("Next", clear.transform, manager, "OnLevelClearPlayNextClicked");
		Btn ("MainMenu", clear.transform, manager, "OnMainMenuClicked");
		GameObject failed = Panel ("LevelFailedMenu", ui.transform, false);
		Label ("Title", failed.transform, "Level Failed!");
		Btn ("Restart", failed.transform, manager, "OnLevelRestartClicked");
		Btn ("MainMenu", failed.transform, manager, "OnMainMenuClicked");
		GameObject info = Panel ("LevelInfo", ui.transform, false);
		manager.levelDetailsText = Label ("LevelDetails", info.transform, "");
		Btn ("Start", info.transform, manager, "HideLevelInfo");
		GameObject loading = Panel ("Loading", ui.transform, false);
		Label ("Text", loading.transform, "Loading...");

		Set (manager, "mainMenu", main);
		Set (manager, "userHeroSelectionMenu", heroMenu);
		Set (manager, "levelsMenu", levelsMenu);
		Set (manager, "gamePausedMenu", paused);
		Set (manager, "levelClearMenu", clear);
		Set (manager, "levelFailedMenu", failed);
		Set (manager, "gamePlayMenu", gamePlayMenu);
		Set (manager, "levelInfoPanel", info);
		Set (manager, "loadingPanel", loading);
		Set (manager, "numberOfLevels", 10);
		Set (manager, "levelPrefab", levelPrefab);
		Set (manager, "levelsParent", levels);

		exit.transform.SetParent (ui.transform);
		exit.GetComponent<Image> ().enabled = false;
		var items = new List<GameObject> {
			Label ("Message", exit.transform, "Do you really want to quit?").gameObject,
			Btn ("Yes", exit.transform, exit, "OnYesClicked").gameObject,
			Btn ("No", exit.transform, exit, "OnNoClicked").gameObject,
			Btn ("MoreGames", exit.transform, exit, "OnMoreGamesClicked").gameObject
		};
		items.ForEach (item => item.SetActive (false));
		var images = new List<Image> { exit.GetComponent<Image> () };
		var ads = new List<GameObject> ();
		for (int i = 1; i <= 2; i++) {
			GameObject ad = AdView<CrossPromoExitAdView> ("ExitAd" + i, exit.transform).gameObject;
			ad.GetComponent<Image> ().enabled = false;
			images.Add (ad.GetComponent<Image> ());
			ads.Add (ad);
		}
		Set (exit, "imagesRef", images.ToArray ());
		Set (exit, "gameObjectsRef", items.ToArray ());
		Set (exit, "adsGameObjects", ads);
	}

	#endregion

	#region Game_Play

	static void GamePlay ()
	{
		GameObject camera = Obj ("Main Camera", null, typeof (Camera), typeof (MouseLook), typeof (Rigidbody));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3 (0, 2, -5);
		Obj ("EventSystem", null, typeof (EventSystem));

		MiniMapUI miniMap = Obj ("MiniMap", null, typeof (MiniMapUI)).GetComponent<MiniMapUI> ();
		Set (miniMap, "panels", new MiniMapUI.Panels { miniMap = miniMap.gameObject });
		Set (miniMap, "mapUI", new MiniMapUI.MapUI {
			playerIcon = playerIconPrefab,
			destinationIcon = enemyIconPrefab,
			miniMapView = Obj ("MiniMapCamera", miniMap.transform, typeof (Camera)).GetComponent<Camera> (),
			mapPlane = Obj ("MapPlane", miniMap.transform).transform
		});
		miniMap.transform.position = new Vector3 (0, -100, 0);

		EnemySpawner spawner = Obj ("EnemySpawner", null, typeof (EnemySpawner)).GetComponent<EnemySpawner> ();
		Vector3[] points = { new Vector3 (20, 0, 30), new Vector3 (-40, 0, 25), new Vector3 (0, 0, -150), new Vector3 (150, 0, 80) };
		var spawnPoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++) {
			spawnPoints [i] = Obj ("SpawnPoint" + (i + 1), spawner.transform).transform;
			spawnPoints [i].position = points [i];
		}
		Set (spawner, "enemyPrefab", monsterPrefab);
		Set (spawner, "spawnPoints", spawnPoints);

		GameObject hud = Ui ("HUD", null, typeof (Canvas));
		Text timer = Label ("Timer", hud.transform, "");
		Slider health = Ui ("Health", hud.transform, typeof (Slider)).GetComponent<Slider> ();

		GameObject tutorialCanvas = Ui ("TutorialCanvas", null, typeof (Canvas));
		GameObject window = Panel ("Tutorial", tutorialCanvas.transform, false);
		Tutorial tutorial = window.AddComponent<Tutorial> ();
		string[] steps = { "Drag to look around the city.", "Find the monsters on the mini map.", "Hunt them all before the time runs out!" };
		tutorial.items = new GameObject[steps.Length];
		for (int i = 0; i < steps.Length; i++) {
			tutorial.items [i] = Panel ("Step" + (i + 1), window.transform, false);
			Label ("Text", tutorial.items [i].transform, steps [i]);
		}
		tutorial.bubttonEnableTime = 1;
		tutorial.nextButton = Btn ("TutorialNext", window.transform, tutorial, "ShowNext").gameObject;

		GamePlayController controller = Obj ("GamePlayController", null, typeof (GamePlayController)).GetComponent<GamePlayController> ();
		Button play = Btn ("TutorialPlay", window.transform, window, "SetActive", false);
		play.onClick.AddPersistentListener (controller, "SetTutorialBool", false);
		play.onClick.AddPersistentListener (controller, "ShowLevelInfo");
		tutorial.playButton = play.gameObject;

		controller.levelsData = new GamePlayController.Level[11];
		for (int i = 0; i < controller.levelsData.Length; i++)
			controller.levelsData [i] = new GamePlayController.Level { time = 60 + 30 * i, enemyNos = 2 + i, levelDescription = "Level " + i };
		controller.spawner = spawner;
		controller.timerLabel = timer;
		controller.superheroes = heroPrefabs;
		controller.TutorialWindow = window;
		controller.health = health;
	}

	#endregion
}
