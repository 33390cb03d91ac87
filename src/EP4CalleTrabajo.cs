/*
 * Runs three cutscene steps. The first hides the player character and plays one sprite whose
 * "bolaSaltar" frame event starts a second sprite, then waits for both to finish before calling
 * back. The other two play a clip forward or with "Inv" appended and call back on completion. Each
 * entry point stores the message callback in one shared field, which each handler clears before
 * invoking it.
 */
using UnityEngine;

public class EP4CalleTrabajo : MonoBehaviour 
{
	public tk2dAnimatedSprite mRandalSprite, mBolaSprite, mRandalPlaca;
	
	public string mBolaID = "BolaMaquina_4";
	public string mRandalPlacaAnim = string.Empty;
	
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Counts completions from both sprites of the first step. This code never resets it, so the
	/// callback fires only when the count reaches exactly 2.
	/// </summary>
	private int mvFinishedAnimations;

	public void RandalGolpeaMaquinaDeBolas(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetVisiblity(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalSprite.GetComponent<Renderer>().enabled = true;
		
		mRandalSprite.Play();
		
		mRandalSprite.animationEventDelegate = RandalEvents;
		
		mRandalSprite.animationCompleteDelegate = AnimationComplete;
	}

	public void RandalEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "bolaSaltar")
		{
			SoundReference.Play("Patada");
			
			mBolaSprite.GetComponent<Renderer>().enabled = true;
			
			mBolaSprite.Play();
			
			// The ball sprite shares AnimationComplete and RandalEvents, so its completion is
			// counted together with the first sprite's, and its "bolaGolpe" event reaches the
			// branch below.
			mBolaSprite.animationCompleteDelegate = AnimationComplete;

			mBolaSprite.animationEventDelegate = RandalEvents;
		}
		else if(frame.eventInfo == "bolaGolpe")
		{
			SoundReference.Play("Bola cae");
		}
	}
	
	public void AnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		mvFinishedAnimations++;
		
		// Any sprite other than mRandalSprite takes the else branch, which reveals and enables the
		// zone named by mBolaID.
		if(sprite == mRandalSprite)
		{
			mRandalSprite.GetComponent<Renderer>().enabled = false;
			mRandalSprite.animationEventDelegate = null;
			mRandalSprite.animationCompleteDelegate = null;
			CharacterController2D.GetCharacter().SetVisiblity(true);
			CharacterController2D.GetCharacter().SetPosition(new Vector3(94.79445f, -170.88f, 0f));
			CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
			CharacterController2D.GetCharacter().SetStatus(true);
		}
		else
		{
			mBolaSprite.animationCompleteDelegate = null;
			mBolaSprite.GetComponent<Renderer>().enabled = false;
			IZonesManager.SetZoneStatus(mBolaID, true);
			IZonesManager.SetZoneVisibility(mBolaID, true);
		}
		
		if(mvFinishedAnimations == 2)
		{
			// Copying and then nulling the field before the call lets the callback start another
			// step and store a new callback without it being wiped afterwards.
			MultiplexedAnimation.Callback callback = mvCallback;
			mvCallback = null;
			callback();
		}
	}

	public void RandalEnsenyaPlacaLadron(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mRandalPlaca.GetComponent<Renderer>().enabled = true;

		CharacterController2D.GetCharacter().SetVisiblity(false);

		mRandalPlaca.Play(mRandalPlacaAnim);

		mRandalPlaca.animationCompleteDelegate = PlacaAnimationComplete;
	}
	
	public void PlacaAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Same copy-then-clear order as in AnimationComplete, so a step chained from the callback
		// keeps its own callback.
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}

	public void RandalGuardaPlaca(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mRandalPlaca.GetComponent<Renderer>().enabled = true;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		
		mRandalPlaca.Play(mRandalPlacaAnim + "Inv");
		
		mRandalPlaca.animationCompleteDelegate = PlacaAnimationInvComplete;
	}
	
	public void PlacaAnimationInvComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandalPlaca.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}
}
