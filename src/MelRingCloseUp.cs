/*
 * Plays a close-up cinematic. It swaps the "Mel" zone for "Mel_PPNPC1", shows a background, and
 * then runs two things at once: a two-step arm animation and a spoken phrase. The end of the
 * phrase, not of the animation, ends the sequence, because PhraseEnd restores the zones, hides the
 * background and fires the stored callback.
 */
using UnityEngine;
using System.Collections;

public class MelRingCloseUp : AnimationClass
{
	public tk2dAnimatedSprite mArm;
	public CharacterCinematicControl.Callback mpCallback;
	public GameObject mBackground;
	public float mDelaySecondArmAnimation = 3.0f;
	
	private void Awake()
	{
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		SoundReference.Play("MelAnillo");
		IZonesManager.SetZoneVisibility("Mel", false);
		IZonesManager.SetZoneStatus("Mel", false);
		IZonesManager.SetZoneVisibility("Mel_PPNPC1", true);
		IZonesManager.SetZoneStatus("Mel_PPNPC1", true);
		mBackground.SetActive(true);
		mpCallback = callback;
		mArm.Play("MelAnilloBrazo0");
		// Animation0Completed clears this delegate, so the end of the second clip does not start
		// the delay coroutine again.
		mArm.animationCompleteDelegate = Animation0Completed;
		AudioSource audio = null;
		long phraseChoice = 115937L;
		DialogAction.ShowPhrase(phraseChoice, true, true, ref audio, PhraseEnd, false, true, true, false, 0.1f, true);
	}
	
	public void Animation0Completed(tk2dAnimatedSprite sprite, int id)
	{
		mArm.animationCompleteDelegate = null;
		StartCoroutine("DelaySecondAnimation");
	}
	
	private IEnumerator DelaySecondAnimation()
	{
		yield return new WaitForSeconds(mDelaySecondArmAnimation);
		mArm.Play("MelAnilloBrazo1");
		yield break;
	}
	
	public void PhraseEnd()
	{
		IZonesManager.SetZoneVisibility("Mel_PPNPC1", false);
		IZonesManager.SetZoneStatus("Mel_PPNPC1", false);
		IZonesManager.SetZoneVisibility("Mel", true);
		IZonesManager.SetZoneStatus("Mel", true);
		mBackground.SetActive(false);
		// Invoked only when PlayAnimationClass was given a callback.
		if (mpCallback != null)
		{
			mpCallback();
		}
	}
}
