/*
 * Plays a one-shot arms clip on an NPC while the static body and cigar sprites are hidden, and
 * swaps mouth sprites on frame events. PlayAnimationClass hooks EventDelegate and EndCallback to
 * the arms sprite, saves the arms' local z and moves the arms to a front depth. The frame events
 * then change depth and mouth. EndCallback restores the saved z, the body and cigar renderers and
 * the base sprites.
 */
using System.Collections;
using UnityEngine;

public class KramerEnciendePuro : AnimationClass
{
	public string mAnimationName= "KramerEncenderPuro";

	public NPC mNPC;
	public tk2dAnimatedSprite mArms;
	public tk2dAnimatedSprite mPuro;
	public tk2dSprite mBody;
	public tk2dAnimatedSprite mMouth;

	/// <summary>
	/// Local z values for the arms: mFrontZPosition from the start of the clip, and
	/// mBeforeFaceZPosition from the frame event with eventInt 0 onward.
	/// </summary>
	public float mFrontZPosition= -5.0f;
	public float mBeforeFaceZPosition= -15.0f;

	public string mMouthSpriteName= "boca";
	public string mMouthSpriteName2= "calada 04";
	public string mMouthSpriteName3= "calada 06";
	public string mMouthSpriteName4= "calada 01";
	public string mBaseArmsString= "brazo";
	public string mBaseCigarString= "Puro A";

	public KeyableElement mKeyableHead;

	/// <summary>
	/// Arms z read in PlayAnimationClass before it is overwritten; EndCallback writes it back, so
	/// PlayAnimationClass must run before the clip completes.
	/// </summary>
	private float mvOriginalZPosition;

	public void CinematicAnimationClassStartup()
	{
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mNPC.SetFullLock(true);
		mNPC.StopRandom();
		mBody.GetComponent<Renderer>().enabled= false;
		mPuro.GetComponent<Renderer>().enabled= false;
		mArms.Play(mAnimationName);
		mArms.animationCompleteDelegate= EndCallback;
		mArms.animationEventDelegate= EventDelegate;
		Vector3 lTransform= mArms.transform.localPosition;
		mvOriginalZPosition= lTransform.z;
		lTransform.z= mFrontZPosition;
		mArms.transform.localPosition= lTransform;
		mMouth.SetSprite(mMouthSpriteName);
		mKeyableHead.Play(null);
	}

	public void EventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Event ids other than 0, 2 and 3 change nothing.
		if (frame.eventInt == 0)
		{
			mBody.GetComponent<Renderer>().enabled = true;
			Vector3 lTransform= mArms.transform.localPosition;
			lTransform.z= mBeforeFaceZPosition;
			mArms.transform.localPosition= lTransform;
			mMouth.SetSprite(mMouthSpriteName2);
		}
		else if(frame.eventInt == 2)
		{
			mMouth.SetSprite(mMouthSpriteName3);
		}
		else if(frame.eventInt == 3)
		{
			mMouth.SetSprite(mMouthSpriteName4);
		}
	}

	public void EndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mNPC.StartRandom(false);
		mArms.animationCompleteDelegate= null;
		mBody.GetComponent<Renderer>().enabled= true;
		mPuro.GetComponent<Renderer>().enabled= true;
		mPuro.SetSprite(mBaseCigarString);
		Vector3 lTransform= mArms.transform.localPosition;
		lTransform.z= mvOriginalZPosition;
		mArms.transform.localPosition= lTransform;
		mArms.SetSprite(mBaseArmsString);
	}

	private IEnumerator DelayedUnlock()
	{
		yield return new WaitForSeconds(2f);
		mNPC.SetFullLock(false);
	}
}
