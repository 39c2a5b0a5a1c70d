// Stand-in for Unity's UI and media components (Text, Button, InputField, CanvasGroup, renderers,
// Material, AudioSource, AudioMixer). Nothing is drawn or heard: they keep their state, and the
// host prints it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Material : Object { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	/// <summary>Records that it plays.</summary>
	public class AudioSource : Behaviour
	{
		public int plays;
		public void Play() { plays++; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class InputField : Behaviour
	{
		/// <summary>The child Text that shows what is typed.</summary>
		public Text textComponent;
		[SerializeField] string value = "";

		public string text
		{
			get { return value; }
			set {
				this.value = value;
				if (textComponent != null) textComponent.text = value;
			}
		}
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>Calls set as in the inspector: a target, a public method's name and its arguments.</summary>
		public class ButtonClickedEvent
		{
			readonly List<(Object target, string method, object[] args)> calls = new List<(Object, string, object[])>();

			public void AddListener(Object target, string method, params object[] args) { calls.Add((target, method, args)); }

			public void Invoke()
			{
				foreach (var call in calls.ToArray()) {
					if (call.target == null) continue;
					var method = call.target.GetType().GetMethods().First(m => m.Name == call.method && m.GetParameters().Length == call.args.Length);
					try { method.Invoke(call.target, call.args); }
					catch (System.Reflection.TargetInvocationException e) { Debug.Log("Exception in " + call.target.GetType().Name + "." + call.method + ": " + e.InnerException); }
				}
			}

			internal ButtonClickedEvent Copy(Func<Object, Object> map)
			{
				var copy = new ButtonClickedEvent();
				foreach (var call in calls) copy.calls.Add((map(call.target), call.method, call.args));
				return copy;
			}
		}
	}
}
