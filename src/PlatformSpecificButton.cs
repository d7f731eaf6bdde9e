/*
 * On enabling, keeps its own GameObject active only when enableAndroid is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformSpecificButton : MonoBehaviour {

	[SerializeField] private bool enableAndroid = false;
	[SerializeField] private bool enableApple = true;

	private void OnEnable(){
		this.gameObject.SetActive (enableAndroid);
	}

}
