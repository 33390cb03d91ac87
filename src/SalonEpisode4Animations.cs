/*
 * Plays scripted salon animations: Matt raising or lowering his head, and magnet-grab clips in
 * which the player character is disabled and shifted 1000 units along z while an animated sprite
 * plays the grab. Each entry point stores its callback in mvCallback, and a completion delegate
 * calls it. ImanEvents and ImanSpriteEvents hand event delegates along as named frame events fire,
 * driving the magnet sprite and its sounds.
 */
using UnityEngine;

public class SalonEpisode4Animations : MonoBehaviour
{
	public tk2dAnimatedSprite mMattSprite;
	public tk2dSprite mDoorSprite;
	public tk2dAnimatedSprite mRandalSprite;
	public tk2dAnimatedSprite mRandalPerchaLargaSprite;
	public tk2dAnimatedSprite mMagnetSprite;

	public string mMattID = "Matt_Sofa4";
	public string mMattCinematicID = "Matt_Salon4";

	private MultiplexedAnimation.Callback mvCallback;

	//General
	public void RunDisableRandalAnimation(MessageInfo.MessageParameters parameters)
	{
		// Disables and hides the player, then completes immediately.
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetVisiblity(false);
		parameters.mCallback();
	}

	//Matt Animation	

	public void MattLevantaCabeza(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Delegate is set before Play so SubirCompleteAnimation swaps the cinematic zone back to
		// the sofa zone.
		mMattSprite.animationCompleteDelegate = SubirCompleteAnimation;
		mMattSprite.Play("MattBajonSubir");				

	}

	public void SubirCompleteAnimation(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility(mMattID,true);
		IZonesManager.SetZoneStatus(mMattID,true);
		IZonesManager.SetZoneVisibility(mMattCinematicID,false);
		IZonesManager.SetZoneStatus(mMattCinematicID,false);
		mvCallback();
	}

	public void MattAgacha(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		IZonesManager.SetZoneVisibility(mMattID,false);
		IZonesManager.SetZoneStatus(mMattID,false);
		IZonesManager.SetZoneVisibility(mMattCinematicID,true);
		IZonesManager.SetZoneStatus(mMattCinematicID,true);
		// Zones are swapped before the clip so the cinematic zone is visible while Matt lowers.
		mMattSprite.animationCompleteDelegate = BajarCompleteAnimation;
		mMattSprite.Play("MattBajonSubirInv");				
	}

	public void BajarCompleteAnimation(tk2dAnimatedSprite sprite, int id)
	{
		// The gesture clip starts and the callback runs without waiting for it to end.
		mMattSprite.Play("MattBajonGesto");				
		mvCallback();
	}


	//Imanes
	
	public void PlayImanA(MessageInfo.MessageParameters parameters)
	{
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanA");
	}

	public void PlayImanB(MessageInfo.MessageParameters parameters)
	{
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanB");		
		// Only B sets an event delegate here; A, C and E keep whatever event delegate
		// mRandalSprite already has.
		mRandalSprite.animationEventDelegate = ImanEvents;
	}

	public void ImanEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// imanVibrar shakes the magnet; imanCoger plays the second magnet clip and hooks its
		// completion and events.
		if (frame.eventInfo == "imanVibrar")
		{
			mMagnetSprite.Play("CogerImanVibracion");
		}
		else if (frame.eventInfo == "imanCoger")
		{
			mMagnetSprite.Play("CogerImanVibracion2");
			mMagnetSprite.animationCompleteDelegate = MagnetComplete;
			mMagnetSprite.animationEventDelegate = ImanSpriteEvents;
		}
		// On imanCoger, the firing sprite's event handler is switched to ImanSpriteEvents; any
		// sprite other than mRandalSprite is treated as mRandalPerchaLargaSprite.
		if (frame.eventInfo == "imanCoger" && sprite == mRandalSprite)
		{
			mRandalSprite.animationEventDelegate = ImanSpriteEvents;
		} 
		else if (frame.eventInfo == "imanCoger")
		{
			mRandalPerchaLargaSprite.animationEventDelegate = ImanSpriteEvents;
		}
	}

	public void ImanSpriteEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "deslizarIman")
		{
			SoundReference.Play("IMAN SE DESLIZA");
		}
		else if (frame.eventInfo == "golpearIman")
		{
			SoundReference.Play("COGER IMAN");
			// Both player sprites drop their event delegates so later clips do not fire magnet
			// events again.
			mRandalSprite.animationEventDelegate = null;
			mRandalPerchaLargaSprite.animationEventDelegate = null;
		}
	}

	public void MagnetComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Clears the delegate, then hides and disables the magnet zone.
		mMagnetSprite.animationCompleteDelegate = null;
		IZonesManager.SetZoneVisibility("iman_4",false);
		IZonesManager.SetZoneStatus("iman_4",false);
	}

	public void PlayImanC(MessageInfo.MessageParameters parameters)
	{
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanC");
	}

	public void PlayImanD(MessageInfo.MessageParameters parameters)
	{
        mvCallback = parameters.mCallback;
		// Same setup as AnimationPrepare, but on the long-pole sprite.
		mRandalPerchaLargaSprite.animationCompleteDelegate = ImanCompleteAnimation;
		mRandalPerchaLargaSprite.GetComponent<Renderer>().enabled = true;
		mDoorSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().transform.position += new Vector3(0,0,1000);
		mRandalPerchaLargaSprite.Play("CogerImanD");				
		mRandalPerchaLargaSprite.animationEventDelegate = ImanEvents;
	}

	public void PlayImanE(MessageInfo.MessageParameters parameters)
	{
		AnimationPrepare(parameters);
		mRandalSprite.Play("CogerImanE");
	}

	public void AnimationPrepare(MessageInfo.MessageParameters parameters)
	{
        mvCallback = parameters.mCallback;
		mRandalSprite.animationCompleteDelegate = ImanCompleteAnimation;
		mRandalSprite.GetComponent<Renderer>().enabled = true;
		mDoorSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetStatus(false);
		// Pushed back 1000 on z; ImanCompleteAnimation subtracts the same amount, so every Play
		// must reach completion once.
		CharacterController2D.GetCharacter().transform.position += new Vector3(0,0,1000);
	}

	public void ImanCompleteAnimation(tk2dAnimatedSprite sprite, int id)
	{
		mDoorSprite.GetComponent<Renderer>().enabled = true;
		// Both player sprites are hidden whichever one played.
		mRandalSprite.GetComponent<Renderer>().enabled = false;
		mRandalPerchaLargaSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().transform.position -= new Vector3(0,0,1000);
		CharacterController2D.GetCharacter().SetStatus(true);
        mvCallback();
	}
}
