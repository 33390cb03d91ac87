/*
 * Sequences a two-character cinematic through coroutines and sprite callbacks. The first phrase is
 * shown, and after its duration Ned's head is restored; the restore callback starts the Ned and
 * Ted arm clips. Ned's frame events set Ted's face and start SayYes, which shows two phrases and
 * sets mvFinishedYes once the longer one ends. When Ned's clip completes, WaitForYes polls that
 * flag each frame and then plays the "Inv" variant of both clips. The callback given to
 * PlayAnimationClass runs when Ned's reverse clip completes.
 */
using UnityEngine;
using System.Collections;

public class NedTedManos : AnimationClass
{
	public string mTedAnimationName= "TedSaludo";
	public string mNedAnimationName= "NedSaludo";

	public tk2dAnimatedSprite mTedArms;
	public tk2dAnimatedSprite mTedOriginalArms;
	public tk2dAnimatedSprite mNedSprite;
    public GameObject mNedGameObject;
    public FacialExpression mTedFace;
    public CharacterCinematicControl.Callback mpCallback;

	public int mPhrase0;
	public int mPhrase1;
	public int mPhrase2;
	public float mTimeToCompleteFirstAnimation= 4;

	private bool mvFinishedYes= false;
	/// <summary>
	/// Result of showing mPhrase0; its y is used as a wait in seconds, in full by SayExactlyDude
	/// and minus 0.3 by SecondCoroutine.
	/// </summary>
	private Vector2 mvPhraseData= Vector2.zero;

	public void CinematicAnimationClassStartup()
	{
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mpCallback= callback;
		// Started by name, so the string must match the coroutine method exactly.
		StartCoroutine("SayExactlyDude");
	}

	private IEnumerator SayExactlyDude()
	{
		AudioSource lSource= null;
		mvPhraseData= DialogAction.ShowPhrase(mPhrase0, true, true, ref lSource);
		yield return new WaitForSeconds(mvPhraseData.y);
		GetComponent<NedNPC>().RestoreHead(RestoreHeadCallback);
	}

	public void RestoreHeadCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("SecondCoroutine");
	}

	private IEnumerator SecondCoroutine()
	{
		mNedGameObject.SetActive(false);
		mNedSprite.gameObject.SetActive(true);
		mNedSprite.Play(mNedAnimationName);
		mNedSprite.animationEventDelegate= Events;
		mNedSprite.animationCompleteDelegate= Completed;
		
		mTedOriginalArms.gameObject.SetActive(false);
		mTedArms.gameObject.SetActive(true);
		mTedArms.animationEventDelegate= EventsTed;
		
		mTedArms.Play(mTedAnimationName);
		// Example: a phrase y of 2.5 gives a 2.2 second wait before the spin lock is set.
		yield return new WaitForSeconds(mvPhraseData.y - 0.3f);
		GetComponent<NedNPC>().SpinLock(true);
	}

	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if(frame.eventInt == 0)
		{
			// Event 0 starts SayYes, so the two answer phrases begin while Ned's clip is still
			// playing.
			mTedFace.SetExpression(FacialExpression.Expressions.CONTENTO);
			StartCoroutine("SayYes");
		}
		else if(frame.eventInt == 1)
		{
			mTedFace.SetExpression(FacialExpression.Expressions.NEUTRO);
			mTedFace.SetMouthSprite("BlancoBoca");
		}
	}

	public void EventsTed(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		// Only frames tagged with this info string play the sound.
		if(frame.eventInfo.Equals("choqueManosTed"))
		{
			SoundReference.Play("CHOQUE Y ARRASTRE DE MANOS");
		}
	}

	private IEnumerator SayYes()
	{
		AudioSource lSource= null;
		yield return new WaitForSeconds(0.3f);
		Vector2 lPhraseData= DialogAction.ShowPhrase(mPhrase1, true, true, ref lSource);
		Vector2 lPhraseData2= DialogAction.ShowPhrase(mPhrase2, true, true, ref lSource);
		// Both phrases start in the same frame, so the wait covers the longer one; for example,
		// durations 1.2 and 1.8 give a 1.8 second wait.
		yield return new WaitForSeconds(Mathf.Max(lPhraseData.y, lPhraseData2.y));
		mvFinishedYes= true;
	}

	public void Completed(tk2dAnimatedSprite sprite, int clipId)
	{
		StartCoroutine("WaitForYes");
	}

	private IEnumerator WaitForYes()
	{
		// mvFinishedYes starts false, and only SayYes sets it, so the reverse clips wait until
		// both answer phrases have finished.
		while(!mvFinishedYes)
		{
			yield return null;
		}
		mNedSprite.animationCompleteDelegate= NedSitsCallback;
		mNedSprite.Play(mNedAnimationName+"Inv");
		mTedArms.animationCompleteDelegate= TedRewindCallback;
		mTedArms.Play(mTedAnimationName+"Inv");
	}

	public void NedSitsCallback(tk2dAnimatedSprite sprite, int id)
	{
		mNedSprite.animationCompleteDelegate= null;
        mNedGameObject.SetActive(true);
		mNedSprite.gameObject.SetActive(false);
		// The spin lock set in SecondCoroutine is released here, before the caller's callback
		// runs.
		GetComponent<NedNPC>().SpinLock(false);
		if(mpCallback != null)
		{
			mpCallback.Invoke();
		}
	}

	public void TedRewindCallback(tk2dAnimatedSprite sprite, int id)
	{
		mTedArms.animationCompleteDelegate= null;
		mTedOriginalArms.gameObject.SetActive(true);
		mTedArms.gameObject.SetActive(false);
	}
}
