/*
 * Two separate animation paths. PlayAnimationClass plays the first sprite, switches to a cinematic
 * camera at a fixed position and fires a cinematic callback on completion. RobaFiguraB hides the
 * player character while a second sprite plays, then restores it, returns to the 2D camera and
 * runs the message callback.
 */
using UnityEngine;

public class KoalaRobaFigurita : AnimationClass
{
	public tk2dAnimatedSprite mAnimatedSprite, mAnimatedSpriteB;

	protected CharacterCinematicControl.Callback mpCallback = null;
	protected MessageInfo.MessageParameters mpParameters;
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mpCallback = callback;

		mAnimatedSprite.animationCompleteDelegate = CompleteCallback;
		mAnimatedSprite.animationEventDelegate = EventsCallback;

		mAnimatedSprite.Play();

		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.SetPosition(new Vector3(555.428f, 0, -10f));
	}

	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		// With no stored callback the completion is ignored. Otherwise the field is cleared before
		// the call, so a repeated completion cannot invoke it twice.
		if (mpCallback == null)
		{
			return;
		}
		CharacterCinematicControl.Callback callback = mpCallback;
		mpCallback = null;
		callback();
	}

    public void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "koalaRoba")
		{
			SoundReference.Play("Koala roba");
		}
		else if(frame.eventInfo == "koalaAparece")
		{
			SoundReference.Play("KOALA APARECE");
		}
	}
	
	public void RobaFiguraB(MessageInfo.MessageParameters parameters)
	{
		mpParameters = parameters;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mAnimatedSpriteB.GetComponent<Renderer>().enabled = true;
		
		mAnimatedSpriteB.animationCompleteDelegate = CompleteBCallback;
		
		mAnimatedSpriteB.Play();
		SoundReference.Play("Koala salta");
	}
	
	public void CompleteBCallback(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
	
		mAnimatedSpriteB.GetComponent<Renderer>().enabled = false;
		
		// Ends the cinematic camera mode that PlayAnimationClass switches on, then stabilizes the
		// 2D camera.
		Camera2D.sInstance.SwitchToCamera2D();
		Camera2D.sInstance.Stabilize();
		
		mAnimatedSpriteB.animationCompleteDelegate = null;
		
		mpParameters.mCallback();
	}
}
