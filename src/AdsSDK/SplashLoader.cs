using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
#if !UNITY_ADS
#if UNITY_ANDROID
using UnityEngine.Advertisements.Android;
#endif
#else
using UnityEngine.Advertisements;
#endif

namespace AdsSDK
{
	internal class SplashLoader : MonoBehaviour
	{
		[SerializeField] Text versionTxt;
		[SerializeField] Image loadingBar;
		bool isDataLoaded;
		bool isAnimationCompleted;
		bool isMoreGamesShown;
		bool isAdInitialized;
		// Use this for initialization
		void Start ()
		{
			versionTxt.text = "v" + Application.version + "." + Constants.DISPLAY_VERSION;

			if (AdsManager.SharedInstance.IsTestEnabled == false && string.IsNullOrEmpty (AdsManager.SharedInstance.GameID)) {
				Debug.LogError ("Set GameID in AdsManager");
			}
			ServerData.SharedInstance.OnDataLoaded = (isSuccess) => 
            {
                Debug.Log("STARTER PACK: Does Data loaded from Server : " + isSuccess);
				isDataLoaded = true;
				LoadScene();
            };
			ServerData.SharedInstance.Init (AdsManager.SharedInstance.GameID, AdsManager.SharedInstance.IsTestEnabled, AdsManager.SharedInstance.AccountUsed);
			StartLoading ();
		}

		public void StartLoading ()
		{
			StartCoroutine (Loader ());
		}

		void LoadScene ()
		{
			ShowMoreGames ();
			if (isDataLoaded && !isAdInitialized) {
				isAdInitialized = true;
				AdsManager.SharedInstance.Init ();
			}
			if (isAnimationCompleted && isDataLoaded ) {
				SceneManager.LoadSceneAsync (1);
				Destroy (this);
			}
		}

		IEnumerator Loader ()
		{
			while (loadingBar.fillAmount < 1.0f) {
				yield return null;
				if (!isDataLoaded) {
					loadingBar.fillAmount += Time.deltaTime / 10;
				} else {
					loadingBar.fillAmount += Time.deltaTime / 2;
				}
			}
			isAnimationCompleted = true;
			LoadScene ();
		}

		void ShowMoreGames ()
		{
			if (isMoreGamesShown == false) {
				isMoreGamesShown = CrossPromoManager.SharedInstance.ShowMoreGamesIfLoaded ();
			}
		}
	}
}
