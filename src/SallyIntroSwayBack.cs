/*
 * Plays the sway-back arm clip with its keyframes once, hides the body sprite on the frame whose
 * eventFloat is exactly 1, and calls mvCallback when the clip completes.
 */
using UnityEngine;

public class SallyIntroSwayBack : CustomCinematicAnimation {
	
	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "GestoC";
	public string mArmsSpriteName = "brazos";
	public tk2dSprite mBody;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		// Stops any coroutine still running on this component before the clip restarts.
		StopAllCoroutines();
		base.Play(parameters, endCallback);
		
		mBodyParts.mArmsControl.Play(mAnimName,
			AnimationEventDelegate,
			AnimationCompleteDelegate);
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
	                                   tk2dSpriteAnimationClip clip,
	                                   tk2dSpriteAnimationFrame frame,
	                                   int clipId)
	{
		if(frame.eventFloat == 1.0f)
		{
			mBody.GetComponent<Renderer>().enabled = false;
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
