/*
 * Plays a cutscene in which the player and the Alan NPC are both hidden behind a single clip, then
 * swaps in mAlanAsphyxiatedNPC. Event frames start and stop sounds. The complete handler shows the
 * new NPC and starts RotateRandal. RotateRandal re-enables the player's renderer facing BACK_RIGHT
 * and, after 0.1 seconds, calls FastPuppetSwitch with true before invoking the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandalAsphyxiatesAlan : MonoBehaviour 
{
	public tk2dAnimatedSprite 	mRandalAsphyxiatesAlanAnimatedSprite = null;
	public string				mRandalAsphyxiatesAlanAnimationName = string.Empty;
	public InteractiveZone 		mAlanNPC = null;
	public InteractiveZone 		mAlanAsphyxiatedNPC = null;
	
	/// <summary>
	/// Set by RunRandalAsphyxiatesAlan and invoked at the end of RotateRandal, so the sequence
	/// completes about 0.1 seconds after the clip ends.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback = null;
	
	public void RunRandalAsphyxiatesAlan ( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		
		// This call passes false and is paired with the call in RotateRandal that passes true,
		// which runs just before mvCallback.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mAlanNPC.SetStatus(false);
		mAlanNPC.SetVisibility(false);
		
		mRandalAsphyxiatesAlanAnimatedSprite.gameObject.SetActive(true);
		
		mRandalAsphyxiatesAlanAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalAsphyxiatesAlanAnimationEventCallback);
		mRandalAsphyxiatesAlanAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalAsphyxiatesAlanAnimationEndCallback);

		mRandalAsphyxiatesAlanAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mRandalAsphyxiatesAlanAnimatedSprite.Play (mRandalAsphyxiatesAlanAnimationName);
	}

	public void RandalAsphyxiatesAlanAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
												   			 tk2dSpriteAnimationFrame frame, int nr)
	{
		if ( frame.eventInfo.Equals("mierdaEnCara") )
		{
			SoundReference.Play("RestregarMierdaAlan");
			SoundReference.Play("AsfixiaAlan");
		}
		else if ( frame.eventInfo.Equals("golpe1") )
		{
			SoundReference.Play("GolpeAlan");
		}
		else if ( frame.eventInfo.Equals("golpe2") )
		{
			SoundReference.Play("GolpeAlan");
		}
		else if ( frame.eventInfo.Equals("golpe3") )
		{
			SoundReference.Play("GolpeAlan");
		}
		else if ( frame.eventInfo.Equals("dejaAsfixiarse") )
		{
			// Stops the sound started at the "mierdaEnCara" event. Likewise, "RandalEsfuerzoFin"
			// stops the sound started by "RandalEsfuerzo".
			SoundReference.Stop("AsfixiaAlan");
		}
		else if ( frame.eventInfo.Equals("RandalEsfuerzo") )
		{
			SoundReference.Play("RandalEsfuerzo");
		}
		else if ( frame.eventInfo.Equals("RandalEsfuerzoFin") )
		{
			SoundReference.Stop("RandalEsfuerzo");
		}
		else if ( frame.eventInfo.Equals("mierdaEnSuelo") )
		{
			SoundReference.Play("MierdaEnSuelo");
		}
	}
	
	public void RandalAsphyxiatesAlanAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalAsphyxiatesAlanAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mRandalAsphyxiatesAlanAnimatedSprite.animationCompleteDelegate = null;
		mRandalAsphyxiatesAlanAnimatedSprite.gameObject.SetActive(false);
		mAlanAsphyxiatedNPC.SetVisibility(true);
		mAlanAsphyxiatedNPC.SetStatus(true);
		// The coroutine is started by name, so the method must keep the name RotateRandal.
		StartCoroutine("RotateRandal");
	}
	
	IEnumerator RotateRandal()
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT);
		// A single 0.1 second wait separates restoring the renderer from the second puppet switch,
		// and mvCallback runs only after it.
		yield return new WaitForSeconds(0.1f);
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		
		mvCallback();
	}
}
