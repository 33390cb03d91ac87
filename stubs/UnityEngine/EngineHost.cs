// Stand-in for the Unity engine's player loop: the host's side in one class. It runs frames (Start, Update,
// coroutines, Invoke, LateUpdate, OnGUI, end of frame), loads levels through builders that the host registers,
// holds the input device state and the data folder. Only the host (the start example or a test) calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		class Invocation
		{
			public MonoBehaviour mTarget;
			public string mMethod;
			public float mTime;
		}

		class Level
		{
			public string mName;
			public Action mBuilder;
		}

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Level> sLevels = new List<Level>();
		static readonly Dictionary<string, Func<GameObject>> sPrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> sTouching = new HashSet<KeyValuePair<Collider, Collider>>();
		static int sPendingLevel = -1;
		static string sDataPath;

		// Seconds of game time that one frame takes (before Time.timeScale).
		public static float FrameTime = 1f / 30f;

		// Every log line of the game, in order; echoed on the console when EchoLog is set.
		public static readonly List<string> Log = new List<string>();
		public static bool EchoLog;

		public static bool InFrame { get; private set; }

		// The texts that GUI labels showed in the last frame, in the order drawn.
		public static string[] Labels { get { return GUI.sLabels.ToArray(); } }
		public static bool QuitRequested { get; internal set; }
		public static SystemLanguage SystemLanguage = SystemLanguage.English;

		// Folder of Application.persistentDataPath and PlayerPrefs.
		public static string DataPath
		{
			get
			{
				if (sDataPath == null)
					DataPath = Path.Combine(Path.GetTempPath(), "game-data");
				return sDataPath;
			}
			set
			{
				sDataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Reload();
			}
		}

		// Folder whose text files Resources.Load returns: Resources/ beside the build output, else the repository's.
		public static string ResourcesPath = FindResources();

		static string FindResources()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		internal static IEnumerable<GameObject> AllObjects { get { return sObjects.ToArray(); } }

		internal static void Register(GameObject go) { sObjects.Add(go); }

		internal static void Unregister(GameObject go) { sObjects.Remove(go); }

		internal static Object[] FindObjects(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.mComponents)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			// An array of the type asked for, so that callers' `as T[]` works as in Unity.
			if (!typeof(Object).IsAssignableFrom(type))
				return found.ToArray();
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		// Destroys every object and forgets levels, time, input and log: a fresh engine (tests call it first).
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in sObjects.ToArray())
				go.DestroyNow();
			sObjects.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroys.Clear();
			sLevels.Clear();
			sPrefabBuilders.Clear();
			sPrefabs.Clear();
			sTouching.Clear();
			sPendingLevel = -1;
			Log.Clear();
			GUI.sLabels.Clear();
			QuitRequested = false;
			FrameTime = 1f / 30f;
			Time.ResetClock();
			Input.Reset();
			Application.ResetLevel();
			SystemLanguage = SystemLanguage.English;
			Application.ClearLogCallbacks();
			if (dataPath != null)
				DataPath = dataPath;
		}

		// Levels: the builder creates the root objects of that screen (the host stands in for the scene file).
		public static int RegisterLevel(string name, Action builder)
		{
			int index = LevelIndex(name);
			if (index < 0)
			{
				sLevels.Add(new Level { mName = name });
				index = sLevels.Count - 1;
			}
			sLevels[index].mBuilder = builder;
			return index;
		}

		// Prefabs: the builder creates the prefab's root object (the host stands in for the asset). Loaded by its path,
		// it is built once as a template that is in no scene, and Instantiate clones it.
		public static void RegisterPrefab(string path, Func<GameObject> builder)
		{
			sPrefabBuilders[path] = builder;
			sPrefabs.Remove(path);
		}

		internal static bool BuildingPrefab { get; private set; }

		internal static GameObject LoadPrefab(string path)
		{
			GameObject template;
			Func<GameObject> builder;
			if (!sPrefabs.TryGetValue(path, out template) && sPrefabBuilders.TryGetValue(path, out builder))
			{
				BuildingPrefab = true;
				try
				{
					template = sPrefabs[path] = builder();
				}
				finally
				{
					BuildingPrefab = false;
				}
			}
			return template;
		}

		internal static int LevelIndex(string name)
		{
			return sLevels.FindIndex(l => l.mName == name);
		}

		internal static void RequestLevel(string name)
		{
			int index = LevelIndex(name);
			if (index < 0)
				index = RegisterLevel(name, null);
			RequestLevel(index);
		}

		internal static void RequestLevel(int index)
		{
			while (sLevels.Count <= index)
				sLevels.Add(new Level { mName = string.Empty });
			sPendingLevel = index;
		}

		internal static bool IsLoadingLevel { get { return sPendingLevel >= 0; } }

		static void LoadPendingLevel()
		{
			int index = sPendingLevel;
			sPendingLevel = -1;
			foreach (GameObject go in sObjects.ToArray())
				if (go.transform.parent == null && !go.mKeepOnLoad)
					go.DestroyNow();
			Application.SetLevel(index, sLevels[index].mName);
			if (sLevels[index].mBuilder != null)
				sLevels[index].mBuilder();
			foreach (MonoBehaviour mb in Behaviours())
				mb.CallMessage("OnLevelWasLoaded", index);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is MonoBehaviour)
							list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(Behaviour b) { return !b.mDestroyed && b.enabled && b.gameObject.activeInHierarchy; }

		// One frame of the player loop.
		public static void Frame()
		{
			InFrame = true;
			try
			{
				Time.Advance(FrameTime);
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.mStarted && Runs(mb))
					{
						mb.mStarted = true;
						mb.CallMessage("Start");
					}
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.mStarted && Runs(mb))
						mb.CallMessage("Update");
				UpdateTriggers();
				StepCoroutines(false);
				RunInvokes();
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.mStarted && Runs(mb))
						mb.CallMessage("LateUpdate");
				GUI.sLabels.Clear();
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.mStarted && Runs(mb))
						mb.CallMessage("OnGUI");
				StepCoroutines(true);
				RunDestroys();
			}
			finally
			{
				InFrame = false;
				Input.EndFrame();
			}
			if (sPendingLevel >= 0)
				LoadPendingLevel();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				Frame();
		}

		// Runs frames until the condition holds; false if it still doesn't after maxFrames.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-5f && Time.timeScale > 0f)
				Frame();
		}

		// Loads a level now, outside a frame, as Application.LoadLevel would at the end of one.
		public static void LoadLevel(string name)
		{
			RequestLevel(name);
			LoadPendingLevel();
		}

		public static void LoadLevel(int index)
		{
			RequestLevel(index);
			LoadPendingLevel();
		}

		// Input device state: nothing is pressed unless the host presses it.
		public static void SetMousePosition(Vector3 position) { Input.sMousePosition = position; }

		public static void SetMouseButton(int button, bool pressed) { Input.SetHeld(Input.sMouse, button, pressed); }

		public static void SetKey(KeyCode key, bool pressed) { Input.SetHeld(Input.sKeys, key, pressed); }

		public static void SetButton(string name, bool pressed) { Input.SetHeld(Input.sButtons, name, pressed); }

		public static void SetAxis(string name, float value) { Input.sAxes[name] = value; }

		public static void SetTouches(params Touch[] touches) { Input.sTouches = touches; }

		// A click: the button goes down for one frame and up in the next.
		public static void Click(Vector3 position, int button)
		{
			SetMousePosition(position);
			SetMouseButton(button, true);
			Frame();
			SetMouseButton(button, false);
			Frame();
		}

		public static void KeyPress(KeyCode key)
		{
			SetKey(key, true);
			Frame();
			SetKey(key, false);
			Frame();
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			sDestroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in sDestroys.ToArray())
				if (d.Value <= Time.time)
				{
					sDestroys.Remove(d);
					Object.DestroyImmediate(d.Key);
				}
		}

		static void UpdateTriggers()
		{
			Collider[] colliders = FindObjects(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
				foreach (Collider other in colliders)
					if (other != trigger && other.gameObject != trigger.gameObject && trigger.bounds.Intersects(other.bounds))
						now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!sTouching.Contains(pair))
					SendToBoth(pair, "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in sTouching.ToArray())
				if (!now.Contains(pair) && pair.Key && pair.Value)
					SendToBoth(pair, "OnTriggerExit");
			sTouching.Clear();
			sTouching.UnionWith(now);
		}

		static void SendToBoth(KeyValuePair<Collider, Collider> pair, string message)
		{
			foreach (MonoBehaviour mb in pair.Key.GetComponents<MonoBehaviour>())
				if (Runs(mb))
					mb.CallMessage(message, pair.Value);
			if (!pair.Value.isTrigger)
				foreach (MonoBehaviour mb in pair.Value.GetComponents<MonoBehaviour>())
					if (Runs(mb))
						mb.CallMessage(message, pair.Key);
		}

		// Coroutines, as Unity resumes them: null and unknown yields after Update, WaitForSeconds when its
		// game time has passed, WaitForEndOfFrame at the end of the frame, a nested coroutine when it ends.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
				return null;
			Coroutine co = new Coroutine(owner, routine, name);
			sCoroutines.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			while (!co.mDone)
			{
				if (!co.mOwner || !co.mOwner.gameObject.activeInHierarchy)
				{
					co.Stop();
					return;
				}
				IEnumerator top = co.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					return;
				}
				// The routine may have stopped itself (StopAllCoroutines, deactivating its object).
				if (co.mDone)
					return;
				if (!more)
				{
					co.mStack.Pop();
					if (co.mStack.Count == 0)
						co.Stop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.mStack.Push((IEnumerator)y);
					continue;
				}
				co.mWaitFrame = Time.frameCount;
				co.mWaitSeconds = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).mSeconds : -1f;
				co.mWaitEndOfFrame = y is WaitForEndOfFrame;
				co.mWaitCoroutine = y as Coroutine;
				return;
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone)
				{
					sCoroutines.Remove(co);
					continue;
				}
				if (co.mWaitEndOfFrame != endOfFrame)
					continue;
				if (co.mWaitCoroutine != null && !co.mWaitCoroutine.mDone)
					continue;
				if (co.mWaitSeconds >= 0f ? Time.time < co.mWaitSeconds - 1e-5f : co.mWaitFrame >= Time.frameCount && !endOfFrame)
					continue;
				Resume(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
				if (co.mOwner == (object)owner && (name == null || co.mName == name))
					co.Stop();
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			sInvokes.Add(new Invocation { mTarget = target, mMethod = method, mTime = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			sInvokes.RemoveAll(i => i.mTarget == (object)target && (method == null || i.mMethod == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				if (!i.mTarget)
				{
					sInvokes.Remove(i);
					continue;
				}
				if (Time.time < i.mTime - 1e-5f || !sInvokes.Contains(i))
					continue;
				sInvokes.Remove(i);
				if (Runs(i.mTarget))
					i.mTarget.CallMessage(i.mMethod);
			}
		}

		internal static void WriteLog(string line, string stackTrace, LogType type)
		{
			string text = (type == LogType.Log ? "" : type + ": ") + line;
			Log.Add(text);
			if (EchoLog)
				Console.WriteLine(type == LogType.Exception ? text + "\n" + stackTrace : text);
			Application.RaiseLog(line, stackTrace, type);
		}
	}
}
