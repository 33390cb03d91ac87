using UnityEngine;

/// <summary>
/// The game's cursor (the "Cursor"-tagged object): it follows the pointer, carries the hover label
/// and the hover/door textures, knows the casual or classic control mode, and hands zone clicks
/// and drops to a registered CursorEventListener first.
/// </summary>
public class Cursor : MonoBehaviour
{
	#region CONSTANTS
	public static string kCasualCursorString = "CasualCursorActive";
	private const string kCursorTag = "Cursor";
	private const int kNoDoor = -1;
	private const int kZoneLayer = 100;
	private const float kLabelOffset = 24.0f;
	private const float kLabelWidth = 400.0f;
	private const float kLabelHeight = 40.0f;
	#endregion

	#region STATIC MEMBERS
	public static Cursor sInstance = null;

	private static CursorEventListener sCursorEventListener = null;
	private static bool sSystemCursorVisible = true;
	#endregion

	#region MEMBERS
	private string mvText = string.Empty;
	// The label came from the zone under the pointer and goes when the pointer leaves it.
	private bool mvTextFromZone = false;
	private bool mvHoverTexture = false;
	private bool mvHoverFixed = false;
	private int mvDoorAngle = kNoDoor;
	private bool mvClassicCursor = true;
	private bool mvStatus = true;
	private bool mvLocked = false;
	private bool mvVisible = true;
	#endregion

	/// <summary>
	/// The system pointer; the game draws its own cursor object.
	/// </summary>
	public static bool visible
	{
		get { return sSystemCursorVisible; }
		set { sSystemCursorVisible = value; }
	}

	void Awake()
	{
		sInstance = this;
	}

	#region INSTANCES
	/// <summary>
	/// Makes sure the cursor object exists (from Resources "CursorPrefab") and starts it in the
	/// stored control mode.
	/// </summary>
	public static void StartCursors()
	{
		Cursor lCursor = FindCursor();
		if (lCursor == null)
		{
			GameObject lObject = ((Transform)Instantiate(Resources.Load("CursorPrefab", typeof(Transform)))).gameObject;
			DontDestroyOnLoad(lObject);
			lCursor = lObject.GetComponent<Cursor>();
		}

		sInstance = lCursor;
		lCursor.mvClassicCursor = !IsCasualCursorActive();
	}

	public static Cursor GetCursor()
	{
		Cursor lCursor = FindCursor();
		if (lCursor == null)
		{
			StartCursors();
			lCursor = sInstance;
		}

		return lCursor;
	}

	private static Cursor FindCursor()
	{
		if (sInstance != null)
		{
			return sInstance;
		}

		GameObject lObject = GameObject.FindGameObjectWithTag(kCursorTag);
		if (lObject == null)
		{
			return null;
		}

		sInstance = lObject.GetComponent<Cursor>();
		return sInstance;
	}
	#endregion

	#region UPDATE
	/// <summary>
	/// Follows the pointer and shows the hover phrase of the zone under it, unless a label was
	/// fixed with FixHover.
	/// </summary>
	public void CustomUpdate()
	{
		Camera lCamera = null;
		if (SecondaryCamera.sInstance != null)
		{
			lCamera = SecondaryCamera.sInstance.GetComponent<Camera>();
		}
		if (lCamera == null)
		{
			lCamera = Camera.main;
		}
		if (lCamera != null)
		{
			Vector3 lPosition = lCamera.ScreenToWorldPoint(InputManager.GetMousePosition3());
			lPosition.z = transform.position.z;
			transform.position = lPosition;
		}

		if (mvHoverFixed || !mvStatus)
		{
			return;
		}

		// Zones are clicked on layer 100 (IZonesManager); while that is locked no zone label shows.
		InteractiveZone lZone = null;
		if (!InputManager.IsLocked(kZoneLayer))
		{
			lZone = IZonesManager.GetLastInteractiveZoneUnderMouse();
		}
		if (lZone != null)
		{
			mvText = lZone.GetHoverPhrase();
			mvTextFromZone = true;
			mvHoverTexture = true;
		}
		else if (mvTextFromZone)
		{
			mvText = string.Empty;
			mvTextFromZone = false;
			mvHoverTexture = false;
		}
	}

	/// <summary>
	/// The label is drawn beside the pointer while the cursor is shown.
	/// </summary>
	void OnGUI()
	{
		if (!mvVisible || mvText.Length == 0)
		{
			return;
		}

		Vector3 lMouse = InputManager.GetMousePosition3();
		GUI.Label(new Rect(lMouse.x + kLabelOffset, Screen.height - lMouse.y, kLabelWidth, kLabelHeight), mvText);
	}
	#endregion

	#region LABEL AND TEXTURES
	public static void SetText(string text)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvText = text;
		sInstance.mvTextFromZone = false;
	}

	/// <summary>
	/// Same as SetText; the label is shown at once.
	/// </summary>
	public static void ImmediateSetText(string text)
	{
		SetText(text);
	}

	public static void SetHoverTexture(bool hover)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvHoverTexture = hover;
	}

	/// <summary>
	/// The door arrow, turned by the given angle in degrees.
	/// </summary>
	public static void SetDoorTexture(int angle)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvDoorAngle = angle;
	}

	/// <summary>
	/// Keeps the hover texture and the current label until RestoreTexture.
	/// </summary>
	public void FixHover()
	{
		mvHoverTexture = true;
		mvHoverFixed = true;
		mvTextFromZone = false;
	}

	public void RestoreTexture()
	{
		mvHoverTexture = false;
		mvHoverFixed = false;
		mvDoorAngle = kNoDoor;
	}
	#endregion

	#region MODES AND STATUS
	public static bool IsCasualCursorActive()
	{
		return GameConfiguration.GetBool(kCasualCursorString);
	}

	/// <summary>
	/// Stores the mode; the cursor takes it on the next StartCursors.
	/// </summary>
	public static void SetCasualCursorActive(bool casual)
	{
		GameConfiguration.SetBool(kCasualCursorString, casual);
		GameConfiguration.WriteConfig();
	}

	/// <summary>
	/// Shows the classic cursor (true) or the casual one (false) without changing the stored mode.
	/// </summary>
	public static void SetCurrentCursor(bool classic)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvClassicCursor = classic;
	}

	/// <summary>
	/// The mode shown now, which the verb menu follows: the stored one from StartCursors on, until
	/// SetCurrentCursor changes it.
	/// </summary>
	public static bool IsCurrentCursorClassic()
	{
		return GetCursor().mvClassicCursor;
	}

	/// <summary>
	/// Ignored while the cursor is locked.
	/// </summary>
	public static void SetInstanceStatus(bool status)
	{
		if (sInstance == null || sInstance.mvLocked)
		{
			return;
		}

		sInstance.mvStatus = status;
		sInstance.ApplyVisibility();
	}

	/// <summary>
	/// The lock is lifted for this one call so the status applies, then set to lockIt.
	/// </summary>
	public static void SetInstanceLockedStatus(bool status, bool lockIt = false)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvLocked = false;
		SetInstanceStatus(status);
		sInstance.mvLocked = lockIt;
	}

	/// <summary>
	/// Ignored while the cursor is locked, unless forced.
	/// </summary>
	public static void SetVisibility(bool visibility, bool force = false)
	{
		if (sInstance == null || (sInstance.mvLocked && !force))
		{
			return;
		}

		sInstance.mvVisible = visibility;
		sInstance.ApplyVisibility();
	}

	private void ApplyVisibility()
	{
		Renderer[] lRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < lRenderers.Length; i++)
		{
			lRenderers[i].enabled = mvStatus && mvVisible;
		}
	}
	#endregion

	#region LISTENER
	public static void SetCursorEventListener(CursorEventListener listener)
	{
		sCursorEventListener = listener;
	}

	public static void RemoveCursorEventListener()
	{
		sCursorEventListener = null;
	}

	/// <summary>
	/// True when the registered listener took the click, so the zone's own handling is skipped.
	/// </summary>
	public bool SendEventToListener(InteractiveZone zone)
	{
		if (sCursorEventListener == null)
		{
			return false;
		}

		return sCursorEventListener.NotifyEvent(zone, IEvent.EventMode.NORMAL);
	}

	public bool SendDropEventToListener(InteractiveZone zone, InventoryObject inventoryObject)
	{
		if (sCursorEventListener == null)
		{
			return false;
		}

		return sCursorEventListener.NotifyDropEvent(zone, inventoryObject);
	}
	#endregion
}
