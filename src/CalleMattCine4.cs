/*
 * Plays a scripted exchange between the sprite mMurrayPlaca and the player, then resumes the
 * waiting caller. MurrayDaPlacaRandal_4 plays the giving clip and starts a player pickup from an
 * event frame. PlacaFinished then swaps zones, disables "DoorMetro2_4" and sets
 * "bloqueoPlacaMurray". MurrayRecibePlacaRandal_4 and PlacaRecibirFinished reverse all of that.
 * Both flows share mCallback, so one must complete before the other starts.
 */
using UnityEngine;
using System.Collections;

public class CalleMattCine4 : MonoBehaviour
{
	public tk2dAnimatedSprite mMurrayPlaca;

	private MultiplexedAnimation.Callback mCallback;
	private bool mvChangingToFake;
	
	public void MurrayDaPlacaRandal_4(MessageInfo.MessageParameters parameters)
	{
		// Held until the clip completes; PlacaFinished is the only place that invokes it.
		mCallback = parameters.mCallback;
		
		IZonesManager.SetZoneVisibility("Murray_Convencion_4", false);
		IZonesManager.SetZoneStatus("Murray_Convencion_4", false);
		
		mMurrayPlaca.GetComponent<Renderer>().enabled = true;		
		mMurrayPlaca.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(PlacaFinished);
		// Both delegates are assigned before Play so this clip's event frames and its end reach
		// PlacaEvent and PlacaFinished.
		mMurrayPlaca.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(PlacaEvent);
		mMurrayPlaca.Play("MurrayPlacaDar");
	}
	
	public void PlacaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{	
		// Only the frame tagged "StartPickupGet" reacts; any other event frame is ignored.
		if(frame.eventInfo == "StartPickupGet"){
			CharacterController2D.GetCharacter().FastPuppetSwitch(false);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP,new Controller2D.PickupCallback(FinishPickupRandal));
		}
	}
	
	public void PlacaFinished(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);

		IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", true);
		IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", true);

		mMurrayPlaca.GetComponent<Renderer>().enabled = false;
		
		IZonesManager.SetZoneStatus("DoorMetro2_4", false);
		GameData.SetVariable("bloqueoPlacaMurray");

		// Copied and cleared before invoking, so a callback that starts another handler and stores
		// a new mCallback does not have it wiped afterwards.
		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback();
	}
	
	public void FinishPickupRandal()
	{
		SoundReference.Play("Coger");
	}
	
	public void MurrayRecibePlacaRandal_4(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);		
		// Here the pickup is timed by a 0.49 s coroutine instead of an event frame, and it runs
		// alongside the receiving clip.
		StartCoroutine("DelayedPickup");
		
		IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", false);
		IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", false);
		
		mMurrayPlaca.GetComponent<Renderer>().enabled = true;		
		mMurrayPlaca.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(PlacaRecibirFinished);

		mvChangingToFake = false;
		// A first parameter of "1" chooses the "Broma" clip and the fake-version zone at the end;
		// "0", any other value or an empty parameter array chooses the normal clip.
		if(parameters.mParameters.Length > 0){
			mvChangingToFake = (parameters.mParameters[0] == "1");
		}
		
		if(mvChangingToFake){
			mMurrayPlaca.Play("MurrayPlacaRecibirBroma");
		}else{
			mMurrayPlaca.Play("MurrayPlacaRecibir");
		}
	}
	
	IEnumerator DelayedPickup()
	{
		yield return new WaitForSeconds(0.49f);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP,new Controller2D.PickupCallback(FinishPickupRandal));
	}
	
	public void PlacaRecibirFinished(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);

		IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", false);
		IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", false);
		
		// The fake path shows "Murray_ConvencionPlacaFalsa4" and keeps "Murray_Convencion_4"
		// hidden; the normal path brings "Murray_Convencion_4" back.
		if(mvChangingToFake){
			IZonesManager.SetZoneVisibility("Murray_ConvencionPlacaFalsa4", true);
			IZonesManager.SetZoneStatus("Murray_ConvencionPlacaFalsa4", true);
			
			IZonesManager.SetZoneVisibility("Murray_Convencion_4", false);
			IZonesManager.SetZoneStatus("Murray_Convencion_4", false);
		}else{
			IZonesManager.SetZoneVisibility("Murray_Convencion_4", true);
			IZonesManager.SetZoneStatus("Murray_Convencion_4", true);
		}

		mMurrayPlaca.GetComponent<Renderer>().enabled = false;

		// Reverses the door lock and variable that PlacaFinished set.
		IZonesManager.SetZoneStatus("DoorMetro2_4", true);
		GameData.UnsetVariable("bloqueoPlacaMurray");

		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback();
	}
}
