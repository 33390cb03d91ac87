/*
 * Alternates a sprite between two clips with random pauses. Start plays the default clip and
 * schedules mAnimationInv. Each completion then starts the coroutine for the other clip after a
 * wait drawn from mMinWait to mMaxWait.
 */
using UnityEngine;
using System.Collections;

public class RandomAnimation : MonoBehaviour {
	tk2dAnimatedSprite mSprite;
	public float mMinWait = 1.0f;
	public float mMaxWait = 4.0f;
	public string mAnimation = string.Empty;
	public string mAnimationInv = string.Empty;

	/// <summary>
	/// True after mAnimationInv starts, so the next completion schedules mAnimation.
	/// </summary>
	bool mDirectAnimation = false;

	void Start ()
	{
		mSprite = GetComponent<tk2dAnimatedSprite>();
		mSprite.Play();
		StartCoroutine("PlayInv");
	}

	IEnumerator Play()
	{
		yield return new WaitForSeconds(Random.Range(mMinWait, mMaxWait));
		mSprite.animationCompleteDelegate = CompleteDelegate;
		mSprite.Play(mAnimation);
		mDirectAnimation = false;
	}
	IEnumerator PlayInv()
	{
		yield return new WaitForSeconds(Random.Range(mMinWait, mMaxWait));
		mSprite.animationCompleteDelegate = CompleteDelegate;
		mSprite.Play(mAnimationInv);
		mDirectAnimation = true;
		
		
	}
	public void CompleteDelegate(tk2dAnimatedSprite sprite, int id)
	{
		if (mDirectAnimation)
		{
			StartCoroutine("Play");
		}
		else
		{
			StartCoroutine("PlayInv");
		}
	}
}
