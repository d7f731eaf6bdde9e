// Stand-in for the Unity player and the device it runs on: the scene registry, the frame loop
// (Awake/OnEnable/Start/Update, coroutines, Invoke, destroy at the end of the frame), Instantiate's
// deep copy, and the typed commands (click, type, key, mouse, send, wait, pause, resume, show, quit)
// that stand in for touches and keys, read from standard input or called by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal bool waiting, done;
		internal int resumeFrame;
		internal double until;
	}

	public static class Player
	{
		public const float Step = 1f / 30;
		internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

		public static TextWriter Out = Console.Out;
		public static readonly List<Exception> errors = new List<Exception> ();
		/// <summary>Stand-ins clear their static state here when a new device starts.</summary>
		public static event Action Resetting;
		public static string DataPath { get; private set; }
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)> ();
		internal static List<Invocation> invokes = new List<Invocation> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		static List<Object> destroyQueue = new List<Object> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static (int index, AsyncOperation op)? pendingLoad;
		internal static int building, frame, sceneIndex;
		internal static bool buildingPrefab, quit;
		internal static double scaledTime;

		public static bool HasQuit { get { return quit; } }

		/// <summary>A new device: every object, queue and saved setting of the last one is gone.</summary>
		public static void Reset (string dataPath)
		{
			foreach (GameObject root in Roots ())
				DestroyNow (root);
			objects.Clear (); invokes.Clear (); coroutines.Clear (); destroyQueue.Clear (); scenes.Clear (); errors.Clear ();
			Resources.registered.Clear (); Input.keysDown.Clear (); Input.axes.Clear ();
			pendingLoad = null; scaledTime = 0; frame = 0; Time.timeScale = 1; quit = false;
			DataPath = dataPath;
			PlayerPrefs.Unload ();
			Application.platform = RuntimePlatform.Android;
			CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo ("en-US");
			if (Resetting != null)
				Resetting ();
		}

		public static void AddScene (string name, Action build) { scenes.Add ((name, build)); }

		/// <summary>Builds a prefab: it gets no lifecycle and Find does not see it; a path makes it loadable by Resources.Load.</summary>
		public static GameObject Prefab (string path, Func<GameObject> build)
		{
			buildingPrefab = true;
			try {
				GameObject go = build ();
				if (path != null)
					Resources.registered [path] = go;
				return go;
			} finally {
				buildingPrefab = false;
			}
		}

		internal static void Print (object message) { Out.WriteLine (message); }

		internal static void Register (GameObject go)
		{
			if (!go.prefab)
				objects.Add (go);
		}

		internal static GameObject[] Roots () { return objects.Where (o => o.transform.parent == null && !o.destroyed).ToArray (); }

		static void Walk (GameObject go, List<GameObject> list, bool activeOnly)
		{
			if (go.destroyed || (activeOnly && !go.activeSelf))
				return;
			list.Add (go);
			foreach (Transform child in go.transform.children.ToArray ())
				Walk (child.gameObject, list, activeOnly);
		}

		internal static List<GameObject> AllObjects (bool activeOnly)
		{
			var list = new List<GameObject> ();
			foreach (GameObject root in Roots ())
				Walk (root, list, activeOnly);
			return list;
		}

		internal static List<GameObject> ActiveObjects () { return AllObjects (true); }

		static List<MonoBehaviour> Behaviours ()
		{
			return ActiveObjects ().SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.onEnabled && !b.destroyed).ToList ();
		}

		#region Calls

		internal static MethodInfo FindMethod (Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue ((type, name), out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault (x => x.Name == name);
				methods [(type, name)] = m;
			}
			return m;
		}

		internal static void Call (object target, MethodInfo m, object[] args)
		{
			try {
				m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Report (e.InnerException);
			}
		}

		internal static void Safe (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				Report (e);
			}
		}

		static void Report (Exception e)
		{
			errors.Add (e);
			Print ("Exception: " + e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Send (MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod (mb.GetType (), name);
			if (m != null && !mb.destroyed && m.GetParameters ().Length == args.Length)
				Call (mb, m, args);
		}

		#endregion

		#region Lifecycle

		internal static void Activate (GameObject go)
		{
			if (go.destroyed || go.prefab || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour> ().ToArray ()) {
				if (!mb.awoken && !mb.destroyed) {
					mb.awoken = true;
					Send (mb, "Awake");
				}
				if (go.destroyed || !go.activeInHierarchy)
					return;
				if (mb.enabled && !mb.onEnabled && !mb.destroyed) {
					mb.onEnabled = true;
					Send (mb, "OnEnable");
				}
				if (go.destroyed || !go.activeInHierarchy)
					return;
			}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					Activate (child.gameObject);
		}

		internal static void Deactivate (GameObject go)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour> ().ToArray ())
				if (mb.onEnabled) {
					mb.onEnabled = false;
					Send (mb, "OnDisable");
					coroutines.RemoveAll (c => c.owner == mb);
				}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					Deactivate (child.gameObject);
		}

		internal static void SetEnabled (MonoBehaviour mb, bool value)
		{
			if (value != mb.onEnabled) {
				mb.onEnabled = value;
				Send (mb, value ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>Sets every field first; then Awake/OnEnable run for the built objects (all roots, or the one copy).</summary>
		static void Build (Action build, Func<GameObject> copy = null)
		{
			building++;
			try {
				build ();
			} finally {
				building--;
			}
			if (building == 0)
				foreach (GameObject root in copy == null ? Roots () : new[] { copy () })
					Activate (root);
		}

		internal static void DestroyLater (Object obj)
		{
			if (!ReferenceEquals (obj, null))
				destroyQueue.Add (obj);
		}

		internal static void DestroyNow (Object obj)
		{
			if (ReferenceEquals (obj, null) || obj.destroyed)
				return;
			var go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy && !go.prefab)
					Deactivate (go);
				foreach (Transform child in go.transform.children.ToArray ())
					DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ())
					DestroyNow (c);
				go.transform.SetParent (null);
				go.destroyed = true;
				objects.Remove (go);
				return;
			}
			var mb = obj as MonoBehaviour;
			if (mb != null) {
				if (mb.onEnabled) {
					mb.onEnabled = false;
					Send (mb, "OnDisable");
				}
				if (mb.awoken)
					Send (mb, "OnDestroy");
				coroutines.RemoveAll (c => c.owner == mb);
				invokes.RemoveAll (i => i.owner == mb);
			}
			var component = obj as Component;
			if (component != null)
				component.go.components.Remove (component);
			obj.destroyed = true;
		}

		#endregion

		#region Coroutines and Invoke

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push (routine);
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		static bool Ready (Coroutine co)
		{
			if (!co.waiting)
				return true;
			if (co.wait is WaitForSeconds)
				return frame >= co.resumeFrame && scaledTime + 1e-6 >= co.until;
			if (co.wait is AsyncOperation)
				return ((AsyncOperation)co.wait).isDone;
			if (co.wait is WWW)
				return ((WWW)co.wait).isDone;
			if (co.wait is Coroutine)
				return ((Coroutine)co.wait).done;
			return frame >= co.resumeFrame;
		}

		static void Advance (Coroutine co)
		{
			while (true) {
				if (co.stack.Count == 0) {
					co.done = true;
					coroutines.Remove (co);
					return;
				}
				if (!Ready (co))
					return;
				co.waiting = false;
				IEnumerator top = co.stack.Peek ();
				bool moved = false;
				Safe (() => moved = top.MoveNext ());
				if (!coroutines.Contains (co))
					return;
				if (!moved) {
					co.stack.Pop ();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) {
					co.stack.Push ((IEnumerator)current);
					continue;
				}
				co.waiting = true;
				co.wait = current;
				co.resumeFrame = frame + 1;
				if (current is WaitForSeconds)
					co.until = scaledTime + ((WaitForSeconds)current).seconds;
				return;
			}
		}

		internal static void AddInvoke (MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add (new Invocation { owner = owner, method = method, at = scaledTime + delay, repeat = repeat });
		}

		#endregion

		#region Frames and scenes

		internal static AsyncOperation RequestLoad (int index)
		{
			var op = new AsyncOperation ();
			pendingLoad = (index, op);
			return op;
		}

		/// <summary>One simulated frame of the fixed step.</summary>
		public static void Frame ()
		{
			if (WWW.pending > 0)
				System.Threading.Thread.Sleep ((int)(Step * 1000));
			frame++;
			Time.unscaledDeltaTime = Step;
			Time.deltaTime = Step * Time.timeScale;
			scaledTime += Time.deltaTime;
			if (pendingLoad != null) {
				var (index, op) = pendingLoad.Value;
				pendingLoad = null;
				foreach (GameObject root in Roots ())
					if (!root.keep)
						DestroyNow (root);
				sceneIndex = index;
				Build (scenes [index].build);
				op.isDone = true;
			}
			for (bool any = true; any;) {
				any = false;
				foreach (MonoBehaviour mb in Behaviours ())
					if (!mb.started && mb.onEnabled && !mb.destroyed) {
						mb.started = any = true;
						Send (mb, "Start");
					}
			}
			foreach (MonoBehaviour mb in Behaviours ())
				if (mb.started && mb.onEnabled && !mb.destroyed)
					Send (mb, "Update");
			foreach (Invocation inv in invokes.ToArray ())
				if (invokes.Contains (inv) && scaledTime + 1e-6 >= inv.at) {
					if (inv.repeat > 0)
						inv.at += inv.repeat;
					else
						invokes.Remove (inv);
					Send (inv.owner, inv.method);
				}
			foreach (Coroutine co in coroutines.ToArray ())
				if (coroutines.Contains (co))
					Advance (co);
			Input.keysDown.Clear ();
			Input.axes.Clear ();
			Object[] doomed = destroyQueue.ToArray ();
			destroyQueue.Clear ();
			foreach (Object obj in doomed)
				DestroyNow (obj);
		}

		internal static GameObject Clone (GameObject original, Transform parent)
		{
			var map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Build (() => {
				copy = CopyTree (original, parent, map);
				foreach (var pair in map.ToArray ())
					if (pair.Key is Component)
						CopyFields (pair.Key, pair.Value, map, typeof (Object));
				copy.name = original.name + "(Clone)";
			}, () => copy);
			return copy;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject (source.name, source.transform is RectTransform ? new[] { typeof (RectTransform) } : new Type[0]);
			go.tag = source.tag;
			go.activeSelfField = source.activeSelfField;
			map [source] = go;
			map [source.transform] = go.transform;
			go.transform.SetParent (parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map [c] = go.AttachComponent (c.GetType ());
			foreach (Transform child in source.transform.children)
				CopyTree (child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields (object source, object target, Dictionary<object, object> map, Type stop)
		{
			for (Type t = source.GetType (); t != stop && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined (typeof (NonSerializedAttribute), false) && !typeof (Delegate).IsAssignableFrom (f.FieldType))
						f.SetValue (target, CopyValue (f.GetValue (source), map));
		}

		static object CopyValue (object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType ().IsValueType)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue (value, out mapped) ? mapped : value;
			var unityEvent = value as UnityEvent;
			if (unityEvent != null) {
				var copy = (UnityEvent)Activator.CreateInstance (value.GetType ());
				foreach (var (target, method, args) in unityEvent.persistent)
					copy.persistent.Add (((Object)CopyValue (target, map), method, args));
				return copy;
			}
			var array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue (CopyValue (array.GetValue (i), map), i);
				return copy;
			}
			Type type = value.GetType ();
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>)) {
				var copy = (IList)Activator.CreateInstance (type);
				foreach (object item in (IList)value)
					copy.Add (CopyValue (item, map));
				return copy;
			}
			if (type.IsDefined (typeof (SerializableAttribute), false) && type.Assembly == typeof (Player).Assembly) {
				object copy = Activator.CreateInstance (type, true);
				CopyFields (value, copy, map, null);
				return copy;
			}
			return value;
		}

		#endregion

		#region Commands

		static string PathOf (GameObject go) { return go.transform.Path; }

		internal static bool Matches (GameObject go, string name) { return go.name == name || PathOf (go) == name || PathOf (go).EndsWith ("/" + name); }

		/// <summary>A button takes touches through its image: one whose image is off is neither seen nor clicked.</summary>
		static bool Visible (Button button)
		{
			Image image = button.GetComponent<Image> ();
			return button.enabled && (image == null || image.enabled);
		}

		static void Show (string name)
		{
			if (name != null) {
				List<GameObject> found = AllObjects (false).Where (o => Matches (o, name)).ToList ();
				if (found.Count == 0)
					Print ("no object " + name);
				foreach (GameObject go in found)
					Print (PathOf (go) + (go.activeInHierarchy ? "" : " (inactive)") + ": position " + go.transform.position + ", rotation " + go.transform.eulerAngles
						+ ", scale " + go.transform.localScale + ", components " + string.Join (", ", go.components.Select (c => c.GetType ().Name)));
				return;
			}
			foreach (GameObject go in ActiveObjects ())
				foreach (Behaviour c in go.components.OfType<Behaviour> ())
					if (c.enabled) {
						if (c is Text)
							Print (PathOf (go) + ": \"" + ((Text)c).text + "\"");
						else if (c is Button && Visible ((Button)c))
							Print ("[" + PathOf (go) + "]" + (((Button)c).interactable ? "" : " (off)"));
						else if (c is Image && ((Image)c).sprite != null)
							Print (PathOf (go) + " (image " + ((Image)c).sprite.texture.width + "x" + ((Image)c).sprite.texture.height + ")");
					}
		}

		/// <summary>Runs one typed command, then one frame (or frames for `wait`). False once the player has quit.</summary>
		public static bool Run (string line)
		{
			line = line.Trim ();
			if (line.Length == 0 || line.StartsWith ("#"))
				return !quit;
			string[] words = line.Split (new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length > 1 ? words [1] : null;
			switch (words [0]) {
			case "click":
				Button button = ActiveObjects ().Where (o => Matches (o, arg)).Select (o => o.GetComponent<Button> ()).FirstOrDefault (b => b != null && Visible (b) && b.interactable);
				if (button == null)
					Print ("no active button " + arg);
				else
					button.onClick.Invoke ();
				break;
			case "type":
				GameObject field = ActiveObjects ().FirstOrDefault (o => Matches (o, arg) && o.GetComponent<InputField> () != null);
				if (field == null)
					Print ("no input field " + arg);
				else
					field.GetComponent<InputField> ().text = line.Substring (line.IndexOf (arg) + arg.Length).Trim ();
				break;
			case "key":
				if (arg == "escape")
					Input.keysDown.Add (KeyCode.Escape);
				break;
			case "mouse":
				Input.axes ["Mouse X"] = float.Parse (arg, CultureInfo.InvariantCulture);
				Input.axes ["Mouse Y"] = float.Parse (words [2], CultureInfo.InvariantCulture);
				break;
			case "send":
				GameObject receiver = ActiveObjects ().FirstOrDefault (o => Matches (o, arg));
				if (receiver == null)
					Print ("no object " + arg);
				else
					receiver.SendMessage (words [2], words.Length > 3 ? words [3] : null);
				break;
			case "wait":
				for (int i = (int)Math.Round (double.Parse (arg, CultureInfo.InvariantCulture) / Step); i > 1 && !quit; i--)
					Frame ();
				break;
			case "pause":
			case "resume":
				foreach (MonoBehaviour mb in Behaviours ())
					Send (mb, "OnApplicationPause", words [0] == "pause");
				break;
			case "show":
				Show (arg == null ? null : line.Substring (4).Trim ());
				break;
			case "quit":
				Application.Quit ();
				break;
			default:
				Print ("unknown command: " + line);
				return !quit;
			}
			if (!quit)
				Frame ();
			if (quit)
				PlayerPrefs.Save ();
			return !quit;
		}

		#endregion
	}
}
