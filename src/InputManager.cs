using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input layer of the game: the mouse and keyboard manager and, through its static side, the
/// current device manager (sInstance), the input context stack, the named super-locks and the
/// button queries that honour them.
/// A query on layer n is blocked while a super-lock is held or while the top of the context stack
/// is a number below n: Push(n) and Lock(n) let layers 0..n through, an empty stack lets all through.
/// </summary>
public class InputManager : MonoBehaviour
{
	#region TYPES
	public class ButtonDownInfo
	{
		public float mTime = -1000.0f;
		public Vector3 mPosition = Vector3.zero;

		public void SetClick(float time, Vector3 position)
		{
			mTime = time;
			mPosition = position;
		}
	}

	public enum InputType { MOUSE_AND_KEYBOARD = 0, GAMEPAD = 1, TOUCHSCREEN = 2 }
	public enum Context { INVENTORY_READING = 3, INVENTORY_OPENING = 5, INVENTORY = 7 }
	public enum ControlMode { CINEMATICS = 1 }
	public enum Layers { TUTORIAL = 1, NORMAL = 100, TEMP_UNBLOCK_WRITEANSWER = 100 }
	public enum LockLevel { FULL = -1, USER = 1, INTERACTIVE_ZONE = 99 }
	public enum MapMaskType { MINIGAME = 0, CUT_SCENE = 1 }
	public enum Mode { eInputMode_Popup = 0, CINEMATIC = 1 }
	public enum State { INTERNAL_TRANSITION = 1, INVESTIGATION = 1, DRAGGING = 6 }
	public enum Type { SUPERLOCKED = -1, BLOCK_NAVIGATION = 100 }
	#endregion

	#region CONSTANTS
	public const float DOUBLE_CLICK_TIME = 0.3f;
	public const float IZONE_UPDATE_TIME = 0.1f;
	private const int kDefaultLock = 1;
	#endregion

	#region STATIC MEMBERS
	public static InputManager sInstance = null;

	// The component on the "InputManager" object; the engine calls its Update every frame.
	private static InputManager sFrameDriver = null;
	private static bool sIsRefreshing = false;

	private static Stack<int> sContextStack = new Stack<int>();
	private static List<string> sSuperLocks = new List<string>();
	#endregion

	#region MEMBERS
	protected Vector3 mMousePosition = Vector3.zero;
	// 0: pressed this frame, 1: staying down, 2: released this frame.
	protected bool[] mvLeftButtonStates = new bool[3];
	protected bool mvRightButtonState = false;
	protected bool mpIsDoubleClick = false;
	protected float mpLastClickTime = -1000.0f;
	protected float mpLastIZoneUpdate = 0.0f;
	protected ButtonDownInfo mvLeftButtonDownInfo = new ButtonDownInfo();
	protected int mRaycastLayer = ~0;

	private int mvUpdatedFrame = -1;
	#endregion

	#region INSTANCES
	public static InputManager GetInstance()
	{
		if (sInstance == null)
		{
			return GetInstance(InputType.MOUSE_AND_KEYBOARD);
		}

		return sInstance;
	}

	/// <summary>
	/// The mouse and keyboard manager is the component itself; the other devices are built on it
	/// and driven by it, as TemporaryInput's managers are.
	/// </summary>
	public static InputManager GetInstance(InputType type)
	{
		if (sFrameDriver == null)
		{
			GameObject lObject = new GameObject("InputManager");
			DontDestroyOnLoad(lObject);
			sFrameDriver = lObject.AddComponent<InputManager>();
		}

		switch (type)
		{
			case InputType.GAMEPAD:
			{
				if (!(sInstance is GamepadInputManager))
				{
					new GamepadInputManager();
				}
				break;
			}
			case InputType.TOUCHSCREEN:
			{
				if (!(sInstance is TouchscreenInputManager))
				{
					new TouchscreenInputManager();
				}
				break;
			}
			default:
			{
				if (sInstance == null || sInstance.GetType() != typeof(InputManager))
				{
					sInstance = sFrameDriver;
				}
				break;
			}
		}

		return sInstance;
	}

	public static void SetInstance(InputManager manager)
	{
		sInstance = manager;
	}

	public static bool IsDebugInstance()
	{
		return sInstance is InputMgrLogger || sInstance is InputMgrPlayer;
	}

	public static bool IsDebugReaderInstance()
	{
		return sInstance is InputMgrPlayer;
	}
	#endregion

	#region UPDATE
	/// <summary>
	/// Refreshes the current manager once per frame, whoever asks first.
	/// </summary>
	public static void UpdateInput()
	{
		if (sInstance == null)
		{
			GetInstance();
		}

		if (sInstance.mvUpdatedFrame == Time.frameCount)
		{
			return;
		}

		sInstance.mvUpdatedFrame = Time.frameCount;
		sIsRefreshing = true;
		try
		{
			sInstance.Update();
		}
		finally
		{
			sIsRefreshing = false;
		}
	}

	/// <summary>
	/// Called by the engine on the "InputManager" object, it refreshes the current manager;
	/// called from UpdateInput, it reads the mouse and keyboard.
	/// </summary>
	public virtual void Update()
	{
		if (!sIsRefreshing)
		{
			UpdateInput();
			return;
		}

		mMousePosition = Input.mousePosition;
		mvLeftButtonStates[0] = Input.GetMouseButtonDown(0);
		mvLeftButtonStates[1] = Input.GetMouseButton(0);
		mvLeftButtonStates[2] = Input.GetMouseButtonUp(0);
		mvRightButtonState = Input.GetMouseButtonDown(1);
		mpIsDoubleClick = false;

		if (mvLeftButtonStates[0])
		{
			if ((Time.realtimeSinceStartup - mpLastClickTime) <= DOUBLE_CLICK_TIME)
			{
				mpIsDoubleClick = true;
			}

			if (Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
			{
				mpLastClickTime = Time.realtimeSinceStartup;
			}

			mvLeftButtonDownInfo.SetClick(Time.realtimeSinceStartup, mMousePosition);
		}

		if (IZonesManager.sInstance != null && (Time.realtimeSinceStartup - mpLastIZoneUpdate) > IZONE_UPDATE_TIME)
		{
			IZonesManager.sInstance.IsZoneUnderMouse();
			mpLastIZoneUpdate = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Locks and contexts belong to the level they were taken in.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		sContextStack.Clear();
	}

	public static void ApplicationQuit()
	{
		if (sInstance != null)
		{
			sInstance.IApplicationQuit();
		}
	}

	protected virtual void IApplicationQuit()
	{
	}
	#endregion

	#region CONTEXTS AND LOCKS
	public static void Push(int context)
	{
		sContextStack.Push(context);
	}

	public static void Push(Enum context)
	{
		Push(Convert.ToInt32(context));
	}

	public static void Pop()
	{
		if (sContextStack.Count > 0)
		{
			sContextStack.Pop();
		}
	}

	/// <summary>
	/// Locks share the context stack: FreeLock takes back the entry on top (Inventory locks 6 and
	/// later pops it).
	/// </summary>
	public static void Lock()
	{
		Push(kDefaultLock);
	}

	public static void Lock(int lockNumber)
	{
		Push(lockNumber);
	}

	public static void Lock(Enum lockNumber)
	{
		Push(Convert.ToInt32(lockNumber));
	}

	public static void FreeLock()
	{
		Pop();
	}

	public static void SuperLock(string name)
	{
		if (!sSuperLocks.Contains(name))
		{
			sSuperLocks.Add(name);
		}
	}

	public static void FreeSuperLock(string name)
	{
		sSuperLocks.Remove(name);
	}

	public static void CleanInputLocks()
	{
		sContextStack.Clear();
		sSuperLocks.Clear();
	}

	public static bool IsLocked(int lockNumber)
	{
		if (sSuperLocks.Count > 0)
		{
			return true;
		}

		return sContextStack.Count > 0 && lockNumber > sContextStack.Peek();
	}

	public static bool IsLocked(Enum lockNumber)
	{
		return IsLocked(Convert.ToInt32(lockNumber));
	}

	protected bool _IsLocked(int lockNumber)
	{
		return IsLocked(lockNumber);
	}
	#endregion

	#region BUTTONS
	public static bool IsLeftButtonPressed()
	{
		return IsLeftButtonPressed(0);
	}

	public static bool IsLeftButtonPressed(int lockNumber)
	{
		return sInstance != null && !IsLocked(lockNumber) && sInstance.mvLeftButtonStates[0];
	}

	public static bool IsLeftButtonPressed(Enum lockNumber)
	{
		return IsLeftButtonPressed(Convert.ToInt32(lockNumber));
	}

	public static bool IsLeftButtonStayingDown(int lockNumber)
	{
		return sInstance != null && !IsLocked(lockNumber) && sInstance.mvLeftButtonStates[1];
	}

	public static bool IsLeftButtonReleased()
	{
		return IsLeftButtonReleased(0);
	}

	public static bool IsLeftButtonReleased(int lockNumber)
	{
		return sInstance != null && !IsLocked(lockNumber) && sInstance.mvLeftButtonStates[2];
	}

	public static bool IsRightButtonPressed(int lockNumber)
	{
		return sInstance != null && !IsLocked(lockNumber) && sInstance.mvRightButtonState;
	}

	/// <summary>
	/// Clears this frame's clicks; false when the layer is locked and nothing was cleared.
	/// </summary>
	public static bool RemoveMouseButtonEvents(int lockNumber)
	{
		if (sInstance == null || IsLocked(lockNumber))
		{
			return false;
		}

		for (int i = 0; i < sInstance.mvLeftButtonStates.Length; ++i)
		{
			sInstance.mvLeftButtonStates[i] = false;
		}
		sInstance.mvRightButtonState = false;
		sInstance.mpIsDoubleClick = false;
		return true;
	}

	public static float GetScrollAxis(int lockNumber)
	{
		if (sInstance == null || IsLocked(lockNumber))
		{
			return 0.0f;
		}

		return Input.GetAxis("Mouse ScrollWheel");
	}

	public static bool GetKeyDown(int lockNumber, KeyCode key)
	{
		return sInstance != null && sInstance._GetKeyDown(lockNumber, key);
	}

	public static bool IsEscapePressed()
	{
		return sInstance != null && sSuperLocks.Count == 0 && sInstance._IsEscapePressed();
	}

	public static bool IsMenuButtonPressed()
	{
		return sInstance != null && sSuperLocks.Count == 0 && sInstance._IsMenuButtonPressed();
	}

	public static bool IsAidButtonDown()
	{
		return sInstance != null && sSuperLocks.Count == 0 && sInstance._IsAidButtonDown();
	}

	protected virtual bool IIsSkipPhrasePressed(int lockNumber)
	{
		if (_IsLocked(lockNumber))
		{
			return false;
		}

		return mvLeftButtonStates[0];
	}

	protected virtual bool _GetKeyDown(int lockNumber, KeyCode key)
	{
		if (_IsLocked(lockNumber))
		{
			return false;
		}

		return Input.GetKeyDown(key);
	}

	protected virtual bool _IsAidButtonDown()
	{
		return Input.GetKey(KeyCode.Space);
	}

	protected virtual bool _IsMenuButtonPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	protected virtual bool _IsEscapePressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	protected virtual bool _IsPauseButtonDown()
	{
		return false;
	}
	#endregion

	#region MOUSE POSITION
	public static Vector2 GetMousePosition()
	{
		if (sInstance == null)
		{
			return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

		return sInstance.IGetMousePosition();
	}

	public static Vector3 GetMousePosition3()
	{
		if (sInstance == null)
		{
			return Input.mousePosition;
		}

		return sInstance.IGetMousePosition3();
	}

	public static Vector3 GetRealWorldMousePosition(Camera cam)
	{
		return GetRealWorldMousePosition(cam, Vector3.zero);
	}

	public static Vector3 GetRealWorldMousePosition(Camera cam, Vector3 defaultPosition)
	{
		if (sInstance == null)
		{
			return defaultPosition;
		}

		return sInstance.IGetRealWorldMousePosition(cam, defaultPosition);
	}

	public virtual Vector2 IGetMousePosition()
	{
		return new Vector2(mMousePosition.x, mMousePosition.y);
	}

	public virtual Vector3 IGetMousePosition3()
	{
		return mMousePosition;
	}

	protected virtual Vector3 IGetRealWorldMousePosition(Camera cam, Vector3 defaultPosition)
	{
		if (cam == null)
		{
			return defaultPosition;
		}

		return cam.ScreenToWorldPoint(mMousePosition);
	}
	#endregion
}
