// Stand-in for the Unity player loop: scene loading, the frame (input, FixedUpdate and physics,
// Update, coroutines, OnGUI, destroys, a pending load), messages sent by name, Instantiate and
// Destroy. The host (example/, tests/) registers the scenes and prefabs and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Scene builders by name; a builder creates the scene's objects.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>Prefabs by name (Unity's Resources), kept out of the scene.</summary>
		public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		/// <summary>This frame's GUILayout labels.</summary>
		public static readonly List<string> guiLabels = new List<string>();
		public static string loadedScene = "";
		public static bool quit;
		public static int frameCount;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string pendingLoad;
		internal static AsyncOperation pendingOperation;
		static int suspended;
		static float fixedClock;

		/// <summary>Every scene object, active or not, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		/// <summary>Empties the scene and the engine's state (the tests start each case here).</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); kept.Clear(); doomed.Clear(); coroutines.Clear(); guiLabels.Clear();
			pendingLoad = null; pendingOperation = null; loadedScene = ""; quit = false; frameCount = 0; fixedClock = 0;
			Time.time = 0; Time.timeScale = 1; Physics2D.Reset(); Input.Reset();
		}

		public static void Prefab(string name, Func<GameObject> build)
		{
			suspended++;
			try {
				var root = build();
				foreach (var go in Tree(root)) {
					go.asset = true;
					objects.Remove(go);
					foreach (var c in go.components) if (c is MonoBehaviour b) behaviours.Remove(b);
				}
				prefabs[name] = root;
			} finally { suspended--; }
		}

		/// <summary>Unloads the scene but for the kept objects, then builds the named one.</summary>
		public static void Load(string scene)
		{
			Action build;
			if (!scenes.TryGetValue(scene, out build)) {
				Debug.Log("Scene '" + scene + "' couldn't be loaded: it is not registered");
				return;
			}
			foreach (var go in objects.ToArray()) {
				if (go.transform.parent == null && !kept.Contains(go)) Kill(go);
			}
			loadedScene = scene;
			suspended++;
			try { build(); } finally { suspended--; }
			foreach (var go in objects.ToArray()) {
				if (go.transform.parent == null) Refresh(go);
			}
		}

		public static void Frame(float deltaTime)
		{
			frameCount++;
			RunStarts();
			fixedClock += deltaTime * Time.timeScale;
			// Fixed steps run until the clock is used up, with no cap on how many one frame may
			// take, unlike Unity, where Time.maximumDeltaTime limits how much time a long frame
			// hands to physics.
			while (fixedClock >= Time.fixedDeltaTime - 1e-5f) {
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			// This stub sends no LateUpdate, unlike Unity, which calls it on enabled scripts after
			// Update and the coroutines each frame.
			Call("Update");
			RunCoroutines();
			guiLabels.Clear();
			Call("OnGUI");
			RunDestroys();
			if (pendingLoad != null) {
				var scene = pendingLoad;
				pendingLoad = null;
				Load(scene);
				if (pendingOperation != null) pendingOperation.isDone = true;
				pendingOperation = null;
				RunDestroys();
			}
			Input.EndFrame();
		}

		/// <summary>Sends a message to every script of the active objects, enabled or not.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (var b in behaviours.ToArray()) {
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, message, args);
			}
		}

		/// <summary>Sends a message to every script on one object, enabled or not.</summary>
		public static void SendTo(GameObject go, string message, params object[] args)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed) Send(b, message, args);
			}
		}

		public static bool Send(object target, string message, params object[] args)
		{
			var method = FindMethod(target.GetType(), message);
			if (method == null) return false;
			var count = method.GetParameters().Length;
			var given = count == 0 ? null : args.Length == count ? args : args.Concat(new object[count]).Take(count).ToArray();
			try { method.Invoke(target, given); }
			catch (TargetInvocationException e) { Debug.Log("Exception in " + target.GetType().Name + "." + message + ": " + e.InnerException); }
			return true;
		}

		/// <summary>The first instance method of that name, private or inherited; cached.</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
			}
			methods[(type, name)] = found;
			return found;
		}

		static void Call(string message)
		{
			foreach (var b in behaviours.ToArray()) {
				if (b.started && b.onEnabled && !b.destroyed) Send(b, message);
			}
		}

		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray()) {
				if (!b.started && b.onEnabled && !b.destroyed) {
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Awake, OnEnable and OnDisable for an object and its children after a change.</summary>
		internal static void Refresh(GameObject go)
		{
			if (suspended > 0 || go == null || go.asset) return;
			foreach (var c in go.components.ToArray()) {
				var b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (go.activeInHierarchy && !b.awoken) {
					b.awoken = true;
					Send(b, "Awake");
				}
				var on = go.activeInHierarchy && b.enabledFlag;
				if (on && !b.onEnabled) {
					b.onEnabled = true;
					Send(b, "OnEnable");
				} else if (!on && b.onEnabled) {
					b.onEnabled = false;
					Send(b, "OnDisable");
				}
				if (!go.activeInHierarchy) coroutines.RemoveAll(r => r.owner == b);
			}
			foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines) {
				if (c.owner == owner) c.done = true;
			}
		}

		static void Step(Coroutine c)
		{
			c.frame = frameCount;
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				c.done = true;
				Debug.Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				return;
			}
			c.wait = c.routine.Current;
			var seconds = c.wait as WaitForSeconds;
			if (seconds != null) c.until = Time.time + seconds.seconds;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return Time.time >= c.until - 1e-4f;
			if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			// Any other yielded value resumes the routine on a later frame, after Update. In
			// Unity, special yields such as WaitForEndOfFrame or WaitForFixedUpdate resume at
			// other points in the frame.
			return c.frame < frameCount;
		}

		static void RunCoroutines()
		{
			foreach (var c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Destroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !doomed.Contains(o)) doomed.Add(o);
		}

		static void RunDestroys()
		{
			while (doomed.Count > 0) {
				var list = doomed.ToArray();
				doomed.Clear();
				foreach (var o in list) Kill(o);
			}
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			if (go == null) {
				var c = (Component)o;
				KillComponent(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (var c in go.components.ToArray()) KillComponent(c);
			go.destroyed = true;
			objects.Remove(go);
			kept.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void KillComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null) {
				if (b.onEnabled) Send(b, "OnDisable");
				if (b.awoken) Send(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		/// <summary>As in Unity, only a root object (or a component on one) is kept across loads.</summary>
		internal static void Keep(Object o)
		{
			var go = o as GameObject ?? ((Component)o).gameObject;
			if (go.transform.parent != null) Debug.Log("DontDestroyOnLoad only works for root GameObjects: " + go.name);
			else kept.Add(go);
		}

		internal static Object Find(Type type)
		{
			foreach (var go in objects) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) {
					if (type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}

		internal static GameObject FindObject(string name)
		{
			return objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>An object and all its children, parents first.</summary>
		public static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.children.ToArray()) {
				foreach (var go in Tree(child.gameObject)) yield return go;
			}
		}

		/// <summary>Copies an object with its children and components; references inside point at the copy.</summary>
		internal static Object Clone(Object original)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy;
			suspended++;
			try {
				copy = CloneTree(source, null, map);
				foreach (var pair in map.ToArray()) {
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			} finally { suspended--; }
			copy.name = source.name + "(Clone)";
			Refresh(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.layer = source.layer;
			go.activeSelfFlag = source.activeSelfFlag;
			go.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var array = value as Array;
			if (array != null) {
				var copy = (Array)array.Clone();
				for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			var click = value as Button.ButtonClickedEvent;
			if (click != null) return click.Copy(target => (Object)Remap(target, map));
			// Values other than Objects, arrays and click events are passed over as they are, so a
			// List or other class field is shared by the original and the copy. Unity's
			// Instantiate instead gives the copy its own serialized copy of such lists and
			// serializable classes.
			return value;
		}
	}
}
