// Plain stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button, Slider; UnityEngine.Events:
// UnityEvent): what the scripts read and set, and a button's onClick, which Player.Click invokes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time, and the calls a scene wires to it (a target, a method, its arguments).</summary>
	public class UnityEvent
	{
		readonly List<(Object target, string method, object[] args, UnityAction action)> calls = new List<(Object, string, object[], UnityAction)>();
		public void AddListener(UnityAction call) => calls.Add((null, null, null, call));
		/// <summary>A call as the inspector stores it: a script method by name, with its arguments.</summary>
		public void AddPersistentListener(Object target, string method, params object[] args) => calls.Add((target, method, args, null));
		public void Invoke()
		{
			foreach (var c in calls.ToList())
			{
				if (c.action != null) c.action();
				else if (c.target != null)
				{
					MethodInfo m = c.target.GetType().GetMethod(c.method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public, null, c.args.Select(a => a.GetType()).ToArray(), null);
					m.Invoke(m.IsStatic ? null : c.target, c.args);
				}
			}
		}
		internal UnityEvent Clone(Func<object, object> map)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var c in calls) copy.calls.Add(((Object)map(c.target), c.method, c.args, c.action));
			return copy;
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg) => calls.ToList().ForEach(c => c(arg));
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}
	public class Text : Graphic
	{
		public string text = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public float minValue, maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
