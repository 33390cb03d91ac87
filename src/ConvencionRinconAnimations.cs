/*
 * Runs scene-specific cinematic steps, each given MessageParameters and finished by calling its
 * mCallback. The zone-removal steps hide and disable a named zone and call back at once. The
 * others store the callback in the shared mvCallback, then run a timed coroutine or a tk2d sprite
 * animation whose complete and event delegates end the step. Only one callback is kept, so a step
 * started before another finishes replaces the pending one.
 */
using UnityEngine;
using System.Collections;

public class ConvencionRinconAnimations : MonoBehaviour
{
	public tk2dAnimatedSprite 	mCharlieGarrasAnimatedSprite;
	public tk2dAnimatedSprite	mVendasAnimatedSprite;
	public tk2dAnimatedSprite	mRandalShowsMoneyAnimatedSprite;
	public InteractiveZone		mCharlieNPC;
	public InteractiveZone		mCharlieGarrasNPC;

	private MultiplexedAnimation.Callback	mvCallback;

	public string	mCronoletrinaSound			= "AbrirCronoletrina";
	public string	mDarCafeSound				= "Coger";
	public string   mPuertaCierra				= string.Empty;
	public string	mSorbos						= string.Empty;
	public string	mCisterna					= string.Empty;
	public string	mCharlieSacaGarrasAnimationName      = string.Empty;
	public string	mCharlieGuardaGarrasAnimationName    = string.Empty;
	public string	mVendasAnimationName			     = string.Empty;
	public string   mRandalShowsMoneyAnimationName       = string.Empty;

	public void RunRemoveCursedRing(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneVisibility("AnilloMaldito_3", false);
		IZonesManager.SetZoneStatus("AnilloMaldito_3", false);
		parameters.mCallback();
	}

	public void RunRemoveCursedRingUrn(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneVisibility("Urna_3", false);
		IZonesManager.SetZoneStatus("Urna_3", false);
		parameters.mCallback();
	}

	public void DarCafeMel(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("DarCafeCoroutine");
	}

	/// <summary>
	/// Timeline: door shown with sound, 0.2 s, player puppet off and pick-up, 1 s, door hidden, 1
	/// s, sips, 5 s, flush and puppet back on, 1 s, about 8.2 s in all before the callback.
	/// </summary>
	private System.Collections.IEnumerator DarCafeCoroutine()
	{
		IZonesManager.SetZoneVisibility("PuertaCronoLetrina_3", true);
		SoundReference.Play(mCronoletrinaSound);
		yield return new WaitForSeconds(0.2f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);
		SoundReference.Play(mDarCafeSound);
		yield return new WaitForSeconds(1.0f);
		IZonesManager.SetZoneVisibility("PuertaCronoLetrina_3", false);
		SoundReference.Play(mPuertaCierra);
		yield return new WaitForSeconds(1.0f);
		SoundReference.Play(mSorbos);
		yield return new WaitForSeconds(5.0f);
		SoundReference.Play(mCisterna);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		yield return new WaitForSeconds(1.0f);
		// Cleared before the call so a stale callback is not kept past this step.
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}

	public void RunCharlieShowsClaws(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mCharlieNPC.SetStatus(false);
		mCharlieNPC.SetVisibility(false);

		// Delegates are set before Play so events and completion of this run reach the handlers.
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate 	= CharlieShowsClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.animationEventDelegate 	= CharlieShowsClawsAnimationEventCallback;
		mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled 	= true;
		mCharlieGarrasAnimatedSprite.Play(mCharlieSacaGarrasAnimationName);
		SoundReference.Play("GemidoGarras");
	}

	/// <summary>
	/// The frame tagged "vendas" starts the bandage animation alongside the claws; the step ends
	/// when the bandages finish, not the claws.
	/// </summary>
	public void CharlieShowsClawsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("vendas"))
		{
			BandagesAnimation();
			SoundReference.Play("GarrasSalir");
			SoundReference.Play("Escayola");
		}
	}

	/// <summary>
	/// Swaps the animated sprite for the clawed NPC and clears the delegates, but does not call
	/// back.
	/// </summary>
	public void CharlieShowsClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate	= null;
		mCharlieGarrasAnimatedSprite.animationEventDelegate		= null;
		mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled 	= false;
		mCharlieGarrasNPC.SetStatus(true);
		mCharlieGarrasNPC.SetVisibility(true);
	}

	public void BandagesAnimation()
	{
		mVendasAnimatedSprite.animationCompleteDelegate 	= BandagesAnimationEndCallback;
		mVendasAnimatedSprite.GetComponent<Renderer>().enabled 	= true;
		mVendasAnimatedSprite.Play(mVendasAnimationName);
	}

	/// <summary>
	/// Ends RunCharlieShowsClaws by calling the stored callback.
	/// </summary>
	public void BandagesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVendasAnimatedSprite.animationCompleteDelegate = null;
		mVendasAnimatedSprite.GetComponent<Renderer>().enabled 	= false;
		mvCallback();
	}

	public void RunCharlieStoresClaws(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mCharlieGarrasNPC.SetStatus(false);
		mCharlieGarrasNPC.SetVisibility(false);

		mCharlieGarrasAnimatedSprite.animationCompleteDelegate 	= CharlieStoresClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled 	= true;
		mCharlieGarrasAnimatedSprite.Play(mCharlieGuardaGarrasAnimationName);
		SoundReference.Play("GarrasEntrar");
	}

	/// <summary>
	/// Ends the store step, bringing back the original NPC before calling back.
	/// </summary>
	public void CharlieStoresClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate	= null;
		mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled 	= false;
		mCharlieNPC.SetStatus(true);
		mCharlieNPC.SetVisibility(true);
		mvCallback();
	}

	public void RunRandalShowsMoney(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// The player is hidden and its puppet off while the money sprite plays in its place.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRandalShowsMoneyAnimatedSprite.animationEventDelegate  = RandalShowsMoneyAnimationEventCallback;
		mRandalShowsMoneyAnimatedSprite.animationCompleteDelegate = RandalShowsMoneyAnimationEndCallback;
		mRandalShowsMoneyAnimatedSprite.GetComponent<Renderer>().enabled             = true;
		mRandalShowsMoneyAnimatedSprite.Play(mRandalShowsMoneyAnimationName);
	}
	
	/// <summary>
	/// All three tags play the same sound; any other event is ignored.
	/// </summary>
	public void RandalShowsMoneyAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("billetes1"))
		{
			SoundReference.Play("Billetes");
		}
		else
		{
			if(frame.eventInfo.Equals("billetes2"))
			{
				SoundReference.Play("Billetes");
			}
			else
			{
				if(frame.eventInfo.Equals("billetes3"))
				{
					SoundReference.Play("Billetes");
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the player again but does not call back; RotateRandal does that after turning the
	/// player.
	/// </summary>
	public void RandalShowsMoneyAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalShowsMoneyAnimatedSprite.animationCompleteDelegate = null;
		mRandalShowsMoneyAnimatedSprite.GetComponent<Renderer>().enabled     = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		StartCoroutine("RotateRandal");
	}

	private System.Collections.IEnumerator RotateRandal()
	{
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		// Waits one frame after setting the facing before re-enabling the puppet and finishing the
		// step.
		yield return null;
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvCallback();
	}
}
