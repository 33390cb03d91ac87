/*
 * Hides the cursor while the pointer is over this object's collider.
 */
using UnityEngine;

public class MouseEnterScript : MonoBehaviour {
	
	void OnMouseEnter()
	{
		Debug.Log ("!!!!");
		Cursor.visible = false;
	}

	void OnMouseExit()
	{
		Cursor.visible = true;
	}
}
