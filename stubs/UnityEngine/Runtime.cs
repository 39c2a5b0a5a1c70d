// Stand-in for Unity's runtime services (Time, Debug, Application, PlayerPrefs, Screen, SystemInfo,
// Input, Camera, GUILayout, the yield instructions, WWW, and the Android host's Java calls).
// Settings: GAME_DATA_DIR is the data folder (default ~/.slime-volleyball).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
		public static readonly float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".slime-volleyball");
		public static int targetFrameRate = -1;

		public static string loadedLevelName { get { return Engine.loadedScene; } }
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return Engine.pendingOperation = new AsyncOperation();
		}

		/// <summary>
		/// Only logs and sets the engine's quit flag, whereas Unity closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
		/// <summary>
		/// Only logs the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	/// <summary>Kept in PlayerPrefs.json in the data folder; ints and strings apart, as in Unity.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get {
				var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (path != file) {
					file = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}

		static string Get(string key, char kind)
		{
			string value;
			return Values.TryGetValue(key, out value) && value[0] == kind ? value.Substring(1) : null;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Set(key, "i" + value); }
		public static string GetString(string key) { return Get(key, 's') ?? ""; }
		public static void SetString(string key, string value) { Set(key, "s" + value); }
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine and user names, not from the device's hardware identifier as in
		/// Unity.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
	}

	public enum KeyCode { None, Space, Return, Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>The host presses keys for one frame, holds axes and a finger.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only "Jump", read from Space, is known here; Unity reads its buttons from the input
		/// settings.
		/// </summary>
		public static bool GetButtonDown(string button) { return button == "Jump" && down.Contains(KeyCode.Space); }
		public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Button 0 is down while a finger is held; no real mouse is read.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0; }

		public static void Press(KeyCode key) { down.Add(key); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }

		/// <summary>Holds one finger at a screen point; null lets go.</summary>
		public static void SetTouch(Vector2? point)
		{
			touches = point.HasValue ? new[] { new Touch { fingerId = 0, position = point.Value } } : new Touch[0];
			if (point.HasValue) mousePosition = point.Value;
		}

		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); axes.Clear(); touches = new Touch[0]; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			// Takes the first enabled camera on an active object, whereas Unity picks a camera
			// tagged MainCamera.
			get { return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		/// <summary>An orthographic camera: the screen spans 2 x size high, centred on the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			var centre = transform.position;
			var halfWidth = orthographicSize * Screen.width / Screen.height;
			// Camera rotation is ignored and the given z comes back unchanged, whereas Unity
			// treats z as a distance in front of the camera.
			return new Vector3(centre.x + (point.x / Screen.width * 2 - 1) * halfWidth, centre.y + (point.y / Screen.height * 2 - 1) * orthographicSize, point.z);
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { Engine.guiLabels.Add(text); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class WWW
	{
		readonly Task<string> request;

		public WWW(string url) { request = new HttpClient().GetStringAsync(url); }
		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	/// <summary>The Android host is not here: each call is logged.</summary>
	public class AndroidJavaObject
	{
		readonly string javaName;

		public AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public T GetStatic<T>(string field) where T : AndroidJavaObject
		{
			Debug.Log("Android: " + javaName + "." + field);
			return (T)new AndroidJavaObject(javaName + "." + field);
		}

		public void CallStatic(string method, params object[] args)
		{
			Debug.Log("Android: " + javaName + "." + method + "(" + string.Join(", ", args) + ")");
		}

		public override string ToString() { return javaName; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Only named by the shop's using line.</summary>
	public static class SceneManager { }
}
