// Plain stand-in for Unity: the object model of UnityEngine (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). There is no rendering; the frame loop, scenes and the
// script messages are driven by Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public string name
		{
			get { return this is Component c && c.gameObject is GameObject go ? go.name : objectName; }
			set { if (this is Component c && c.gameObject is GameObject go) go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj, float delay = 0f) => Player.Destroy(obj, delay);
		/// <summary>
		/// A child is handled by marking its root as kept, whereas Unity applies DontDestroyOnLoad
		/// only to root objects and only warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) => Player.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Player.Clone(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfFlag = true, activeNow, keptOnLoad, asset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Player.objects.Add(this);
			foreach (Type t in types.Where(t => t != typeof(RectTransform) && t != typeof(Transform))) AddComponent(t);
			Player.RefreshActive(this);
		}

		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeNow;
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || destroyed) return;
			activeSelfFlag = value;
			Player.RefreshActive(this);
		}

		public Component AddComponent(Type type) => Player.AddComponent(this, type);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);

		/// <summary>
		/// The name is compared whole, so a path such as "a/b" finds nothing, unlike Unity's Find,
		/// which follows slashes through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Player.objects.FirstOrDefault(o => o.activeNow && o.name == name);
		public static GameObject FindWithTag(string tag) => Player.objects.FirstOrDefault(o => o.activeNow && o.tag == tag);

		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform => owner?.transform;
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public Component GetComponent(string type) => owner.GetComponent(type);
		public T GetComponentInChildren<T>()
		{
			foreach (Transform t in Player.Descendants(transform))
			{
				if (t != transform && !t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner != null && owner.activeNow && this is MonoBehaviour mb) Player.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeNow;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) => Player.coroutines.Remove(routine);
		public void StopCoroutine(string methodName) => Player.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
		public void StopAllCoroutines() => Player.coroutines.RemoveAll(c => c.owner == this);
		public void Invoke(string methodName, float time) => Player.invokes.Add((Time.time + time, this, methodName));
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		/// <summary>
		/// Only a setter is given, while Unity's eulerAngles can also be read.
		/// </summary>
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only direct children are searched by exact name; Unity's Transform.Find also follows a
		/// path with slashes.
		/// </summary>
		public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Player.RefreshActive(gameObject);
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// These are plain fields that neither move the transform nor are derived from its anchors,
		/// unlike Unity's RectTransform, where they are kept in step with its layout.
		/// </summary>
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}
}
