/*
 * Drives one level button, taking its level number from the GameObject's name, which int.Parse
 * requires to be a plain integer. Each time the button is enabled, it locks or unlocks itself
 * against UIManager's UnlockedLevelNumber. A click on an unlocked level stores it as the selected
 * level and advances the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelView : MonoBehaviour {

	[SerializeField] private Text levelNumberLabel;

	private int levelNumber;
	private Button button;

	private void Awake(){
		levelNumber = int.Parse (transform.name);
		button = GetComponent<Button> ();
	}

	private void OnEnable(){
		// With UnlockedLevelNumber 3, buttons named 1 to 3 are clickable and show their number,
		// while button 4 is disabled and hides it.
		if (levelNumber <= UIManager.SharedInstance.UnlockedLevelNumber) {
			// if this level number is unlocked...
			button.interactable = true;
			levelNumberLabel.gameObject.SetActive (true);
		} else {
			// if this level number still needs to be unlocked...
			button.interactable = false;
			levelNumberLabel.gameObject.SetActive (false);
		}
	}

	private void Start(){
		levelNumberLabel.text = levelNumber.ToString ();
	}

	#region OnClick Handlers
	public void OnLevelSelected(){
		AudioManager.SharedInstance.PlayLevelButtonSound ();

		Debug.Log ("Level: " + levelNumber + " is selected.");

		if(UIManager.SharedInstance.UnlockedLevelNumber >= levelNumber) {
			UIManager.SharedInstance.CurrentSelectedLevel = levelNumber;
			UIManager.SharedInstance.OnLevelsMenuNextClicked ();
		}
	}
	#endregion OnClick Handlers
}
