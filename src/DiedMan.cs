using UnityEngine;

public class DiedMan : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Die()
	{
		// Loss fires 5 seconds later; Invoke finds GameEnd by name, so keep the names matching.
		Invoke ("GameEnd", 5);
	}

	void GameEnd()
	{
		GamePlayController.SharedInstance.OnGameLose ();
	}
}
