/*
 * Runs a scene's cinematics through message handlers that each take MessageParameters. One handler
 * walks Mel to the thief and loops a conversation until CancelPending stops all coroutines.
 * BolaFloja and SecuenciaLatas keep the caller's callback in mvCallback and wait for
 * mRelojCinematicas.Lock(). Each then chains sprite completion and event delegates and calls back
 * at the end of its chain: in LooseBallComplete for BolaFloja and in MelAnimComplete for
 * SecuenciaLatas. CheckHumoReloj restores the smoke and clock zones from game variables. The
 * variable CanyonazoFinished, set at the end of SecuenciaLatas, marks the scene as resolved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class TiendaEmpenyos_2 : MonoBehaviour {	
	// Conversation variables
	public int mConversationStart = 2152058;
	/// <summary>
	/// This is the inclusive last phrase id. Each round plays every id from mConversationStart
	/// through this one in order; with the defaults that is 2152069 - 2152058 + 1 = 12 phrases.
	/// </summary>
	public int mConversationEnd = 2152069;
	/// <summary>
	/// Gives the pause in seconds between conversation rounds, drawn from x to y.
	/// </summary>
	public Vector2 mRandomWaitRange = new Vector2(2.0f, 4.0f);
	/// <summary>
	/// Holds the id of the next phrase to show. It is reset to mConversationStart when the handler
	/// runs and after each round.
	/// </summary>
	private int mvCurrentPhrase;
	/// <summary>
	/// DialogAction.ShowPhrase fills this through its ref argument. CancelPending treats null as
	/// "nothing spoken" and only calls back.
	/// </summary>
	private AudioSource mvAudioSource;
	/// <summary>
	/// Holds the text UI id returned for the last phrase; -1 means there is none to hide.
	/// </summary>
	private int mvLastTextUI = -1;

	// Animaciones
	public tk2dAnimatedSprite mRandalBall;
	public tk2dAnimatedSprite mRandalReaction;
	public tk2dAnimatedSprite mMelReaction;
	public tk2dAnimatedSprite mClock;
	public tk2dAnimatedSprite mBall;
	public tk2dAnimatedSprite mLooseBall;
	public tk2dSprite mStaticBall;
	public tk2dAnimatedSprite mPyramid;
	
	// Script de animaciones tienda empenyos
	public AnimacionesTiendaEmpenyos mAnimacionesTienda;
	
	// Parches
	public tk2dSprite mParche;
	public tk2dSprite mParche3;
	public tk2dSprite mParche4;

	// Reloj
	public tk2dAnimatedSprite mRelojAnimation;

	// Humo reloj
	public tk2dAnimatedSprite mHumoReloj;
	public tk2dAnimatedSprite mHumoReloj2;
	public InteractiveZone mHumoRelojObject1;
	public InteractiveZone mHumoRelojObject2;

	/// <summary>
	/// The character walks here after placing a ball; OnDrawGizmosSelected marks it in the editor.
	/// </summary>
	public Vector3 mDestination = Vector3.zero;
	
	public RelojCinematicas mRelojCinematicas;

	private MultiplexedAnimation.Callback mvCallback;
	private MultiplexedAnimation.Callback mvCallback2;

	/// <summary>
	/// If MelLadronLoop_2 is already set, the approach is skipped and talking starts at once.
	/// Otherwise the character walks to a fixed point while MelLadronCoroutine runs in parallel,
	/// and MovementCallback starts the conversation when the approach ends.
	/// </summary>
	public void RunMelAndThiefAutomaticConversation(MessageInfo.MessageParameters parameters){
		mvCurrentPhrase = mConversationStart;
		if(GameData.IsSetVariable("MelLadronLoop_2")){
			MovementCallback();
		}
		else{
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(136.3f, -145.8f, 0), false, false, LookToPosition);
			StartCoroutine("MelLadronCoroutine");
		}
	}
	
	public void LookToPosition(bool canceled){
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
	}
	
	public void CancelPending(MessageInfo.MessageParameters parameters){
		// Stops the conversation loop and any clock wait; the rest only runs if a phrase has been
		// spoken, and the caller's callback is invoked in either case.
		StopAllCoroutines();
		if(mvAudioSource == null){
			parameters.mCallback();
			return;
		}
		
		mvAudioSource.Stop();
		if(mvAudioSource.GetComponentInChildren<MouthControl>() != null){
			mvAudioSource.GetComponentInChildren<MouthControl>().Cancel();
		}
		
		// Hides the text of the last phrase shown, so no line stays on screen after the stop.
		TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false);
		
		GameData.StopNonSkippableCallbacks();
		
		// Clearing both sends a repeated cancel down the early path above.
		mvAudioSource = null;
		mvLastTextUI = -1;
		parameters.mCallback();
	}
	
	IEnumerator MelLadronCoroutine(){
		// Sets the loop marker before the approach; MelAnimComplete unsets it at the end of the
		// cans sequence.
		GameData.SetVariable("loopMelLadron_2");
		yield return new WaitForSeconds(1.5f);
		
		mAnimacionesTienda.LadronAcercarse(new MessageInfo.MessageParameters(null, MovementCallback));
	}
	
	// Método que indica que Mel se ha acercado hasta el ladrón y comienza a hablar
	public void MovementCallback(){
		// Only the first arrival sets the flag and passes the thief zone's current transform
		// position to SetPosition. Later runs go straight to the area and input changes.
		if(!GameData.IsSetVariable("MelLadronLoop_2")){
			GameData.SetVariable("MelLadronLoop_2");
			InteractiveZone ladron = IZonesManager.GetIZonesManager().GetZone("Ladron_2");
			ladron.SetPosition(ladron.transform.position);
		}
		
		// Forbidden area 0 is turned off and area 1 on; WaitForClock2 turns area 0 back on.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, false);
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(1, true);
		InputManager.FreeLock();
		StartCoroutine("Conversation");
	}
	
	IEnumerator Conversation(){
		yield return new WaitForSeconds(2.0f);
		// A sequence callback still pending at this point is taken and cleared before it is
		// invoked. If the callback stores a new one, it is not wiped.
		if(mvCallback != null){
			MultiplexedAnimation.Callback callback = mvCallback;
			mvCallback = null;
			callback();
		}
		
		Vector2 phraseParams = Vector2.zero;
		while(true){ // Indefinido
		
			// Código de la conversación
			while(mvCurrentPhrase <= mConversationEnd){
				// Se ha de parar antes de empezar
				if(mvLastTextUI != -1){
					TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false);
				}
				if(mvAudioSource != null){
					mvAudioSource.Stop();
				}
				
				// ShowPhrase returns the text UI id in x and the phrase duration in seconds in y.
				// The loop waits that long before moving to the next id.
				phraseParams = DialogAction.ShowPhrase(mvCurrentPhrase, true, true, ref mvAudioSource, null, false, false, false, true, 0.1f);
				mvLastTextUI = (int)phraseParams.x;
				
				yield return new WaitForSeconds(phraseParams.y);
				
				mvCurrentPhrase++;
			}
			yield return new WaitForSeconds(Random.Range(mRandomWaitRange.x, mRandomWaitRange.y));
			
			// The next round starts again from the first phrase, so the loop never ends on its
			// own.
			mvCurrentPhrase = mConversationStart;
		}
	}

	public void BolaFloja(MessageInfo.MessageParameters parameters){
		mvCallback = parameters.mCallback;
		StartCoroutine("WaitForClock");
	}
	
	IEnumerator WaitForClock(){
		
		// Polls Lock() once per frame and goes on from the first frame it returns true.
		// WaitForClock2 waits the same way.
		while(!mRelojCinematicas.Lock())
		{
			yield return null;
		}
		
		// Evento de poner la bola blanca
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalBall.gameObject.SetActive(true);
		mRandalBall.GetComponent<Renderer>().enabled = true;
		// The completion delegate continues this sequence; PonerBolaEvent is shared with
		// SecuenciaLatas and hides the smoke on its frame.
		mRandalBall.animationCompleteDelegate = PonerBolaFlojaComplete;
		mRandalBall.animationEventDelegate = PonerBolaEvent;
		IZonesManager.SetZoneVisibility("parcheBola_2", true);
		
		mRandalBall.Play();

		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
	}

	// Callback de finalización de poner la bola
	public void PonerBolaFlojaComplete(tk2dAnimatedSprite sprite, int id){
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mRandalBall.animationCompleteDelegate = null;
		mRandalBall.GetComponent<Renderer>().enabled = false;
		mRandalBall.gameObject.SetActive(false);
		// Smoke restarts only while HumoActivo is set, after PonerBolaEvent stopped it during the
		// placing clip.
		if(GameData.IsSetVariable("HumoActivo")){
			IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
			mHumoReloj.Play();
		}

		// AddBall gets the continuation while the character walks off at the same time.
		// ReachFlojaDestination only turns the character, so the sequence goes on through
		// AddBallCallback.
		mRelojCinematicas.AddBall(AddBallCallback);
		
		CharacterController2D.GetCharacter().ForceDestination(mDestination, false, true, ReachFlojaDestination);
	}
	
	/// <summary>
	/// Swaps the static ball for the loose-ball clip; its completion handler ends the BolaFloja
	/// sequence.
	/// </summary>
	public void AddBallCallback(){
		//Borro zona para evitar clic
		IZonesManager.SetZoneVisibility("parcheBola_2", false);
		
		mStaticBall.GetComponent<Renderer>().enabled = false;
		
		mLooseBall.GetComponent<Renderer>().enabled = true;
		mLooseBall.Play();
		mLooseBall.animationEventDelegate = LooseBallEvents;
		mLooseBall.animationCompleteDelegate = LooseBallComplete;		
	}

	public void ReachFlojaDestination(bool cancelled){
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
	}


	public void LooseBallEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		if(frame.eventInfo == "caeBolaFloja"){
			SoundReference.Play("Cae bola");
		}
	}
	
	/// <summary>
	/// Enables and shows the white-ball zone, then hands control back to the BolaFloja caller.
	/// </summary>
	public void LooseBallComplete(tk2dAnimatedSprite sprite, int id){
		mLooseBall.GetComponent<Renderer>().enabled = false;
		IZonesManager.SetZoneStatus("bolaBlancaBillar_2", true);
		IZonesManager.SetZoneVisibility("bolaBlancaBillar_2", true);
		
		//Fin callback
		MultiplexedAnimation.Callback callback = mvCallback;
		// The field is cleared before the call, so the callback can start another sequence that
		// stores its own.
		mvCallback = null;
		callback();
	}


	/// <summary>
	/// This sequence runs through WaitForClock2, PonerBolaComplete, ReachedDestination, the ball
	/// and clock clips, FinishedEvent and MelAnimComplete, and only that last step calls
	/// mvCallback.
	/// </summary>
	public void SecuenciaLatas(MessageInfo.MessageParameters parameters){
		mvCallback = parameters.mCallback;
		StartCoroutine("WaitForClock2");
	}
	
	IEnumerator WaitForClock2(){
		
		while(!mRelojCinematicas.Lock())
		{
			yield return null;
		}
		
		//Codigo de la bola blanca
		IZonesManager.SetZoneVisibility("parcheBola_2", true);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		mRandalBall.gameObject.SetActive(true);
		mRandalBall.GetComponent<Renderer>().enabled = true;
		mRandalBall.animationCompleteDelegate = PonerBolaComplete;
		mRandalBall.animationEventDelegate = PonerBolaEvent;
		mRandalBall.Play();
		// Turns forbidden area 0 back on after MovementCallback switched it off.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, true);
	}
	
	/// <summary>
	/// On the frame tagged "ponerBola", this hides and stops the first smoke, shows the static ball
	/// and plays its sound.
	/// </summary>
	public void PonerBolaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		if(frame.eventInfo == "ponerBola"){
			IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", false);
			mHumoReloj.Stop();
			mStaticBall.GetComponent<Renderer>().enabled = true;
			SoundReference.Play("PONer bola");
		}
	}
	
	// Callback de finalización de poner la bola
	public void PonerBolaComplete(tk2dAnimatedSprite sprite, int id){
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mRandalBall.animationCompleteDelegate = null;
		mRandalBall.GetComponent<Renderer>().enabled = false;
		mRandalBall.gameObject.SetActive(false);
		
		// ReachedDestination ignores its cancelled flag, so the sequence goes on even if the walk
		// is cut short.
		CharacterController2D.GetCharacter().ForceDestination(mDestination, false, true, ReachedDestination);
	}
	
	/// <summary>
	/// Fires the ball and the clock clip together and swaps the character and the Mel zone for
	/// reaction sprites. The ball clip ends in BallAnimComplete and the clock clip in
	/// ClockComplete, independently of each other.
	/// </summary>
	public void ReachedDestination(bool cancelled){
		
		mStaticBall.GetComponent<Renderer>().enabled = false;
		
		mBall.GetComponent<Renderer>().enabled = true;
		mBall.animationEventDelegate = BallAnimEvent;
		mBall.animationCompleteDelegate = BallAnimComplete;
		mBall.Play();
		SoundReference.Play("Canon");
		SoundReference.Play("Bola rebotando");
		
		IZonesManager.SetZoneVisibility("relojconcuerda_2", false);
		IZonesManager.SetZoneStatus("relojconcuerda_2", false);
		IZonesManager.SetZoneVisibility("parcheBola_2", false);
		IZonesManager.SetZoneStatus("canyon_2", false);
		IZonesManager.SetZoneVisibility("canyon_2", false);
		
		mRelojAnimation.GetComponent<Renderer>().enabled = true;
		mRelojAnimation.animationCompleteDelegate = ClockComplete;
		mRelojAnimation.Play("CucoSalir");
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
		mRandalReaction.gameObject.SetActive(true);
		mRandalReaction.GetComponent<Renderer>().enabled = true;
		mRandalReaction.Play();
		IZonesManager.SetZoneVisibility("Mel_2", false);
		mMelReaction.GetComponent<Renderer>().enabled = true;
		
		SetParches(true, false, false);
	}

	/// <summary>
	/// Sets each patch on or off. Objects are activated before their renderer is enabled and
	/// deactivated after it is disabled. For example, (false, true, false) shows only mParche3, and
	/// (false, false, false) hides all three.
	/// </summary>
	public void SetParches(bool parche1, bool parche3, bool parche4){
		if(parche1){mParche.gameObject.SetActive(true);}
		mParche.GetComponent<Renderer>().enabled = parche1;
		if(!parche1){mParche.gameObject.SetActive(false);}
		
		if(parche3){mParche3.gameObject.SetActive(true);}
		mParche3.GetComponent<Renderer>().enabled = parche3;
		if(!parche3){mParche3.gameObject.SetActive(false);}

		if(parche4){mParche4.gameObject.SetActive(true);}
		mParche4.GetComponent<Renderer>().enabled = parche4;
		if(!parche4){mParche4.gameObject.SetActive(false);}
	}

	/// <summary>
	/// Replaces the cannon zones with their burst versions, starts the second smoke, shows the
	/// final clock zone and hides both animated clock sprites.
	/// </summary>
	public void ClockComplete(tk2dAnimatedSprite sprite, int id){
		IZonesManager.SetZoneVisibility("canyon_reventado_2", true);
		IZonesManager.SetZoneStatus("canyon_reventado_2", true);
		IZonesManager.SetZoneVisibility("canyon_2", false);
		IZonesManager.SetZoneStatus("canyon_2", false);

		IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2_2", true);
		mHumoReloj2.Play();

		IZonesManager.SetZoneVisibility("CanyonRoto_2", true);
		IZonesManager.SetZoneVisibility("relojfinal_2", true);
		IZonesManager.SetZoneStatus("relojfinal_2", true);
		mClock.GetComponent<Renderer>().enabled = false;
		mRelojAnimation.GetComponent<Renderer>().enabled = false;
		
	}
	
	/// <summary>
	/// On the frame tagged "latasCaer", the pyramid and display zones give way to the bare base and
	/// the pyramid clip plays.
	/// </summary>
	public void BallAnimEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		if(frame.eventInfo == "latasCaer"){
			SoundReference.Play("LATAS CAEN");
			
			IZonesManager.SetZoneVisibility("piramidemercury-cola_2", false);
			IZonesManager.SetZoneStatus("piramidemercury-cola_2", false);
			IZonesManager.SetZoneVisibility("ExpositorRefrigerado_2", false);
			IZonesManager.SetZoneStatus("ExpositorRefrigerado_2", false);
			IZonesManager.SetZoneVisibility("BaseExpositorLatas_2", true);
			IZonesManager.SetZoneStatus("BaseExpositorLatas_2", true);
			
			mPyramid.GetComponent<Renderer>().enabled = true;
			mPyramid.Play();
		}
	}
	
	/// <summary>
	/// Restores Mel's zone and the character, plays the thief's walk through AnimationMux and runs
	/// the actions of persisted event 701183. FinishedEvent continues the sequence from there.
	/// </summary>
	public void BallAnimComplete(tk2dAnimatedSprite sprite, int id){
		IZonesManager.SetZoneVisibility("Mel_2", true);
		mMelReaction.GetComponent<Renderer>().enabled = false;
		mRandalReaction.GetComponent<Renderer>().enabled = false;
		mRandalReaction.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		AnimationMux.StaticPlay("LadronAndaPuerta");
		
		Persistence.GetEvent(701183).ExecuteActions(IEvent.EventMode.NORMAL, FinishedEvent);
		
		mBall.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// The skip flag is not read, so a skipped event leads to the same jump sequence. Mel_2 is
	/// swapped for Mel_22 while the jump clip plays.
	/// </summary>
	public void FinishedEvent(bool skip){
		IZonesManager.SetZoneVisibility("latas_caidas_2", true);
		IZonesManager.SetZoneStatus("latas_caidas_2", true);
		
		IZonesManager.SetZoneVisibility("Mel_2", false);
		
		IZonesManager.SetZoneStatus("Mel_22", true);
		IZonesManager.SetZoneVisibility("Mel_22", true);
		mMelReaction.GetComponent<Renderer>().enabled = true;
		mMelReaction.animationCompleteDelegate = MelAnimComplete;
		mMelReaction.animationEventDelegate = MelEvents;
		SoundReference.Play("mel_salta");
		
		mMelReaction.Play("LatasMelSalto");
	}

	
	/// <summary>
	/// Frame tags switch between the three patches one at a time and start or stop Mel's step
	/// sound.
	/// </summary>
	public void MelEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		if(frame.eventInfo == "parche"){
			SetParches(true, false, false);
		}
		else if(frame.eventInfo == "parche3"){
			SetParches(false, true, false);
		}
		else if(frame.eventInfo == "parche4"){
			SetParches(false, false, true);
		}
		else if(frame.eventInfo == "caeSuelo"){
			SoundReference.Play("MelCaer");
		}
		else if(frame.eventInfo == "pasos"){
			SoundReference.Play("PasosMel");
		}
		else if(frame.eventInfo == "pasosFin"){
			SoundReference.Stop("PasosMel");
		}
	}
	
	/// <summary>
	/// Hides the patches and the jump sprite, shows the can-collecting zone and turns off every
	/// zone the sequence used. It then swaps loopMelLadron_2 for CanyonazoFinished, which
	/// CheckHumoReloj reads, and calls back without clearing mvCallback.
	/// </summary>
	public void MelAnimComplete(tk2dAnimatedSprite sprite, int id){
		SetParches(false,false,false);
		mMelReaction.animationCompleteDelegate = null;
		mMelReaction.GetComponent<Renderer>().enabled = false;
		IZonesManager.SetZoneVisibility("Mel_RecogerLatas", true);
		IZonesManager.SetZoneStatus("Mel_RecogerLatas", true);
		IZonesManager.SetZoneAnimation("Mel_RecogerLatas", "LatasMelRecoger");
		
		IZonesManager.SetZoneVisibility("latas_caidas_2", true);
		IZonesManager.SetZoneVisibility("Ladron_2", false);
		
		IZonesManager.SetZoneStatus("Ladron_2", false);
		IZonesManager.SetZoneStatus("bombonadegasencendida_mel_2", false);
		IZonesManager.SetZoneStatus("relojconcuerda_2", false);
		IZonesManager.SetZoneStatus("botellaLlenaHirviendo_2", false);
		IZonesManager.SetZoneStatus("soporteCampingGas_2", false);
		IZonesManager.SetZoneStatus("mangueraInterconectada_2", false);
		IZonesManager.SetZoneStatus("BaseExpositorLatas_2", false);
		IZonesManager.SetZoneStatus("piramidemercury-cola_2", false);
		IZonesManager.SetZoneStatus("ExpositorRefrigerado_2", false);
		IZonesManager.SetZoneStatus("canyon_reventado_2", false);
		
		SoundReference.Play("MEL recoge");
		GameData.UnsetVariable("loopMelLadron_2");
		GameData.SetVariable("CanyonazoFinished");
		mvCallback();
	}
	
	void OnDrawGizmosSelected(){
		Gizmos.DrawWireSphere(mDestination, 50);
	}
	
	/// <summary>
	/// Each smoke replays only when its zone and sprite are assigned and the zone is visible. Until
	/// CanyonazoFinished is set, mangueraInterconectada picks which clock zone is enabled and the
	/// clock restarts. After it is set, only the final clock zone is shown. The callback runs in
	/// every case.
	/// </summary>
	public void CheckHumoReloj(MessageInfo.MessageParameters parameters) {
		if((mHumoRelojObject1 != null) && (mHumoReloj != null) && (mHumoRelojObject1.GetVisibility())){
			mHumoReloj.Play();
		}
		if((mHumoRelojObject2 != null) && (mHumoReloj2 != null) && (mHumoRelojObject2.GetVisibility())){
			mHumoReloj2.Play();
		}
		
		if(!GameData.IsSetVariable("CanyonazoFinished")){
			if(GameData.IsSetVariable("mangueraInterconectada")){
				IZonesManager.SetZoneStatus("relojconcuerda_2", true);
				IZonesManager.SetZoneVisibility("relojconcuerda_2", true);
				mRelojCinematicas.RestartClock();
			}
			else{
				IZonesManager.SetZoneStatus("relojsincuerda_2", true);
				IZonesManager.SetZoneVisibility("relojsincuerda_2", true);
				mRelojCinematicas.RestartClock();
			}
		}
		else{
			IZonesManager.SetZoneVisibility("relojfinal_2", true);
			IZonesManager.SetZoneStatus("relojfinal_2", true);
		}
		
		parameters.mCallback();
	}
}
