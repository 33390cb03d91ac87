/*
 * Runs the scripted animation sequences of one scene, each started by a public method that
 * receives MessageParameters and usually stores its mCallback in one of three shared fields. A
 * started sequence plays a tk2d sprite clip or a coroutine. Frame-event delegates mostly play
 * sound cues, while completion delegates hide the sprite, toggle interactive zones through
 * IZonesManager, restore the character and finally invoke the stored callback. Three coroutines
 * share one voice-over pattern: fade the screen to black, ramp the alpha of mText in, hold it,
 * ramp it out, then fade back in. The callback fields are overwritten on every start, so a
 * sequence must end before another one using the same field begins, or the first caller's callback
 * is lost.
 */
using UnityEngine;
using System.Collections;
using MessageInfo;

public class HoleAnimations : MonoBehaviour {
	/// <summary>
	/// Event run by RunCheckHoleObjectsGained once both inventory objects are held; its completion
	/// starts the voice-over.
	/// </summary>
	public int mRandalHasAllObjectsFinishEventID=0;
	/// <summary>
	/// Event run after the voice-over has faded back in; its completion sets the level variable and
	/// changes level.
	/// </summary>
	public int mHoleFinishEventID=0;
	public int mVoiceOverPhraseID;
	/// <summary>
	/// Checked together with mSoapInventoryObjectID: both must be held for the ending to run.
	/// </summary>
	public int mBallInventoryObjectID=0;
	public int mSoapInventoryObjectID=0;
	public float mFadeOutTime;			// Para voz en over
	public float mFadeInTime;			// Para voz en over
	/// <summary>
	/// Used as the duration of both SecondaryCamera fades, and also as the wait after FadeIn before
	/// the voice-over coroutines continue.
	/// </summary>
	public float mFadeLength=0.6f;			// Para fundido a negro anterior a voz en over
	public float mTextDuration=4f;			// Para voz en over
	public float mTextStartTime=1.1f;		// Para voz en over
	/// <summary>
	/// Alpha units per second for the text ramps; at the default 2, each ramp from 0 to 1 or back
	/// takes about half a second.
	/// </summary>
	public float mTextFadeSpeed=2f;			// Para voz en over
	public float mAfterTextTime=0.8f;		// Para voz en over
	/// <summary>
	/// Shared by all three voice-over coroutines, which set its text and alpha, so two of them
	/// running at once would overwrite each other.
	/// </summary>
	public tk2dTextMesh mText;

	// Cortinilla voz en over 48 h
	public int m48hPhraseID=64510203;

	// Trampilla puerta
	public tk2dAnimatedSprite mTrampillaAnimation;
	/// <summary>
	/// Shown when the trapdoor finishes opening and hidden when it finishes closing.
	/// </summary>
	public tk2dSprite mMirillaSombra;
	/// <summary>
	/// Delay in seconds before AbrirTrampilla2 plays the opening clip.
	/// </summary>
	public float mTiempoSombraMirilla=2f;

	// RandalPelota
	public tk2dAnimatedSprite mRandalPelota;

	// StuckTowel
	public InteractiveZone[] mEstadosPared;
	/// <summary>
	/// Enabled together when WallStep moves the wall into its last state.
	/// </summary>
	public InteractiveZone[] mActivosFinalPared;
	public int mBallBreakPhraseID=64511354;

	// Esponjita
	public tk2dAnimatedSprite mEsponjaTrampilla;
	public tk2dAnimatedSprite mEsponjaPared;

	// RandalTuerka
	public tk2dAnimatedSprite mRandalTuerka;
	public tk2dAnimatedSprite mVapor;
	public tk2dAnimatedSprite mVapor2;
	public tk2dAnimatedSprite mRataAnimada;

	// RandalSientaLevanta
	public tk2dAnimatedSprite mRandalSientaLevanta;

	// EntraPelota
	public tk2dAnimatedSprite mPelotaAnim;

	// JabonEntraPuerta
	public tk2dAnimatedSprite mJabonAnim;

	private Vector2 mvPhraseData;
	/// <summary>
	/// Used by most sequences, so only one of them can be pending at a time.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Used only by the trapdoor methods, so opening or closing the trapdoor does not overwrite
	/// mvCallback.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback2;
	/// <summary>
	/// Used only by the soap sequence, which ends with a pick-up animation.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback3;

// -----------------------------------------
// Bola y jaboncito

	public void RunCheckHoleObjectsGained(MessageParameters parameters) {
		// Stored first because both branches end by calling it: at once if either object is
		// missing, or at the end of the event, voice-over and finish-event chain.
		mvCallback=parameters.mCallback;
		if(Inventory.GetInstance().GotObject(mBallInventoryObjectID) && Inventory.GetInstance().GotObject(mSoapInventoryObjectID)) {
			// The character leaves puppet mode and is enabled before the ending event runs.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
			CharacterController2D.GetCharacter().SetStatus(true);
			// Its completion calls HoleEndEventCallback, which starts the voice-over whether or
			// not the event was canceled.
			Persistence.GetEvent(mRandalHasAllObjectsFinishEventID).ExecuteActions(IEvent.EventMode.NORMAL,HoleEndEventCallback);
		} else {
			mvCallback();
		}
	}

	public void HoleEndEventCallback(bool canceled) {
		// Started by name, so the string must match the coroutine method's name exactly.
		StartCoroutine("WaitVoiceOver");
	}

	System.Collections.IEnumerator WaitVoiceOver() {
		XMLTextReader.Phrase ph=XMLTextReader.GetPhrase(mVoiceOverPhraseID);
		if(ph==null) {
			Debug.Log("Phrase not found");
		}

		mText.text=ph.mText;
		// Reading Renderer.material gives this renderer its own material instance, so the alpha
		// changes below affect only this text.
		Material m=mText.GetComponent<Renderer>().material;
		// Starts fully transparent so the text can fade in after the screen goes black.
		Color c=Color.white;
		c.a=0.0f;
		m.color=c;
		// Commit applies the new text to the tk2d mesh before it is shown.
		mText.Commit();

		mText.GetComponent<Renderer>().enabled=true;
		// The screen fades to black while the text is still invisible; the text starts ramping in
		// after mTextStartTime (1.1 s by default).
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);

		// Alpha grows by deltaTime times mTextFadeSpeed each frame and can overshoot 1, hence the
		// clamp after the loop; at 60 fps and speed 2 that is about 0.033 per frame, about 30
		// frames.
		while(c.a<1f) {
			c.a+=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=1f;
		m.color=c;
	
		// Text stays fully visible for mTextDuration, 4 s by default.
		yield return new WaitForSeconds(mTextDuration);

		while(c.a>0f) {
			c.a-=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=0f;
		m.color=c;
		// Renderer is turned off only once alpha is back to 0.
		mText.GetComponent<Renderer>().enabled=false;
		yield return new WaitForSeconds(mAfterTextTime);
		
		// With the defaults the whole voice-over lasts about 1.1 + 0.5 + 4 + 0.5 + 0.8 + 0.6 = 7.5
		// s before the finish event runs.
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		yield return new WaitForSeconds(mFadeLength);

		// Fin con lanzamiento de evento
		Persistence.GetEvent(mHoleFinishEventID).ExecuteActions(IEvent.EventMode.NORMAL,HoleFinishEndEventCallback);
	}

	public void HoleFinishEndEventCallback(bool canceled) {
		// The variable is set and the stored callback runs before the level change is requested.
		GameData.SetVariable("AgujeroCompletado_6");
		mvCallback();
		GameData.ChangeLevel("CarcelPatioA_6",false,null);
	}

// -----------------------------------------
// Tuka de la tuerca
	public void GolpearTuerca(MessageParameters parameters) {
		// Invoked only from RataComplete, at the end of the rat animation.
		mvCallback=parameters.mCallback;
		
		// SECUENCIA
		// RANDAL SALE
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mRandalTuerka.gameObject.SetActive(true);
		mRandalTuerka.GetComponent<Renderer>().enabled=true;
		// Delegates are assigned before Play so the clip's first frame events and its completion
		// reach this class.
		mRandalTuerka.animationCompleteDelegate=RandalTuerkaComplete; 
		mRandalTuerka.animationEventDelegate=RandalTuerkaEvents;
		mRandalTuerka.Play();
		
		// The nut zone is turned off at once so it cannot be used again while the sequence plays.
		IZonesManager.SetZoneVisibility("tuercaAgujero",false);
		IZonesManager.SetZoneStatus("tuercaAgujero",false);
	}

	public void RandalTuerkaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		// This frame starts the two steam clips and the rat clip in parallel; the rat's completion
		// is what ends the sequence.
		if(frame.eventInfo=="tuerkaFuera") {
			// Sonido de salido de la tuerca
		SoundReference.Play("TuercaSaleDisparada",null);
			
			mVapor.gameObject.SetActive(true);
			mVapor.GetComponent<Renderer>().enabled=true;
			// Only the first steam sprite gets an event delegate, whose "finVapor" frame stops the
			// "Vapor" sound started here.
			mVapor.animationEventDelegate=VaporEvents;
			mVapor.animationCompleteDelegate=VaporComplete;

			// Sonido del vapor
			SoundReference.Play("Vapor",null);

			mVapor.Play();
			
			mVapor2.gameObject.SetActive(true);
			// Both steam sprites share VaporComplete, which acts on its sprite argument rather
			// than on a field.
			mVapor2.animationCompleteDelegate=VaporComplete;
			mVapor2.GetComponent<Renderer>().enabled=true;
			
			SoundReference.Play("VaporQuema");
			mVapor2.Play();
			
			mRataAnimada.gameObject.SetActive(true);
			mRataAnimada.GetComponent<Renderer>().enabled=true;
			mRataAnimada.animationEventDelegate=RataEvents;
			mRataAnimada.animationCompleteDelegate=RataComplete;
			mRataAnimada.Play();
			
			// The hole zone is disabled for as long as the steam and rat play.
			IZonesManager.SetZoneStatus("agujeroAgujero",false);
			IZonesManager.SetZoneVisibility("agujeroAgujero",false);
		} else if(frame.eventInfo=="palancazo1"){
			SoundReference.Play("PalancaTuberia");
		} else if(frame.eventInfo=="palancazo2"){
			SoundReference.Play("PalancaTuberia");
		} else if(frame.eventInfo=="esfuerzoRandal"){
			SoundReference.Play("RandalSeEsfuerza");
		} else if(frame.eventInfo=="palancazo3"){
			SoundReference.Play("PalancaTuberia");
		} else if(frame.eventInfo=="palancazo4"){
			SoundReference.Play("PalancaTuberia");
		} else if(frame.eventInfo=="reboteTuerca1"){
			SoundReference.Play("ReboteTuerca");
		} else if(frame.eventInfo=="reboteTuerca2"){
			SoundReference.Play("ReboteTuerca");
		} else if(frame.eventInfo=="RandalSeGuardaPalanca"){
			SoundReference.Play("RandalGuardaPalanca");
		}
	}

	public void VaporEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo=="finVapor"){
			SoundReference.Stop("Vapor");
		}
	}

	public void RataEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo=="rataSeMuere") {
			SoundReference.Play("RataMuere");
		} else if(frame.eventInfo=="golpeRata") {
			SoundReference.Play("RataGolpeSuelo");
		}
	}

	/// <summary>
	/// Ends the nut sequence; runs independently of RandalTuerkaComplete, so which of the two runs
	/// first depends on the clip lengths.
	/// </summary>
	public void RataComplete(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneStatus("rataAgujero",true);
		IZonesManager.SetZoneVisibility("rataAgujero",true);
		
		mRataAnimada.GetComponent<Renderer>().enabled=false;
		mRataAnimada.gameObject.SetActive(false);
		
		mvCallback();
	}
	
	public void VaporComplete(tk2dAnimatedSprite sprite, int id) {
		// Uses the sprite argument so one handler can hide either steam sprite.
		sprite.GetComponent<Renderer>().enabled=false;
		sprite.gameObject.SetActive(false);
	}
	
	public void RandalTuerkaComplete(tk2dAnimatedSprite sprite, int id) {
		// Restores the real character but does not call the stored callback.
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalTuerka.GetComponent<Renderer>().enabled=false;
		mRandalTuerka.gameObject.SetActive(false);
	}
	
// -----------------------------------------
// Toalla y 48h

	public void Cortinilla0(MessageParameters parameters) {
		// Sequence: sit clip, 48 h voice-over with zone swaps, stand clip, a 0.8 s wait, event
		// 7011154, then the stored callback.
		mvCallback=parameters.mCallback;
		
		// SECUENCIA
		// FUNDIDO Y AUTOMÁTICAS
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalSientaLevanta.gameObject.SetActive(true);
		mRandalSientaLevanta.GetComponent<Renderer>().enabled=true;
		mRandalSientaLevanta.animationEventDelegate=RandalSentadoEvent;
		mRandalSientaLevanta.animationCompleteDelegate=RandalSentado;
		// Plays the "Sentarse" clip; its completion RandalSentado starts the voice-over coroutine.
		mRandalSientaLevanta.Play("Sentarse");
	}

	public void RandalSentadoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo=="seSienta"){
			SoundReference.Play("RandalSeSienta");
		}
	}

	public void RandalSentado(tk2dAnimatedSprite sprite, int id) {
		StartCoroutine("Wait48hVoiceOver");
	}

	/// <summary>
	/// Same voice-over as WaitVoiceOver, but uses m48hPhraseID and changes the scene after the text
	/// is gone while the screen is still black.
	/// </summary>
	System.Collections.IEnumerator Wait48hVoiceOver() {
		XMLTextReader.Phrase ph=XMLTextReader.GetPhrase(m48hPhraseID);
		if(ph==null) {
			Debug.Log("Phrase not found");
		}
		
		mText.text=ph.mText;
		Material m=mText.GetComponent<Renderer>().material;
		Color c=Color.white;
		c.a=0.0f;
		m.color=c;
		mText.Commit();
		
		mText.GetComponent<Renderer>().enabled=true;
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);
		
		while(c.a<1f) {
			c.a+=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=1f;
		m.color=c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		while(c.a>0f) {
			c.a-=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=0f;
		m.color=c;
		mText.GetComponent<Renderer>().enabled=false;
		
		// Object 686 is dropped and the hole and bucket zones are swapped before the fade back in,
		// so the change is not seen happening.
		Inventory.GetInstance().DropObject(686);
		IZonesManager.SetZoneVisibility("agujerodesahabitadoAgujero",true);
		IZonesManager.SetZoneStatus("agujerodesahabitadoAgujero",true);

		IZonesManager.SetZoneVisibility("agujeroAgujero",false);
		IZonesManager.SetZoneStatus("agujeroAgujero",false);
		
		IZonesManager.SetZoneVisibility("cuboputrefactoAgujero",true);
		IZonesManager.SetZoneStatus("cuboputrefactoAgujero",true);
		IZonesManager.SetZoneVisibility("cuboconaguaAgujero",false);
		IZonesManager.SetZoneStatus("cuboconaguaAgujero",false);
		IZonesManager.SetZoneVisibility("cuboputrefactoAgujeroMoscas",true);
		IZonesManager.SetZoneStatus("cuboputrefactoAgujeroMoscas",true);


		yield return new WaitForSeconds(mAfterTextTime);
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		yield return new WaitForSeconds(mFadeLength);

		// Sonido de moscas
		SoundReference.Play("Moscas");
		// Levantandose

		mRandalSientaLevanta.Play("Levantarse");
		// Replaces the sit delegates; if RandalSentado stayed as the completion delegate, the end
		// of the stand clip would restart the voice-over.
		mRandalSientaLevanta.animationEventDelegate=RandalLevantadoEvent;
		mRandalSientaLevanta.animationCompleteDelegate=RandalLevantado;
	}

	public void RandalLevantadoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo=="seLevanta"){
			SoundReference.Play("RandalSeLevanta");
		}
	}

	public void RandalLevantado(tk2dAnimatedSprite sprite, int id) {
		// The stand sprite is hidden and the character's renderer turned back on before the
		// closing event.
		mRandalSientaLevanta.GetComponent<Renderer>().enabled=false;
		mRandalSientaLevanta.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		StartCoroutine("Wait48H2");
	}

	System.Collections.IEnumerator Wait48H2() {
		// Turns the character to back-right, then waits 0.8 s before event 7011154 runs.
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT,true);
		yield return new WaitForSeconds(0.8f);
		Persistence.GetEvent(7011154).ExecuteActions(IEvent.EventMode.NORMAL,Finish48hEvent);
	}

	public void Finish48hEvent(bool cancelled) {
		// Leaves puppet mode before returning control through the stored callback.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
		mvCallback();
	}

// -----------------------------------------
// PelotaRandalIdaYVuelta

	public void AbrirTrampilla(MessageParameters parameters) {
		mvCallback2=parameters.mCallback;
		// On completion TrampillaAbierta shows the peephole shadow and calls mvCallback2.
		mTrampillaAnimation.animationCompleteDelegate=TrampillaAbierta;
		mTrampillaAnimation.Play("TrampillaAbrir");

		SoundReference.Play("VentanillaAbrirCerrar");
	}

	public void TrampillaAbierta(tk2dAnimatedSprite sprite, int id) {
		mMirillaSombra.GetComponent<Renderer>().enabled=true;
		mvCallback2();
	}

	public void AbrirTrampilla2(MessageParameters parameters) {
		mvCallback2=parameters.mCallback;
		// Stores the callback now but plays the opening clip only after mTiempoSombraMirilla
		// seconds (2 s by default).
		StartCoroutine("TrampillaWaitSeconds");
	}

	System.Collections.IEnumerator TrampillaWaitSeconds() {
		yield return new WaitForSeconds(mTiempoSombraMirilla);
		mTrampillaAnimation.animationCompleteDelegate=TrampillaAbierta;
		mTrampillaAnimation.Play("TrampillaAbrir");
		
		SoundReference.Play("VentanillaAbrirCerrar");
	}

	public void CerrarTrampilla(MessageParameters parameters) {
		mvCallback2=parameters.mCallback;
		// On completion TrampillaCerrada hides the peephole shadow and calls mvCallback2.
		mTrampillaAnimation.animationCompleteDelegate=TrampillaCerrada;
		mTrampillaAnimation.Play("TrampillaCerrar");

		// Sonido de cari abriendo mirilla
		SoundReference.Play("VentanillaAbrirCerrar");
	}

	public void TrampillaCerrada(tk2dAnimatedSprite sprite, int id) {
		mMirillaSombra.GetComponent<Renderer>().enabled=false;
		mvCallback2();
	}

	public void BotarPelota(MessageParameters parameters) {
		// Forwards to BotarPelota3, which holds the whole ball sequence.
		BotarPelota3(parameters);
	}
	
	public void BotarEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		// "jodePared" moves the wall one state forward; "fadeOut" starts WaitFadedWallBreak, which
		// moves it again and plays the second clip. All other events only play sounds.
		if(frame.eventInfo=="jodePared") {
			WallStep();
		} else if(frame.eventInfo=="fadeOut") {
			SoundReference.Play("BolaGolpePared");
			StartCoroutine("WaitFadedWallBreak");
		} else if(frame.eventInfo=="seSienta") {
			SoundReference.Play("RandalSeSienta");
		} else if(frame.eventInfo=="lanzarBola") {
			SoundReference.Play("LanzarPelota");
		} else if(frame.eventInfo=="rebote") {
			SoundReference.Play("BolaGolpePared");
		} else if(frame.eventInfo=="recuperaBola") {
			SoundReference.Play("RandalRecuperaPelota");
		} else if(frame.eventInfo=="lanzarBola2") {
			SoundReference.Play("LanzarPelota");
		} else if(frame.eventInfo=="rebote2") {
			SoundReference.Play("BolaGolpePared");
		} else if(frame.eventInfo=="recuperaBola2") {
			SoundReference.Play("RandalRecuperaPelota");
		} else if(frame.eventInfo=="lanzarBola3") {
			SoundReference.Play("LanzarPelota");
		} else if(frame.eventInfo=="recuperaBola3") {
			SoundReference.Play("RandalRecuperaPelota");
		} else if(frame.eventInfo=="lanzarBola4") {
			SoundReference.Play("LanzarPelota");
		} else if(frame.eventInfo=="rebote3") {
			SoundReference.Play("BolaGolpePared");
		} else if(frame.eventInfo=="recuperaBola4") {
			SoundReference.Play("RandalRecuperaPelota");
		} else if(frame.eventInfo=="lanzarBola5") {
			SoundReference.Play("LanzarPelota");
		} else if(frame.eventInfo=="rebote4") {
			SoundReference.Play("BolaGolpePared");
		} else if(frame.eventInfo=="seLevanta") {
			SoundReference.Play("RandalSeLevanta");
		}else if(frame.eventInfo=="pelotaReboteSuelo") {
			SoundReference.Play("PelotaReboteSuelo");
		}else if(frame.eventInfo=="pelotaReboteSuelo2") {
			SoundReference.Play("PelotaReboteSuelo");
		}else if(frame.eventInfo=="pelotaReboteSuelo3") {
			SoundReference.Play("PelotaReboteSuelo");
		}else if(frame.eventInfo=="pelotaReboteSuelo4") {
			SoundReference.Play("PelotaReboteSuelo");
		}else if(frame.eventInfo=="pelotaReboteSuelo5") {
			SoundReference.Play("PelotaReboteSuelo");
		}
	}

	void WallStep() {
		// The loop leaves i at the first active state, or at Length when none is active, in which
		// case nothing changes.
		int i;
		for(i=0;i<mEstadosPared.Length;++i) {
			if(mEstadosPared[i].GetStatus()) {
				break;
			}
		}
		// Only advances while a later state exists. With 4 states and index 2 active: 2 is turned
		// off, 3 turned on, and since 2 >= 2 the final zones are enabled and the crack sound
		// plays; with index 3 active nothing happens.
		if(i<mEstadosPared.Length-1) {
			mEstadosPared[i].SetStatus(false);
			mEstadosPared[i].SetVisibility(false);
			mEstadosPared[i+1].SetStatus(true);
			mEstadosPared[i+1].SetVisibility(true);
			if(i>=mEstadosPared.Length-2) {
				// Final
				for(int j=0;j<mActivosFinalPared.Length;++j) {
					mActivosFinalPared[j].SetStatus(true);
					mActivosFinalPared[j].SetVisibility(true);
				}
				SoundReference.Play("ParedAgrietandose");
			}	

		}
	}
	
	public void BotarEnd(tk2dAnimatedSprite sprite, int id) {
		// Pops the input state pushed by BotarPelota3.
		InputManager.Pop();

		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalPelota.GetComponent<Renderer>().enabled=false;
		mRandalPelota.gameObject.SetActive(false);
		// Called only at the end of the second clip, "LanzarPelota1".
		mvCallback();
	}
	
	public void BotarPelota3(MessageParameters parameters) {
		mvCallback=parameters.mCallback;
		// Pushes input state 1 for the whole ball sequence; BotarEnd pops it.
		InputManager.Push(1);
	
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mRandalPelota.gameObject.SetActive(true);
		mRandalPelota.GetComponent<Renderer>().enabled=true;
		// No completion delegate on the first clip: the sequence goes on from its "fadeOut" frame
		// event, not from its end.
		mRandalPelota.animationCompleteDelegate=null;
		mRandalPelota.animationEventDelegate=BotarEvents;

		mRandalPelota.Play("LanzarPelota0");
	}

	/// <summary>
	/// Same voice-over pattern, using mBallBreakPhraseID, with one extra WallStep once the screen
	/// is black.
	/// </summary>
	System.Collections.IEnumerator WaitFadedWallBreak() {
		XMLTextReader.Phrase ph=XMLTextReader.GetPhrase(mBallBreakPhraseID);
		if(ph==null) {
			Debug.Log("Phrase not found");
		}
		
		mText.text=ph.mText;
		Material m=mText.GetComponent<Renderer>().material;
		Color c=Color.white;
		c.a=0.0f;
		m.color=c;
		mText.Commit();
		
		mText.GetComponent<Renderer>().enabled=true;
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);
		// This wall step happens while the screen is black and the text is about to appear.
		WallStep();
		while(c.a<1f) {
			c.a+=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=1f;
		m.color=c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		while(c.a>0f) {
			c.a-=Time.deltaTime*mTextFadeSpeed;
			m.color=c;
			yield return null;
		}
		c.a=0f;
		m.color=c;
		mText.GetComponent<Renderer>().enabled=false;
		yield return new WaitForSeconds(mAfterTextTime);
		
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		// Reactivates the sprite's game object if it was deactivated during the fade.
		if(!mRandalPelota.gameObject.activeSelf) {
			mRandalPelota.gameObject.SetActive(true);
		}
		// The second clip now ends the sequence through BotarEnd; events are still routed to
		// BotarEvents.
		mRandalPelota.animationCompleteDelegate=BotarEnd; 
		mRandalPelota.animationEventDelegate=BotarEvents;
		mRandalPelota.Play("LanzarPelota1");
		yield return new WaitForSeconds(mFadeLength);
	}

// -----------------------------------------
// EntraPelota

	public void EntraPelota(MessageParameters parameters) {
		mvCallback=parameters.mCallback;
		// Only the renderer is enabled; the game object's active state is left as it is.
		mPelotaAnim.GetComponent<Renderer>().enabled=true;
		mPelotaAnim.animationEventDelegate=EntraPelotaEvent;
		mPelotaAnim.animationCompleteDelegate=EntraPelotaFinish;
		mPelotaAnim.Play();
	}

	public void EntraPelotaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo.Equals("rebotePelota1")) {
			SoundReference.Play("BolaEntraPuerta");
		} else if(frame.eventInfo.Equals("rebotePelota2")) {
			SoundReference.Play("BolaEntraPuerta");
		}
	}

	public void EntraPelotaFinish(tk2dAnimatedSprite sprite, int id) {
		mPelotaAnim.GetComponent<Renderer>().enabled=false;
		IZonesManager.SetZoneVisibility("PelotaAgujero_6",true);
		IZonesManager.SetZoneStatus("PelotaAgujero_6",true);
		// Copied to a local so the field can be cleared before the call.
		MultiplexedAnimation.Callback callback = mvCallback;
		// Cleared before the call so a second completion cannot invoke the callback again.
		mvCallback=null;
		callback();
	}

// -----------------------------------------
// Esponjita

	public void EsponjaTrampilla(MessageParameters parameters) {
		mvCallback=parameters.mCallback;
		// The character is hidden while the sponge-on-trapdoor sprite plays in its place.
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mEsponjaTrampilla.gameObject.SetActive(true);
		mEsponjaTrampilla.GetComponent<Renderer>().enabled=true;
		mEsponjaTrampilla.animationEventDelegate=EsponjaEvent;
		mEsponjaTrampilla.animationCompleteDelegate=EsponjaFinished;
		mEsponjaTrampilla.Play();
	}

	public void EsponjaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		// The smear sound starts and stops on the clip's own frame events.
		if(frame.eventInfo=="manchaPuerta") {
			SoundReference.Play("EnsuciarPuerta");
		} else if(frame.eventInfo=="finManchaPuerta") {
			SoundReference.Stop("EnsuciarPuerta");
		}
	}

	public void EsponjaFinished(tk2dAnimatedSprite sprite, int id) {
		// Shows the stain zone; its status is not changed here.
		IZonesManager.SetZoneVisibility("manchaMirilla6",true);
		mEsponjaTrampilla.GetComponent<Renderer>().enabled=false;
		mEsponjaTrampilla.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
	}

// -----------------------------------------
// JabonEntraPuerta

	public void EntraJabon(MessageParameters parameters) {
		// Stored in mvCallback3, which is cleared and invoked in JabonPicked after the pick-up.
		mvCallback3=parameters.mCallback;
		mJabonAnim.GetComponent<Renderer>().enabled=true;
		// No event delegate is set; the only sound plays once, right after Play.
		mJabonAnim.animationCompleteDelegate=EntraJabonFinish;
		mJabonAnim.Play();
		SoundReference.Play("JabonEntraPuertaVe");
	}

	public void EntraJabonFinish(tk2dAnimatedSprite sprite, int id) {
		// Sets the variable as soon as the clip ends, then leaves puppet mode so PickUp can play
		// with JabonPicked as its completion and JabonPickSound as its sound hook.
		GameData.SetVariable("543_Picked");
		CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP, JabonPicked, JabonPickSound);
	}

	public void JabonPicked() {
		mJabonAnim.GetComponent<Renderer>().enabled=false;
		// Object 543 goes to the inventory and the character returns to puppet mode before the
		// stored callback runs.
		Inventory.GetInstance().CarryObject(543,null);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		MultiplexedAnimation.Callback callback = mvCallback3;
		mvCallback3=null;
		callback();
	}

	public void JabonPickSound() {
		SoundReference.Play("Coger");
	}

// -----------------------------------------
// Estela Limpia Pared

	public void LimpiarPared(MessageParameters parameters) {
		mvCallback=parameters.mCallback;
		// The character is hidden while the wall-cleaning sprite plays in its place.
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mEsponjaPared.gameObject.SetActive(true);
		mEsponjaPared.GetComponent<Renderer>().enabled=true;
		mEsponjaPared.animationCompleteDelegate=ParedFinished;
		mEsponjaPared.animationEventDelegate=ParedEvent;
		mEsponjaPared.Play();
	}

	public void ParedFinished(tk2dAnimatedSprite sprite, int id) {
		// The zone may already be hidden by the "aparecenLetras" frame event; hiding it again here
		// does no harm.
		IZonesManager.SetZoneVisibility("paredmugrientaAgujero",false);
		mEsponjaPared.GetComponent<Renderer>().enabled=false;
		mEsponjaPared.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
	}

	public void ParedEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		// "limpiar" starts the cleaning sound and "aparecenLetras" stops it and hides the
		// dirty-wall zone.
		if(frame.eventInfo=="aparecenLetras"){
			SoundReference.Stop("LimpiarPared");
			IZonesManager.SetZoneVisibility("paredmugrientaAgujero",false);
		} else if(frame.eventInfo.Equals("limpiar")) {
			SoundReference.Play("LimpiarPared");
		}
	}

// -----------------------------------

	public void EstableceVariableJabon(MessageParameters parameters) {
		// The callback runs before the variable is set, so anything it does synchronously does not
		// yet see "543_Picked".
		parameters.mCallback();
		GameData.SetVariable("543_Picked");
	}

}
