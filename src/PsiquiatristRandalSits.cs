/*
 * Hides the player character, plays a sit-down sprite clip and, when it ends, enables the seated
 * zone and calls the message's callback.
 */
using UnityEngine;

public class PsiquiatristRandalSits : MonoBehaviour
{
	public tk2dAnimatedSprite RandalSienta;

	MultiplexedAnimation.Callback mCallback;

	public void RunRandalSit(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock(true);

		// With no sprite assigned, the character stays hidden and disabled, and mCallback is never
		// called.
		if(RandalSienta != null)
		{
			RandalSienta.GetComponent<Renderer>().enabled = true;
			RandalSienta.animationCompleteDelegate = CompleteDelegateRandalSienta;
			RandalSienta.Play("PsiquiatraSentarse");
			SoundReference.Play("SENTARSE EN SILLON", null);
		}
	}

	public void CompleteDelegateRandalSienta(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
		IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
		mCallback ();
	}
}
