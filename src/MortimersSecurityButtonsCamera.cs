/*
 * Moves the view to a fixed cinematic camera spot and back again. PlayAnimationClass saves the
 * main camera position, cursor mode and callback, releases the Theater super-lock, pushes input
 * layer 100 and disables the inventory and action menu; ReturnMainCamera undoes each step and
 * calls the saved callback.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MortimersSecurityButtonsCamera : AnimationClass 
{	
	private CharacterCinematicControl.Callback mpCallback;
	private UnityEngine.Vector3 originalCameraPostion;
	public Vector3 cinematicCameraPosition;
	/// <summary>
	/// Records that the casual cursor was replaced, so ReturnMainCamera restores it only in that
	/// case.
	/// </summary>
	private bool mvWasCasual;
		
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{		
		if(Cursor.IsCasualCursorActive()) {
			mvWasCasual = true;
			Cursor.SetCurrentCursor(true);
		}

		mpCallback = callback;		
		InputManager.FreeSuperLock("Theater");		
		InputManager.Push(100);		
		Inventory.SetInstanceStatus(false);
		originalCameraPostion = Camera2D.sInstance.transform.position;		
		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.SetPosition(cinematicCameraPosition);
		ActionMenu.GetInstance().SetStatus(false);
		Inventory.SetInstanceStatus(false);
	}
	
	public void ReturnMainCamera()
	{		
		InputManager.Pop();
		InputManager.SuperLock("Theater");
		CinematicCamera.sInstance.SetPosition(originalCameraPostion);
		Camera2D.sInstance.SwitchToCamera2D();
		ActionMenu.GetInstance().SetStatus(true);
		Inventory.SetInstanceStatus(true);

        if (mvWasCasual)
		{
			mvWasCasual = false;
			Cursor.SetCurrentCursor(false);
		}
		
		// Skipped if called again before the next PlayAnimationClass, since the callback is cleared
		// when used.
		CharacterCinematicControl.Callback callback = mpCallback;
		mpCallback = null;
		if (callback != null)
			callback();
	}
}
