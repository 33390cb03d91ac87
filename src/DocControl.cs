/*
 * Plays the sprite sequences for the Doc character: arriving, taking out the plutonium, and
 * handing it over. Each public entry point stores the caller's callback, hides the zone that
 * stands in for Doc, shows the shared sprite, binds that sequence's frame-event and completion
 * delegates, and plays a clip. Frame events trigger sounds, and in the hand-over they also trigger
 * the character's pick-up. Each completion handler hides the sprite again, enables the zone that
 * stands in for Doc's new state, and resumes the caller.
 */
using UnityEngine;

using MessageInfo;
using MessageInfo.Send;

using IFactory;



public class DocControl : MonoBehaviour 
{
	/// <summary>
	/// All three sequences share this one sprite. Each entry point rebinds its delegates, so only
	/// the most recently started sequence receives events and completion.
	/// </summary>
	public tk2dAnimatedSprite mDocSprite;
	
	/// <summary>
	/// Holds the continuation for the running sequence. Calling a second entry point before the
	/// first completes overwrites it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	
	
	public void DocAparece(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mDocSprite.gameObject.SetActive (true);
		mDocSprite.GetComponent<Renderer>().enabled = true;
		SoundReference.Play("ApareceDoc");
		
		mDocSprite.Play();
		mDocSprite.animationEventDelegate = DocRunningEvent;
		mDocSprite.animationCompleteDelegate = DocRunningComplete;
	}
	
	/// <summary>
	/// Only the frame tagged "frenada" plays the braking sound. Other frames of the arrival clip
	/// are ignored.
	/// </summary>
	public void DocRunningEvent (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("frenada"))
		{
			SoundReference.Play("FrenadaDoc");
		}
	}
	
	public void DocRunningComplete (tk2dAnimatedSprite sprite, int id)
	{
		mDocSprite.GetComponent<Renderer>().enabled = false;
		mDocSprite.gameObject.SetActive (false);
		IZonesManager.SetZoneVisibility("Doc Brown_3",true);
		IZonesManager.SetZoneStatus("Doc Brown_3",true);
		// The stored callback is cleared before it is invoked so a later completion cannot resume
		// the same caller twice.
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}


	
	/// <summary>
	/// Swaps the idle "Doc Brown_3" zone for the animated sprite. The completion handler enables
	/// "Doc Brown_Plutonio3" instead, so later interactions see Doc holding the plutonium.
	/// </summary>
	public void SacarPlutonio(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		IZonesManager.SetZoneVisibility("Doc Brown_3",false);
		IZonesManager.SetZoneStatus("Doc Brown_3",false);
		
		mDocSprite.gameObject.SetActive(true);
		mDocSprite.GetComponent<Renderer>().enabled = true;
		mDocSprite.animationEventDelegate = DocPlutonioEvent;
		mDocSprite.animationCompleteDelegate = DocPlutonioComplete;
		
		mDocSprite.Play("DocPlutonioSacar");
		
	}
	
	public void DocPlutonioEvent (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("sacaPlutonio"))
		{
			SoundReference.Play("SacarPlutonio");
		}
	}
	
	public void DocPlutonioComplete (tk2dAnimatedSprite sprite, int id)
	{
		mDocSprite.GetComponent<Renderer>().enabled = false;
		mDocSprite.gameObject.SetActive (false);
		
		IZonesManager.SetZoneVisibility("Doc Brown_Plutonio3",true);
		IZonesManager.SetZoneStatus("Doc Brown_Plutonio3",true);
		
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}
	
	/// <summary>
	/// Expects the "Doc Brown_Plutonio3" state left by SacarPlutonio. It hides that zone while the
	/// hand-over clip plays.
	/// </summary>
	public void DocDarPlutonio(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mDocSprite.gameObject.SetActive ( true);
		mDocSprite.GetComponent<Renderer>().enabled = true;
		
		IZonesManager.SetZoneVisibility("Doc Brown_Plutonio3",false);
		IZonesManager.SetZoneStatus("Doc Brown_Plutonio3",false);
		
		mDocSprite.Play("DocPlutonioDar");
		mDocSprite.animationCompleteDelegate = DarPlutonioComplete;
		mDocSprite.animationEventDelegate = DocEvents;
	}
	
	public void DocEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "plutonioDar")
		{
			SoundReference.Play("Coger");
			
			// Turns the character's puppet switch off while it plays the front-right pick-up.
			// PickupCallback turns it back on when that animation ends.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, PickupCallback);
		}
	}
	
	public void PickupCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
	}
	
	public void DarPlutonioComplete (tk2dAnimatedSprite sprite, int id)
	{
		mDocSprite.GetComponent<Renderer>().enabled = false;
		mDocSprite.gameObject.SetActive (false);
		IZonesManager.SetZoneVisibility("Doc Brown_3",true);
		IZonesManager.SetZoneStatus("Doc Brown_3",true);
		
		// Besides restoring the idle zone, completing the hand-over changes forbidden area 7 to
		// true.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(7, true);
		
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}
}
