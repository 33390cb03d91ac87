using UnityEngine;

/// <summary>
/// The verb menu (look, talk, use): it opens at the pointer with a button for each verb that a zone
/// or an inventory item answers, and runs the verb chosen. In classic mode a click on a zone that
/// answers a verb opens it; in casual mode a click acts at once and the menu opens only where the
/// zone took no click. Scenes switch it off during close-ups, close it and ask to be told which zone
/// the player acts on; the mode is the cursor's.
/// </summary>
public class ActionMenu : MonoBehaviour
{
	public delegate void Callback(InteractiveZone zone);

	public static ActionMenu sInstance = null;

	private static readonly IZoneBase.Actions[] sVerbs = { IZoneBase.Actions.LOOK, IZoneBase.Actions.TALK, IZoneBase.Actions.USE };
	private const int kVerbs = (int)(IZoneBase.Actions.LOOK | IZoneBase.Actions.TALK | IZoneBase.Actions.USE);
	// The buttons stand in a column beside the pointer, so the release of the click that opened
	// the menu falls on none of them.
	private const float kOffset = 16.0f;
	private const float kButtonWidth = 120.0f;
	private const float kButtonHeight = 40.0f;

	private bool mvEnabled = true;
	private bool mvIsOpen = false;
	private Callback mvCallback = null;
	private InteractiveZone mvZone = null;
	private int mvInventoryIndex = -1;
	private int mvActions = 0;
	private Vector2 mvPosition = Vector2.zero;

	void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// There is no menu prefab here, so the menu object is built on first use.
	/// </summary>
	public static ActionMenu GetInstance()
	{
		if (sInstance == null)
		{
			sInstance = FindObjectOfType(typeof(ActionMenu)) as ActionMenu;
		}
		if (sInstance == null)
		{
			GameObject lObject = new GameObject("ActionMenu");
			sInstance = lObject.AddComponent<ActionMenu>();
		}

		return sInstance;
	}

	public static bool IsOpen()
	{
		return sInstance != null && sInstance.mvIsOpen;
	}

	/// <summary>
	/// The zone the menu would act on: the last zone found under the pointer.
	/// </summary>
	public static InteractiveZone GetLastInteractiveZone()
	{
		return IZonesManager.GetLastInteractiveZoneUnderMouse();
	}

	/// <summary>
	/// Casual (true) or classic cursor while a scene needs it; the stored mode stays.
	/// </summary>
	public static void SetCasualCursorStatus(bool casual)
	{
		Cursor.SetCurrentCursor(!casual);
		if (casual && sInstance != null)
		{
			sInstance.Close();
		}
	}

	/// <summary>
	/// A disabled menu is closed and stays closed until enabled again: clicks act at once.
	/// </summary>
	public void SetStatus(bool status)
	{
		mvEnabled = status;
		if (!status)
		{
			Close();
		}
	}

	public void Close()
	{
		if (!mvIsOpen)
		{
			return;
		}

		mvIsOpen = false;
		InputManager.Pop();
	}

	/// <summary>
	/// The callback is told the zone the player acts on through the menu.
	/// </summary>
	public void SetCallback(Callback callback)
	{
		mvCallback = callback;
	}

	/// <summary>
	/// A click on a zone; true when it was taken, by the zone at once or by the menu opening on it.
	/// </summary>
	public bool ClickZone(InteractiveZone zone)
	{
		int lActions = mvEnabled ? zone.GetPossibleActions(-1) & kVerbs : 0;
		if ((lActions == 0 || !Cursor.IsCurrentCursorClassic()) && zone.LeftClickDown())
		{
			return true;
		}

		return Open(zone, -1, lActions);
	}

	/// <summary>
	/// A click on an inventory item released on its own slot opens the verbs of its event mask.
	/// </summary>
	public bool ClickInventoryObject(int index)
	{
		return Open(null, index, Inventory.GetInstance().GetInventoryObjectEventMask(index) & kVerbs);
	}

	private bool Open(InteractiveZone zone, int inventoryIndex, int actions)
	{
		if (!mvEnabled || actions == 0)
		{
			return false;
		}

		mvZone = zone;
		mvInventoryIndex = inventoryIndex;
		mvActions = actions;
		Vector3 lMouse = InputManager.GetMousePosition3();
		mvPosition = new Vector2(lMouse.x + kOffset, Screen.height - lMouse.y);
		mvIsOpen = true;

		// While the menu is open, zones, walking and the inventory take no click; the click that
		// opened it is spent.
		InputManager.Push(0);
		InputManager.RemoveMouseButtonEvents(0);
		return true;
	}

	/// <summary>
	/// A button for each verb; a click off them or the escape key closes the menu and runs nothing.
	/// </summary>
	void OnGUI()
	{
		if (!mvIsOpen)
		{
			return;
		}

		Rect lMenu = new Rect(mvPosition.x, mvPosition.y, kButtonWidth, 0.0f);
		for (int i = 0; i < sVerbs.Length; i++)
		{
			if ((mvActions & (int)sVerbs[i]) == 0)
			{
				continue;
			}

			Rect lButton = new Rect(mvPosition.x, mvPosition.y + lMenu.height, kButtonWidth, kButtonHeight);
			lMenu.height += kButtonHeight;
			if (GUI.Button(lButton, sVerbs[i].ToString()))
			{
				Choose((IEvent.EventMode)sVerbs[i]);
				return;
			}
		}

		Vector3 lMouse = InputManager.GetMousePosition3();
		if (InputManager.IsEscapePressed() ||
		    (InputManager.IsLeftButtonPressed(0) && !lMenu.Contains(new Vector2(lMouse.x, Screen.height - lMouse.y))))
		{
			Close();
		}
	}

	/// <summary>
	/// The menu closes, then the callback gets the zone and the zone runs the verb (its event walks
	/// the player to the zone first); an inventory item runs it through the inventory.
	/// </summary>
	private void Choose(IEvent.EventMode verb)
	{
		InteractiveZone lZone = mvZone;
		Close();
		if (lZone == null)
		{
			Inventory.GetInstance().SendEventToInventoryObject(mvInventoryIndex, verb);
			return;
		}

		if (mvCallback != null)
		{
			mvCallback(lZone);
		}
		lZone.LeftClickDown(verb);
	}
}
