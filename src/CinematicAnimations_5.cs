/*
 * Plays a one-off sprite clip in place of the player character. The caller's callback is stored;
 * the glove zone and the character are switched off and hidden, and the sprite is shown with its
 * completion and frame-event handlers attached. When the clip ends, the sprite is hidden and the
 * character is restored before the stored callback runs. The glove zone is left off here.
 */
using UnityEngine;
//--------------------------------------------------------
public class CinematicAnimations_5 : MonoBehaviour {
	public tk2dAnimatedSprite mRandalCatchesGloveAnimatedSprite;
	public string mRandalCatchesGloveAnimationName = string.Empty;
    public InteractiveZone mGlove;
    private MultiplexedAnimation.Callback mvCallback;
	// Método que lanza la animación.
	public void RunRandalCatchesGlove(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mGlove.SetStatus(false);          
        mGlove.SetVisibility(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		// The completion handler restores the character and calls back; the event handler plays
		// the glove sound on its tagged frame.
		mRandalCatchesGloveAnimatedSprite.animationCompleteDelegate = RandalCatchesGloveAnimationEndCallback;
		mRandalCatchesGloveAnimatedSprite.animationEventDelegate =  Events;
		
		mRandalCatchesGloveAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mRandalCatchesGloveAnimatedSprite.Play(mRandalCatchesGloveAnimationName);
	}
	
	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id){
        if (frame.eventInfo == "sonidoGuante")
        {
            SoundReference.Play("Guante");	
		}
	}
	

	// Callback del fin de la animación.
	private void RandalCatchesGloveAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The completion delegate is detached first, so a later clip on the same sprite does not
		// run this handler again.
		mRandalCatchesGloveAnimatedSprite.animationCompleteDelegate = null;
		mRandalCatchesGloveAnimatedSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		mvCallback();
	}
}
