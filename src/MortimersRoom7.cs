/*
 * Runs a chimney puzzle as a chain of sprite animation callbacks. StartWing hides the player
 * character behind the mRandalSprite puppet and plays the wing animation. Frame events on that
 * sprite start the wing, log and gum animations, and the log's forward turn ends in
 * LogForwardFinish, which makes this object the cursor listener and pushes an input layer. A hook
 * on any zone but aladeestatua_7, or any drop, then ends the attempt. Dropping object 534 on the
 * rotating base plays the gum animation and ends in RandalPuzzleSolved; anything else plays the
 * release, turns the log back and ends in FailPhraseSaid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MortimersRoom7 : CursorEventListener
{
	/// <summary>
	/// Set the first time the forward turn finishes and never unset here, so phrase 73411230 is
	/// shown only on the first attempt.
	/// </summary>
	public static string kChimneyVariable = "Mortimer7ChimneyPuzzleExecuted";
	/// <summary>
	/// Set while the log is turned and waiting for the player's hook or drop; unset when either the
	/// failure or the success path finishes.
	/// </summary>
	public static string kChimneyActive = "Mortimer7ChimneyPuzzleActive";

	public tk2dAnimatedSprite mRandalSprite;
	public tk2dAnimatedSprite mWingSprite;
	public tk2dAnimatedSprite mLogSprite;
	public tk2dAnimatedSprite mGum;
	public tk2dAnimatedSprite mDaggerSprite;

	/// <summary>
	/// Stored by StartWing and invoked at the end of both FailPhraseSaid and RandalPuzzleSolved,
	/// handing control back to whoever started the sequence.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	private bool mvIsFirst;
	
	public void StartWing(MessageInfo.MessageParameters parameters)
	{			
		mvCallback = parameters.mCallback;
		// Starts the two-completion count in LogBackwardFinish from zero for this attempt.
		mvBackwardAnimationsFinished = 0;
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetVisiblity(false);	
		mRandalSprite.GetComponent<Renderer>().enabled = true;
		mRandalSprite.Play("RandalMueveAla");
		// The completion handler only clears itself; what follows the wing animation is driven by
		// frame events in RandalBajaAlaEvents, not by the clip's end.
		mRandalSprite.animationCompleteDelegate = RandalBajaAla;
		mRandalSprite.animationEventDelegate =  RandalBajaAlaEvents;
		// The log zone is swapped for the rotating base zone, the target that NotifyDropEvent
		// checks.
		IZonesManager.SetZoneVisibility("madero_7", false);
		IZonesManager.SetZoneStatus("madero_7", false);
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", true);
	}
	
	private int mvBackwardAnimationsFinished = 0;
	
	public void RandalBajaAla(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSprite.animationCompleteDelegate = null; 
	}
	
	// Callback called for each frame of the animated sprite			
	public void RandalBajaAlaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
        // Handles frame tags from the three Randal clips that use this delegate (RandalMueveAla,
        // RandalSueltaAla and RandalChicle); any other tag is ignored.
        if(frame.eventInfo == "bajaAla")
		{
			mWingSprite.animationEventDelegate = WingEvents;
			mWingSprite.Play("AlaBajar");
		}
        else if(frame.eventInfo == "girarIda")
		{
			// Forward turn of the log; its completion leads to LogForwardFinish and the wait for
			// the player's action.
			mLogSprite.GetComponent<Renderer>().enabled=true;
			mLogSprite.animationEventDelegate = LogEvents;	
			mLogSprite.animationCompleteDelegate = LogForwardFinish;
			mLogSprite.Play("ChimeneaGirarIda");
			IZonesManager.SetZoneStatus("EmptyChimney_7", true);
			IZonesManager.SetZoneVisibility("EmptyChimney_7", true);
		}
		else if(frame.eventInfo == "girarVuelta")
		{
			mLogSprite.GetComponent<Renderer>().enabled=true;
			mLogSprite.animationEventDelegate = LogEvents;
			// Together with the Randal clip whose completion also points to LogBackwardFinish,
			// this backward turn makes up the two completions counted there.
			mLogSprite.animationCompleteDelegate = LogBackwardFinish;
			mLogSprite.Play("ChimeneaGirarVuelta");
			mWingSprite.animationEventDelegate = WingEvents;
			mWingSprite.Play("AlaSubir");
			// The dagger zone opened by LogForwardFinish closes again as the log turns back.
			IZonesManager.SetZoneVisibility("DagaCeremonial_7", false);
			IZonesManager.SetZoneStatus("DagaCeremonial_7", false);
		}
		else if(frame.eventInfo == "chicle")		// Hemos escupido el chicle
		{
			SoundReference.Play("RandalEscupe");
			mGum.GetComponent<Renderer>().enabled = true;
			mGum.animationEventDelegate = GumEvents;
			mGum.Play();	
		}
		else if (frame.eventInfo == "comeChicle")	// Masticas antes de engancharlo a la cara
		{
			SoundReference.Play("RandalComeChicle");
		}
		else if (frame.eventInfo == "masticarChicle")
		{
			SoundReference.Play("RandalMascarChicle");
		}
		else if (frame.eventInfo == "finMasticar")
		{
			// Stops the chewing sound started at the masticarChicle tag.
			SoundReference.Stop("RandalMascarChicle");
		}
	}		
	
	/// <summary>
	/// Maps wing frame tags to sounds; any other tag does nothing.
	/// </summary>
	public void WingEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "alaBajar")
		{
			SoundReference.Play("AlaBaja");
			return;
		}
		if(frame.eventInfo == "alaSubir")
		{
			SoundReference.Play("AlaSube");
			return;
		}
	}
	
	public void GumEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "chicleImpacto")
		{
			SoundReference.Play("ChicleSePega");
			return;
		}
	}
	
	public void LogEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "girar")
		{
			SoundReference.Play("MecanismoChimeneaGirar");
			return;
		}
		if(frame.eventInfo == "giroCompletado")
		{
			SoundReference.Play("MecanismoChimeneaFin");
			return;
		}
	}
	
	public void LogForwardFinish(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneVisibility("madero_7", false);
		IZonesManager.SetZoneStatus("madero_7", false);
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);	
		mvIsFirst = false;
		
		// From here NotifyEvent and NotifyDropEvent on this object receive the player's next hook
		// or drop.
		Cursor.SetCursorEventListener(this);

		GameData.SetVariable(kChimneyActive);
		
		// Example: on the first attempt the variable is unset, so the phrase plays and
		// DaggerPhraseEnd runs as its callback; on later attempts DaggerPhraseEnd runs at once.
		if(GameData.IsSetVariable(kChimneyVariable))
		{
			DaggerPhraseEnd();
		}
		else
		{
			mvIsFirst = true;
			GameData.SetVariable(kChimneyVariable);
			AudioSource audio = null;
			DialogAction.ShowPhrase(73411230L, true, true, ref audio, DaggerPhraseEnd);
		}
	}
	
	public void DaggerPhraseEnd()
	{
		// This input layer is popped by NotifyDropEvent, or by NotifyEvent when the hooked zone is
		// not aladeestatua_7.
		InputManager.Push(101);
	}
	
	public void LogBackwardFinish(tk2dAnimatedSprite sprite, int id)
	{
		// Called by both the Randal release clip and the backward log clip, in either order; only
		// the second call runs the teardown.
		mvBackwardAnimationsFinished++;
		if(mvBackwardAnimationsFinished>=2)		// Se sincronizan las animaciones llamando dos veces a este método.
		{
			GameData.UnsetVariable(kChimneyActive);
			mvBackwardAnimationsFinished = 0;
			mRandalSprite.animationCompleteDelegate = null; 
			mRandalSprite.animationEventDelegate =  null;
			CharacterController2D.GetCharacter().SetVisiblity(true);
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			mRandalSprite.GetComponent<Renderer>().enabled = false;
			// The half-second pause and the one-frame yield in WaitForLog come after the character
			// is visible again and before it turns to speak the fail phrase.
			StartCoroutine("WaitForLog");
		}
	}
	
	IEnumerator WaitForLog()
	{
		yield return new WaitForSeconds(0.5f);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, true);
		yield return null;
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, RandalReadyToTalkFail);
	}

	
	public void RandalReadyToTalkFail()
	{
		AudioSource audio = null;
		DialogAction.ShowPhrase(73411186L, true, true, ref audio, FailPhraseSaid);
	}
	
	public void FailPhraseSaid()
	{
		// Undoes StartWing and LogForwardFinish: the listener is removed and the zones return to
		// their state before StartWing, with madero_7 on and the base, empty chimney and dagger
		// zones off.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);
		Cursor.RemoveCursorEventListener();
		mLogSprite.GetComponent<Renderer>().enabled=false;
		IZonesManager.SetZoneStatus("EmptyChimney_7", false);
		IZonesManager.SetZoneVisibility("EmptyChimney_7", false);
		IZonesManager.SetZoneVisibility("madero_7", true);
		IZonesManager.SetZoneStatus("madero_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", false);
	    IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", false);
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", false);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", false);
		mvCallback();		
	}

	// Esto se lanza cuando se hace un gancho hacia un objeto
	public override bool NotifyEvent(InteractiveZone zone,IEvent.EventMode mode)
	{
		base.NotifyEvent(zone, mode);
		// A hook on the statue wing keeps the attempt open and the input layer pushed; any other
		// zone pops it and starts the release, which runs the failure path.
		if(zone.mID != "aladeestatua_7")
		{
			InputManager.Pop();			
			mRandalSprite.Play("RandalSueltaAla");
			mRandalSprite.animationCompleteDelegate = LogBackwardFinish;
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		MobileFeedback.ShowFeedback(IEvent.EventMode.USE, zone.GetHoverPhrase(), 2.0f);
		return true;
	}
	
	public override bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject)
	{
		base.NotifyDropEvent(zone, inventoryObject);
		// Every drop ends the attempt, so the input layer is popped before checking whether it was
		// the right drop.
		InputManager.Pop();
		// Only object 534 dropped on the rotating base solves the puzzle; any other pair fails
		// like a wrong hook.
		if(zone.mID != "BaseGiratoriaChimenea_7" || inventoryObject.mID != 534)
		{
			mRandalSprite.Play("RandalSueltaAla");
			mRandalSprite.animationCompleteDelegate = LogBackwardFinish;
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		else
		{
			Inventory.GetInstance().DropObject(534);
			mRandalSprite.Play("RandalChicle");
			// RandalChicle's frame events reuse RandalBajaAlaEvents for the spit and chew sounds,
			// and its single completion ends the success path with no two-completion count.
			mRandalSprite.animationCompleteDelegate = RandalPuzzleSolved;
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		MobileFeedback.ShowFeedback(IEvent.EventMode.DROP, zone.GetHoverPhrase(), 2.0f);
		return true;
	}
	
	public void RandalPuzzleSolved(tk2dAnimatedSprite sprite, int id)
	{
		// Leaves the dagger open, replaces the rotating base with ChimneyGum_7 and swaps
		// aladeestatua_7 for aladeestatuaAbajo_7, so the original wing zone is no longer active.
		GameData.UnsetVariable(kChimneyActive);
		GameData.SetVariable("PuzleChimeneaDagaCompletado_7");
		CharacterController2D.GetCharacter().SetVisiblity(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		mRandalSprite.GetComponent<Renderer>().enabled=false;
		mGum.GetComponent<Renderer>().enabled=false;
		mLogSprite.GetComponent<Renderer>().enabled=false;
		Cursor.RemoveCursorEventListener();
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", false);
	    IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", false);
		IZonesManager.SetZoneStatus("ChimneyGum_7", true);
		IZonesManager.SetZoneVisibility("ChimneyGum_7", true);
		IZonesManager.SetZoneStatus("aladeestatua_7", false);
		IZonesManager.SetZoneVisibility("aladeestatua_7", false);
		IZonesManager.SetZoneStatus("aladeestatuaAbajo_7", true);
		IZonesManager.SetZoneVisibility("aladeestatuaAbajo_7", true);
		mvCallback();
	}
	
	/// <summary>
	/// Re-enables the dagger zone and touches no other state.
	/// </summary>
	public void GumSuccess()
	{
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);		
	}

}
