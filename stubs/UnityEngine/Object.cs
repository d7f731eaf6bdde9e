// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. Plain C# objects run by the stand-in player loop
// (Player.cs); no rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed, bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static void Destroy (Object obj, float t = 0) { Player.DestroyLater (obj); }

		public static void DestroyImmediate (Object obj) { Player.DestroyNow (obj); }

		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return Instantiate (original, null); }

		public static T Instantiate<T> (T original, Transform parent) where T : Object
		{
			GameObject copy = Player.Clone (original as GameObject ?? (original as Component).gameObject, parent);
			return original is GameObject ? copy as T : copy.GetComponent (original.GetType ()) as T;
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate (original, null);
			Transform t = copy as Transform ?? (copy as GameObject ?? (copy as Component).gameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (GameObject go in Player.ActiveObjects ())
				foreach (Component c in go.components)
					if (c is T && !c.destroyed)
						return c as T;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component> ();
		[NonSerialized] internal bool activeSelfField = true, prefab, keep;
		[NonSerialized] Transform transformField;
		public string tag = "Untagged";

		public GameObject (string name = "GameObject", params Type[] components)
		{
			this.name = name;
			prefab = Player.buildingPrefab;
			transformField = (Transform)AttachComponent (Array.IndexOf (components, typeof (RectTransform)) >= 0 ? typeof (RectTransform) : typeof (Transform));
			Player.Register (this);
			foreach (Type type in components)
				if (!typeof (Transform).IsAssignableFrom (type))
					AddComponent (type);
		}

		public Transform transform { get { return transformField; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		internal Component AttachComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			components.Add (c);
			return c;
		}

		public Component AddComponent (Type type)
		{
			Component c = AttachComponent (type);
			if (!prefab && Player.building == 0 && activeInHierarchy)
				Player.Activate (this);
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }

		public T GetComponentInChildren<T> ()
		{
			T[] all = GetComponentsInChildren<T> ();
			return all.Length > 0 ? all [0] : default (T);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			Collect (this, list, includeInactive);
			return list.ToArray ();
		}

		static void Collect<T> (GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					list.Add ((T)(object)c);
			foreach (Transform child in go.transform.children.ToArray ())
				Collect (child.gameObject, list, includeInactive);
		}

		public void SetActive (bool value)
		{
			if (activeSelfField == value)
				return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (was != activeInHierarchy && !prefab && Player.building == 0 && !destroyed) {
				if (value)
					Player.Activate (this);
				else
					Player.Deactivate (this);
			}
		}

		public void SendMessage (string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				MethodInfo m = c is MonoBehaviour ? Player.FindMethod (c.GetType (), methodName) : null;
				if (m == null)
					continue;
				ParameterInfo[] ps = m.GetParameters ();
				object[] args = ps.Length == 0 ? null : new object[] { value is string && ps [0].ParameterType != typeof (string) ? Convert.ChangeType (value, ps [0].ParameterType) : value };
				Player.Call (c, m, args);
				received = true;
			}
			if (!received)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name)
		{
			foreach (GameObject go in Player.ActiveObjects ())
				if (go.name == name)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			foreach (GameObject go in Player.ActiveObjects ())
				if (go.tag == tag)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Component GetComponent (Type type) { return go.GetComponent (type); }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public T GetComponentInChildren<T> () { return go.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
		public void SendMessage (string methodName, object value = null) { go.SendMessage (methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledField = true;

		public bool enabled {
			get { return enabledField; }
			set {
				if (enabledField == value)
					return;
				enabledField = value;
				var mb = this as MonoBehaviour;
				if (mb != null && go.activeInHierarchy && !go.prefab && mb.awoken)
					Player.SetEnabled (mb, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;

		public static void print (object message) { Debug.Log (message); }

		public void Invoke (string methodName, float time) { Player.AddInvoke (this, methodName, time, 0); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) { Player.AddInvoke (this, methodName, time, repeatRate); }

		public void CancelInvoke (string methodName) { Player.invokes.RemoveAll (i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Player.StartCoroutine (this, routine, null); }

		public Coroutine StartCoroutine (string methodName)
		{
			return Player.StartCoroutine (this, (IEnumerator)Player.FindMethod (GetType (), methodName).Invoke (this, null), methodName);
		}

		public void StopCoroutine (string methodName) { Player.coroutines.RemoveAll (c => c.owner == this && c.methodName == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentField;
		[NonSerialized] internal List<Transform> children = new List<Transform> ();
		[NonSerialized] public Vector3 localPosition;
		[NonSerialized] public Quaternion localRotation = Quaternion.identity;
		[NonSerialized] public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentField; } set { SetParent (value); } }
		public Transform root { get { return parentField == null ? this : parentField.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public void SetParent (Transform newParent, bool worldPositionStays = false)
		{
			if (parentField != null)
				parentField.children.Remove (this);
			parentField = newParent;
			if (newParent != null)
				newParent.children.Add (this);
		}

		public Quaternion rotation {
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse (parentField.rotation) * value; }
		}

		public Vector3 position {
			get { return parentField == null ? localPosition : parentField.position + parentField.rotation * localPosition; }
			set { localPosition = parentField == null ? value : Quaternion.Inverse (parentField.rotation) * (value - parentField.position); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

		public void Rotate (float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle); }

		internal string Path { get { return parentField == null ? name : parentField.Path + "/" + name; } }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}
}
