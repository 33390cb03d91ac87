/*
 * Plays the player picking up garlands. The player character is disabled and hidden, and a clip
 * plays with both a frame-event handler and a completion handler. The frame tagged
 * "recogerGuirnaldas" swaps the garland zones mid-clip and plays a sound. Completion clears both
 * handlers, restores the player character and invokes the stored callback.
 */
using UnityEngine;

public class RecogerGuirnaldasAnimation : MonoBehaviour
{
	public string mRandalRecogerGuirnaldasAnimationName = string.Empty;
	public tk2dAnimatedSprite mRandalRecogerGuirnaldas;
	public InteractiveZone mGuirnaldas;
	public InteractiveZone mGuirnaldasB;
	public InteractiveZone mGuirnaldasParche;
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunPickupGarlands(MessageInfo.MessageParameters parameters) 
	{
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalRecogerGuirnaldas.animationCompleteDelegate = PickupGarlandsAnimationEndCallback;
		mRandalRecogerGuirnaldas.animationEventDelegate = PickupGarlandsAnimationEventCallback;
		mRandalRecogerGuirnaldas.GetComponent<Renderer>().enabled = true;
		mRandalRecogerGuirnaldas.Play(mRandalRecogerGuirnaldasAnimationName);
	}
	
	public void PickupGarlandsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) 
	{
		// Only this tag acts, so the garlands disappear at the grab frame rather than at clip
		// start. mGuirnaldasB is deactivated but its visibility is left as it was.
		if (frame.eventInfo.Equals("recogerGuirnaldas"))
		{
			mGuirnaldas.SetStatus(false);
			mGuirnaldas.SetVisibility(false);
			mGuirnaldasB.SetStatus(false);
			mGuirnaldasParche.SetStatus(true);
			mGuirnaldasParche.SetVisibility(true);
			SoundReference.Play("Coger");
		}
	}
	
	public void PickupGarlandsAnimationEndCallback(tk2dAnimatedSprite sprite, int id) 
	{
		// Both delegates are cleared so a later play of this sprite doesn't repeat the swap or end
		// handling.
		mRandalRecogerGuirnaldas.animationCompleteDelegate = null;
		mRandalRecogerGuirnaldas.animationEventDelegate = null;
		mRandalRecogerGuirnaldas.GetComponent<Renderer>().enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}
}
