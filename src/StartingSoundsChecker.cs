/*
 * On scene load, restarts ambient sounds that belong to the saved kitchen state: the coughing
 * cook's animation with its sound events, and the stove and boiling sounds if a lit-fire zone is
 * active.
 */
using UnityEngine;

public class StartingSoundsChecker : MonoBehaviour {

	public InteractiveZone mPotFireLit;
	public InteractiveZone mPotFireLit3;
	public tk2dAnimatedSprite mBrunoTosiendo;

	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters) {

		if (mBrunoTosiendo.GetComponent<Renderer>().enabled) {
			mBrunoTosiendo.Stop();
			// The delegate is attached again because a newly loaded sprite has none, and without
			// it the animation would make no cough sounds.
			mBrunoTosiendo.animationEventDelegate = BrunoAnimationEvents;
			mBrunoTosiendo.Play();

		}

		if (mPotFireLit.GetStatus()) {
			SoundReference.Play("FogonEncendido");
			SoundReference.Play("AguaHirviendo");
		} else if (mPotFireLit3.GetStatus()) {
			SoundReference.Play("FogonEncendido");
			SoundReference.Play("AguaHirviendo");
		}
		
		parameters.mCallback();
	}

	public void BrunoAnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		
		if (frame.eventInfo == "toser1") {
			SoundReference.Play("BrunoTos1");
		} else if (frame.eventInfo == "toser2") {
			SoundReference.Play("BrunoTos2");
		} else if (frame.eventInfo == "toser3") {
			SoundReference.Play("BrunoTos3");
		}
		
	}

}
