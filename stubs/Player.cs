// Plain stand-in for Unity: the player that runs the scripts. It holds the scene list the host
// registers, loads scenes, runs the frame loop (Start, Update, coroutines, Invoke, physics, Destroy at
// the end of the frame), sends the script messages in Unity's order, clones objects for Instantiate,
// and gives the host and the tests a click, a tap and a print of the screen. There is no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int startFrame;
		internal bool done;
	}

	public static class Player
	{
		public const float FrameTime = 1f / 30f;
		public static TextWriter Out = Console.Out;
		public static readonly List<string> Log = new List<string>();
		public static bool QuitRequested;
		/// <summary>The frames an asynchronous scene load takes.</summary>
		public static int AsyncFrames = 10;
		public static bool InternetReachable = true;
		public static DeviceOrientation Orientation = DeviceOrientation.Portrait;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(float at, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
		static readonly List<(float at, Object obj)> doomed = new List<(float, Object)>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static int loading, frame;
		static int pendingScene = -1, pendingFrame;
		static AsyncOperation pendingOperation;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Print(string line)
		{
			Log.Add(line);
			Out?.WriteLine(line);
		}

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
		public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
		public static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
		internal static int loadedScene = -1;

		internal static void RequestLoad(int index, AsyncOperation operation = null)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Print("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pendingScene = index;
			pendingOperation = operation;
			// A plain load waits for the end of the current Frame. A load with an AsyncOperation
			// waits a fixed AsyncFrames more frames: a request in frame 5 loads at the end of
			// frame 15. Unity's asynchronous load instead takes as long as the loading work does.
			pendingFrame = frame + (operation == null ? 0 : AsyncFrames);
		}

		/// <summary>Replaces the scene objects by the ones the scene's builder makes; objects kept on load stay.</summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keptOnLoad && !o.asset).ToList()) Kill(go);
			loadedScene = index;
			Print("[scene] " + scenes[index].name);
			int first = objects.Count;
			loading++;
			try { scenes[index].build(); }
			finally { loading--; }
			foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) RefreshActive(go);
		}

		/// <summary>Makes a prefab: an object that is never in the scene, only cloned by Instantiate.</summary>
		public static GameObject Prefab(string name, params Type[] types)
		{
			loading++;
			try
			{
				GameObject go = new GameObject(name, types);
				go.asset = true;
				return go;
			}
			finally { loading--; }
		}

		// ---- the frame loop ----
		public static void Frame()
		{
			frame++;
			// Every frame advances game time by exactly 1/30 s times timeScale, whereas Unity's
			// deltaTime follows the real time each frame took.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Physics steps once per frame, before Start and Update, whereas Unity runs its
			// fixed-timestep physics zero or more times a frame as elapsed time requires.
			Physics2D.Step();
			StartNew();
			foreach (MonoBehaviour b in behaviours.ToList())
				if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
			RunCoroutines(false);
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.target.destroyed) Send(inv.target, inv.method);
			}
			Renderer.UpdateVisibility();
			RunCoroutines(true);
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			Input.EndFrame();
			if (pendingScene >= 0 && frame >= pendingFrame)
			{
				int index = pendingScene;
				AsyncOperation operation = pendingOperation;
				pendingScene = -1;
				LoadScene(index);
				if (operation != null) operation.isDone = true;
			}
		}

		/// <summary>Start runs before a behaviour's first Update, and so before the event system's input in that frame.</summary>
		static void StartNew()
		{
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
			}
		}

		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		/// <summary>What Unity's event system does on a tap on a button: invokes its onClick.</summary>
		public static bool Click(string name)
		{
			StartNew();
			// The button is found by object name, preferring an interactable one, not by a raycast
			// at the pointer. A button covered by another panel therefore still takes the click,
			// unlike with Unity's event system.
			Button button = ActiveNamed<Button>(name).OrderBy(b => b.interactable ? 0 : 1).FirstOrDefault();
			if (button == null)
			{
				Print("[click] no active button " + name);
				return false;
			}
			if (!button.interactable)
			{
				Print("[click] " + name + " is not interactable");
				return false;
			}
			Guard(() => button.onClick.Invoke());
			return true;
		}

		/// <summary>The host's part of a drag on a slider: sets its value, which invokes its onValueChanged.</summary>
		public static bool Slide(string name, float value)
		{
			StartNew();
			Slider slider = ActiveNamed<Slider>(name).FirstOrDefault();
			if (slider == null)
			{
				Print("[slide] no active slider " + name);
				return false;
			}
			Guard(() => slider.value = value);
			return true;
		}

		static IEnumerable<T> ActiveNamed<T>(string name) where T : Behaviour =>
			objects.Where(o => o.activeNow && o.name == name).Select(o => o.GetComponent<T>()).Where(c => c != null && c.enabled);

		/// <summary>A touch at a screen pixel, seen by the scripts through Input for one frame.</summary>
		public static void Tap(float x, float y)
		{
			Input.Touch(new Vector3(x, y, 0));
			Frame();
		}

		// ---- script messages ----
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().All(p => p.IsOptional));
			return methods[(type, name)] = found;
		}

		internal static object Call(MonoBehaviour target, string name)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			object result = null;
			Guard(() => result = m.Invoke(target, m.GetParameters().Select(p => p.DefaultValue).ToArray()));
			return result;
		}

		internal static void Send(MonoBehaviour target, string name) => Call(target, name);

		/// <summary>Runs script code; an exception is printed and the frame goes on, as in Unity's console.</summary>
		public static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				// Only the exception's type, message and first stack line are printed, unlike
				// Unity's console, which keeps the whole stack trace.
				string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
				Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + at);
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null || f.IsInitOnly) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
			}
			go.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (go.activeNow && loading == 0) Wake(mb);
			}
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeNow && !b.destroyed) Send(b, "OnEnable");
		}

		/// <summary>Brings the active state of an object and its children up to date, then sends Awake,
		/// OnEnable and OnDisable to the ones that changed, as Unity does.</summary>
		internal static void RefreshActive(GameObject go)
		{
			if (loading > 0 || go == null) return;
			List<GameObject> changed = new List<GameObject>();
			UpdateActive(go, changed);
			foreach (GameObject c in changed)
			{
				// As Unity's, an Animator starts again from its default state once its object is active again.
				if (!c.activeNow) c.GetComponent<Animator>()?.Rebind();
				foreach (MonoBehaviour b in c.components.OfType<MonoBehaviour>().ToList())
				{
					if (c.activeNow) Wake(b);
					else
					{
						coroutines.RemoveAll(r => r.owner == b);
						if (b.enabled && b.awoken) Send(b, "OnDisable");
					}
				}
			}
		}

		static void UpdateActive(GameObject go, List<GameObject> changed)
		{
			Transform parent = go.transform.parent;
			bool now = go.activeSelfFlag && !go.destroyed && !go.transform.root.gameObject.asset && (parent == null || parent.gameObject.activeNow);
			if (now != go.activeNow)
			{
				go.activeNow = now;
				changed.Add(go);
			}
			foreach (Transform child in go.transform.children) UpdateActive(child.gameObject, changed);
		}

		internal static IEnumerable<Transform> Descendants(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Descendants));

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeNow)
			{
				Print("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			string type = routine.GetType().Name;
			Coroutine c = new Coroutine { owner = owner, startFrame = frame, methodName = type.StartsWith("<") ? type.Substring(1, type.IndexOf('>') - 1) : type };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator top = c.stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						coroutines.Remove(c);
						return;
					}
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitFor = top.Current;
				c.startFrame = frame;
				c.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeNow)
				{
					coroutines.Remove(c);
					continue;
				}
				bool ready;
				switch (c.waitFor)
				{
					case WaitForEndOfFrame _: ready = endOfFrame; break;
					case WaitForSeconds _: ready = !endOfFrame && c.startFrame < frame && Time.time >= c.resumeAt - 1e-4f; break;
					case Coroutine other: ready = !endOfFrame && other.done; break;
					case WWW www: ready = !endOfFrame && www.isDone && c.startFrame < frame; break;
					case AsyncOperation op: ready = !endOfFrame && op.isDone; break;
					default: ready = !endOfFrame && c.startFrame < frame; break;
				}
				if (ready) Advance(c);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			doomed.Add((Time.time + delay, obj));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			switch (obj)
			{
				case GameObject go: Kill(go); break;
				case Transform t: Print("Can't destroy Transform component of '" + t.name + "'."); break;
				case Component c:
					if (c is MonoBehaviour b) Unload(b);
					c.gameObject.components.Remove(c);
					c.destroyed = true;
					break;
				// A texture, sprite or other non-scene object is only flagged as destroyed and
				// nothing is released, unlike Unity, which frees the object's native memory.
				default: obj.destroyed = true; break;
			}
		}

		static void Unload(MonoBehaviour b)
		{
			coroutines.RemoveAll(c => c.owner == b);
			invokes.RemoveAll(i => i.target == b);
			if (b.awoken && b.enabled && b.gameObject.activeNow) Send(b, "OnDisable");
			if (b.awoken) Send(b, "OnDestroy");
			behaviours.Remove(b);
			b.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Unload(b);
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
			go.activeNow = false;
			objects.Remove(go);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>();
			loading++;
			GameObject copy;
			try
			{
				copy = CloneTree(source.transform, map).gameObject;
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			}
			finally { loading--; }
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			RefreshActive(copy);
			return (Object)map[original];
		}

		static Transform CloneTree(Transform from, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(from.gameObject.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.tag = from.gameObject.tag;
			go.activeSelfFlag = from.gameObject.activeSelfFlag;
			map[from.gameObject] = go;
			map[from] = go.transform;
			go.transform.localPosition = from.localPosition;
			go.transform.localRotation = from.localRotation;
			go.transform.localScale = from.localScale;
			if (from is RectTransform r && go.transform is RectTransform rc)
			{
				rc.anchoredPosition = r.anchoredPosition;
				rc.sizeDelta = r.sizeDelta;
				rc.offsetMin = r.offsetMin;
				rc.offsetMax = r.offsetMax;
			}
			foreach (Component c in from.gameObject.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				if (n is MonoBehaviour b) behaviours.Add(b);
				map[c] = n;
			}
			foreach (Transform child in from.children)
			{
				Transform t = CloneTree(child, map);
				t.parentTransform = go.transform;
				go.transform.children.Add(t);
			}
			return go.transform;
		}

		/// <summary>Copies what Unity serializes: for scripts the public and [SerializeField] fields, for the engine's own components their state.</summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			bool engine = from.GetType().Namespace?.StartsWith("UnityEngine") == true;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool engineField = f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true;
					if (!engineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engine && !engineField && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
			|| (t.IsArray && Serializable(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
			|| (t.IsClass && t.IsSerializable);

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case Events.UnityEvent e: return e.Clone(o => CopyValue(o, map));
				case IList list when value.GetType().IsGenericType:
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(CopyValue(item, map));
					return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null) return value;
			object clone = Activator.CreateInstance(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsNotSerialized) f.SetValue(clone, CopyValue(f.GetValue(value), map));
			return clone;
		}

		// ---- what is on screen ----
		/// <summary>Every active object by path, with its text, sprite, world position, button state and animation.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in objects.Where(o => o.activeNow && o.transform.parent == null).ToList())
				foreach (Transform t in Descendants(root.transform).Where(t => t.gameObject.activeNow))
				{
					GameObject go = t.gameObject;
					Vector3 p = t.position;
					sb.Append(PathOf(t)).Append($"  @({p.x:0.00}, {p.y:0.00})");
					foreach (Component c in go.components)
					{
						switch (c)
						{
							case Text x: sb.Append("  text=\"").Append(x.text?.Replace("\r", "").Replace("\n", "\\n")).Append('"'); break;
							case TextMesh x: sb.Append("  text=\"").Append(x.text).Append('"'); break;
							case Image x: sb.Append("  image=").Append(x.sprite?.texture != null ? $"<picture {x.sprite.texture.width}x{x.sprite.texture.height}>" : x.sprite?.name ?? "-").Append(x.fillAmount < 1 ? $" fill={x.fillAmount:0.00}" : ""); break;
							case SpriteRenderer x: sb.Append("  sprite=").Append(x.sprite?.name ?? "-").Append(x.enabled ? "" : " (hidden)"); break;
							case Button x: sb.Append(x.interactable ? "  [button]" : "  [button, not interactable]"); break;
							case Slider x: sb.Append($"  slider={x.value:0.##}"); break;
							case Animator x when !string.IsNullOrEmpty(x.state): sb.Append("  animator=").Append(x.state); break;
							case Animation x when !string.IsNullOrEmpty(x.state): sb.Append("  animation=").Append(x.state); break;
						}
					}
					sb.AppendLine();
				}
			return sb.ToString();
		}

		public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		/// <summary>The active objects the scripts would see, for the host and the tests.</summary>
		public static IEnumerable<GameObject> ActiveObjects => objects.Where(o => o.activeNow).ToList();
	}
}
