/*
 * Registers its object as a minimap destination at start, and removes that icon by id when
 * disabled or killed.
 */
using UnityEngine;

public class MiniMapIcon : MonoBehaviour {

	public Color col;

	private MiniMapUI ui;

	public int id;

	void Start ()
	{
		ui = FindObjectOfType<MiniMapUI> ();
		ui.SetDestination (transform);
	}

	public void OnDisable()
	{
		ui.Remove (id);
	}

	public void Die () {
		GamePlayController.SharedInstance.AddKill ();
		ui.Remove (id);
	}

}
