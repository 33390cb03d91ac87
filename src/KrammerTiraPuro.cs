/*
 * Hides a body object while a cinematic sprite plays one clip, then swaps them back on completion;
 * ThrowEndCallback clears its own completion hook so later clips on that sprite do not trigger it
 * again.
 */
using UnityEngine;

public class KrammerTiraPuro : AnimationClass
{
	public tk2dAnimatedSprite mCinematicSprite;
	public string mAnimationName;
	public GameObject mBodyObject;

	public void CinematicAnimationClassStartup()
	{
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mBodyObject.SetActive(false);
		mCinematicSprite.gameObject.SetActive(true);
		mCinematicSprite.animationCompleteDelegate= ThrowEndCallback;
		mCinematicSprite.Play(mAnimationName);
	}

	public void ThrowEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCinematicSprite.animationCompleteDelegate= null;
		mBodyObject.SetActive(true);
		mCinematicSprite.gameObject.SetActive(false);
	}
}
