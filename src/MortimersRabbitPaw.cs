/*
 * Plays the rabbit-paw cutscenes with three tk2d sprites, and swaps each sprite in for the
 * InteractiveZone it stands in for during the clip. RunMortimerCatchesRabbitPaw hides the Mortimer
 * NPC, plays the catch clip, hides the paw on its event frame and restores the NPC when the clip
 * ends. RunRandalLightsUpMatch hides the player and plays the match clip. Its events start the
 * flare sprite and, on "sustoMortimer", MortimerGivesBackRabbitPaw, whose end handler invokes the
 * stored callback. Both paths share mvCallback and mMortimerRabbitPawAnimatedSprite, so they must
 * not overlap.
 */
using UnityEngine;

public class MortimersRabbitPaw : MonoBehaviour 
{
	public string 			  mMortimerCatchesPawAnimationName = string.Empty;
	public string 			  mMortimerGivesBackPawAnimationName = string.Empty;
	public string 			  mRandalLightsUpMatchAnimationName = string.Empty;
	public tk2dAnimatedSprite mMortimerRabbitPawAnimatedSprite = null;
	public tk2dAnimatedSprite mRandalLightsUpMatchAnimatedSprite = null;
	public tk2dAnimatedSprite mRandalLlamaradaAnimatedSprite = null;
	
	public InteractiveZone 	mMortimerNPC = null;
	public InteractiveZone 	mRabbitPaw = null;
	public InteractiveZone 	mRabbitPawPickable = null;

	/// <summary>
	/// Holds the caller's continuation. Each Run method sets it, and only the two Mortimer end
	/// handlers invoke it.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback = null;
	
	public void RunMortimerCatchesRabbitPaw ( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;

		mMortimerNPC.SetStatus ( false );
		mMortimerNPC.SetVisibility ( false );

		mMortimerRabbitPawAnimatedSprite.gameObject.SetActive ( true );
		
		// The handlers are assigned before Play so that every event frame, from the first onward,
		// reaches them.
		mMortimerRabbitPawAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(MortimerCatchesRabbitPawAnimationEventCallback);
		mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(MortimerCatchesRabbitPawAnimationEndCallback);
		
		mMortimerRabbitPawAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mMortimerRabbitPawAnimatedSprite.Play (mMortimerCatchesPawAnimationName);
	}

	public void MortimerCatchesRabbitPawAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
												   	  			tk2dSpriteAnimationFrame frame, int nr)
	{
		// The paw zone is hidden at this event frame rather than at clip start, so it stays
		// visible during the clip's opening frames.
		if ( frame.eventInfo.Equals("MortimerCogePata") )
		{
			mRabbitPaw.SetStatus ( false );
			mRabbitPaw.SetVisibility ( false );
			SoundReference.Play("MortimerRobaPataConejo");	
		}
	}

	public void MortimerCatchesRabbitPawAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		// Both delegates are cleared so the shared sprite carries no handler into the give-back
		// clip, which sets its own.
		mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate = null;
		mMortimerRabbitPawAnimatedSprite.animationEventDelegate = null;
		mMortimerRabbitPawAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mMortimerRabbitPawAnimatedSprite.gameObject.SetActive ( false );
		mMortimerNPC.SetStatus ( true );
		mMortimerNPC.SetVisibility ( true );

		mvCallback();
	}

	public void RunRandalLightsUpMatch( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRandalLightsUpMatchAnimatedSprite.gameObject.SetActive ( true );

		mRandalLightsUpMatchAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalLightsUpMatchAnimationEndCallback);
		mRandalLightsUpMatchAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalLightsUpMatchAnimationEventCallback);
		
		mRandalLightsUpMatchAnimatedSprite.GetComponent<Renderer>().enabled = true;
		// Unlike the other clips, no clip name is passed here or for the flare sprite.
		mRandalLightsUpMatchAnimatedSprite.Play ();
	}

	public void RandalLightsUpMatchAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
												   	       tk2dSpriteAnimationFrame frame, int nr)
	{
		if ( frame.eventInfo.Equals("sustoMortimer") )
		{
			SoundReference.Play("SustoRandal");
			// Chains into the give-back sequence while the match clip keeps playing. That
			// sequence's end handler, not this sprite's, invokes mvCallback.
			MortimerGivesBackRabbitPaw ();
		}
		else if (frame.eventInfo.Equals("llamarada") )
		{
			SoundReference.Play("LanzarCerilla");

			// The flare runs as a separate sprite with its own handlers. FinishLlamarada only
			// hides it and invokes no callback.
			mRandalLlamaradaAnimatedSprite.gameObject.SetActive ( true );

			mRandalLlamaradaAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventLlamarada);
			mRandalLlamaradaAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(FinishLlamarada);
			
			mRandalLlamaradaAnimatedSprite.GetComponent<Renderer>().enabled = true;
			mRandalLlamaradaAnimatedSprite.Play ();
		}
		else if (frame.eventInfo.Equals("prendeCerilla") )
		{
			SoundReference.Play("EncenderCerilla");
		}
	}

	public void EventLlamarada ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
						   		 tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("llamarada") )
		{
			SoundReference.Play("PrenderFuego");
		}
	}

	public void FinishLlamarada ( tk2dAnimatedSprite sprite, int id )
	{
		mRandalLlamaradaAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mRandalLlamaradaAnimatedSprite.gameObject.SetActive ( false );
	}
	
	/// <summary>
	/// Restores the player but does not invoke mvCallback, because completion is signalled by
	/// MortimerGivesBackRabbitPawAnimationEndCallback.
	/// </summary>
	public void RandalLightsUpMatchAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalLightsUpMatchAnimatedSprite.animationCompleteDelegate = null;
		mRandalLightsUpMatchAnimatedSprite.animationEventDelegate = null;
		mRandalLightsUpMatchAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mRandalLightsUpMatchAnimatedSprite.gameObject.SetActive ( false );
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
	}
	
	/// <summary>
	/// Reuses the catch sprite with the give-back clip and event handler, so it must not run while
	/// the catch clip is still playing.
	/// </summary>
	public void MortimerGivesBackRabbitPaw ()
	{
		mMortimerNPC.SetStatus ( false );
		mMortimerNPC.SetVisibility ( false );

		mMortimerRabbitPawAnimatedSprite.gameObject.SetActive ( true );
		
		mMortimerRabbitPawAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(MortimerGivesBackRabbitPawAnimationEventCallback);
		mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(MortimerGivesBackRabbitPawAnimationEndCallback);
		
		mMortimerRabbitPawAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mMortimerRabbitPawAnimatedSprite.Play (mMortimerGivesBackPawAnimationName);
	}

	public void MortimerGivesBackRabbitPawAnimationEventCallback( 	tk2dAnimatedSprite sprite, 
																	tk2dSpriteAnimationClip clip,
																   	tk2dSpriteAnimationFrame frame,
																	int nr)
	{
		if ( frame.eventInfo.Equals("MortimerSueltaPataConejo") )
		{
			// The pickable paw appears at this event frame, separately from mRabbitPaw, which was
			// hidden during the catch clip.
			mRabbitPawPickable.SetStatus ( true );
			mRabbitPawPickable.SetVisibility ( true );
		}
		else if ( frame.eventInfo.Equals("susto") )
		{
			SoundReference.Play("MortimerAsustado");
		}
		else if ( frame.eventInfo.Equals("pataConejoSuelo1") )
		{
			// The two ground events play the same sound, once per event frame.
			SoundReference.Play("PataConejoSuelo");
		}
		else if ( frame.eventInfo.Equals("pataConejoSuelo2") )
		{
			SoundReference.Play("PataConejoSuelo");
		}
	}
	
	public void MortimerGivesBackRabbitPawAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mMortimerRabbitPawAnimatedSprite.animationEventDelegate = null;
		mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate = null;
		mMortimerRabbitPawAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mMortimerRabbitPawAnimatedSprite.gameObject.SetActive ( false );
		mMortimerNPC.SetStatus ( true );
		mMortimerNPC.SetVisibility ( true );

		mvCallback();
	}
}
