// Plain stand-in for Unity: the engine services and components of UnityEngine that the game's scripts
// call (Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, WWW, renderers, camera,
// 2D physics, animation, audio, assets). Nothing is drawn or heard: what plays is recorded and printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ATC_RGB4 = 35 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Time
	{
		public static float deltaTime = Player.FrameTime;
		public static float time;
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 480 by 800 here, whereas Unity reports the size of the
		/// actual display or window.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
	}

	public static class Input
	{
		static bool up;
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation => Player.Orientation;
		/// <summary>
		/// Only button 0 ever reports a release in this stub, and only after Player.Touch; Unity
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		internal static void Touch(Vector3 position)
		{
			mousePosition = position;
			up = true;
		}
		internal static void EndFrame() => up = false;
	}

	public static class Debug
	{
		public static void Log(object message) => Player.Print(message?.ToString() ?? "Null");
	}

	public static class Application
	{
		public static int loadedLevel => Player.loadedScene;
		public static string loadedLevelName => Player.SceneName(Player.loadedScene);
		public static NetworkReachability internetReachability => Player.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static void LoadLevel(string name) => Player.RequestLoad(Player.SceneIndex(name));
		public static void LoadLevel(int index) => Player.RequestLoad(index);
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Player.RequestLoad(Player.SceneIndex(name), operation);
			return operation;
		}
		/// <summary>
		/// The URL is only printed, while Unity opens it in the browser or another app.
		/// </summary>
		public static void OpenURL(string url) => Player.Print("[app] OpenURL " + url);
		public static void Quit()
		{
			Player.Print("[app] Quit");
			Player.QuitRequested = true;
		}
	}

	/// <summary>Kept in a JSON file (FilePath) and written on every change, so they last between runs.</summary>
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.json";
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static string storePath;
		static Store Data
		{
			get
			{
				if (store == null || storePath != FilePath)
				{
					storePath = FilePath;
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		/// <summary>
		/// Each set writes the whole store to FilePath at once, unlike Unity, which keeps changes
		/// in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads a text asset from the Resources folder beside the program, by path without extension.</summary>
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			// Only text assets load here; asking for any other type gives null, while Unity loads
			// sprites, clips, prefabs and the rest.
			if (file == null || !typeof(TextAsset).IsAssignableFrom(type)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		/// <summary>
		/// The format and mipmap arguments are ignored and no pixel data is kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false)
		{
			this.width = width;
			this.height = height;
		}
		/// <summary>Reads the size of a PNG image; other data is refused.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the header of PNG data is read, for the size, and pixels are never decoded;
			// JPEG data is refused, whereas Unity's LoadImage also accepts JPEG.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
	}

	public class AudioClip : Object { }
	public class AnimationClip : Object { }

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
		public float progress => isDone ? 1f : 0.9f;
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
	}

	/// <summary>Reads file:// URLs (a path that is not on the disk is looked for in the program's folder) and
	/// asks http(s) ones; an empty or bad URL gives an error, as in Unity.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly System.Threading.Tasks.Task<byte[]> request;
		byte[] data;
		string failure;
		public string url { get; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(url ?? "");
				if (uri.IsFile) data = File.ReadAllBytes(File.Exists(uri.LocalPath) ? uri.LocalPath : Path.Combine(AppContext.BaseDirectory, uri.LocalPath.TrimStart('/')));
				else if (uri.Scheme == "http" || uri.Scheme == "https")
					request = form == null ? http.GetByteArrayAsync(uri)
						: http.PostAsync(uri, new FormUrlEncodedContent(form.fields)).ContinueWith(t => t.Result.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync().Result);
				else failure = "unsupported URL";
			}
			catch (UriFormatException) { failure = "<url> malformed"; }
			catch (ArgumentNullException) { failure = "<url> malformed"; }
			catch (IOException e) { failure = "Couldn't open file " + e.Message; }
			catch (UnauthorizedAccessException e) { failure = "Couldn't open file " + e.Message; }
		}

		public bool isDone => request == null || request.IsCompleted;
		public string error
		{
			get
			{
				if (request != null && request.IsCompleted && data == null && failure == null)
				{
					if (request.IsCompletedSuccessfully) data = request.Result;
					else failure = request.Exception?.GetBaseException().Message ?? "request failed";
				}
				return failure;
			}
		}
		public byte[] bytes => error == null ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes ?? new byte[0]);
		public void Dispose() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		[NonSerialized] bool seen;

		/// <summary>Sends OnBecameVisible / OnBecameInvisible as the renderer enters or leaves the main camera's view.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (Renderer r in Player.objects.Where(o => o.activeNow).SelectMany(o => o.components.OfType<Renderer>()).ToList())
			{
				bool visible = r.enabled && cam != null && cam.Sees(r.transform.position);
				if (visible == r.seen) continue;
				r.seen = visible;
				foreach (MonoBehaviour b in r.gameObject.components.OfType<MonoBehaviour>().ToList())
					Player.Send(b, visible ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
	}

	/// <summary>An orthographic camera looking down the z axis.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		float HalfWidth => orthographicSize * Screen.width / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * HalfWidth, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / HalfWidth + 1f) / 2f * Screen.width, ((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
		}
		/// <summary>
		/// Visibility is tested on the transform's position with a half-unit margin, not on the
		/// renderer's bounds as Unity does, so a large sprite whose centre is off screen counts as
		/// unseen.
		/// </summary>
		internal bool Sees(Vector3 p) => Math.Abs(p.x - transform.position.x) <= HalfWidth + 0.5f && Math.Abs(p.y - transform.position.y) <= orthographicSize + 0.5f;
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal Vector2 Center => transform.TransformPoint(offset);
		internal abstract bool Touches(Vector2 point, float radius);
		public bool OverlapPoint(Vector2 point) => enabled && Touches(point, 0f);
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override bool Touches(Vector2 point, float r)
		{
			Vector3 s = transform.lossyScale;
			return Vector2.Distance(Center, point) <= radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) + r;
		}
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		/// <summary>
		/// The box ignores the transform's rotation, unlike Unity, whose box collider turns with
		/// its object.
		/// </summary>
		internal override bool Touches(Vector2 point, float r)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = Center;
			return Math.Abs(point.x - c.x) <= size.x * Math.Abs(s.x) / 2 + r && Math.Abs(point.y - c.y) <= size.y * Math.Abs(s.y) / 2 + r;
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float angularDrag = 0.05f;
		public Vector2 velocity;
		/// <summary>A force, applied over one physics step as Unity's default force mode does.</summary>
		public void AddForce(Vector2 force) => velocity += force / mass * 0.02f;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		/// <summary>The first enabled collider of an active object within radius of point, or null.</summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius) => Player.objects.Where(o => o.activeNow)
			.SelectMany(o => o.components.OfType<Collider2D>()).FirstOrDefault(c => c.enabled && c.Touches(point, radius));
		/// <summary>
		/// Bodies here only fall and move by their velocity: there are no collisions, and
		/// angularDrag is never used, unlike Unity's physics.
		/// </summary>
		internal static void Step()
		{
			foreach (Rigidbody2D body in Player.objects.Where(o => o.activeNow).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
			{
				if (body.isKinematic) continue;
				body.velocity += gravity * body.gravityScale * Time.deltaTime;
				body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			}
		}
	}

	/// <summary>Records the state it was asked to play and prints it. Its clips' events (a function of
	/// the object's scripts, called a time after the clip starts) are set by the scene.</summary>
	public class Animator : Behaviour
	{
		public string state;
		public List<(float time, string function)> events = new List<(float, string)>();
		public void Play(string stateName)
		{
			state = stateName;
			Player.Print("[animator] " + Player.PathOf(transform) + ": " + stateName);
			foreach (var e in events)
				foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>())
					Player.invokes.Add((Time.time + e.time, b, e.function));
		}
		public void Rebind() => state = null;
	}

	/// <summary>The legacy Animation component: records and prints the clip it plays.</summary>
	public class Animation : Behaviour
	{
		public string state;
		/// <summary>
		/// This always returns true, even for a clip the object doesn't have, whereas Unity returns
		/// false when the clip isn't found.
		/// </summary>
		public bool Play(string clip)
		{
			state = clip;
			Player.Print("[animation] " + Player.PathOf(transform) + ": " + clip);
			return true;
		}
	}

	public static class AudioListener
	{
		static float master = 1f;
		public static float volume
		{
			get { return master; }
			set { master = value; Player.Print("[audio] master volume " + value); }
		}
	}

	/// <summary>Prints what it plays and pauses: "[music] ..." for its own clip, "[sound] ..." for one-shots.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play()
		{
			isPlaying = true;
			Player.Print("[music] play " + clip?.name);
		}
		public void Pause()
		{
			isPlaying = false;
			Player.Print("[music] pause " + clip?.name);
		}
		public void PlayOneShot(AudioClip oneShot) => Player.Print("[sound] " + oneShot?.name + (AudioListener.volume != 1f ? " at volume " + AudioListener.volume : ""));
	}
}
