/*
 * Plays the sway arm clip with its keyframes. When mLoopSway is set, it then keeps alternating the
 * GestoC2 clip forwards and reversed, with random pauses between them. Every clip completion
 * restarts the loop coroutine when looping and also calls mvCallback. The loop clips use a
 * shortened copy of the keyframe data, rebuilt on each Play.
 */
using UnityEngine;
using System.Collections;

public class SallyIntroSway : CustomCinematicAnimation {

	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "Beber";
	public string mArmsSpriteName = "brazos";
	public tk2dSprite mBody;
	public bool mLoopSway;
	
	/// <summary>
	/// Toggled before each loop clip; because it starts true, the first loop clip plays reversed.
	/// </summary>
	bool mForward = true;
	CinematicInterface.KeyframeData mvShortKeyframeData;

	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		// Stops a pending loop step, so it cannot start a clip over the new one.
		StopAllCoroutines();
		base.Play(parameters, endCallback);
		
		mBodyParts.mArmsControl.Play(mAnimName,
			AnimationEventDelegate,
			AnimationCompleteDelegate);
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);

		// Rebuilt from the current mKeyframeData, so a SetKeyframeData call reaches the loop only
		// from the next Play.
		ShortenKeyframeData();
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
		tk2dSpriteAnimationClip clip,
		tk2dSpriteAnimationFrame frame,
		int clipId)
	{
		// A frame whose eventFloat is exactly 1 hides the body sprite; nothing in this class shows
		// it again.
		if(frame.eventFloat == 1.0f)
		{
			mBody.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		
		if(mLoopSway == true)
			StartCoroutine("CycleDelayCoroutine");
		
		if (mvCallback != null)
		{
			mvCallback();
		}
	}
	
	IEnumerator CycleDelayCoroutine()
	{
		// Waits a random 0.4 to 2 seconds between loop clips.
		yield return new WaitForSeconds(Random.Range(0.4f, 2.0f));
		
		mForward = !mForward;
		string animationName = "GestoC2";
		bool reversed = false;
		if(mForward == false)
		{
			//Play backwards
			animationName += "Inv";
			reversed = true;
		}
		
		mBodyParts.mArmsControl.Play(animationName,
			AnimationEventDelegate,
			AnimationCompleteDelegate);
		
		// A reversed loop clip plays the short keyframes backwards too.
		PlayKeyframes(mvShortKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), reversed);
	}
	
	public override CinematicInterface.KeyframeData GetKeyframeData()
	{
		return mKeyframeData;
	}
	
	public override void SetKeyframeData (CinematicInterface.KeyframeData data){
		mKeyframeData = data;
	}
	
	/// <summary>
	/// Drops the first two keys of each of the four tracks, so five body-rotation keys [a,b,c,d,e]
	/// become [c,d,e]. Each track needs at least two keys, because fewer gives a negative array
	/// size and throws.
	/// </summary>
	void ShortenKeyframeData()
	{
		mvShortKeyframeData = new CinematicInterface.KeyframeData();

		mvShortKeyframeData.bodyRotationKeyframes = new float[mKeyframeData.bodyRotationKeyframes.Length - 2];
		mvShortKeyframeData.eyelidsKeyframes = new Vector2[mKeyframeData.eyelidsKeyframes.Length - 2];
		mvShortKeyframeData.headPositionKeyframes = new Vector2[mKeyframeData.headPositionKeyframes.Length - 2];
		mvShortKeyframeData.headRotationKeyframes = new float[mKeyframeData.headRotationKeyframes.Length - 2];
		
		{
			int k = 2;
			int j = 0;
			while(k < mKeyframeData.bodyRotationKeyframes.Length)
			{
				mvShortKeyframeData.bodyRotationKeyframes[j] = mKeyframeData.bodyRotationKeyframes[k];
				k++;
				j++;
			}
		}
		{
			int k = 2;
			int j = 0;
			while(k < mKeyframeData.eyelidsKeyframes.Length)
			{
				mvShortKeyframeData.eyelidsKeyframes[j] = mKeyframeData.eyelidsKeyframes[k];
				k++;
				j++;
			}
		}
		{
			int k = 2;
			int j = 0;
			while(k < mKeyframeData.headPositionKeyframes.Length)
			{
				mvShortKeyframeData.headPositionKeyframes[j] = mKeyframeData.headPositionKeyframes[k];
				k++;
				j++;
			}
		}
		{
			int k = 2;
			int j = 0;
			while(k < mKeyframeData.headRotationKeyframes.Length)
			{
				mvShortKeyframeData.headRotationKeyframes[j] = mKeyframeData.headRotationKeyframes[k];
				k++;
				j++;
			}
		}
	}
}
