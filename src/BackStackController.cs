/*
 * Keeps a stack of menu GameObjects so that only the top one is active, and lets Escape step back
 * through it. PushScene hides the current top before showing and pushing the new menu, and
 * PopScene reveals the one beneath. ReplaceAllWithScene and Replace discard the history. The
 * persistent instance owns the stack, which is created only in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackStackController : MonoBehaviour {

	private static BackStackController _instance;
	private Stack<GameObject> menuStack;

	public static BackStackController SharedInstance{
		get{
			if (_instance == null) {
				_instance = new BackStackController ();
			}
			return _instance;
		}
	}

	private void Awake(){
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
			menuStack = new Stack<GameObject> ();
		} else {
			DestroyImmediate (gameObject);
		}
	}

	private void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed ()) {
				return;// dont process any further if more games is being displayed.
			}
			// Escape pops only in scenes with build index 0 or 1; in any later scene the key does
			// nothing here.
			if (SceneManager.GetActiveScene ().buildIndex <= 1) {// if Menu Slider is showing...
				PopScene ();
			} else {// if Game Play is showing...
				
			}
		}
	}

	public void PushScene(GameObject newMenuGO){
		if (menuStack.Count > 0) {
			GameObject currentMenuGO = menuStack.Peek ();
			currentMenuGO.SetActive (false);
		}

		newMenuGO.SetActive (true);
		menuStack.Push (newMenuGO);
	}

	public void PopScene(){
		if (menuStack.Count <= 0) {
			return;
		}

		// The bottom menu is never popped, so Escape on the first menu leaves it showing.
		if (menuStack.Count > 1) {
			GameObject currentMenuGO = menuStack.Pop ();
			GameObject prevMenuGO = menuStack.Peek ();

			currentMenuGO.SetActive (false);
			prevMenuGO.SetActive (true);
		} else {
		}
	}

	public void ReplaceAllWithScene(GameObject menuGO){
		if (menuStack.Count > 0) {
			GameObject currentMenuGO = menuStack.Peek ();
			currentMenuGO.SetActive (false);
		}

		menuGO.SetActive (true);

		menuStack.Clear ();
		menuStack.Push (menuGO);
	}

	public void Replace(GameObject menuGo){
		if (menuStack.Count > 0) {
			GameObject currentMenuGO = menuStack.Peek ();
			currentMenuGO.SetActive (false);
		}

		// Unlike ReplaceAllWithScene, menuGo is not pushed, so the stack stays empty and a later
		// PopScene does nothing until something is pushed.
		menuStack.Clear ();
		menuGo.SetActive (true);
	}
}
