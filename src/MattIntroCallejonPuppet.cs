/*
 * Plays Matt's alley gestures as a custom cinematic animation. It picks arm, body and face clips
 * from the play parameters, can drive keyframes on the arm sprite, and calls back when the arm
 * clip completes.
 */
using System.Collections;
using UnityEngine;

public class MattIntroCallejonPuppet : CustomCinematicAnimation
{
	public CinematicInterface.KeyframeData mKeyframeData;

	public string mBaseAnimName = "Gesto";

	public string mEyebrowAnim = "Cejas";

	public string mSmile = "boca 07";

	public string mBodyAnim = "Cuerpo";

	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		string text = string.Empty;
		base.Play(parameters, endCallback);
		// The clip name is mBaseAnimName plus text, with Inv added when vector1.x is -1. Text
		// Abrazo with vector1 (-1,1,2) plays GestoAbrazoInv on the arms and CuerpoInv on the body.
		text = mBaseAnimName + parameters.text;
		if (parameters.vector1.x == -1f)
		{
			text += "Inv";
		}
		// Text C plays the mirrored body clip one sixth of a second later. Otherwise vector1.z of
		// 1 or 2 selects the normal or mirrored body clip, and any other value leaves the body
		// alone.
		if (parameters.text == "C")
		{
			StartCoroutine("DelayedPlay");
		}
		else if (parameters.vector1.z == 1f)
		{
			mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim);
		}
		else if (parameters.vector1.z == 2f)
		{
			mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim + "Inv");
		}
		if (mParameters.vector2.x != 0f)
		{
			mBodyParts.mEyebrowControl.Play(mEyebrowAnim);
			mBodyParts.mEyelidControl.MoveBottomEyelid(0f, 0f);
			mBodyParts.mMouthControl.SetSprite(mSmile);
		}
		mBodyParts.mArmsControl.Play(text, AnimationEventDelegate, AnimationCompleteDelegate);
		// A nonzero vector1.y starts keyframes on the arm sprite at once, with the flag true
		// unless y is 1; vector1 (0,1,1) passes false.
		if (mParameters.vector1.y != 0f)
		{
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), mParameters.vector1.y != 1f);
		}
	}

	private IEnumerator DelayedPlay()
	{
		yield return new WaitForSeconds(0.16666667f);
		mBodyParts.mBody.GetComponent<tk2dAnimatedSprite>().Play(mBodyAnim + "Inv");
	}

	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// Frames tagged with eventInt 1 start keyframes partway through the clip, with the flag
		// set when eventFloat equals 1.
		if (frame.eventInt == 1)
		{
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), frame.eventFloat == 1f);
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

	public override void SetKeyframeData(CinematicInterface.KeyframeData data)
	{
		mKeyframeData = data;
	}
}
