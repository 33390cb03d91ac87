/*
 * Plays a scripted exchange of water and nail shots between the player character and the
 * mNinyoOdiosoNPC zone. It chains tk2d sprite clips through each sprite's completion and
 * keyframe-event delegates. Each public Run method stores the caller's callback, hides the live
 * NPC or player, shows a dedicated sprite and plays its clip. End handlers then hide that sprite,
 * start the next clip or restore the hidden actors, and finally invoke the stored callback. Which
 * end handler fires it is decided by mvDoCallbackAfterAnimationsEnd, mvAllAnimationsEnded and, for
 * the smoke sprites, the shared mvShootsCount.
 */
using UnityEngine;
using System;

/// <summary>
/// The public methods taking MessageInfo.MessageParameters are the sequence entry points. Each one
/// hands over its caller's completion callback through parameters.mCallback.
/// </summary>
public class GunsBoyRandal_4 : MonoBehaviour
{
	/// <summary>
	/// Each sprite is its own object that is kept inactive with its Renderer off, except while its
	/// clip plays. It is paired below with the clip name passed to its Play call.
	/// </summary>
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro1;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro2;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro3;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaDisparar;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaGuardar;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaReaccion;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1Humo;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1Humo2;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo2;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo3;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo4;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo5;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo6;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3Humo;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3Humo2;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavoRandal;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavoVacio;
	public tk2dAnimatedSprite mPistolasNinyoGloboPinchado;
	public tk2dAnimatedSprite mPistolasNinyoIntercambio;
	public tk2dAnimatedSprite mPistolasNinyoRecibirAgua;
	public tk2dAnimatedSprite mPistolasRandalDisparoAgua;
	public tk2dAnimatedSprite mPistolasRandalPincharGlobo;
	public tk2dAnimatedSprite mPistolasRandalIntercambio;
	public tk2dAnimatedSprite mPistolasRandalRecibeAgua;
	public tk2dAnimatedSprite mPistolasRandalRecibeClavo;
	public tk2dAnimatedSprite mPistolasRandalRecibeClavoAgua;
	/// <summary>
	/// Interactive zones that sequences hide while a sprite stands in for them, then restore
	/// afterwards. Every SetVisibility call on mNinyoParchePlaca in this class passes false, so
	/// nothing here ever shows that zone.
	/// </summary>
	public InteractiveZone mNinyoOdiosoNPC;
	public InteractiveZone mGloboNinyo;
	public InteractiveZone mNinyoParchePlaca;
	/// <summary>
	/// Clip names passed to the matching sprite's Play. As public serialized fields, they are
	/// filled in per scene rather than in code.
	/// </summary>
	public string mPistolasNinyoDisparoAguaChorro1AnimationName = string.Empty;
	public string mPistolasNinyoDisparoAguaChorro2AnimationName = string.Empty;
	public string mPistolasNinyoDisparoAguaChorro3AnimationName = string.Empty;
	public string mPistolasNinyoDisparoAguaDispararAnimationName = string.Empty;
	public string mPistolasNinyoDisparoAguaGuardarAnimationName = string.Empty;
	public string mPistolasNinyoDisparoAguaReaccionAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo1AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo1HumoAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo1Humo2AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2HumoAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2Humo2AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2Humo3AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2Humo4AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2Humo5AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo2Humo6AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo3AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo3HumoAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavo3Humo2AnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavoRandalAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavoVacioAnimationName = string.Empty;
	public string mPistolasNinyoGloboPinchadoAnimationName = string.Empty;
	public string mPistolasNinyoIntercambioAnimationName = string.Empty;
	public string mPistolasNinyoRecibirAguaAnimationName = string.Empty;
	public string mPistolasRandalDisparoAguaAnimationName = string.Empty;
	public string mPistolasRandalPincharGloboAnimationName = string.Empty;
	public string mPistolasRandalIntercambioAnimationName = string.Empty;
	public string mPistolasRandalRecibeAguaAnimationName = string.Empty;
	public string mPistolasRandalRecibeClavoAnimationName = string.Empty;
	public string mPistolasRandalRecibeClavoAguaAnimationName = string.Empty;
	
	/// <summary>
	/// Completion callback shared by every Run method. A Run started while another sequence is
	/// still playing replaces the callback that the earlier sequence's end handlers will invoke.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Kept apart from mvCallback, so a pickup started during another sequence does not replace
	/// that sequence's callback.
	/// </summary>
	private MultiplexedAnimation.Callback mvPlacaCallback;
	/// <summary>
	/// Shot counter shared by the three nail sequences. It selects which smoke sprite the disparo
	/// keyframe starts and which one the smoke end handler hides. Example: RunBoyShootsNail2 called
	/// three times gives counts 1, 2 and 3, playing Clavo2Humo, Clavo2Humo2 and Clavo2Humo3.
	/// </summary>
	private int mvShootsCount = 1;
	/// <summary>
	/// One flag per nail sequence. The first call of that sequence resets mvShootsCount to 1, and
	/// each later call adds one to whatever value the count holds, even if another nail sequence
	/// changed it in between.
	/// </summary>
	private bool mvFirstTimeBoyShootNail1 = true;
	private bool mvFirstTimeBoyShootNail2 = true;
	private bool mvFirstTimeBoyShootNail3 = true;
	/// <summary>
	/// When true, RandalReceivesWaterAnimationEndCallback fires mvCallback and
	/// BoySavesWaterGunAnimationEndCallback does not. When false, it is the other way round.
	/// </summary>
	private bool mvDoCallbackAfterAnimationsEnd = false;
	/// <summary>
	/// Join flag for the balloon sequence. The first of its two end handlers to finish sets it, and
	/// the second finds it set and fires mvCallback.
	/// </summary>
	private bool mvAllAnimationsEnded;


	/// <summary>
	/// Water shot 1: hides the NPC, balloon and plaque zones and plays the Disparar clip. Its
	/// completion continues in BoyShootsWater1AnimationEndCallback, then the stream clip, then the
	/// gun-stowing clip.
	/// </summary>
	public void RunBoyShootsWater1(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// False, so mvCallback fires when the Guardar clip ends rather than when the player's
		// water-hit clip ends.
		mvDoCallbackAfterAnimationsEnd = false;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mGloboNinyo.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		// Both the GameObject and its Renderer are switched on here. The end handlers switch both
		// off, so the sprite stays invisible between sequences.
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = true;
		// Assigned before Play, so the completion of this very clip reaches the handler.
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater1AnimationEndCallback;
		mPistolasNinyoDisparoAguaDisparar.Play(mPistolasNinyoDisparoAguaDispararAnimationName);
	}
		
	/// <summary>
	/// Starts the stream clip once the draw clip ends. The Disparar sprite is not hidden here, so
	/// it stays on screen together with the stream until the stream finishes.
	/// </summary>
	public void BoyShootsWater1AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared so this handler does not run again if the sprite is replayed without a new
		// assignment. The three water sequences each install their own handler on this sprite.
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaChorro1.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaChorro1.GetComponent<Renderer>().enabled = true;
		// The keyframe handler starts the player's hit while this stream clip keeps playing, so
		// the two run in parallel.
		mPistolasNinyoDisparoAguaChorro1.animationEventDelegate = WhaterStream1AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro1.animationCompleteDelegate = WhaterStream1AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro1.Play(mPistolasNinyoDisparoAguaChorro1AnimationName);
		SoundReference.Play("DISPARO AGUA");
	}
	
	/// <summary>
	/// Acts only on the frame event named mojaRandal; any other event on the stream clip is
	/// ignored.
	/// </summary>
	public void WhaterStream1AnimationKeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();
		}
	}
	
	/// <summary>
	/// Hides both the draw and stream sprites, then hands over to the stow clip, which restores the
	/// NPC zones.
	/// </summary>
	public void WhaterStream1AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaChorro1.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro1.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(false);
		mPistolasNinyoDisparoAguaChorro1.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaChorro1.gameObject.SetActive(false);
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Same chain as shot 1, using the Chorro2 stream sprite and clip, with the callback again
	/// deferred to the Guardar end.
	/// </summary>
	public void RunBoyShootsWater2(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = false;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mGloboNinyo.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater2AnimationEndCallback;
		mPistolasNinyoDisparoAguaDisparar.Play(mPistolasNinyoDisparoAguaDispararAnimationName);
	}

	/// <summary>
	/// Clears the draw handler and starts the second stream clip with its own keyframe and end
	/// handlers.
	/// </summary>
	public void BoyShootsWater2AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;	
		mPistolasNinyoDisparoAguaChorro2.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaChorro2.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaChorro2.animationEventDelegate = WhaterStream2AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro2.animationCompleteDelegate = WhaterStream2AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro2.Play(mPistolasNinyoDisparoAguaChorro2AnimationName);
		SoundReference.Play("DISPARO AGUA");
	}

	/// <summary>
	/// Starts the player's hit on the mojaRandal frame of the second stream.
	/// </summary>
	public void WhaterStream2AnimationKeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();
		}
	}

	/// <summary>
	/// Hides the draw and second stream sprites and continues with the shared stow clip.
	/// </summary>
	public void WhaterStream2AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaChorro2.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro2.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(false);
		mPistolasNinyoDisparoAguaChorro2.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaChorro2.gameObject.SetActive(false);
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Same chain with the Chorro3 stream, except that mvCallback fires when the player's water-hit
	/// clip ends, not when the gun is stowed. The callback therefore depends on the stream clip
	/// reaching its mojaRandal event.
	/// </summary>
	public void RunBoyShootsWater3(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = true;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mGloboNinyo.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater3AnimationEndCallback;
		mPistolasNinyoDisparoAguaDisparar.Play(mPistolasNinyoDisparoAguaDispararAnimationName);
	}
	
	/// <summary>
	/// Clears the draw handler and starts the third stream clip.
	/// </summary>
	public void BoyShootsWater3AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaChorro3.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaChorro3.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaChorro3.animationEventDelegate = WhaterStream3AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro3.animationCompleteDelegate = WhaterStream3AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro3.Play(mPistolasNinyoDisparoAguaChorro3AnimationName);
		SoundReference.Play("DISPARO AGUA");
	}

	
	/// <summary>
	/// Starts the player's hit on the mojaRandal frame of the third stream; that hit's end handler
	/// is what completes this sequence.
	/// </summary>
	public void WhaterStream3AnimationKeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();

		}
	}
	
	/// <summary>
	/// Hides the draw and third stream sprites and runs the stow clip, whose end restores the zones
	/// but does not fire the callback here.
	/// </summary>
	public void WhaterStream3AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaChorro3.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro3.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaDisparar.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaDisparar.gameObject.SetActive(false);
		mPistolasNinyoDisparoAguaChorro3.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaChorro3.gameObject.SetActive(false);
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Shared tail of all three water shots and of the empty-gun reaction. It plays the Guardar
	/// clip, whose end handler restores the zones hidden at the start.
	/// </summary>
	private void BoySavesWaterGun()
	{
		mPistolasNinyoDisparoAguaGuardar.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaGuardar.animationCompleteDelegate = BoySavesWaterGunAnimationEndCallback;
		mPistolasNinyoDisparoAguaGuardar.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaGuardar.Play(mPistolasNinyoDisparoAguaGuardarAnimationName);
	}
	
	/// <summary>
	/// Restores the NPC and balloon zones hidden by the Run method. Among the water Runs,
	/// mvCallback fires here for shots 1 and 2 and for the empty-gun reaction, since those set the
	/// flag false.
	/// </summary>
	private void BoySavesWaterGunAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaGuardar.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaGuardar.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaGuardar.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mGloboNinyo.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		if(!mvDoCallbackAfterAnimationsEnd)
		{
			mvCallback.Invoke();
		}
	}
	
	/// <summary>
	/// Empty water gun: plays the reaction clip with no stream and no hit on the player, then stows
	/// the gun. Since the flag is false, the stow end fires mvCallback.
	/// </summary>
	public void RunBoyReactsToEmpyWaterGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = false;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mGloboNinyo.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoAguaReaccion.gameObject.SetActive(true);
		mPistolasNinyoDisparoAguaReaccion.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoAguaReaccion.animationCompleteDelegate = BoyReactsToEmpyWaterGunAnimationEndCallback;
		mPistolasNinyoDisparoAguaReaccion.Play(mPistolasNinyoDisparoAguaReaccionAnimationName);
	}

	/// <summary>
	/// Hides the reaction sprite and continues with the shared stow clip.
	/// </summary>
	private void BoyReactsToEmpyWaterGunAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoAguaReaccion.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaReaccion.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoAguaReaccion.gameObject.SetActive(false);
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Nail shot 1 hides the NPC but leaves the balloon zone as it is, then plays Clavo1. Its
	/// disparo keyframe starts a smoke sprite, and its end restores the NPC and fires mvCallback.
	/// </summary>
	public void RunBoyShootsNail1(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		// Example: two consecutive calls give counts 1 then 2, choosing Clavo1Humo and then
		// Clavo1Humo2.
		if(mvFirstTimeBoyShootNail1)
		{
			mvFirstTimeBoyShootNail1 = false;
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		mPistolasNinyoDisparoClavo1.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavo1.animationCompleteDelegate = BoyShootsNail1AnimationEndCallback;
		mPistolasNinyoDisparoClavo1.animationEventDelegate = BoyShootsNail1AnimationEventCallback;
		mPistolasNinyoDisparoClavo1.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavo1.Play(mPistolasNinyoDisparoClavo1AnimationName);
	}
	
	/// <summary>
	/// On the disparo frame, plays the shot sound and starts the smoke sprite for the current
	/// count. For any count other than 1 or 2, only the sound plays.
	/// </summary>
	public void BoyShootsNail1AnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("disparo"))
		{
			SoundReference.Play("PISTOLA GRAPAS");
			switch(mvShootsCount)
			{
			case 1:
				mPistolasNinyoDisparoClavo1Humo.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo1Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback1;
				mPistolasNinyoDisparoClavo1Humo.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo1Humo.Play(mPistolasNinyoDisparoClavo1HumoAnimationName);
				break;
			case 2:
				mPistolasNinyoDisparoClavo1Humo2.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo1Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback1;
				mPistolasNinyoDisparoClavo1Humo2.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo1Humo2.Play(mPistolasNinyoDisparoClavo1Humo2AnimationName);	
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs when the gun clip ends, whether or not its smoke clip is still playing. Smoke cleanup
	/// is done separately, in NailSmokeAnimationEndCallback1.
	/// </summary>
	public void BoyShootsNail1AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavo1.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo1.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo1.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavo1.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		mvCallback();
	}

	/// <summary>
	/// Chooses which smoke sprite to hide from mvShootsCount at the moment the smoke ends, not from
	/// the sprite argument. It therefore expects the count to be unchanged since the smoke started.
	/// </summary>
	public void NailSmokeAnimationEndCallback1(tk2dAnimatedSprite sprite, int id)
	{
		switch(mvShootsCount)
		{
		case 1:
			mPistolasNinyoDisparoClavo1Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo1Humo.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo1Humo.gameObject.SetActive(false);	
			break;
		case 2:
			mPistolasNinyoDisparoClavo1Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo1Humo2.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo1Humo2.gameObject.SetActive(false);	
			break;
		}
	}
	
	/// <summary>
	/// Same as nail shot 1 with the Clavo2 sprites, which have six smoke variants, one per count
	/// from 1 to 6.
	/// </summary>
	public void RunBoyShootsNail2(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		if(mvFirstTimeBoyShootNail2)
		{
			mvFirstTimeBoyShootNail2 = false;
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		mPistolasNinyoDisparoClavo2.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavo2.animationCompleteDelegate = BoyShootsNail2AnimationEndCallback;
		mPistolasNinyoDisparoClavo2.animationEventDelegate = BoyShootsNail2AnimationEventCallback;
		mPistolasNinyoDisparoClavo2.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavo2.Play(mPistolasNinyoDisparoClavo2AnimationName);
	}
	
	/// <summary>
	/// Counts 1 to 6 each start their own smoke sprite; for any other count, only the sound plays.
	/// </summary>
	public void BoyShootsNail2AnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("disparo"))
		{
			SoundReference.Play("PISTOLA GRAPAS");
			switch(mvShootsCount)
			{
			case 1:
				mPistolasNinyoDisparoClavo2Humo.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo.Play(mPistolasNinyoDisparoClavo2HumoAnimationName);
				break;
			case 2:
				mPistolasNinyoDisparoClavo2Humo2.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo2.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo2.Play(mPistolasNinyoDisparoClavo2Humo2AnimationName);	
				break;
			case 3:
				mPistolasNinyoDisparoClavo2Humo3.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo3.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo3.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo3.Play(mPistolasNinyoDisparoClavo2Humo3AnimationName);	
				break;
			case 4:
				mPistolasNinyoDisparoClavo2Humo4.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo4.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo4.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo4.Play(mPistolasNinyoDisparoClavo2Humo4AnimationName);	
				break;
			case 5:
				mPistolasNinyoDisparoClavo2Humo5.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo5.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo5.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo5.Play(mPistolasNinyoDisparoClavo2Humo5AnimationName);	
				break;
			case 6:
				mPistolasNinyoDisparoClavo2Humo6.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo2Humo6.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo6.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo2Humo6.Play(mPistolasNinyoDisparoClavo2Humo6AnimationName);	
				break;
			}
		}
	}
	
	/// <summary>
	/// Hides the gun sprite, restores the NPC and fires mvCallback without waiting for the smoke.
	/// </summary>
	public void BoyShootsNail2AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavo2.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo2.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo2.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavo2.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		mvCallback();
	}
	
	/// <summary>
	/// Hides the smoke sprite matching the current count, with the same assumption as
	/// NailSmokeAnimationEndCallback1.
	/// </summary>
	public void NailSmokeAnimationEndCallback2(tk2dAnimatedSprite sprite, int id)
	{
		switch(mvShootsCount)
		{
		case 1:
			mPistolasNinyoDisparoClavo2Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo.gameObject.SetActive(false);	
			break;
		case 2:
			mPistolasNinyoDisparoClavo2Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo2.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo2.gameObject.SetActive(false);	
			break;
		case 3:
			mPistolasNinyoDisparoClavo2Humo3.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo3.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo3.gameObject.SetActive(false);	
			break;
		case 4:
			mPistolasNinyoDisparoClavo2Humo4.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo4.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo4.gameObject.SetActive(false);	
			break;
		case 5:
			mPistolasNinyoDisparoClavo2Humo5.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo5.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo5.gameObject.SetActive(false);	
			break;
		case 6:
			mPistolasNinyoDisparoClavo2Humo6.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo6.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo2Humo6.gameObject.SetActive(false);	
			break;
		}
		
	}
	
	/// <summary>
	/// Same as nail shot 1 with the Clavo3 sprites and their two smoke variants.
	/// </summary>
	public void RunBoyShootsNail3(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		if(mvFirstTimeBoyShootNail3)
		{
			mvFirstTimeBoyShootNail3 = false;
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		mPistolasNinyoDisparoClavo3.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavo3.animationCompleteDelegate = BoyShootsNail3AnimationEndCallback;
		mPistolasNinyoDisparoClavo3.animationEventDelegate = BoyShootsNail3AnimationEventCallback;
		mPistolasNinyoDisparoClavo3.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavo3.Play(mPistolasNinyoDisparoClavo3AnimationName);
	}

	/// <summary>
	/// Counts 1 and 2 start a smoke sprite; any other count plays only the sound.
	/// </summary>
	public void BoyShootsNail3AnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("disparo"))
		{
			SoundReference.Play("PISTOLA GRAPAS");
			switch(mvShootsCount)
			{
			case 1:
				mPistolasNinyoDisparoClavo3Humo.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo3Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback3;
				mPistolasNinyoDisparoClavo3Humo.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo3Humo.Play(mPistolasNinyoDisparoClavo3HumoAnimationName);
				break;
			case 2:
				mPistolasNinyoDisparoClavo3Humo2.gameObject.SetActive(true);
				mPistolasNinyoDisparoClavo3Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback3;
				mPistolasNinyoDisparoClavo3Humo2.GetComponent<Renderer>().enabled = true;
				mPistolasNinyoDisparoClavo3Humo2.Play(mPistolasNinyoDisparoClavo3Humo2AnimationName);	
				break;
			}
		}
	}

	/// <summary>
	/// Hides the gun sprite, restores the NPC and fires mvCallback.
	/// </summary>
	public void BoyShootsNail3AnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavo3.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo3.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo3.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavo3.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		mvCallback();
	}
	
	/// <summary>
	/// Hides the Clavo3 smoke sprite chosen by the current count.
	/// </summary>
	public void NailSmokeAnimationEndCallback3(tk2dAnimatedSprite sprite, int id)
	{
		switch(mvShootsCount)
		{
		case 1:
			mPistolasNinyoDisparoClavo3Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo3Humo.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo3Humo.gameObject.SetActive(false);	
			break;
		case 2:
			mPistolasNinyoDisparoClavo3Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo3Humo2.GetComponent<Renderer>().enabled = false;
			mPistolasNinyoDisparoClavo3Humo2.gameObject.SetActive(false);	
			break;
		}
		
	}
	
	/// <summary>
	/// Nail at the player: mvCallback is fired by RandalReceivesNailAnimationEndCallback, which
	/// calls it without checking mvDoCallbackAfterAnimationsEnd. That handler runs after the
	/// DisparoARandal keyframe starts the player's hit.
	/// </summary>
	public void RunBoyShootsNailToRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = true;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoClavoRandal.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalAnimationEndCallback;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = BoyShootsNailToRandalAnimationKeyFrameCallback;
		mPistolasNinyoDisparoClavoRandal.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavoRandal.Play(mPistolasNinyoDisparoClavoRandalAnimationName);
	}
	
	/// <summary>
	/// The player's nail hit begins on this frame while the shooting clip plays on.
	/// </summary>
	private void BoyShootsNailToRandalAnimationKeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("DisparoARandal"))
		{
			SoundReference.Play("PISTOLA GRAPAS");
			RandalReceivesNail();
		}
	}
	
	/// <summary>
	/// Only hides the sprite and restores the NPC; completion is left to the player's nail-hit end
	/// handler.
	/// </summary>
	private void BoyShootsNailToRandalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = null;
		mPistolasNinyoDisparoClavoRandal.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavoRandal.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);		
	}
	
	/// <summary>
	/// Empty nail gun: plays the empty-gun clip, whose end restores the NPC and fires mvCallback.
	/// mvShootsCount is not touched.
	/// </summary>
	public void RunBoyHasNoNailsInGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoClavoVacio.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavoVacio.animationEventDelegate = RunBoyHasNoNailsInGunAnimationEventCallback;
		mPistolasNinyoDisparoClavoVacio.animationCompleteDelegate = RunBoyHasNoNailsInGunAnimationEndCallback;
		mPistolasNinyoDisparoClavoVacio.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavoVacio.Play(mPistolasNinyoDisparoClavoVacioAnimationName);
	}
	
	/// <summary>
	/// Both frame events play the same sound; any other event is ignored.
	/// </summary>
	public void RunBoyHasNoNailsInGunAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("clavosVacio1"))
		{
			SoundReference.Play("PISTOLA GRAPAS 2");
		}
		else if(frame.eventInfo.Equals("clavosVacio2"))
		{
			SoundReference.Play("PISTOLA GRAPAS 2");
		}
	}
	
	/// <summary>
	/// Hides the empty-gun sprite, restores the NPC and reports completion.
	/// </summary>
	public void RunBoyHasNoNailsInGunAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavoVacio.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavoVacio.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavoVacio.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		mvCallback();
	}
	
	/// <summary>
	/// Called from the player's water keyframe. It does not use mvCallback, so the caller's
	/// sequence decides when to finish.
	/// </summary>
	public void BoyReceivesWater()
	{
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoRecibirAgua.gameObject.SetActive(true);
		mPistolasNinyoRecibirAgua.animationCompleteDelegate = BoyReceivesWaterAnimationEndCallback;
		mPistolasNinyoRecibirAgua.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoRecibirAgua.Play(mPistolasNinyoRecibirAguaAnimationName);
	}
	
	/// <summary>
	/// Restores the NPC but fires no callback.
	/// </summary>
	public void BoyReceivesWaterAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoRecibirAgua.animationCompleteDelegate = null;
		mPistolasNinyoRecibirAgua.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoRecibirAgua.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
	}
	
	public void RunGunsInterchange(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
	}
	
	/// <summary>
	/// Player water shot. The character is taken out with FastPuppetSwitch(false), SetStatus and
	/// SetRendererStatus, then brought back in the reverse order by the end handler.
	/// </summary>
	public void RunRandalShootsWater(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mPistolasRandalDisparoAgua.gameObject.SetActive(true);
		mPistolasRandalDisparoAgua.GetComponent<Renderer>().enabled = true;
		mPistolasRandalDisparoAgua.animationCompleteDelegate = RandalShootsWaterAnimationEndCallback;
		mPistolasRandalDisparoAgua.animationEventDelegate = RandalShootsWaterAnimationEventCallback;
		mPistolasRandalDisparoAgua.Play(mPistolasRandalDisparoAguaAnimationName);
	}

	/// <summary>
	/// On DisparoImpacto, the NPC's water reaction starts while the player's clip continues.
	/// </summary>
	private void RandalShootsWaterAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("DisparoImpacto"))
		{
			BoyReceivesWater();
			SoundReference.Play("DISPARO AGUA");
		}
	}

	/// <summary>
	/// mvCallback fires at the end of the player's clip, even if the NPC's water reaction is still
	/// playing.
	/// </summary>
	private void RandalShootsWaterAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasRandalDisparoAgua.animationCompleteDelegate = null;
		mPistolasRandalDisparoAgua.GetComponent<Renderer>().enabled = false;
		mPistolasRandalDisparoAgua.gameObject.SetActive(false);	
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		mvCallback();
	}
	
	/// <summary>
	/// Balloon shot: the player's clip runs and, from its disparoClavo frame, the NPC's balloon
	/// clip runs alongside it. mvCallback fires when the later of the two ends, through
	/// mvAllAnimationsEnded. FastPuppetSwitch is not called in this sequence.
	/// </summary>
	public void RunRandalShootsNailToAirBalloon(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mPistolasRandalPincharGlobo.gameObject.SetActive(true);
		mPistolasRandalPincharGlobo.GetComponent<Renderer>().enabled = true;
		mPistolasRandalPincharGlobo.animationCompleteDelegate = RandalShootsNailToAirBalloonAnimationEndCallback;
		mPistolasRandalPincharGlobo.animationEventDelegate = RandalShootsNailToAirBalloonAnimationKeyFrameCallback;
		mPistolasRandalPincharGlobo.Play(mPistolasRandalPincharGloboAnimationName);
	}
	
	/// <summary>
	/// disparoClavo hides all three NPC zones and starts the balloon clip; aprietaGatillo only
	/// plays the trigger sound.
	/// </summary>
	private void RandalShootsNailToAirBalloonAnimationKeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "disparoClavo")
		{
			mNinyoOdiosoNPC.SetStatus(false);
			mNinyoOdiosoNPC.SetVisibility(false);
			mGloboNinyo.SetVisibility(false);
			mNinyoParchePlaca.SetVisibility(false);
			mPistolasNinyoGloboPinchado.gameObject.SetActive(true);
			mPistolasNinyoGloboPinchado.animationCompleteDelegate = BoyGetsAirBalloonBrokenAnimationEndCallback;
			mPistolasNinyoGloboPinchado.animationEventDelegate = BoyGetsAirBalloonBrokenAnimationkeyFrameCallback;
			mPistolasNinyoGloboPinchado.GetComponent<Renderer>().enabled = true;
			mPistolasNinyoGloboPinchado.Play(mPistolasNinyoGloboPinchadoAnimationName);
		}
		else if(frame.eventInfo == "aprietaGatillo")
		{
			SoundReference.Play("PISTOLA GRAPAS");
		}
	}
	
	/// <summary>
	/// First of the two end handlers only sets the flag; the second invokes mvCallback. Example: if
	/// the player's clip ends first, it sets the flag, and the balloon clip's end then finds it set
	/// and fires.
	/// </summary>
	private void RandalShootsNailToAirBalloonAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasRandalPincharGlobo.animationCompleteDelegate = null;
		mPistolasRandalPincharGlobo.GetComponent<Renderer>().enabled = false;
		mPistolasRandalPincharGlobo.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		if(!mvAllAnimationsEnded)
		{
			mvAllAnimationsEnded = true;
		}
		else
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// On globoSePincha, the balloon zone is hidden and disabled.
	/// </summary>
	private void BoyGetsAirBalloonBrokenAnimationkeyFrameCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "globoSePincha")
		{
			SoundReference.Play("Pinchar globo");
			mGloboNinyo.SetVisibility(false);
			mGloboNinyo.SetStatus(false);
		}
	}
	
	/// <summary>
	/// Restores only the NPC zone, not the balloon, so the balloon stays hidden after this
	/// sequence; then takes part in the two-way join.
	/// </summary>
	private void BoyGetsAirBalloonBrokenAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoGloboPinchado.animationCompleteDelegate = null;
		mPistolasNinyoGloboPinchado.animationEventDelegate = null;
		mPistolasNinyoGloboPinchado.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoGloboPinchado.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
		if(!mvAllAnimationsEnded)
		{
			mvAllAnimationsEnded = true;
		}
		else
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// Player hit by water, reached from the stream keyframes. It hides the character and plays the
	/// hit clip.
	/// </summary>
	private void RandalReceivesWater()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mPistolasRandalRecibeAgua.gameObject.SetActive(true);
		mPistolasRandalRecibeAgua.GetComponent<Renderer>().enabled = true;
		mPistolasRandalRecibeAgua.animationCompleteDelegate = RandalReceivesWaterAnimationEndCallback;
		mPistolasRandalRecibeAgua.Play(mPistolasRandalRecibeAguaAnimationName);
	}
	
	/// <summary>
	/// Restores the character in reverse order of the hide. It fires mvCallback only when the flag
	/// is true, which among the water Runs is shot 3.
	/// </summary>
	private void RandalReceivesWaterAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasRandalRecibeAgua.animationCompleteDelegate = null;
		mPistolasRandalRecibeAgua.GetComponent<Renderer>().enabled = false;
		mPistolasRandalRecibeAgua.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		if(mvDoCallbackAfterAnimationsEnd)
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// Player hit by a nail, reached from the DisparoARandal keyframe. It uses the same hide
	/// pattern as the water hit.
	/// </summary>
	private void RandalReceivesNail()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mPistolasRandalRecibeClavo.gameObject.SetActive(true);
		mPistolasRandalRecibeClavo.animationCompleteDelegate = RandalReceivesNailAnimationEndCallback;
		mPistolasRandalRecibeClavo.GetComponent<Renderer>().enabled = true;
		mPistolasRandalRecibeClavo.Play(mPistolasRandalRecibeClavoAnimationName);
	}
	
	/// <summary>
	/// Fires mvCallback unconditionally; this is where RunBoyShootsNailToRandal completes.
	/// </summary>
	private void RandalReceivesNailAnimationEndCallback(tk2dAnimatedSprite sprite, int id)	
	{
		mPistolasRandalRecibeClavo.animationCompleteDelegate = null;
		mPistolasRandalRecibeClavo.GetComponent<Renderer>().enabled = false;
		mPistolasRandalRecibeClavo.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		mvCallback();
	}
	
		/// <summary>
		/// Starts the NPC's nail clip and the player's combined nail-and-water hit clip at the same
		/// moment, not from a keyframe. The event handler below only plays the sound, and
		/// mvCallback comes from the player's clip end.
		/// </summary>
		private void	RunBoyShootsNailToRandalWhenHeTriesToShootWater(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = true;
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		mNinyoParchePlaca.SetVisibility(false);
		mPistolasNinyoDisparoClavoRandal.gameObject.SetActive(true);
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalWhenHeTriesToShootWaterAnimationEndCallback;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = NailToRandalTryingToShootEvent;
		mPistolasNinyoDisparoClavoRandal.GetComponent<Renderer>().enabled = true;
		mPistolasNinyoDisparoClavoRandal.Play(mPistolasNinyoDisparoClavoRandalAnimationName);
		RandalReceivesNailWater();
	}
	
	private void NailToRandalTryingToShootEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)	
	{
		if(frame.eventInfo.Equals("DisparoARandal"))
		{
			SoundReference.Play("PISTOLA GRAPAS");
		}
	}
	
	/// <summary>
	/// Restores the NPC only; completion is reported by
	/// RandalReceivesNailWaterAnimationEndCallback.
	/// </summary>
	private void BoyShootsNailToRandalWhenHeTriesToShootWaterAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = null;
		mPistolasNinyoDisparoClavoRandal.GetComponent<Renderer>().enabled = false;
		mPistolasNinyoDisparoClavoRandal.gameObject.SetActive(false);
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
		mNinyoParchePlaca.SetVisibility(false);
	}
	
	/// <summary>
	/// Hides the character without the FastPuppetSwitch bracket used by RandalReceivesNail.
	/// </summary>
	private void RandalReceivesNailWater()
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mPistolasRandalRecibeClavoAgua.gameObject.SetActive(true);
		mPistolasRandalRecibeClavoAgua.animationCompleteDelegate = RandalReceivesNailWaterAnimationEndCallback;
		mPistolasRandalRecibeClavoAgua.GetComponent<Renderer>().enabled = true;
		mPistolasRandalRecibeClavoAgua.Play(mPistolasRandalRecibeClavoAguaAnimationName);
	}
	
	/// <summary>
	/// Shows the character again and fires mvCallback unconditionally.
	/// </summary>
	private void RandalReceivesNailWaterAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mPistolasRandalRecibeClavoAgua.animationCompleteDelegate = null;
		mPistolasRandalRecibeClavoAgua.GetComponent<Renderer>().enabled = false;
		mPistolasRandalRecibeClavoAgua.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}
	
	/// <summary>
	/// Shows the zone named ninyo_placa_metro4, then has the character play a pickup whose
	/// completion calls PickupPlacaCallback. The caller's callback waits in mvPlacaCallback until
	/// then.
	/// </summary>
	public void RandalRecibePlaca(MessageInfo.MessageParameters parameters)
	{
		mvPlacaCallback = parameters.mCallback;
		IZonesManager.SetZoneVisibility("ninyo_placa_metro4", true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP, PickupPlacaCallback, null);
	}
	
	/// <summary>
	/// Pickup completion: plays the pickup sound and reverses the FastPuppetSwitch(false) done in
	/// RandalRecibePlaca before notifying the caller.
	/// </summary>
	public void PickupPlacaCallback()
	{
		SoundReference.Play("Coger");
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		MultiplexedAnimation.Callback callback = mvPlacaCallback;
		// Cleared before the call so that a second pickup completion cannot re-notify a caller that has
		// already finished.
		mvPlacaCallback = null;
		callback();
	}
}
