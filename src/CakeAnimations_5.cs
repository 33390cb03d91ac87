/*
 * Plays two message-driven scenes: a sprite clip that stands in for the hidden player character
 * while it throws a cake, and a timed mask removal on the character itself. Each Run method stores
 * the message's callback in mvCallback. That callback is called only when the scene ends, either
 * from the sprite's completion delegate or from the coroutine. Both scenes share that one field,
 * so starting a second scene before the first ends replaces the pending callback.
 */
using UnityEngine;
using System.Collections;

public class CakeAnimations_5 : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalTiraTartaAnimatedSprite;
	public InteractiveZone mTartaEspachurrada;

	public string mRandalTiraTartaAnimationName = string.Empty;

	MultiplexedAnimation.Callback mvCallback;

	public void RunRandalThrowsCakeToFloor(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The live character is disabled and hidden so only the sprite clip shows;
		// RandalTiraTartaAnimationEndCallback restores both.
		CharacterController2D.GetCharacter ().SetStatus (false);
		CharacterController2D.GetCharacter ().SetRendererStatus (false);
		mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = RandalTiraTartaAnimationEndCallback;
		mRandalTiraTartaAnimatedSprite.animationEventDelegate = RandalTiraTartaAnimationEventCallback;
		mRandalTiraTartaAnimatedSprite.GetComponent<Renderer> ().enabled = true;
		mRandalTiraTartaAnimatedSprite.Play (mRandalTiraTartaAnimationName);
	}

	private void RandalTiraTartaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id){
		// Frame events tagged on the clip trigger the throw and floor-impact sounds; any other tag
		// plays nothing.
		if(frame.eventInfo == "tartaSuelo"){
			SoundReference.Play("Tarta suelo", null);
		}else if(frame.eventInfo.Equals("lanzarTarta")){
			SoundReference.Play("lanzarTarta", null);
		}
	}

	private void RandalTiraTartaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter ().SetStatus (true);
		CharacterController2D.GetCharacter ().SetRendererStatus (true);
		mRandalTiraTartaAnimatedSprite.GetComponent<Renderer>().enabled = false;
		// Only the completion delegate is cleared here; the event delegate stays assigned on the
		// sprite.
		mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = null;
		// The squashed-cake zone becomes visible and interactive only once the throw clip has
		// finished.
		mTartaEspachurrada.SetVisibility(true);
		mTartaEspachurrada.SetStatus(true);
		mvCallback ();
	}

	public void RunRandalQuitsHisMask(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);

		SkinSwitch randalInMainBody = CharacterController2D.GetCharacter().GetComponent<SkinSwitch>();
		if(randalInMainBody != null)
			randalInMainBody.SetSkin("original", false);

		// Started by name, so a StopCoroutine call with the same string can cancel it.
		StartCoroutine("WaitForRandalRemoveMask");
	}

	IEnumerator WaitForRandalRemoveMask()
	{
		// The sound plays one second in, and the character is switched back two seconds later,
		// three seconds after the call in all.
		yield return new WaitForSeconds(1.0f);
		SoundReference.Play("QuitarMascara", null);
		yield return new WaitForSeconds(2.0f);
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvCallback ();
	}
}
