/*
 * Survives scene loads to carry inventory picked status between scenes. Call Init to take a
 * snapshot, then RestoreData in a later scene, which writes it back and destroys this object.
 * Without a snapshot or an inventory, RestoreData only destroys.
 */
using UnityEngine;
using Normetix;

public class VolatileInventoryData : MonoBehaviour
{
	private int[] inventoryObjectsStatus;

	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Init()
	{
		if (Inventory.GetInstance() != null)
		{
			inventoryObjectsStatus = Inventory.GetInstance().GetInventoryObjectsPickedStatus();
			GameData.sInstance.InitCarriedObjects();
		}
	}
	
	public void RestoreData()
	{
		if (inventoryObjectsStatus != null && Inventory.GetInstance() != null)
		{
			Inventory.GetInstance().RestoreInventoryPickedObjectsStatus(inventoryObjectsStatus);
			GameData.sInstance.InitCarriedObjects();
		}
		
		Object.Destroy(this.gameObject);
	}
}
