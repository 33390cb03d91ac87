/*
 * Moves the view to a close-up of the kitchen stove with fades and checks a sequence of button
 * presses. PlayAnimationClass locks input and menus, then a coroutine fades out, stores the
 * Camera2D position, switches to the cinematic camera and fades in before resuming the caller.
 * ReturnMainCamera reverses this and releases the locks, so it must follow PlayAnimationClass.
 * Each press moves an index through mButtonsSequence; finishing the sequence sets the variable
 * that allows the fire to be lit, and any mistake clears it.
 */
using System.Collections;
using UnityEngine;

public class FogonMecanismo :  MonoBehaviour {

	public Vector3 cinematicCameraPosition;
	private Vector3 originalCameraPostion;

	public string mFireCanBeTurnedOnVariableName = string.Empty;
	public string[] mButtonsSequence;

	/// <summary>
	/// Index of the last correct press; -1 means none yet, because it is incremented before each
	/// comparison.
	/// </summary>
	private int mvButtonsPressed = -1;

	private MultiplexedAnimation.Callback mvCallback = null;

	private MultiplexedAnimation.Callback mvCallback2 = null;

	public void PlayAnimationClass(MessageInfo.MessageParameters parameters) {

		mvCallback = parameters.mCallback;

		InputManager.FreeLock();
		MenuDaemon.SetLock(true);

		// Balanced by InputManager.Pop in ReturnCoroutine, just as MenuDaemon.SetLock(true) is
		// balanced by SetLock(false).
		InputManager.Push(100);
		Inventory.SetInstanceStatus(false);
		ActionMenu.GetInstance().SetStatus(false);

		// Started by name, so the string must match the coroutine method's name.
		StartCoroutine("StartupCoroutine");
	}

	IEnumerator StartupCoroutine()  {

		SecondaryCamera.sInstance.FadeOut(0.3f, null);
		
		yield return new WaitForSeconds(0.3f);
		
		// Saved only after the fade-out, so ReturnCoroutine puts the camera back where it was
		// before the close-up.
		originalCameraPostion = Camera2D.sInstance.transform.position;
		
		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.SetPosition(cinematicCameraPosition);
		
		SecondaryCamera.sInstance.FadeIn(0.5f, null);
		yield return new WaitForSeconds(0.5f);
		
		Inventory.SetInstanceStatus(false);
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}
	
	public void ReturnMainCamera(MessageInfo.MessageParameters parameters) {

		mvCallback2 = parameters.mCallback;
		
		StartCoroutine("ReturnCoroutine");
	}
	
	IEnumerator ReturnCoroutine() {
		
		SecondaryCamera.sInstance.FadeOut(0.3f, null);
		
		yield return new WaitForSeconds(0.3f);
		
		CinematicCamera.sInstance.SetPosition(originalCameraPostion);
		
		Camera2D.sInstance.SwitchToCamera2D();
		
		SecondaryCamera.sInstance.FadeIn(0.5f, null);
		
		yield return new WaitForSeconds(0.5f);

		InputManager.Pop();
		MenuDaemon.SetLock(false);

		ActionMenu.GetInstance().SetStatus(true);
		
		Inventory.SetInstanceStatus(true);

		MultiplexedAnimation.Callback lCallback = mvCallback2;
		mvCallback2 = null;
		lCallback();
	}

	public void RunPressControlButton(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		// The button name is the second parameter of the message.
		string lButtonName = parameters.mParameters[1];

		SoundReference.Play("PresionarBoton");

		// Example with sequence {"A","B","C"}: presses A, B, C give indexes 0, 1, 2, and at 2
		// (Length - 1) the variable is set. Pressing B first compares against "A" and resets to
		// -1. A fourth press reaches index 3, past the end, and also resets.
		mvButtonsPressed++;
		if (mvButtonsPressed < mButtonsSequence.Length) {
			if (lButtonName.Equals(mButtonsSequence[mvButtonsPressed])) {
				if (mvButtonsPressed == (mButtonsSequence.Length - 1)) {
					GameData.SetVariable(mFireCanBeTurnedOnVariableName);
				}
			}
			else {
				// The wrong press itself is not counted, so the next press is checked against the
				// first entry again.
				ResetKitchenFireMechanism();
			}
		}
		else {
			ResetKitchenFireMechanism();
		}
		
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();

	}
	
	public void RunResetKitchenFireMechanism(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		ResetKitchenFireMechanism();
		// This variable later stops MakeSoup from unlocking achievement 18.
		GameData.SetVariable("JailKitchenHeaterFail");
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}
	
	public void ResetKitchenFireMechanism() {
		
		GameData.UnsetVariable(mFireCanBeTurnedOnVariableName);
		mvButtonsPressed = -1;
	}
}
