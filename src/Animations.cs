/*
 * Declares a MonoBehaviour base with a virtual PlayAnimationClass that takes an optional callback,
 * and a subclass holding a clip name, a sprite and a head element.
 */
using UnityEngine;
using MessageInfo;

// Clase base
public class AnimationClass : MonoBehaviour {
	public virtual void PlayAnimationClass(CharacterCinematicControl.Callback callback=null) {

	}

}

public class ElaineChupitos : AnimationClass {
	public string mAnimationName = "CuerpoBebida";
	public tk2dAnimatedSprite mCinematicSprite;
	public KeyableElement mHead;
	public void CinematicAnimationClassStartup() {

	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback=null) {

	}
}
