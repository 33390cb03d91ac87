/*
 * Moves the view to a close-up of a note through fades, with the same enter and return steps as
 * the stove close-up but without a menu lock. Each label's text is refreshed before the view
 * changes. ReturnMainCamera depends on the position saved by the startup coroutine, so it must run
 * after PlayAnimationClass.
 */
using System.Collections;
using UnityEngine;

public class NotaFuncionamientoBotonCamera : MonoBehaviour {

	private Vector3 originalCameraPostion;
	public Vector3 cinematicCameraPosition;
	public TheaterLabel[] mLabels;

	private MultiplexedAnimation.Callback mvCallback = null;
	
	private MultiplexedAnimation.Callback mvCallback2 = null;

	public void PlayAnimationClass(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		for (int lLabelsCount = 0; lLabelsCount < mLabels.Length; lLabelsCount++) {
			// Refreshed before the fade so the text is already current when the close-up appears.
			mLabels[lLabelsCount].UpdateText();
		}

		// Balanced by InputManager.Pop at the end of ReturnCoroutine.
		InputManager.Push(100);
		Inventory.SetInstanceStatus(false);
		ActionMenu.GetInstance().SetStatus(false);

		StartCoroutine("StartupCoroutine");
	}
	
	IEnumerator StartupCoroutine()  {
		
		SecondaryCamera.sInstance.FadeOut(0.3f, null);
		
		yield return new WaitForSeconds(0.3f);
		
		// Read after the fade-out so that the restore in ReturnCoroutine returns to the position
		// seen before the close-up.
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

		ActionMenu.GetInstance().SetStatus(true);
		
		Inventory.SetInstanceStatus(true);

		// Cleared before invoking, so a callback that calls ReturnMainCamera again can store a new
		// one.
		MultiplexedAnimation.Callback lCallback = mvCallback2;
		mvCallback2 = null;
		lCallback();
	}

}
