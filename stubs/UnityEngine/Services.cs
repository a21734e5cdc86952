// Stand-in for Unity's services: Debug (to the console), Application, Screen, PlayerPrefs (in memory, Save() to one
// file), JsonUtility, Input (state set by the host), SceneManager (names only: engine scenes are not written), Social (plain sign-in and
// achievements: sign-in succeeds, reports are recorded) and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public static class Debug {
		/// <summary>
		/// Always true here, whereas Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { EngineLoop.Write(Convert.ToString(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { EngineLoop.Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { EngineLoop.Write("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { EngineLoop.Write("Exception: " + exception); EngineLoop.ReportException(exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
		/// <summary>
		/// These and the Gizmos methods draw nothing, while in Unity they draw in the editor's
		/// views.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public static class Application {
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// Fixed to LinuxPlayer, and isEditor and isMobilePlatform are fixed false, on any machine;
		/// Unity reports where the player runs.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Settable and English by default; Unity's is read-only and comes from the operating
		/// system.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";
		public static bool runInBackground { get; set; }
		/// A setting (CYDEVEX_DATA) or the user's local data folder.
		public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("CYDEVEX_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Cydevex");
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static bool QuitRequested { get; private set; }
		public static string LastOpenedURL { get; private set; }
		/// <summary>
		/// Quit and OpenURL only record the request in QuitRequested and LastOpenedURL; Unity quits
		/// the player or opens the address.
		/// </summary>
		public static void Quit() { QuitRequested = true; }
		public static void OpenURL(string url) { LastOpenedURL = url; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class Screen {
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 96f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; }
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> sValues;
		/// The file that Save() writes and the next run reads: the CYDEVEX_PLAYERPREFS setting, or PlayerPrefs.json in persistentDataPath.
		public static string FilePath = Environment.GetEnvironmentVariable("CYDEVEX_PLAYERPREFS");
		static string File_ { get { return FilePath ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values {
			get {
				if (sValues != null) return sValues;
				sValues = new Dictionary<string, object>();
				if (File.Exists(File_))
					foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(File_)).RootElement.EnumerateObject())
						sValues[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
							: p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains('.') ? (object)i : (float)p.Value.GetDouble();
				return sValues;
			}
		}
		/// Forgets what is in memory: the next read loads the file again.
		internal static void ResetState() { sValues = null; }
		public static void Reload() { sValues = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is float || v is int) ? Convert.ToSingle(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		/// <summary>
		/// Keys go to one JSON file here, not Unity's per-platform store, and changes stay in
		/// memory until this runs.
		/// </summary>
		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File_)));
			File.WriteAllText(File_, JsonSerializer.Serialize(Values));
		}
	}

	/// Unity's JsonUtility for plain objects: their public fields, through System.Text.Json.
	public static class JsonUtility {
		/// <summary>
		/// Public properties are written and read too, and private [SerializeField] fields are not,
		/// both unlike Unity's JsonUtility.
		/// </summary>
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			object read = JsonSerializer.Deserialize(json, objectToOverwrite.GetType(), Options);
			// Each public field is copied from a freshly read object, so fields absent from the
			// JSON fall back to constructor defaults; Unity leaves such fields as they were.
			foreach (var field in objectToOverwrite.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				field.SetValue(objectToOverwrite, field.GetValue(read));
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input {
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
		static readonly bool[] sMouse = new bool[3], sMouseDown = new bool[3], sMouseUp = new bool[3];
		static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static readonly List<Touch> sTouches = new List<Touch>();
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get; set; }
		public static Touch[] touches { get { return sTouches.ToArray(); } }
		public static int touchCount { get { return sTouches.Count; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static bool anyKey { get { return sKeys.Count > 0 || sMouse.Any(m => m); } }
		public static bool anyKeyDown { get { return sDown.Count > 0 || sMouseDown.Any(m => m); } }

		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sUp.Contains(key); }
		public static bool GetMouseButton(int button) { return sMouse[button]; }
		public static bool GetMouseButtonDown(int button) { return sMouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return sMouseUp[button]; }
		/// <summary>
		/// Both return the value the host set, unsmoothed; Unity smooths GetAxis for key-driven
		/// axes.
		/// </summary>
		public static float GetAxis(string axis) { return sAxes.TryGetValue(axis, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axis) { return GetAxis(axis); }
		/// <summary>
		/// A button counts as pressed when an axis of the same name is nonzero; Unity takes buttons
		/// from its Input Manager settings.
		/// </summary>
		public static bool GetButton(string button) { return GetAxis(button) != 0f; }

		// The host's side: what the player's keyboard, mouse and screen do this frame.
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed && sKeys.Add(key)) sDown.Add(key);
			if (!pressed && sKeys.Remove(key)) sUp.Add(key);
		}
		public static void SetMouseButton(int button, bool pressed) {
			if (pressed && !sMouse[button]) sMouseDown[button] = true;
			if (!pressed && sMouse[button]) sMouseUp[button] = true;
			sMouse[button] = pressed;
		}
		public static void SetAxis(string axis, float value) { sAxes[axis] = value; }
		public static void SetTouches(params Touch[] touches) { sTouches.Clear(); sTouches.AddRange(touches); }

		internal static void EndFrame() {
			sDown.Clear(); sUp.Clear();
			Array.Clear(sMouseDown, 0, 3); Array.Clear(sMouseUp, 0, 3);
			for (int i = 0; i < sTouches.Count; i++) {
				Touch t = sTouches[i];
				if (t.phase == TouchPhase.Began) { t.phase = TouchPhase.Stationary; sTouches[i] = t; }
			}
			sTouches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
		}
		internal static void ResetState() {
			sKeys.Clear(); sDown.Clear(); sUp.Clear(); sAxes.Clear(); sTouches.Clear();
			Array.Clear(sMouse, 0, 3); Array.Clear(sMouseDown, 0, 3); Array.Clear(sMouseUp, 0, 3);
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MinAttribute : Attribute { public MinAttribute(float min) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }
	public struct Scene {
		readonly string mName;
		internal Scene(string name) { mName = name; }
		public string name { get { return mName; } }
		public bool isLoaded { get { return mName != null; } }
		public bool IsValid() { return mName != null; }
		public int buildIndex { get { return SceneManager.BuildIndexOf(mName); } }
		public GameObject[] GetRootGameObjects() { string n = mName; return GameObject.sLive.Where(g => g.transform.parent == null && g.scene.name == n).ToArray(); }
	}

	public static class SceneManager {
		internal static string sActiveScene = "StartScene";
		static readonly List<(string name, AsyncOperation op)> sPending = new List<(string, AsyncOperation)>();
		/// The scenes in build order, as Build Settings would list them (the host may set it).
		public static List<string> BuildScenes = new List<string>();
		/// Raised when a scene has been loaded: the host's hook to lay out the scene's objects, as the scene file would.
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		internal static int BuildIndexOf(string name) { return BuildScenes.IndexOf(name); }
		internal static void ResetState() { sActiveScene = "StartScene"; sPending.Clear(); sceneLoaded = null; }
		/// <summary>
		/// Always 1, since an additive load here renames the active scene instead of adding a
		/// second one.
		/// </summary>
		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(sActiveScene); }
		/// <summary>
		/// Only the active scene's name is found; any other name gives an invalid Scene, though
		/// Unity finds every loaded scene.
		/// </summary>
		public static Scene GetSceneByName(string name) { return new Scene(name == sActiveScene ? name : null); }
		/// Makes the named scene current without unloading (the host's start of the first scene).
		public static void SetActiveSceneName(string name) { sActiveScene = name; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int index) { LoadScene(BuildScenes[index]); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(BuildScenes[index]); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			// Progress is 0.9 from the start, and the scene switches only in EndOfFrame once
			// allowSceneActivation is true.
			var op = new AsyncOperation { mProgress = 0.9f };
			sPending.Add((sceneName, op));
			return op;
		}
		/// <summary>
		/// Completes at once and unloads nothing, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.Complete(); return op; }

		internal static void EndOfFrame() {
			foreach (var p in sPending.ToArray()) {
				if (!p.op.allowSceneActivation) continue;
				sPending.Remove(p);
				Load(p.name, LoadSceneMode.Single);
				p.op.Complete();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode) {
			Scene old = GetActiveScene();
			// Additive mode destroys nothing and makes the new name active; Unity keeps the first
			// scene active and loads the new one beside it.
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject go in GameObject.sLive.ToArray())
					if (go.transform.parent == null && !go.mDontDestroy) EngineLoop.DestroyNow(go);
				sceneUnloaded?.Invoke(old);
			}
			sActiveScene = sceneName;
			Time.sLevelLoadTime = Time.sTime;
			EngineLoop.Write("[scene] " + sceneName);
			activeSceneChanged?.Invoke(old, GetActiveScene());
			sceneLoaded?.Invoke(GetActiveScene(), mode);
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine {
	/// Unity's Social API over a plain sign-in/achievements stand-in: sign-in succeeds; reports are recorded in Reported.
	public static class Social {
		class LocalUser : SocialPlatforms.ILocalUser {
			public bool authenticated { get; set; }
			/// <summary>
			/// Sign-in always succeeds, unlike Unity, where it depends on the platform's service.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
		static LocalUser sLocalUser = new LocalUser();
		/// The achievement ids and progress reported, in order.
		public static readonly List<(string id, double progress)> Reported = new List<(string, double)>();
		public static bool AchievementsUIShown { get; private set; }
		public static SocialPlatforms.ILocalUser localUser { get { return sLocalUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Reported.Add((achievementID, progress)); callback?.Invoke(true); }
		public static void ShowAchievementsUI() { AchievementsUIShown = true; }
		internal static void ResetState() { sLocalUser = new LocalUser(); Reported.Clear(); AchievementsUIShown = false; }
	}
}
