/*
 * Ties the potato-peeling sprite's frame events to sounds. It can also silence the sprite, either
 * on entering the potion cinematic or on scene load while Bruno's coughing zone is visible.
 */
using UnityEngine;

public class BrunoPelandoPatatasController : MonoBehaviour {

	public tk2dAnimatedSprite	mBrunoPelandoPatatas;

	public InteractiveZone mBrunoPelandoPatatasNPC;
	public InteractiveZone mBrunoTos;

	void Awake() {
		// Hooked in Awake so sounds play from the first frame the clip runs, until a Run method
		// detaches it.
		mBrunoPelandoPatatas.animationEventDelegate = BrunoPelandoPatatasEvent;
	}

	public void BrunoPelandoPatatasEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if (frame.eventInfo == "Salpicon") {
			SoundReference.Play("Salpicon");
		} else if (frame.eventInfo == "Pelar") {
			SoundReference.Play("BrunoPelandoPatatas");
		} else if (frame.eventInfo == "FinPelar") {
			SoundReference.Stop("BrunoPelandoPatatas");
		} else if (frame.eventInfo == "lanzar") {
			SoundReference.Play("LanzarPatata");
		} 
	}

	// Cuando entramos en la cinemática de la poción.
	public void RunStopBrunoPelandoPatatas(MessageInfo.MessageParameters parameters) {
		// The delegate is detached before Stop so that no further frame event can play a sound.
		mBrunoPelandoPatatas.animationEventDelegate = null;
		mBrunoPelandoPatatas.Stop();
		parameters.mCallback();
	}

	// Al cargar la escena cuando hay la cinemática de poción activa.
	public void RunCheckBrunoPelandoPatatas(MessageInfo.MessageParameters parameters) {

		// The coughing zone being visible means the poisoned-kitchen state is active, so peeling
		// must not resume.
		if (mBrunoTos.GetVisibility()) {
			mBrunoPelandoPatatas.animationEventDelegate = null;
			mBrunoPelandoPatatas.Stop();
		}
		
		parameters.mCallback();

	}

}
