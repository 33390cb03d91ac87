/*
 * Drives the arm animation for a drinking gesture, chosen by the text parameter. 0 plays the
 * forward clip (the full-mug variant when vector2.y is 1), 1 plays the Inv clip, and 2 runs a
 * coroutine that plays forward, waits, then plays Inv. Frame events play the drink and mug-down
 * sounds and swap the mouth sprite. The end callback fires from the completion delegate of
 * whichever clip was given one; any other text plays nothing.
 */
using UnityEngine;
using System.Collections;

public class SallyIntroDrink : CustomCinematicAnimation {

	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "GestoC";
	public string mNormalMouthSprite = "boca";
	public string mDrinkMouthSprite = "boca 05";
	public string mFullBeerSuffix = "Llena";
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		// Stops an earlier full play, so its pending Inv clip cannot start over this new
		// animation.
		StopCoroutine("FullPlayCoroutine");
		
		base.Play(parameters, endCallback);
		
		if(mParameters.text == "0")
		{	
			// Uses an exact float comparison: only a vector2.y of 1.0 adds the suffix, so GestoC
			// becomes GestoCLlena.
			string beer = (mParameters.vector2.y == 1.0f) ? mFullBeerSuffix : string.Empty;
			mBodyParts.mArmsControl.Play(mAnimName+beer,
				AnimationEventDelegate,
				AnimationCompleteDelegate);
			
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);

		}
		else if(mParameters.text == "1")
		{
			mBodyParts.mArmsControl.Play(mAnimName+"Inv",
				AnimationEventDelegate,
				AnimationCompleteDelegate);
			
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
		}else if(mParameters.text == "2"){
			// Packs vector1.x as the delay in seconds and vector2.x as the full-glass flag into
			// one Vector2, since StartCoroutine by name takes a single argument.
			StartCoroutine("FullPlayCoroutine", 
				new Vector2(mParameters.vector1.x,
				            mParameters.vector2.x));
		}
	}
	
	IEnumerator FullPlayCoroutine(Vector2 p)
	{
		float delay = p.x;
		bool fullGlass = p.y == 1.0f;
		
		if(fullGlass)
			mBodyParts.mArmsControl.Play(mAnimName+mFullBeerSuffix, AnimationEventDelegate, null);
		else
			mBodyParts.mArmsControl.Play(mAnimName, AnimationEventDelegate, null);
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
		yield return new WaitForSeconds(delay);
		

		mBodyParts.mArmsControl.Play(mAnimName+"Inv",
									 AnimationEventDelegate,
									 AnimationCompleteDelegate);
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
	}

	public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
		tk2dSpriteAnimationClip clip,
		tk2dSpriteAnimationFrame frame,
		int clipId)
	{
		if(frame.eventInfo == "beber"){

			SoundReference.SoundConfigs config = SoundReference.GetConfig("beber");
			// The volume comes from the sound's config and is set before PlayOneShot, which plays
			// at the source's volume.
			GetComponent<AudioSource>().volume = config.Volume;
			GetComponent<AudioSource>().PlayOneShot(SoundReference.GetSound("beber"));
		}
		else if(frame.eventInfo == "dejarJarra"){
			SoundReference.SoundConfigs config = SoundReference.GetConfig("dejarJarra");
			GetComponent<AudioSource>().volume = config.Volume;
			GetComponent<AudioSource>().PlayOneShot(SoundReference.GetSound("dejarJarra"));
		}
		// eventInt is checked separately from eventInfo, so one frame can both play a sound and
		// change the mouth sprite.
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite(mNormalMouthSprite);
		}
		else if(frame.eventInt == 2)
		{

			mBodyParts.mMouthControl.SetSprite(mDrinkMouthSprite);
		}
	}
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if (mvCallback != null)
		{
			mvCallback();
		}
	}
	
	public override CinematicInterface.KeyframeData GetKeyframeData()
	{
		return mKeyframeData;
	}
	
	public override void SetKeyframeData (CinematicInterface.KeyframeData data){
		mKeyframeData = data;
	}
}
