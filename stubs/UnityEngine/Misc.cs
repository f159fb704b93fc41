// Stand-in for Unity's engine: Application, Time, Input, Screen, Debug, PlayerPrefs, Random, IMGUI,
// device and Android bridges (no device here: calls return defaults), and the engine's enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			// Unity's persistentDataPath is read-only; here it can be set, and setting it drops
			// the loaded PlayerPrefs so they are read again from the new folder.
			set { dataPath = value; PlayerPrefs.data = null; }
		}
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isLoadingLevel { get; internal set; }
		/// <summary>
		/// Always true, whereas Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying => true;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Platform and language are plain settable values starting at Android and Spanish, not
		/// read from the device as in Unity, where they are read-only.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Spanish;
		public static void LoadLevel(string name) => Engine.LoadLevel(name, false, new AsyncOperation());
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.LoadLevel(name, false, op); return op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { var op = new AsyncOperation(); Engine.LoadLevel(name, true, op); return op; }
		/// <summary>
		/// Both only print a line: no browser opens and the process keeps running, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
		public static void Quit() => Console.Out.WriteLine("Application.Quit");

		// every Debug.Log*, and each exception a script throws (LogType.Exception, with its stack), goes to the one handler
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;
		public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Read-only here and tied to the engine's frame step, while Unity lets scripts set it.
		/// </summary>
		public static float fixedDeltaTime => Engine.FrameStep;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
		public static int frameCount => Engine.frameCount;
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// set by the host: the touches on screen, and the keys pressed down this frame (cleared after each frame)
		public static readonly List<Touch> TouchList = new List<Touch>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static int touchCount => TouchList.Count;
		public static Touch[] touches => TouchList.ToArray();
		public static Touch GetTouch(int index) => TouchList[index];
		public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
		/// <summary>
		/// The mouse is never reported down and every axis reads 0, while Unity reads the device.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => false;
		public static float GetAxis(string axisName) => 0;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Write("", message, LogType.Log);
		public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
		public static void LogError(object message) => Write("Error: ", message, LogType.Error);
		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("Error: " + exception);
			Application.logCallback?.Invoke(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}
		static void Write(string prefix, object message, LogType type)
		{
			Console.Out.WriteLine(prefix + message);
			Application.logCallback?.Invoke("" + message, new System.Diagnostics.StackTrace(2).ToString(), type);
		}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;
		public static int seed { get => seedValue; set { seedValue = value; rng = new System.Random(value); } }
		public static float value => (float)rng.NextDouble();
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, while Unity's float Range can return
		/// max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => min + (int)(rng.NextDouble() * (max - min));
	}

	// In memory; Save writes PlayerPrefs.json under Application.persistentDataPath, read back at first use.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> data; // values kept as "i42", "f1.5" or "stext"
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string> D
		{
			get
			{
				if (data == null)
					data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return data;
			}
		}
		static string Get(string key, char kind) => D.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(1) : null;
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) => D.Remove(key);
		public static void DeleteAll() => D.Clear();
		/// <summary>
		/// Nothing reaches disk until Save is called, whereas Unity also writes PlayerPrefs when
		/// the application quits.
		/// </summary>
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => D[key] = "i" + value;
		public static void SetFloat(string key, float value) => D[key] = "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => D[key] = "s" + value;
	}

	public sealed class GUILayoutOption { }

	// IMGUI draws nothing but keeps what each object's last OnGUI drew (Engine.Drawn): a label "text", a field [text], a button (text).
	// Button(text) is true once after Engine.PressButton(text); the field after a label gives once the text of Engine.TypeInField(label, text).
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] options) { Engine.Draw(" \"" + text + "\""); Engine.label = text.Trim(); }
		public static bool Button(string text, params GUILayoutOption[] options) { Engine.Draw(" (" + text + ")"); return Engine.pressed.Remove(text); }
		public static string TextField(string text, params GUILayoutOption[] options) => Engine.Field(text);
		public static string TextArea(string text, params GUILayoutOption[] options) => Engine.Field(text);
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// The rect always sits at the origin, while Unity places it in the current layout.
		/// </summary>
		public static Rect GetRect(float width, float height) => new Rect(0, 0, width, height);
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Material skybox { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Model and operating system are fixed strings rather than values read from a device.
		/// </summary>
		public static string deviceModel => "Stand-in Android device";
		public static string deviceName => Environment.MachineName;
		public static string deviceUniqueIdentifier => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, -1);
		// the nearest BoxCollider in the scene that the ray crosses (a box along the axes, size scaled by localScale); layers are ignored
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default;
			float best = distance;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				Vector3 c = box.transform.position, h = Vector3.Scale(box.size, box.transform.localScale) * 0.5f;
				float t0 = 0, t1 = best;
				for (int i = 0; i < 3 && t0 <= t1; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float lo = (i == 0 ? c.x - h.x : i == 1 ? c.y - h.y : c.z - h.z) - oi, hi = lo + 2 * (i == 0 ? h.x : i == 1 ? h.y : h.z);
					if (di == 0) { if (lo > 0 || hi < 0) t0 = float.PositiveInfinity; continue; }
					float a = lo / di, b = hi / di;
					t0 = Math.Max(t0, Math.Min(a, b)); t1 = Math.Min(t1, Math.Max(a, b));
				}
				// Only distance and point are filled, while Unity's hit also carries the collider,
				// normal and transform.
				if (t0 <= t1 && t0 < best) { best = t0; hitInfo = new RaycastHit { distance = t0, point = ray.GetPoint(t0) }; }
			}
			return best < distance;
		}
	}

	public static class Handheld { public static void ClearShaderCache() { } }
	public static class Caching { public static bool CleanCache() => true; }
	public static class AndroidJNI { public static int AttachCurrentThread() => 0; }
	public sealed class TouchScreenKeyboard { }

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		/// <summary>
		/// No Java is called: Call does nothing and its generic form gives the default value.
		/// </summary>
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
		// a static Java object (a library's "instance") is there, as on a device; other fields are defaults
		public FieldType GetStatic<FieldType>(string fieldName) => typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }
	public enum KeyCode { None = 0, Escape = 27, F10 = 291 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Spanish = 34, Unknown = 42 }
}
