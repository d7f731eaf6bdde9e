// Stand-in for the Unity engine's UI components (UnityEngine.UI), events (UnityEngine.Events),
// event system (UnityEngine.EventSystems) and scene manager (UnityEngine.SceneManagement).
// State only: the stand-in player's `show` command prints what they hold.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		// Listeners saved with the scene: a target, a method name and an optional argument.
		internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])> ();
		[NonSerialized] List<UnityAction> runtime = new List<UnityAction> ();

		public void AddListener (UnityAction call) { runtime.Add (call); }

		/// <summary>Adds a listener as a saved scene would hold it.</summary>
		public void AddPersistentListener (Object target, string method, params object[] args) { persistent.Add ((target, method, args)); }

		public void Invoke ()
		{
			foreach (var (target, method, args) in persistent.ToArray ()) {
				MethodInfo m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public, null, Array.ConvertAll (args, a => a.GetType ()), null);
				Player.Call (target, m, args);
			}
			foreach (UnityAction call in runtime.ToArray ())
				Player.Safe (() => call ());
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}

	public class InputField : Behaviour
	{
		public string text = string.Empty;
	}

	public class Slider : Behaviour
	{
		public float value = 1;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable () { current = this; }

		public void SetSelectedGameObject (GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene () { return new Scene { buildIndex = Player.sceneIndex, name = Player.scenes [Player.sceneIndex].name }; }

		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex) { return Player.RequestLoad (sceneBuildIndex); }

		public static AsyncOperation LoadSceneAsync (string sceneName) { return Player.RequestLoad (Player.scenes.FindIndex (s => s.name == sceneName)); }
	}
}
