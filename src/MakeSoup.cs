/*
 * Lights the kitchen stove under whichever pot zone is active and moves that pot to its heated
 * state. Cold water becomes the hot pot and stock cubes become soup; both freeze the player as a
 * puppet for a phrase and resume the caller once it ends. The contaminated pot turns toxic: a
 * variable is set, an event runs, smoke is shown, and when the event ends the cook is swapped for
 * his coughing version and extra navmesh polygons open before the caller resumes. Only the first
 * active pot in that order is used; with none, the caller resumes at once.
 */
using UnityEngine;

public class MakeSoup : MonoBehaviour {

	public InteractiveZone mColdPot;
	public InteractiveZone mColdPotWithStockCubes;
	public InteractiveZone mHotPot;
	public InteractiveZone mHotPotWithSoup;
	public InteractiveZone mContaminatedPot;
	public InteractiveZone mToxicPot;
	public InteractiveZone mPotFire;
	public InteractiveZone mPotLitFire;
	public InteractiveZone mTurnOnFireButton;

    public int mPotTurnsToToxicEventID;
    public string mToxicEnabledVariableName = string.Empty;

	public tk2dAnimatedSprite 	mBrunoAnimation;

	public tk2dAnimatedSprite 	mBrunoPelandoPatatasAnimation;

	public int 					mKonamiCodePhrase;

	/// <summary>
	/// Indexes of NavMeshStructure polygons that are enabled once the toxic event ends.
	/// </summary>
	public int[]				mNavmeshZonesToEnableIndexes;

	/// <summary>
	/// Set by each Run method and called from whichever path ends the sequence: EndPhraseCallback,
	/// EnableToxicZoneEventEndCallback, or directly when no pot is active.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunTurnOnPotsFire(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

	    if (mColdPot.GetStatus()) {

			// "JailKitchenHeaterFail" is set by FogonMecanismo after a wrong button sequence, so
			// the achievement requires that it never happened.
			if (!GameData.IsSetVariable("JailKitchenHeaterFail")) {
				GameData.SetVariable("Achievement18OK");
				SteamManager.UnlockAchievement(18);
			}

			SoundReference.Play("FogonEncendido");
			SoundReference.Play("AguaHirviendo");

			mColdPot.SetVisibility(false);
			mColdPot.SetStatus(false);
			mHotPot.SetVisibility(true);
			mHotPot.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);

			// The character stays in puppet mode until EndPhraseCallback switches it back.
			CharacterController2D.GetCharacter().FastPuppetSwitch(true,  IEvent.EventMode.NORMAL, null);
			CharacterController2D.GetCharacter().SetStatus(false);

			AudioSource lAudioSource = null;
			DialogAction.ShowPhrase(mKonamiCodePhrase, false, false, ref lAudioSource, EndPhraseCallback, true, true, true, false, 0.1f, true);

			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);
	    } else if (mColdPotWithStockCubes.GetStatus()) {

			if (!GameData.IsSetVariable("JailKitchenHeaterFail") && !GameData.IsSetVariable("Achievement18OK")) {
				GameData.SetVariable("Achievement18OK");
				SteamManager.UnlockAchievement(18);
			}

			SoundReference.Play("FogonEncendido");
			SoundReference.Play("AguaHirviendo");

			mColdPotWithStockCubes.SetVisibility(false);
			mColdPotWithStockCubes.SetStatus(false);
			mHotPotWithSoup.SetVisibility(true);
			mHotPotWithSoup.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);
			
			CharacterController2D.GetCharacter().FastPuppetSwitch(true,  IEvent.EventMode.NORMAL, null);
			CharacterController2D.GetCharacter().SetStatus(false);

			AudioSource lAudioSource = null;
			DialogAction.ShowPhrase(mKonamiCodePhrase, false, false, ref lAudioSource, EndPhraseCallback, true, true, true, false, 0.1f, true);

			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);

	    } else if (mContaminatedPot.GetStatus()) {

			if (!GameData.IsSetVariable("JailKitchenHeaterFail") && !GameData.IsSetVariable("Achievement18OK")) {
				GameData.SetVariable("Achievement18OK");
				SteamManager.UnlockAchievement(18);
			}

			SoundReference.Play("FogonEncendido");
			SoundReference.Play("AguaHirviendo");

			mContaminatedPot.SetVisibility(false);
			mContaminatedPot.SetStatus(false);
			mToxicPot.SetVisibility(true);
			mToxicPot.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);

			// This branch does not show the phrase; the caller resumes from
			// EnableToxicZoneEventEndCallback instead.
			EnableToxicZone();
			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);
			
	    } else {
	        mvCallback();
	    }
	}

	private void EndPhraseCallback() {
		CharacterController2D.GetCharacter().FastPuppetSwitch(false,  IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetStatus(true);
		mvCallback();
	}

	/// <summary>
	/// Entry point for enabling the toxic state directly; the caller resumes when the toxic event
	/// ends.
	/// </summary>
	public void RunEnableToxicZone(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		EnableToxicZone();
	}

	private void EnableToxicZone() {
		GameData.SetVariable(mToxicEnabledVariableName);
		Persistence.GetEvent(mPotTurnsToToxicEventID).ExecuteActions(IEvent.EventMode.NORMAL, EnableToxicZoneEventEndCallback, null);
		SoundReference.Play("ReaccionToxica");

		IZonesManager.SetZoneVisibility("HumoToxico_cocinacarcel", true);
		// The smoke zone's own script is reached by message, so it must define a method named
		// AnimateTransparency.
		IZonesManager.GetIZonesManager().GetZone("HumoToxico_cocinacarcel").transform.SendMessage("AnimateTransparency");
	}

	private void EnableToxicZoneEventEndCallback(bool canceled) {
		mBrunoPelandoPatatasAnimation.Stop();
		IZonesManager.SetZoneVisibility("Bruno - cocinero_Cocina6", false);
		IZonesManager.SetZoneVisibility("BrunoToser_Cocina", true);
		mBrunoAnimation.GetComponent<Renderer>().enabled = true;
		// Attaching the delegate here lets the cough sounds follow the animation frames.
		mBrunoAnimation.animationEventDelegate = BrunoAnimationEvents;
		mBrunoAnimation.Play();

		for (int items = 0; items < mNavmeshZonesToEnableIndexes.Length; items++) {
			NavMeshStructure.SetPolygonStatus(mNavmeshZonesToEnableIndexes[items], true);
		}

		mvCallback();
	}

	public void BrunoAnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		
		if (frame.eventInfo == "toser1") {
			SoundReference.Play("BrunoTos1");
		} else if (frame.eventInfo == "toser2") {
			SoundReference.Play("BrunoTos2");
		} else if (frame.eventInfo == "toser3") {
			SoundReference.Play("BrunoTos3");
		}
		
	}

}
