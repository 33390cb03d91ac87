using UnityEngine;

/// <summary>
/// Scene hook registered with Cursor.SetCursorEventListener: it sees zone clicks and inventory
/// drops before the zone does, and returns true when it took the event.
/// </summary>
public class CursorEventListener : MonoBehaviour
{
	public virtual bool NotifyEvent(InteractiveZone zone, IEvent.EventMode mode)
	{
		return false;
	}

	public virtual bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject)
	{
		return false;
	}
}
