using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Whether the dialog is open is read from imagesRef[0].enabled, so the first image must be toggled
/// together with the rest.
/// </summary>
public class ExitDialog : MonoBehaviour {
	[SerializeField] private Image[] imagesRef;
	[SerializeField] private GameObject[] gameObjectsRef;
	[SerializeField] private List<GameObject> adsGameObjects;

	public System.Action OnExitDialogShown;

	private void Start(){
		CrossPromoManager.SharedInstance.CacheExitCrossPromos (adsGameObjects);
	}

	public void ToggleExitDialog(){
		if(imagesRef[0].enabled){
			HideExitDialog ();
		}else{
			ShowExitDialog ();
		}
	}

	public void ShowExitDialog(){
		for (int i = 0; i < imagesRef.Length; i++) {
			imagesRef [i].enabled = true;
		}
		for (int j = 0; j < gameObjectsRef.Length; j++) {
			gameObjectsRef [j].SetActive (true);
		}

		// Call exit dialog shown delegate here...
		if(OnExitDialogShown != null){
			OnExitDialogShown ();
		}
	}

	private void HideExitDialog(){
		for (int i = 0; i < imagesRef.Length; i++) {
			imagesRef [i].enabled = false;
		}
		for (int j = 0; j < gameObjectsRef.Length; j++) {
			gameObjectsRef [j].SetActive (false);
		}

		// The cross-promo ads are cached again on every hide, the same way Start caches them once.
		CrossPromoManager.SharedInstance.CacheExitCrossPromos (adsGameObjects);
	}

	// When the user clicked "Yes" on the exit dialog...
	public void OnYesClicked(){
		// Schedule all notifications before quitting the game
		LocalNotifications.LocalNotificationManager.SharedInstance.OnApplicationPause(true);

		// Quit comes after the pause call so notifications are scheduled before the app exits.
		Application.Quit ();
	}

	// When the user clicked "No" on the exit dialog...
	public void OnNoClicked(){		
		HideExitDialog ();
	}

	// When the user wants to see more games on the exit dialog...
	public void OnMoreGamesClicked(){
		// Show more games here		
		AdsManager.SharedInstance.ShowMoreGames ();
	}

}
