// Stand-in for the Unity engine's value types and services: vectors, quaternions, Mathf, Random,
// Time, Input, Application, Debug, PlayerPrefs (a file in the data folder), Resources and the
// inspector attributes. Plain behaviour driven by the stand-in player loop (Player.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 one { get { return new Vector2 (1, 1); } }
		public override string ToString () { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static float Distance (Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	/// <summary>A real rotation; Euler angles follow the engine's order (Z, then X, then Y).</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		static Quaternion Axis (float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin (half);
			return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (half));
		}

		public static Quaternion Euler (float x, float y, float z) { return Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1); }
		public static Quaternion Euler (Vector3 e) { return Euler (e.x, e.y, e.z); }
		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (r.x, r.y, r.z);
		}

		public Vector3 eulerAngles {
			get {
				double m12 = 2 * (y * z - w * x), m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				double m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float pitch = Wrap (Math.Asin (Math.Max (-1, Math.Min (1, -m12))));
				if (Math.Abs (m12) > 0.999999) // gimbal lock: roll 0, the whole turn in yaw
					return new Vector3 (pitch, Wrap (Math.Atan2 (2 * (w * y - x * z), 1 - 2 * (y * y + z * z))), 0);
				return new Vector3 (pitch, Wrap (Math.Atan2 (m02, m22)), Wrap (Math.Atan2 (m10, m11)));
			}
		}

		static float Wrap (double radians)
		{
			double d = Math.Round (radians * 180 / Math.PI, 4) % 360;
			return (float)(d < 0 ? d + 360 : d) + 0f;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random ();
		public static int Range (int min, int max) { return generator.Next (min, max); }
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)Player.scaledTime; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		public static float GetAxis (string axisName) { float v; return axes.TryGetValue (axisName, out v) ? v : 0; }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>The Android player; a test may set another.</summary>
		public static RuntimePlatform platform { get; set; }
		public static bool isEditor { get { return false; } }
		public static string version { get; internal set; }
		public static string productName { get; internal set; }
		public static string persistentDataPath { get { return Player.DataPath; } }
		public static void OpenURL (string url) { Player.Print ("OpenURL: " + url); }
		public static void Quit () { Player.quit = true; }
	}

	public static class Debug
	{
		public static void Log (object message) { Player.Print (message); }
		public static void LogWarning (object message) { Player.Print ("Warning: " + message); }
		public static void LogError (object message) { Player.Print ("Error: " + message); }
	}

	/// <summary>Kept in PlayerPrefs.json in the data folder: loaded at first use, written by Save and at quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					string file = Path.Combine (Player.DataPath, "PlayerPrefs.json");
					prefs = new Dictionary<string, object> ();
					if (File.Exists (file))
						foreach (var entry in JsonConvert.DeserializeObject<Dictionary<string, object[]>> (File.ReadAllText (file)))
							prefs [entry.Key] = entry.Value [0].Equals ("i") ? Convert.ToInt32 (entry.Value [1]) : entry.Value [0].Equals ("f") ? Convert.ToSingle (entry.Value [1]) : entry.Value [1];
				}
				return prefs;
			}
		}

		internal static void Unload () { prefs = null; }

		static T Get<T> (string key, T defaultValue)
		{
			object v;
			return Prefs.TryGetValue (key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static void SetInt (string key, int value) { Prefs [key] = value; }
		public static void SetFloat (string key, float value) { Prefs [key] = value; }
		public static void SetString (string key, string value) { Prefs [key] = value; }
		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
		public static void DeleteKey (string key) { Prefs.Remove (key); }
		public static void DeleteAll () { Prefs.Clear (); }

		public static void Save ()
		{
			var data = new Dictionary<string, object[]> ();
			foreach (var entry in Prefs)
				data [entry.Key] = new object[] { entry.Value is int ? "i" : entry.Value is float ? "f" : "s", entry.Value };
			Directory.CreateDirectory (Player.DataPath);
			File.WriteAllText (Path.Combine (Player.DataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject (data));
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> registered = new Dictionary<string, Object> ();
		public static Object Load (string path) { Object o; return registered.TryGetValue (path, out o) ? o : null; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
	[AttributeUsage (AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }
	[AttributeUsage (AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu (string itemName) { } }
	[AttributeUsage (AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) { } }
	[AttributeUsage (AttributeTargets.Class)] public sealed class RequireComponent : Attribute { public RequireComponent (Type type) { } }
}
