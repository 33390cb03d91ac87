/*
 * Plays a hammer-blow cutscene and moves the camera in and out around it, handing control back
 * through the callback in each MessageParameters. BreakHAL hides and freezes the player and plays
 * the mRandal sprite, whose frame events play sounds and swap spark sprites until its completion
 * delegate restores the player. SetCloseUpCamera stores the camera position that RestoreCamera
 * later eases back to, so the two must run in that order.
 */
using UnityEngine;

public class BreakHAlChapter4 : MonoBehaviour {
	
	public tk2dAnimatedSprite 		mRandal;
	public tk2dAnimatedSprite 		mChispas;
	public tk2dAnimatedSprite 		HALCanBeBrokenSparksAnimation;
	
	public Vector3 		mTargetPosition = new Vector3(1333.429f, 42.7854f, -10f);

	/// <summary>
	/// Set by BreakHAL and read by CompleteCallback, which clears it before invoking it so that a
	/// callback which starts BreakHAL again can store its own.
	/// </summary>
	private MultiplexedAnimation.Callback mCallback;
	
	private Vector3 	mvLastPosition = Vector3.zero;

	private MultiplexedAnimation.Callback mvCallback;
	
	
	
	public void BreakHAL(MessageInfo.MessageParameters parameters) {
		
		mCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		CharacterController2D.GetCharacter().SetStatus(false);
		
		mRandal.GetComponent<Renderer>().enabled = true;
		
		mRandal.animationCompleteDelegate = CompleteCallback;
		mRandal.animationEventDelegate = EventsCallback;
		mRandal.Play();
	}
	
	void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		
		// On "martillazo" the new sparks replace the looping HAL sparks; "martillazoOtro" only
		// repeats the sound.
		if (frame.eventInfo == "martillazo") {
			
			SoundReference.Play("Martillazo");
			
			mChispas.GetComponent<Renderer>().enabled = true;
			mChispas.Play();
			
			HALCanBeBrokenSparksAnimation.GetComponent<Renderer>().enabled = false;
			HALCanBeBrokenSparksAnimation.Stop();
		
		} else if (frame.eventInfo == "martillazoOtro") {
			
			SoundReference.Play("Martillazo");
			
		}
		
	}
	
	void CompleteCallback(tk2dAnimatedSprite sprite, int id) {

		mChispas.GetComponent<Renderer>().enabled = false;
		
		mRandal.GetComponent<Renderer>().enabled = false;

		CharacterController2D.GetCharacter().SetRendererStatus(true);
		
		CharacterController2D.GetCharacter().SetStatus(true);
		
		// Only the completion delegate is detached; EventsCallback stays attached to mRandal.
		mRandal.animationCompleteDelegate = null;
		
		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback();
	}

	public void SetCloseUpCamera(MessageInfo.MessageParameters parameters) {
		
		mvLastPosition = Camera2D.sInstance.transform.position;
		
		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.Zoom(179.8f, 0.0f, null);
		CinematicCamera.sInstance.SetPosition(mTargetPosition);
		
		// The caller is resumed at once, without waiting for any camera transition.
		parameters.mCallback();
	}
	
	public void RestoreCamera(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		CinematicCamera.sInstance.RestoreZoomEasing(1.0f, 0.1f, 0.8f, EndZoom);
		CinematicCamera.sInstance.MoveWithEasing(mvLastPosition, 1.0f, Vector2.zero, 0.1f, 0.8f, null);

	}

	/// <summary>
	/// RestoreZoomEasing calls this when the zoom ends; the position easing started beside it has
	/// no callback. The waiting caller resumes before the variable, music and camera switch are
	/// applied.
	/// </summary>
	public void EndZoom() {
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
		GameData.SetVariable("PlayDaisyBell");
		SoundReference.Play("DaisyBell");
		Camera2D.sInstance.SwitchToCamera2D();
	}
}
