// Stand-in for the Unity engine's runtime services: coroutines' yield instructions, Time, Application, Input,
// Debug, Resources (text assets from the Resources folder, prefabs that the host registered), PlayerPrefs (a file
// in the data folder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class YieldInstruction
	{
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly string mName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal bool mDone;
		internal int mWaitFrame;
		internal float mWaitSeconds = -1f;
		internal bool mWaitEndOfFrame;
		internal Coroutine mWaitCoroutine;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			mOwner = owner;
			mName = name;
			mStack.Push(routine);
		}

		internal void Stop()
		{
			mDone = true;
			mStack.Clear();
		}
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static partial class Time
	{
		static float sTime;
		static float sDeltaTime;
		static float sRealtime;
		static int sFrameCount;

		public static float timeScale = 1f;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float realtimeSinceStartup { get { return sRealtime; } }
		public static int frameCount { get { return sFrameCount; } }

		internal static void Advance(float step)
		{
			sFrameCount++;
			sDeltaTime = step * timeScale;
			sTime += sDeltaTime;
			sRealtime += step;
		}

		internal static void ResetClock()
		{
			sTime = sDeltaTime = sRealtime = 0f;
			sFrameCount = 0;
			timeScale = 1f;
		}
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static int sLoadedLevel;
		static string sLoadedLevelName = string.Empty;
		static LogCallback sLogCallbacks;

		public static int loadedLevel { get { return sLoadedLevel; } }
		public static string loadedLevelName { get { return sLoadedLevelName; } }
		public static bool isLoadingLevel { get { return EngineHost.IsLoadingLevel; } }
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static string lastOpenedURL;

		internal static void SetLevel(int index, string name)
		{
			sLoadedLevel = index;
			sLoadedLevelName = name;
		}

		internal static void ResetLevel() { SetLevel(0, string.Empty); }

		public static void LoadLevel(int index) { EngineHost.RequestLevel(index); }

		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
				mb.CallMessage("OnApplicationQuit");
		}

		/// <summary>
		/// Nothing is opened, unlike Unity. The URL is only kept in lastOpenedURL, a field Unity's
		/// Application does not have.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; }

		public static void RegisterLogCallback(LogCallback handler) { sLogCallbacks = handler; }

		internal static void ClearLogCallbacks() { sLogCallbacks = null; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (sLogCallbacks != null)
				sLogCallbacks(condition, stackTrace, type);
		}
	}

	public static partial class Debug
	{
		public static void Log(object message) { EngineHost.WriteLog(Convert.ToString(message, CultureInfo.InvariantCulture), "", LogType.Log); }

		public static void LogWarning(object message) { EngineHost.WriteLog(Convert.ToString(message, CultureInfo.InvariantCulture), "", LogType.Warning); }

		public static void LogError(object message) { EngineHost.WriteLog(Convert.ToString(message, CultureInfo.InvariantCulture), "", LogType.Error); }

		public static void LogException(Exception exception)
		{
			EngineHost.WriteLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }

		// The host runs as a release player, not a development build.
		public static bool isDebugBuild { get { return false; } }
	}

	public static partial class Input
	{
		internal static readonly Dictionary<int, bool[]> sMouse = new Dictionary<int, bool[]>();
		internal static readonly Dictionary<KeyCode, bool[]> sKeys = new Dictionary<KeyCode, bool[]>();
		internal static readonly Dictionary<string, bool[]> sButtons = new Dictionary<string, bool[]>();
		internal static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		internal static Vector3 sMousePosition;
		internal static Touch[] sTouches = new Touch[0];

		// Each state is { held, went down this frame, went up this frame }.
		internal static void SetHeld<T>(Dictionary<T, bool[]> table, T key, bool pressed)
		{
			bool[] state;
			if (!table.TryGetValue(key, out state))
				table[key] = state = new bool[3];
			if (state[0] != pressed)
			{
				state[0] = pressed;
				if (pressed)
					state[1] = true;
				else
					state[2] = true;
			}
		}

		static bool Get<T>(Dictionary<T, bool[]> table, T key, int index)
		{
			bool[] state;
			return table.TryGetValue(key, out state) && state[index];
		}

		internal static void EndFrame()
		{
			foreach (bool[] s in sMouse.Values)
				s[1] = s[2] = false;
			foreach (bool[] s in sKeys.Values)
				s[1] = s[2] = false;
			foreach (bool[] s in sButtons.Values)
				s[1] = s[2] = false;
		}

		internal static void Reset()
		{
			sMouse.Clear();
			sKeys.Clear();
			sButtons.Clear();
			sAxes.Clear();
			sMousePosition = Vector3.zero;
			sTouches = new Touch[0];
		}

		public static Vector3 mousePosition { get { return sMousePosition; } }

		public static bool GetMouseButton(int button) { return Get(sMouse, button, 0); }

		public static bool GetMouseButtonDown(int button) { return Get(sMouse, button, 1); }

		public static bool GetMouseButtonUp(int button) { return Get(sMouse, button, 2); }

		public static bool GetKey(KeyCode key) { return Get(sKeys, key, 0); }

		public static bool GetKeyDown(KeyCode key) { return Get(sKeys, key, 1); }

		public static bool GetButton(string name) { return Get(sButtons, name, 0); }

		public static bool GetButtonDown(string name) { return Get(sButtons, name, 1); }

		public static bool GetButtonUp(string name) { return Get(sButtons, name, 2); }

		public static float GetAxis(string name)
		{
			float v;
			return sAxes.TryGetValue(name, out v) ? v : 0f;
		}

		public static int touchCount { get { return sTouches.Length; } }

		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }

		public static Touch GetTouch(int index) { return sTouches[index]; }
	}

	public partial class TextAsset : Object
	{
		readonly byte[] mBytes;

		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			mBytes = bytes;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(mBytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public static partial class Resources
	{
		static readonly string[] sExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };

		// Text assets load from the Resources folder, and prefabs that the host registered as their root object or its
		// component of the type asked for; other assets (clips, textures) can't exist here and load as null, as Unity
		// returns for a missing asset.
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			GameObject prefab = EngineHost.LoadPrefab(path);
			if (prefab != null)
				return type == null || type.IsInstanceOfType(prefab) ? prefab : typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
			if (type != null && !type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			foreach (string ext in sExtensions)
			{
				string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
				if (File.Exists(file))
					return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindObjects(type, true); }

		public static void UnloadAsset(Object asset) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public partial class AsyncOperation : YieldInstruction
	{
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> sValues;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "playerprefs.txt"); } }

		internal static void Reload() { sValues = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								sValues[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return sValues;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static partial class Cursor
	{
		public static bool visible = true;
	}
}
