/*
 * Plays a cutscene where the player is replaced by the mRandalSetsFreeCarl clip. That clip's
 * "litera" event swaps bed zones and starts three more clips at once through CarlGetsFree. One of
 * those, mCarlsFreesHimself, in turn starts the bottle clip on its "cabezaCarl" event. Each
 * secondary clip's complete handler hides its sprite and reveals an InteractiveZone, while only
 * the main clip's end handler restores the player and invokes mvCallback, without waiting for the
 * chained clips.
 */
using UnityEngine;

public class RandalSavesCarl : MonoBehaviour 
{
	public string 			  mRandalSetsFreeCarlAnimationName = string.Empty;
	public string 			  mBedGoesUpAnimationName = string.Empty;
	public string 			  mCarlFeetAnimationName = string.Empty;
	public string 			  mCarlsFreesHimselfAnimationName = string.Empty;
	public string 			  mCarlsBottleAnimationName = string.Empty;
	public tk2dAnimatedSprite mRandalSetsFreeCarl = null;
	public tk2dAnimatedSprite mBedGoesUp = null;
	public tk2dAnimatedSprite mCarlFeet = null;
	public tk2dAnimatedSprite mCarlsFreesHimself = null;
	public tk2dAnimatedSprite mCarlsBottle = null;

	public InteractiveZone mLiteraSuperior = null;
	public InteractiveZone mTrappedCarlFeet = null;
	public InteractiveZone mCarlNPC = null;
	public InteractiveZone mBottle = null;
	public InteractiveZone mPillow1 = null;
	public InteractiveZone mPillow2 = null;
	public InteractiveZone mLitera = null;
	public InteractiveZone mLiteraMachacada = null;
	
	/// <summary>
	/// Stored by RunRandalSavesCarl and invoked only by RandalSavesCarlAnimationEndCallback.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback = null;
	
	public void RunRandalSavesCarl ( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;

		// The player is hidden and disabled for the whole main clip, and both are restored
		// together in its end handler.
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRandalSetsFreeCarl.gameObject.SetActive ( true );

		mRandalSetsFreeCarl.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalSavesCarlAnimationEventCallback);
		mRandalSetsFreeCarl.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalSavesCarlAnimationEndCallback);
		
		mRandalSetsFreeCarl.GetComponent<Renderer>().enabled = true;
		mRandalSetsFreeCarl.Play (mRandalSetsFreeCarlAnimationName);
	}

	public void RandalSavesCarlAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
												   	tk2dSpriteAnimationFrame frame, int nr)
	{
		// The zone swaps happen at this frame: mPillow2 and mLiteraMachacada are hidden and
		// mLitera is shown, before the three chained clips begin.
		if ( frame.eventInfo.Equals("litera") )
		{	
			mPillow2.SetStatus(false);
			mPillow2.SetVisibility(false);
			mLitera.SetStatus(true);
			mLitera.SetVisibility(true);
			mLiteraMachacada.SetStatus(false);
			mLiteraMachacada.SetVisibility(false);
			CarlGetsFree ();
		} 
		else if ( frame.eventInfo.Equals("palanca1") ) 
		{
			SoundReference.Play("PalancaLitera");
		}
		else if ( frame.eventInfo.Equals("palanca2") ) 
		{
			SoundReference.Play("PalancaLitera");
		}		
	 	else if ( frame.eventInfo.Equals("palanca3") )
		{
			SoundReference.Play("PalancaLitera");
		}
	}
	/// <summary>
	/// mPillow1 appears only here, at the main clip's end, after mPillow2 was hidden at the
	/// "litera" event.
	/// </summary>
	public void RandalSavesCarlAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalSetsFreeCarl.animationEventDelegate = null;
		mRandalSetsFreeCarl.animationCompleteDelegate = null;
		mRandalSetsFreeCarl.GetComponent<Renderer>().enabled = false;
		mRandalSetsFreeCarl.gameObject.SetActive ( false );
		mPillow1.SetStatus(true);
		mPillow1.SetVisibility(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		// Fires once the main clip ends. The bed, feet, Carl and bottle clips may still be running
		// and reveal their zones on their own.
		mvCallback();
	}
	
	/// <summary>
	/// Starts three sprites in the same frame. Each gets its own complete handler, and only
	/// mCarlsFreesHimself gets an event handler.
	/// </summary>
	public void CarlGetsFree ()
	{
		mTrappedCarlFeet.SetStatus ( false );
		mTrappedCarlFeet.SetVisibility ( false );

		mBedGoesUp.gameObject.SetActive ( true );
		mBedGoesUp.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BedGoesUpAnimationEndCallback);
		mCarlFeet.gameObject.SetActive ( true );
		mCarlFeet.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlFeetAnimationEndCallback);
		mCarlsFreesHimself.gameObject.SetActive ( true );
		mCarlsFreesHimself.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlGetsFreeAnimationEndCallback);
		mCarlsFreesHimself.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CarlGetsFreeAnimationEventCallback);
		
		mBedGoesUp.GetComponent<Renderer>().enabled = true;
		mCarlFeet.GetComponent<Renderer>().enabled = true;
		mCarlsFreesHimself.GetComponent<Renderer>().enabled = true;
		
		mBedGoesUp.Play (mBedGoesUpAnimationName);
		mCarlFeet.Play (mCarlFeetAnimationName);
		mCarlsFreesHimself.Play (mCarlsFreesHimselfAnimationName);
	}
	
	public void BedGoesUpAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
	{
		mBedGoesUp.animationCompleteDelegate = null;
		mBedGoesUp.GetComponent<Renderer>().enabled = false;
		mBedGoesUp.gameObject.SetActive ( false );
		// This sound plays when the bed clip ends rather than from an event frame.
		SoundReference.Play("DesatascarLitera");
		mLiteraSuperior.SetStatus ( true );
		mLiteraSuperior.SetVisibility ( true );
	}
	
	public void CarlFeetAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
	{
		mCarlFeet.animationCompleteDelegate = null;
		mCarlFeet.GetComponent<Renderer>().enabled = false;
		mCarlFeet.gameObject.SetActive ( false );
	}
	
	public void CarlGetsFreeAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
													tk2dSpriteAnimationFrame frame, int nr)
	{
		// This event both switches sounds and starts the bottle clip, so the bottle appears
		// partway through the Carl clip.
		if ( frame.eventInfo.Equals("cabezaCarl"))
		{
			SoundReference.Stop("CarlAuxilio");
			SoundReference.Play("AlivioCarl");
			CarlsBottleDropsToFloor();
		}
	}
	
	public void CarlGetsFreeAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
	{
		mCarlsFreesHimself.animationCompleteDelegate = null;
		mCarlsFreesHimself.GetComponent<Renderer>().enabled = false;
		mCarlsFreesHimself.gameObject.SetActive ( false );
		// The Carl NPC becomes interactive only after his own clip ends, independently of the main
		// sequence's callback.
		mCarlNPC.SetStatus ( true );
		mCarlNPC.SetVisibility ( true );
	}
	
	public void CarlsBottleDropsToFloor ()
	{
		mCarlsBottle.gameObject.SetActive ( true );
		
		mCarlsBottle.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CarlsBottleDropsToFloorAnimationEventCallback);
		mCarlsBottle.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlsBottleDropsToFloorAnimationEndCallback);
		
		mCarlsBottle.GetComponent<Renderer>().enabled = true;
		mCarlsBottle.Play (mCarlsBottleAnimationName);
	}
	
	public void CarlsBottleDropsToFloorAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip,
													tk2dSpriteAnimationFrame frame, int nr)
	{
		// The two bottle events play the same sound, once per event frame.
		if ( frame.eventInfo.Equals("botella1"))
		{
			SoundReference.Play("BotellaCristalSuelo");
		}
		else if ( frame.eventInfo.Equals("botella2"))
		{
			SoundReference.Play("BotellaCristalSuelo");
		}
	}
	
	public void CarlsBottleDropsToFloorAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
	{
		mCarlsBottle.animationCompleteDelegate = null;
		mCarlsBottle.GetComponent<Renderer>().enabled = false;
		mCarlsBottle.gameObject.SetActive ( false );
		// The bottle zone is revealed by this handler when the bottle clip ends, not at its event
		// frames.
		mBottle.SetStatus ( true );
		mBottle.SetVisibility ( true );
	}
}
