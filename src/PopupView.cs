/*
 * Fills a popup with a heading, a body and up to three buttons. Each click callback receives this
 * popup's GameObject, so a handler can call Hide or Destroy on it. The first button is always
 * shown. The middle and right buttons are hidden only when both their title and their callback are
 * empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupView : MonoBehaviour 
{
	#region Private Members

	[SerializeField]
	private Text headingText;

	[SerializeField]
	private Text bodyText;

	[SerializeField]
	private Button leftButton;

	[SerializeField]
	private Button middleButton;

	[SerializeField]
	private Button rightButton;

	[SerializeField]
	private Text leftButtonText;

	[SerializeField]
	private Text middleButtonText;

	[SerializeField]
	private Text rightButtonText;

	#endregion /* Private Members */

	#region Public Methods

	public void Init (string heading, 
		string body,
		string buttonTitle1,
		Action<GameObject> buttonClickEvent1,
		string buttonTitle2,
		Action<GameObject> buttonClickEvent2,
		string buttonTitle3,
		Action<GameObject> buttonClickEvent3) 
	{
		headingText.text = heading;
		bodyText.text = body;

		leftButtonText.text = buttonTitle1;
		// AddListener appends rather than replaces, so calling Init twice on the same view would
		// run both callbacks on one click.
		leftButton.onClick.AddListener (delegate {
			
			buttonClickEvent1(gameObject);
		});

		// The button is hidden only when both values are empty; a title with a null callback still
		// shows the button.
		if (string.IsNullOrEmpty (buttonTitle2) && buttonClickEvent2 == null)
			middleButton.gameObject.SetActive (false);
		else
		{
			middleButtonText.text = buttonTitle2;
			middleButton.onClick.AddListener (delegate {
				
				buttonClickEvent2(gameObject);
			});
		}

		if (string.IsNullOrEmpty (buttonTitle3) && buttonClickEvent3 == null)
			rightButton.gameObject.SetActive (false);
		else
		{
			rightButtonText.text = buttonTitle3;
			rightButton.onClick.AddListener (delegate {
				buttonClickEvent3(gameObject);
			});
		}
	}

	public void Hide()
	{
		// Hide only deactivates the popup so it can be shown again, while Destroy removes the
		// object entirely.
		gameObject.SetActive (false);
	}

	public void Destroy()
	{
		GameObject.Destroy (gameObject);
	}

	#endregion /* Public Methods */
}
