/*
 * Keeps a single popup factory alive across scenes. The first instance becomes SharedInstance and
 * survives scene loads, and any later copy destroys itself in Awake. Create instantiates the
 * serialized prefab under this object, centres it, passes the texts and callbacks to
 * PopupView.Init, and returns the view.
 */
using System;
using UnityEngine;

public class GenericPopup : MonoBehaviour 
{	
	#region Private Members

	[SerializeField]
	private GameObject popupPrefab;

	private static GenericPopup _instance;

	#endregion /* Private Members */

	#region Public Methods

	public static GenericPopup SharedInstance
	{
		get
		{
			return _instance;
		}
	}

	#endregion /* Public Methods */

	#region Protected Methods

	private void Awake () 
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else 
		{
			// Removing the duplicate at once keeps SharedInstance pointing at the first instance.
			DestroyImmediate (this.gameObject);	
		}
	}

	#endregion /* Protected Methods */

	public PopupView Create(string heading,
		string body, 
		string buttonTitle1, Action<GameObject> buttonClickEvent1,
		string buttonTitle2 = "", Action<GameObject> buttonClickEvent2 = null,
		string buttonTitle3 = "", Action<GameObject> buttonClickEvent3 = null)
	{
		GameObject go = GameObject.Instantiate (popupPrefab, transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		RectTransform rect = go.GetComponent<RectTransform> ();
		rect.anchoredPosition = Vector2.zero;
		// A zero sizeDelta makes the rect exactly match its anchor area, so the final size depends
		// on the anchors set in the prefab.
		rect.sizeDelta = Vector2.zero;

		// The prefab must carry a PopupView component, otherwise view is null and the Init call
		// throws.
		PopupView view = go.GetComponent<PopupView> ();

		view.Init (heading,
			body,
			buttonTitle1,
			buttonClickEvent1,
			buttonTitle2,
			buttonClickEvent2,
			buttonTitle3,
			buttonClickEvent3);

		return view;
	}
}
