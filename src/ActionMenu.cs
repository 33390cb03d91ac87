using UnityEngine;

/// <summary>
/// The verb menu (look, use, talk) shown on a zone in classic mode. Scenes switch it off during
/// close-ups, close it, ask to be told which zone the player acts on, and learn the cursor mode.
/// </summary>
public class ActionMenu : MonoBehaviour
{
	public delegate void Callback(InteractiveZone zone);

	public static ActionMenu sInstance = null;

	// In casual mode a click acts at once and the menu stays closed.
	private static bool sCasualCursor = false;

	private bool mvEnabled = true;
	private bool mvIsOpen = false;
	private Callback mvCallback = null;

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

	public static void SetCasualCursorStatus(bool casual)
	{
		sCasualCursor = casual;
		if (casual && sInstance != null)
		{
			sInstance.Close();
		}
	}

	/// <summary>
	/// A disabled menu is closed and stays closed until enabled again.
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
		mvIsOpen = false;
	}

	/// <summary>
	/// The callback is told the zone the player acts on through the menu.
	/// </summary>
	public void SetCallback(Callback callback)
	{
		mvCallback = callback;
	}
}
