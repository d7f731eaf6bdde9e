/*
 * Draws a top-down minimap. Each frame it moves a minimap camera above the player and places a
 * player icon and one icon per registered destination, clamping far destinations to a fixed
 * radius. Destinations register through SetDestination, which hands out increasing ids; Remove
 * later uses an id to destroy that icon. While no player is set, Update looks one up by the
 * "Player" tag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniMapUI : MonoBehaviour {
	//To save plane instantiated
	public static GameObject instPlayerIcon;
	/// <summary>
	/// Static fields are shared by all instances. The player icon is created only while
	/// instPlayerIcon is null, so it is made once. instDestinationIcon is overwritten on each
	/// registration and holds only the latest icon.
	/// </summary>
	public static GameObject instDestinationIcon;

	[SerializeField]
	private Panels panels;

	[SerializeField]
	private MapUI mapUI;

	private Transform player;
	private Transform destination;
	private Transform mainCamera;

	//destination helicopters
	public List<MapIcon> enemies;

	private Vector3 curPosBigMap;

	//Increase icons
	private int id = 0;

	[SerializeField]
	private float destinationMaxDistance = 95;

	[System.Serializable]
	public class Panels
	{
		public GameObject miniMap;
	}

	public class MapIcon
	{
		public GameObject icon;
		public Transform destination;
		public int id;
	}

	[System.Serializable]
	public class MapUI
	{
		//Two icons for showing player a destination.
		public GameObject playerIcon;
		public GameObject destinationIcon;

		//Camera for capturing view
		public Camera miniMapView;

		//Plane for displaying captured view(miniMapView)
		public Transform mapPlane;

	}

	public void SetPlayer (Transform p) {
		player = p;

		if (instPlayerIcon == null)
			instPlayerIcon = GameObject.Instantiate (mapUI.playerIcon, Vector3.zero, Quaternion.identity); 

	}

	public void SetDestination (Transform dest) {

		MapIcon map = new MapIcon ();
		map.destination = dest;
		instDestinationIcon = Instantiate(mapUI.destinationIcon, Vector3.zero, Quaternion.identity); 
		instDestinationIcon.GetComponent<SpriteRenderer> ().color = dest.gameObject.GetComponent<MiniMapIcon> ().col;
		map.icon = instDestinationIcon;
		// The id is written back into the MiniMapIcon so that it can later call Remove with the
		// same value.
		dest.GetComponent<MiniMapIcon> ().id = id;

		map.id = id;
		id++;

		enemies.Add (map);
	}

	public void Remove(int id)
	{
		// Linear search by id. An unknown id leaves index at -1 and nothing happens, so a second
		// Remove for the same id, such as Die followed by OnDisable, has no effect.
		int index = -1;
		for (int i = 0; i < enemies.Count; i++) {
			if (enemies [i].id == id) {
				index = i;
				break;
			}
		}
		if (index != -1) {
		    DestroyImmediate (enemies [index].icon);
			enemies.RemoveAt (index);
		}
	}

	// Use this for initialization
	void Awake () {
		enemies = new List<MapIcon> ();
		// The main camera's yaw plus 180 degrees later orients the minimap camera.
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera").transform;
	}

	// Update is called once per frame
	void Update () {
		if (player != null) {
			ShowMiniMapUI ();
		} else {
			SetPlayer (GameObject.FindGameObjectWithTag ("Player").transform);
		}
	}

	void ShowMiniMapUI()
	{
		if (instPlayerIcon != null) {
		
			instPlayerIcon.transform.rotation = Quaternion.Euler (90, player.eulerAngles.y, 0);
			// Icons sit 5 units above the map plane and the camera sits 10 above it, so icons stay
			// between the camera and the plane.
			instPlayerIcon.transform.position = new Vector3 (player.position.x, mapUI.mapPlane.position.y + 5, player.position.z);
		}

		//Rotate the view with respect to player's y axis value
		mapUI.miniMapView.transform.rotation = Quaternion.Euler (90, mainCamera.eulerAngles.y + 180, 0);
		mapUI.miniMapView.transform.position = new Vector3 (player.position.x, mapUI.mapPlane.position.y + 10, player.position.z);

		foreach (var enemy in enemies) {
			if (enemy != null) {
				
				float dis = Vector3.Distance (player.position, enemy.destination.position);
				if (dis <= destinationMaxDistance) {
					
					//Show helicopter icon on plane with respect to position of real helicopter
					enemy.icon.transform.position = new Vector3 (enemy.destination.position.x, mapUI.mapPlane.position.y + 5, enemy.destination.position.z);

				} else {
				
					Vector3 offset = enemy.destination.position - player.position;
					// With a radius of 95 and a distance of 190, the offset is halved. The icon
					// then sits 95 units from the player in the same direction, on the edge of the
					// map. Only the x and z of the offset are used.
					offset = offset * (destinationMaxDistance / dis);
					enemy.icon.transform.position = new Vector3 (player.transform.position.x+offset.x, mapUI.mapPlane.position.y + 5, player.transform.position.z+offset.z);
				}
				//Rotate denstinaton icon respect to its world y value
				enemy.icon.transform.rotation = Quaternion.Euler (90, enemy.destination.eulerAngles.y, 0);

			}

		}

	}
		 
}
