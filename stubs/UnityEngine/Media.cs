// Stand-in for the Unity engine's web, texture, audio, camera and physics components: WWW over
// HttpClient (or read from the folder GAME_WWW_ROOT), Texture2D keeping PNG bytes, and components
// that keep state only (no rendering, sound or physics).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (5) };
		/// <summary>Downloads in flight: while there are any, frames take their real time, as on the device.</summary>
		internal static int pending;
		readonly Task<byte[]> download;
		byte[] data;
		string failure;
		Texture2D tex;

		public WWW (string url)
		{
			string root = Environment.GetEnvironmentVariable ("GAME_WWW_ROOT");
			Uri uri;
			if (!Uri.TryCreate (url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				failure = "unsupported URL";
			else if (!string.IsNullOrEmpty (root)) {
				string file = Path.Combine (root, uri.Host, Uri.UnescapeDataString (uri.AbsolutePath.TrimStart ('/')));
				if (File.Exists (file))
					data = File.ReadAllBytes (file);
				else
					failure = "404 Not Found";
			} else {
				System.Threading.Interlocked.Increment (ref pending);
				download = client.GetByteArrayAsync (uri);
				download.ContinueWith (t => System.Threading.Interlocked.Decrement (ref pending));
			}
		}

		public bool isDone { get { return download == null || download.IsCompleted; } }

		public string error {
			get {
				if (failure == null && download != null && download.IsCompleted && !download.IsCompletedSuccessfully)
					failure = download.Exception != null ? download.Exception.GetBaseException ().Message : "timed out";
				return isDone ? failure : null;
			}
		}

		public byte[] bytes { get { return data ?? (isDone && error == null ? data = download.Result : null); } }
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString (bytes); } }

		public Texture2D texture {
			get {
				if (tex == null && bytes != null) {
					tex = new Texture2D (2, 2);
					tex.LoadImage (bytes);
				}
				return tex;
			}
		}

		public static string EscapeURL (string s) { return System.Net.WebUtility.UrlEncode (s); }
	}

	public class Texture2D : Object
	{
		byte[] png;
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D (int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage (byte[] data)
		{
			if (data == null || data.Length < 24)
				return false;
			png = data;
			width = (data [16] << 24) | (data [17] << 16) | (data [18] << 8) | data [19];
			height = (data [20] << 24) | (data [21] << 16) | (data [22] << 8) | data [23];
			return true;
		}

		public byte[] EncodeToPNG () { return png; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public void Play () { isPlaying = true; }
		public void Pause () { isPlaying = false; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { lastOneShot = clip; }
	}

	public class Camera : Behaviour
	{
		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag ("MainCamera");
				return go == null ? null : go.GetComponent<Camera> ();
			}
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public class Renderer : Component { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}
