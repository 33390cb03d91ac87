// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// objects, components and messages by name as Unity calls them; no scene files, no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int sNextInstanceId = 1;
		readonly int mInstanceId = sNextInstanceId++;
		internal bool mDestroyed;
		string mName = string.Empty;

		public HideFlags hideFlags;

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override bool Equals(object other) { return other is Object && this == (Object)other; }

		public override int GetHashCode() { return mInstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y))
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destruction is delayed to the end of the frame, as in Unity; outside a frame it happens at once.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (t > 0f || EngineHost.InFrame)
				EngineHost.ScheduleDestroy(obj, Time.time + t);
			else
				DestroyImmediate(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// Destroying a Transform destroys its whole game object in this stub; Unity refuses to
			// destroy a Transform, logs an error and leaves the object in place.
			if (go != null)
				go.DestroyNow();
			else if (c is Transform)
				c.gameObject.DestroyNow();
			else if (c != null)
				c.gameObject.RemoveComponent(c);
			else
				obj.mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.mKeepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component c = original as Component;
			if (go == null && c == null)
			{
				// This copy is shallow, so arrays and lists are shared with the original; Unity
				// gives the clone its own copies of the serialized ones.
				Object copy = (Object)original.MemberwiseCloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go != null ? go : c.gameObject;
			GameObject clone = GameObject.CloneHierarchy(source);
			if (go != null)
				return clone;
			int index = source.mComponents.IndexOf(c);
			return clone.mComponents[index];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		internal object MemberwiseCloneObject() { return MemberwiseClone(); }

		// Objects of a type on active game objects (GameObject itself included), as Unity finds them.
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindObjects(type, false); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public partial class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mKeepOnLoad;
		// Part of a prefab's template: in no scene, never active, only cloned.
		internal readonly bool mPrefab = EngineHost.BuildingPrefab;
		bool mActiveSelf = true;
		Transform mTransform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!mPrefab)
				EngineHost.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || !mActiveSelf || mPrefab)
					return false;
				Transform p = mTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			mActiveSelf = value;
			if (activeInHierarchy != wasActive)
				PropagateActivation(activeInHierarchy);
		}

		internal void PropagateActivation(bool nowActive)
		{
			foreach (Component c in mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null)
					continue;
				if (nowActive)
					b.WakeUp();
				else
				{
					if (b.enabled)
						b.CallMessage("OnDisable");
					MonoBehaviour mb = b as MonoBehaviour;
					if (mb != null)
						mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in mTransform.Children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.PropagateActivation(nowActive);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && activeInHierarchy)
				b.WakeUp();
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void RemoveComponent(Component c)
		{
			if (c.mDestroyed)
				return;
			Retire(c, activeInHierarchy);
			mComponents.Remove(c);
		}

		// OnDisable (if it was running) and OnDestroy, coroutines stopped, and the component equals null.
		static void Retire(Component c, bool wasActive)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.mAwake && wasActive && b.enabled)
				b.CallMessage("OnDisable");
			if (b != null && b.mAwake)
				b.CallMessage("OnDestroy");
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				mb.StopAllCoroutines();
			c.mDestroyed = true;
		}

		internal void DestroyNow()
		{
			if (mDestroyed)
				return;
			foreach (Transform child in mTransform.Children.ToArray())
				child.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			foreach (Component c in mComponents.ToArray())
				Retire(c, wasActive);
			if (mTransform.parent != null)
				mTransform.parent.Children.Remove(mTransform);
			mDestroyed = true;
			EngineHost.Unregister(this);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c) && !c.mDestroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
				if (c.GetType().Name == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return mComponents.OfType<T>().ToArray(); }

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			foreach (Transform child in mTransform.Children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// In this stub a message also reaches the components of an inactive game object; Unity
		/// does not send messages to inactive objects.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mDestroyed && mb.CallMessage(methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in EngineHost.AllObjects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1)
						return root;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return EngineHost.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return EngineHost.AllObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		internal static GameObject CloneHierarchy(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneShallow(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (Object o in map.Values.ToArray())
			{
				Component c = o as Component;
				if (c == null || c is Transform)
					continue;
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Remap(f.GetValue(c), map));
			}
			if (clone.activeInHierarchy)
				clone.PropagateActivation(true);
			return clone;
		}

		// As Unity copies a component: the engine's own state, and of the game's fields those that it serializes (public
		// ones, not delegates); the others keep the values that a new component starts with.
		static Component CopyComponent(Component c)
		{
			// Private fields marked SerializeField are not copied in this stub and keep a new
			// component's starting values; Unity serializes and copies them.
			Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly || (f.IsPublic && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
						f.SetValue(copy, f.GetValue(c));
			return copy;
		}

		// A copied value: references to objects of the copied hierarchy point at their copies; arrays, lists and
		// serializable classes are copied with it, as Unity serializes them.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object replacement;
				return map.TryGetValue(o, out replacement) ? replacement : o;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
				for (int i = 0; i < copy.Count; i++)
					copy[i] = Remap(copy[i], map);
				return copy;
			}
			if (value == null || !value.GetType().IsClass || !value.GetType().IsDefined(typeof(SerializableAttribute), false) || value is string || value is Delegate)
				return value;
			object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(clone, Remap(f.GetValue(clone), map));
			return clone;
		}

		static GameObject CloneShallow(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.mActiveSelf = false;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.CopyLocal(source.transform);
			if (parent != null)
				clone.transform.SetParent(parent, false);
			foreach (Component c in source.mComponents)
			{
				if (c is Transform)
					continue;
				Component copy = CopyComponent(c);
				copy.mGameObject = clone;
				Behaviour b = copy as Behaviour;
				if (b != null)
					b.ResetLifecycle();
				clone.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.Children)
				CloneShallow(child.gameObject, clone.transform, map).mActiveSelf = child.gameObject.activeSelf;
			clone.mActiveSelf = source.mActiveSelf;
			return clone;
		}
	}

	public partial class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }

		public Transform transform { get { return mGameObject.transform; } }

		public override string name
		{
			get { return mGameObject != null ? mGameObject.name : base.name; }
			set { if (mGameObject != null) mGameObject.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }

		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }

		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
	}

	public partial class Behaviour : Component
	{
		bool mEnabled = true;
		internal bool mAwake;
		internal bool mStarted;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				if (mGameObject == null || !mGameObject.activeInHierarchy)
					return;
				if (!mAwake)
					WakeUp();
				else
					CallMessage(value ? "OnEnable" : "OnDisable");
			}
		}

		internal void ResetLifecycle()
		{
			mAwake = false;
			mStarted = false;
		}

		// Awake once, when the object is first active; OnEnable each time it becomes active and enabled.
		internal void WakeUp()
		{
			if (!mAwake)
			{
				mAwake = true;
				CallMessage("Awake");
				if (mDestroyed)
					return;
			}
			if (mEnabled)
				CallMessage("OnEnable");
		}

		internal virtual bool CallMessage(string name) { return CallMessage(name, null); }

		internal virtual bool CallMessage(string name, object arg) { return false; }
	}

	public partial class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Dictionary<string, MethodInfo[]> table;
			lock (sMethods)
			{
				if (!sMethods.TryGetValue(type, out table))
				{
					table = new Dictionary<string, MethodInfo[]>();
					sMethods[type] = table;
				}
				MethodInfo[] candidates;
				if (!table.TryGetValue(name, out candidates))
				{
					List<MethodInfo> list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
								list.Add(m);
					candidates = list.ToArray();
					table[name] = candidates;
				}
				return candidates.FirstOrDefault(m => m.GetParameters().Length == argCount);
			}
		}

		// The method a message by name reaches, preferring the form that takes the value, and its arguments.
		MethodInfo ResolveMessage(string name, object value, out object[] args)
		{
			MethodInfo m = FindMethod(GetType(), name, value == null ? 0 : 1) ?? FindMethod(GetType(), name, value == null ? 1 : 0);
			args = m == null || m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
			return m;
		}

		// Calls a message by name, public or private, as Unity does; a method of one parameter gets the value.
		internal override bool CallMessage(string name, object arg)
		{
			object[] args;
			MethodInfo m = ResolveMessage(name, arg, out args);
			if (m == null)
				return false;
			try
			{
				object result = m.Invoke(this, args);
				if (result is IEnumerator)
					StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object[] args;
			MethodInfo m = ResolveMessage(methodName, value, out args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

	}
}
