/*
 * Runs the salon's scripted animations for a Kramer door sequence and a two-NPC toast. Each public
 * entry point takes MessageParameters and stores its callback in a field. It then starts a tk2d
 * clip, and the clip's complete delegate toggles interactive zones and calls the stored callback
 * so the caller's sequence resumes. The toast setup walks the player to mRandalTarget, picks up,
 * walks back, and waits in a coroutine until Ned's clip and the return walk have both finished. A
 * looping dialogue coroutine cycles phrases and plays clink or clink-and-drink clips on chosen
 * phrase IDs, holding mvLock until the clip calls Unlock.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SalonEpisode3Animations : MonoBehaviour
{
	//Kramer
	public tk2dAnimatedSprite KramerAnimationCocina;
	public tk2dAnimatedSprite KramerAnimationSalon;

	//Brindis
	public tk2dAnimatedSprite mNedBrindisAnimation;
	public tk2dAnimatedSprite mTedBrindisAnimation;
	/// <summary>
	/// Clip names for the beer-grab step, played on the Ted and Ned sprites in TargetReached.
	/// </summary>
	public string mTedCogerCervezas = string.Empty; 
	public string mNedCogerCervezas = string.Empty;
	public string mTedBrindar = string.Empty; 
	public string mNedBrindar = string.Empty;
	public string mTedBeber = string.Empty;
	public string mNedBeber = string.Empty;
	/// <summary>
	/// World position the player character is walked to in IniciarBrindis before the pickup
	/// animation.
	/// </summary>
	public Vector3 mRandalTarget = new Vector3(-114.5605f,43.45f,0);
	/// <summary>
	/// Persistence event ID whose actions IniciarConversacionBrindis executes.
	/// </summary>
	public int BrindisEvent = 701357;
	
	public tk2dAnimatedSprite mSentadosAnimaciones;
	public InteractiveZone NedNPCParado;
	public InteractiveZone TedNPCParado;
	public InteractiveZone TedNPCBebiendo;
	public InteractiveZone NedNPCBebiendo;

	/// <summary>
	/// Inclusive range of phrase IDs that NedTedBrindisLoop shows in order. If start is greater
	/// than end, no phrase is shown and only the random pause repeats.
	/// </summary>
	public int NedTedStartPhraseID;
	public int NedTedEndPhraseID;
	/// <summary>
	/// Phrase IDs after which the clink clip plays. mBeber is tested first, so an ID that is both
	/// mBeber and in mChocar gets clink-and-drink.
	/// </summary>
	public int[] mChocar;
	public int mBeber;
	//AnimationStates
    public static string mAnimBrindar = "ForensesBrindar";
    public static string mAnimBeber = "ForensesBeber";

	//Extra
	public string mNedTedBrindisVaribaleName = string.Empty;
	public NPC NedBirras;
	public NPC TedBirras;

	/// <summary>
	/// mCallback serves the Kramer sequences, mvCallback serves the toast setup and the
	/// Brindar/BrindarYBeber clips, and mvCallback2 serves WaitUntilBrindisFinishes. Each field
	/// holds only the latest caller's callback.
	/// </summary>
	private MultiplexedAnimation.Callback mCallback;
	private MultiplexedAnimation.Callback mvCallback;
	private MultiplexedAnimation.Callback mvCallback2;
	/// <summary>
	/// Set by RandalPositionRestored and polled by WaitForRandal to join the walk-back with Ned's
	/// grab clip.
	/// </summary>
	private bool mvRandalBackAtPreviousPosition = false;
	private bool continueExecution = true;
	private Vector3 mvPreviousRandalPosition = Vector3.zero;
	private AudioSource mvAudioSource = null;
	/// <summary>
	/// True while a toast clip started by the loop is playing; Unlock clears it from the clip's
	/// completion callback.
	/// </summary>
	private bool mvLock = false;
	
	

	public void RunKramerSaleSalon(MessageInfo.MessageParameters parameters)
	{
        // Stored before Play because the complete delegate invokes mCallback when the clip ends.
        mCallback = parameters.mCallback;
        if (KramerAnimationSalon != null)
        {
			KramerAnimationSalon.gameObject.SetActive(true);   
			// The static Kramer zone is hidden and disabled so only the animated sprite is seen
			// during the clip.
			IZonesManager.SetZoneVisibility("Sargento Kramer_Llamadas_3",false);
			IZonesManager.SetZoneStatus("Sargento Kramer_Llamadas_3",false);       
			KramerAnimationSalon.GetComponent<Renderer>().enabled = true;
			// Assigning the delegates replaces any handlers set earlier on this sprite.
			KramerAnimationSalon.animationEventDelegate = EventDelegateKramerAnimationSalon;
			KramerAnimationSalon.animationCompleteDelegate = CompleteDelegateKramerAnimationSalon;
			KramerAnimationSalon.Play("KramerSaleSalonMatt");
			SoundReference.Play("PuertaAbrir");
		}
	}

	public void EventDelegateKramerAnimationSalon(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// Footstep sound starts and stops on named frame events inside the clip.
		if (frame.eventInfo.Equals("pasosEmpieza"))
		{
			SoundReference.Play("pasos");
		}
		else if (frame.eventInfo.Equals("pasosAcaba"))
		{
			SoundReference.Stop("pasos");
		}
		
	}

	public void CompleteDelegateKramerAnimationSalon(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("portal_matt_salon_rellano_3",false);
		IZonesManager.SetZoneStatus("portal_matt_salon_rellano_3",false);
		KramerAnimationSalon.GetComponent<Renderer>().enabled = false; 	
		KramerAnimationSalon.gameObject.SetActive(false);
		SoundReference.Play("PuertaCerrar");
        // Resumes the calling sequence only after the door sound and zone changes.
        mCallback();
	}

	//PuertaCocina
	public void RunKramerEntraCocina(MessageInfo.MessageParameters parameters)
	{
        mCallback = parameters.mCallback;
        if (KramerAnimationCocina != null)
        {
			// Static Kramer and open-door zones are hidden so the door clip replaces them.
			IZonesManager.SetZoneVisibility("Sargento Kramer_SaleCocina_3",false);
			IZonesManager.SetZoneStatus("Sargento Kramer_SaleCocina_3",false);
			IZonesManager.SetZoneVisibility("PuertaAbiertaCocina_3",false);
			IZonesManager.SetZoneStatus("PuertaAbiertaCocina_3",false);			
			KramerAnimationCocina.GetComponent<Renderer>().enabled = true;
			KramerAnimationCocina.animationCompleteDelegate = CompleteDelegateKramerAnimationEntraCocina;
			KramerAnimationCocina.Play("KramerPuertaCocinaInv");
			
		}
	}

	public void CompleteDelegateKramerAnimationEntraCocina(tk2dAnimatedSprite sprite, int id)
	{
		// Kitchen background is switched off once the door closes; RunKramerSaleCocina switches it
		// back on.
		IZonesManager.SetZoneVisibility("FondoCocina_3",false);
		IZonesManager.SetZoneStatus("FondoCocina_3",false);		
		SoundReference.Play("PuertaCerrar");
		KramerAnimationCocina.GetComponent<Renderer>().enabled = false; 
        mCallback();
	}

	public void RunKramerSaleCocina(MessageInfo.MessageParameters parameters)
	{
        mCallback = parameters.mCallback;
        if (KramerAnimationCocina != null)
        {			  
			// Mirror of the entering sequence: background on before the clip, static Kramer and
			// open-door zones on after it.
			IZonesManager.SetZoneVisibility("FondoCocina_3",true);
			IZonesManager.SetZoneStatus("FondoCocina_3",true);
			KramerAnimationCocina.GetComponent<Renderer>().enabled = true;
			KramerAnimationCocina.animationCompleteDelegate = CompleteDelegateKramerAnimationSaleCocina;
			KramerAnimationCocina.Play("KramerPuertaCocina");
			SoundReference.Play("PuertaAbrir");
		}
	}

	public void CompleteDelegateKramerAnimationSaleCocina(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Sargento Kramer_SaleCocina_3",true);
		IZonesManager.SetZoneStatus("Sargento Kramer_SaleCocina_3",true);
		IZonesManager.SetZoneVisibility("PuertaAbiertaCocina_3",true);
		IZonesManager.SetZoneStatus("PuertaAbiertaCocina_3",true);
		KramerAnimationCocina.GetComponent<Renderer>().enabled = false; 
        mCallback();
	}

	//Brindis
	public void RunNedTedBrindis(MessageInfo.MessageParameters parameters)
	{
		// Completes immediately without animating.
		parameters.mCallback();
	}

	
	//Dialogue
	private IEnumerator NedTedBrindisLoop()
	{
		AudioSource aSource = null;
		Vector2 phraseData = Vector2.zero;
		while (continueExecution)
		{
			for (int i = NedTedStartPhraseID; i <= NedTedEndPhraseID; ++i)
			{
				// phraseData.x is cast to int and used to close this phrase via SetStatusSingle;
				// phraseData.y is its display time in seconds.
				phraseData = DialogAction.ShowPhrase(i, true, false, ref aSource, null, false, false, false, true, 0.1f, true);

				// If the inventory is already open, the phrase text is closed at once but the loop
				// still waits the full duration.
				if (Inventory.IsOpen())
				{
					TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
					yield return new WaitForSeconds(phraseData.y);
				}
				else
				{
					// Otherwise the loop polls each frame; opening the inventory mid-phrase closes
					// the text once, and timing still runs to the full duration.
					float startTime = Time.time;

					bool alreadyClosed = false;
					while (Time.time - startTime < phraseData.y)
					{
						yield return null;
						if (Inventory.IsOpen() && !alreadyClosed)
						{
							TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
							alreadyClosed = true;
						}
					}

					// Closes the text at the end unless the inventory already closed it.
					if (!alreadyClosed)
					{
						TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
					}
				}
				// Example: with mBeber = 5 and mChocar = {3}, phrase 3 plays a clink, phrase 5
				// plays clink then drink, and the loop blocks until that clip calls Unlock.
				if (i == mBeber)
				{
					mvLock = true;
					BrindarYBeber(new MessageInfo.MessageParameters(null, Unlock));
				}
				else if (IsBrindis(i))
				{				
					mvLock = true;
					Brindar(new MessageInfo.MessageParameters(null, Unlock));
				}
				while (mvLock)
				{
					yield return null;
				}
			}
			// Pause of 1 to 3 seconds before the phrase range restarts from NedTedStartPhraseID.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
		}
	}
	public void Unlock()
	{
		mvLock = false;
	}


	/// <summary>
	/// Linear search of mChocar; the array must be assigned.
	/// </summary>
	protected bool IsBrindis(int index)
	{
			for (int a = 0; a < mChocar.Length; ++a)
			{
				if (index == mChocar[a])
				{
					return true;
				}
			}			
			return false;			
	}

	public void WaitUntilBrindisFinishes(MessageInfo.MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		// If mvLock is already false, the coroutine calls mvCallback2 before StartCoroutine
		// returns.
		StartCoroutine("WaitUntilBrindisFinishesCoroutine");
	}

	private IEnumerator WaitUntilBrindisFinishesCoroutine()
	{
		while (mvLock)
		{
			yield return null;
		}
		mvCallback2();
	}

	public void IniciarBrindis(MessageInfo.MessageParameters parameters)
	{
        mvCallback = parameters.mCallback;
		mvRandalBackAtPreviousPosition = false;
		// Saved so PickupCallback can walk the player back here.
		mvPreviousRandalPosition = CharacterController2D.GetCharacter().transform.position;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		// TargetReached ignores the cancelled flag, so the sequence continues either way.
		CharacterController2D.GetCharacter().ForceDestination(mRandalTarget, false, false, TargetReached);
	}
    
	public void TargetReached(bool cancelled)
	{
		// Standing Ned and Ted zones are hidden while the animated sprites play the beer grab.
		IZonesManager.SetZoneVisibility("Ned_SalonMatt_3",false);
		IZonesManager.SetZoneStatus("Ned_SalonMatt_3",false);
		IZonesManager.SetZoneVisibility("Ted_SalonMatt_3",false);
		IZonesManager.SetZoneStatus("Ted_SalonMatt_3",false);
		mNedBrindisAnimation.GetComponent<Renderer>().enabled = true;
		mTedBrindisAnimation.GetComponent<Renderer>().enabled = true;
		mNedBrindisAnimation.Play(mNedCogerCervezas);
		mTedBrindisAnimation.Play(mTedCogerCervezas);
		// Only Ned's clip completion is tracked; Ted's clip is not awaited.
		mNedBrindisAnimation.animationCompleteDelegate = NedReady;
		// Pickup, then walk back, runs in parallel with Ned's clip; WaitForRandal joins the two.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, PickupCallback);
	}

	public void PickupCallback()
	{
		CharacterController2D.GetCharacter().ForceDestination(mvPreviousRandalPosition, false, false, RandalPositionRestored);
	}

	public void RandalPositionRestored(bool cancelled)
	{
		mvRandalBackAtPreviousPosition = true;
	}

	public void NedReady(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("WaitForRandal");
	}

	private IEnumerator WaitForRandal()
	{
		// Polls each frame until RandalPositionRestored has run.
		while (!mvRandalBackAtPreviousPosition)
		{
			yield return null;
		}
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		// Beer-holding zones replace the animated sprites before the caller resumes.
		IZonesManager.SetZoneVisibility("Ned_SalonMattBirras_3",true);
		IZonesManager.SetZoneStatus("Ned_SalonMattBirras_3",true);
		IZonesManager.SetZoneVisibility("Ted_SalonMattBirras_3",true);
		IZonesManager.SetZoneStatus("Ted_SalonMattBirras_3",true);
		mNedBrindisAnimation.GetComponent<Renderer>().enabled = false;
		mTedBrindisAnimation.GetComponent<Renderer>().enabled = false;
        mvCallback();
	}


	public void FinalizarBucleBrindar(MessageInfo.MessageParameters parameters)
	{		
		// When the variable is not set, only the callback runs.
		if (GameData.IsSetVariable(mNedTedBrindisVaribaleName))
		{
			// Stops every coroutine on this component, including NedTedBrindisLoop and
			// BrindisDelay.
			StopAllCoroutines();
			NedBirras.CancelSpeak();
			TedBirras.CancelSpeak();
			TextUI.sInstance.SetStatus(false, true);
			// Each path calls the callback exactly once; the early return avoids a second call.
			if (mvAudioSource == null)
			{
				parameters.mCallback();
				return;
			}
			mvAudioSource.Stop();
			if (mvAudioSource.GetComponentInChildren<MouthControl>() != null)
			{
				mvAudioSource.GetComponentInChildren<MouthControl>().Cancel();
			}
			mvAudioSource = null;
		}
		parameters.mCallback();
	}

	public void IniciarBucleBrindis(MessageInfo.MessageParameters parameters)
	{    
		// The callback runs first, so the caller continues while BrindisDelay proceeds.
		parameters.mCallback();
		if (GameData.IsSetVariable(mNedTedBrindisVaribaleName))
		{
			StartCoroutine("BrindisDelay");
		}	
	}

	private IEnumerator BrindisDelay()
	{
		// Both zones must be NPC instances or the cast throws.
		NPC ned = (NPC)IZonesManager.GetIZonesManager().GetZone("Ned_SalonMattSentado3");
		NPC ted = (NPC)IZonesManager.GetIZonesManager().GetZone("Ted_SalonMattSentado3");
		// Only the first run, marked by Brindis3Started, fades out, swaps standing and beer zones
		// for the seated NPCs and fades back in. Later runs just enable the seated NPCs.
		if (!GameData.IsSetVariable("Brindis3Started"))
		{
			GameData.SetVariable("Brindis3Started");
			SecondaryCamera.sInstance.FadeOut(0.9f);
			yield return new WaitForSeconds(0.9f);
			IZonesManager.SetZoneStatus("Ned_SalonMatt_3",false);
			IZonesManager.SetZoneVisibility("Ned_SalonMatt_3",false);
			IZonesManager.SetZoneStatus("Ted_SalonMatt_3",false);
			IZonesManager.SetZoneVisibility("Ted_SalonMatt_3",false);
			IZonesManager.SetZoneVisibility("Ned_SalonMattBirras_3",false);
			IZonesManager.SetZoneStatus("Ned_SalonMattBirras_3",false);
			IZonesManager.SetZoneVisibility("Ted_SalonMattBirras_3",false);
			IZonesManager.SetZoneStatus("Ted_SalonMattBirras_3",false);
			ned.SetStatus(true);
			ned.SetVisibility(true);
			ted.SetStatus(true);
			ted.SetVisibility(true);
			CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);		
			yield return null;
			SecondaryCamera.sInstance.FadeIn(0.9f);
			yield return new WaitForSeconds(0.9f);
		}
		else
		{
			ned.SetStatus(true);
			ned.SetVisibility(true);
			ted.SetStatus(true);
			ted.SetVisibility(true);
		}

		// Each NPC fixes its gaze on the other's eye transform.
		ned.FixedTarget(ted.GetEyeTransform(), true);
		ted.FixedTarget(ned.GetEyeTransform(), true);
		yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));		
		StartCoroutine("NedTedBrindisLoop");		
	}


	public void Brindar(MessageInfo.MessageParameters parameters)
	{
        mvCallback = parameters.mCallback;
		// Hides the seated zones and shows the combined seated sprite for the clip.
		SwitchBirras(true);
		mSentadosAnimaciones.gameObject.SetActive(true);
		mSentadosAnimaciones.Play (mAnimBrindar);
		mSentadosAnimaciones.animationEventDelegate = BrindisSound;
		mSentadosAnimaciones.animationCompleteDelegate = FinishBrindar;
	}

	public void BrindisSound(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("brindar"))
		{
			SoundReference.Play ("brindis");
		}
		else if (frame.eventInfo.Equals("trago"))
		{
			SoundReference.Play ("beber");
		}
	}

	public void FinishBrindar(tk2dAnimatedSprite sprite, int id)
	{
		SwitchBirras(false);
        mvCallback();
	}

	public void BrindarYBeber(MessageInfo.MessageParameters parameters)
	{
        mvCallback = parameters.mCallback;
		SwitchBirras(true);
		mSentadosAnimaciones.gameObject.SetActive(true);
		mSentadosAnimaciones.Play (mAnimBrindar);
		mSentadosAnimaciones.animationEventDelegate = BrindisSound;
		// Chains two clips: the clink clip, then BrindarBeberFirstCallback plays the drink clip
		// and FinishBeber restores the zones.
		mSentadosAnimaciones.animationCompleteDelegate = BrindarBeberFirstCallback;
	}

	public void BrindarBeberFirstCallback(tk2dAnimatedSprite sprite, int id)
	{
		mSentadosAnimaciones.gameObject.SetActive(true);
		mSentadosAnimaciones.Play (mAnimBeber);
		mSentadosAnimaciones.animationCompleteDelegate = FinishBeber;
	}


	public void FinishBeber(tk2dAnimatedSprite sprite, int id)
	{
		SwitchBirras(false);
        mvCallback();
	}


	/// <summary>
	/// Runs the callback passed with this call, then the actions of the toast event.
	/// </summary>
	public void IniciarConversacionBrindis(MessageInfo.MessageParameters parameters)
	{
		parameters.mCallback();
		Persistence.GetEvent(BrindisEvent).ExecuteActions(IEvent.EventMode.NORMAL);
	}	

	/// <summary>
	/// true hides the seated NPC zones and shows the clip sprite. false restores the zones and
	/// deactivates the sprite object, which is first activated if needed.
	/// </summary>
	protected void SwitchBirras(bool sprite)
	{
		IZonesManager.SetZoneVisibility("Ned_SalonMattSentado3",!sprite);
		IZonesManager.SetZoneStatus("Ned_SalonMattSentado3",!sprite);
		IZonesManager.SetZoneVisibility("Ted_SalonMattSentado3",!sprite);
		IZonesManager.SetZoneStatus("Ted_SalonMattSentado3",!sprite);
		if (!mSentadosAnimaciones.gameObject.activeSelf)
		{
			mSentadosAnimaciones.gameObject.SetActive(true);
		}
		mSentadosAnimaciones.GetComponent<Renderer>().enabled = sprite;
		if (!sprite)
		{			
			mSentadosAnimaciones.gameObject.SetActive(false);
		}
	}
}
