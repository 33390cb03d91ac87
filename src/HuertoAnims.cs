/*
 * Drives the scripted sprite animations of one scene. Each public method that takes
 * MessageInfo.MessageParameters starts a clip, coroutine or movement and stores the caller's
 * callback, and a completion handler invokes that callback once the sequence ends. Frame events
 * named in the clips reach handler methods that play or stop sounds and show or hide IZonesManager
 * zones, so the event strings here must match the clip data. Most sequences share the single
 * mvCallback field, so starting one before another ends replaces the earlier callback; the Murray
 * walks and VideoCigarro keep their own fields. Cortinilla0 and CambiarDia end with a fade, an
 * on-screen phrase and a level change, and LoadLevelActions picks one of two crow scenes from the
 * mScarecrow variable, both ending in Finish24hEvent.
 */
using UnityEngine;
using System.Collections;

public class HuertoAnims : MonoBehaviour {
	public float mFadeOutTime;

	public float mFadeInTime;
	/// <summary>
	/// Text mesh used for the phrase in Wait24h0 and CambiarDiaCoroutine; its renderer is enabled
	/// only while those fades run.
	/// </summary>
	public tk2dTextMesh mText;

	/// <summary>
	/// Callback of the running sequence, set by Cortinilla0, LoadLevelActions, BurnLeaves,
	/// EsponjaEspantapajaros, GatoAcercar, LanzarEsponja, Sembrar, AbrirGrifo and CerrarGrifo and
	/// invoked by their end handlers, so a newly started sequence overwrites one still pending.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Hidden by CambiarDiaCoroutine, which null-checks it first, so the scene may leave it
	/// unassigned.
	/// </summary>
	public GameObject	mSnoopKey;

	/// <summary>
	/// Callback for MurrayWalkIn and MurrayWalkAway; because it is separate from mvCallback, a walk
	/// started while another sequence is pending does not replace that sequence's callback.
	/// </summary>
	private MultiplexedAnimation.Callback mvMurrayCallback;

	/// <summary>
	/// Duration handed to SecondaryCamera FadeOut at the start of both text sequences.
	/// </summary>
	public float mFadeLength = 0.6f;

	// The time the text is displayed on screen
	public float mTextDuration = 4f;

	// How much time to wait after the camera has transition to let the player see the screen
	public float mTextStartTime = 1.1f;
	
	// Speed at which the text appears/disappears
	public float mTextFadeSpeed = 2f;
	
	// Time after the text is finished to change level
	public float mAfterTextTime = 0.8f;

	public int mvPlaceholder24hUnused;

	/// <summary>
	/// Phrase id looked up through XMLTextReader.GetPhrase in Wait24h0.
	/// </summary>
	public int m24hPhraseID = 65911120;

	/// <summary>
	/// Name of the GameData variable tested by Wait24h0 and LoadLevelActions to choose between the
	/// two zone layouts and the two crow scenes.
	/// </summary>
	public string mScarecrow = "espantapajarosPutrefacto";

	/// <summary>
	/// MurrayWalkFront moves mMurray from mMurrayStart to mMurrayEnd and scales it from mStartScale
	/// to mEndScale over mMurrayTime seconds; MurrayWalkAwayCoroutine does the reverse. With the
	/// defaults the scale changes by 0.11 over 4 s, 0.0275 per second.
	/// </summary>
	public Vector3 mMurrayStart = Vector3.zero;
	public Vector3 mMurrayEnd = Vector3.zero;
	public float mStartScale = 0.34f;
	public float mEndScale = 0.45f;
	public float mMurrayTime = 4f;

	/// <summary>
	/// Target of the walk in GatoCoroutine: ObjectMovement receives mCatSpeed and mCatAccel, and
	/// the scale is interpolated toward mCatTargetScale by the distance covered.
	/// </summary>
	public Vector3 mMovingCatDestination = Vector3.zero;
	public float mCatSpeed = 100f;
	public float mCatAccel = 10f;
	public float mCatTargetScale = 1f;

	/// <summary>
	/// Point the character is walked to by LoadLevelActions before either crow scene starts.
	/// </summary>
	public Vector3 mFirstRandalPosition = Vector3.zero;

    public tk2dAnimatedSprite mMurray;

	public DeathCat mDeathCat;
	
	public tk2dAnimatedSprite	mSmokeSprite;
	public tk2dAnimatedSprite	mWaspSprite;
	public tk2dAnimatedSprite	mCrow;
	public tk2dAnimatedSprite 	mCrowTree;
	public tk2dAnimatedSprite 	mCat;
	public tk2dAnimatedSprite 	mMovingCat;

	public Transform			mClover;

	/// <summary>
	/// mScarecrowCat is the object activated in GatoSentado, and mScarecrowCatAnimatedSprite plays
	/// the clip whose frame events ScarecrowCatEvent turns into sounds. That sprite's renderer
	/// enabled flag is read by Wait24h0 and RunCheckStartingSounds to tell whether the scarecrow
	/// cat is showing.
	/// </summary>
	public tk2dAnimatedSprite 	mScarecrowCat;
	public tk2dAnimatedSprite 	mScarecrowCatAnimatedSprite;

	public tk2dAnimatedSprite 	mSponjaEspantapajaros;
	public tk2dAnimatedSprite 	mLanzaEsponja;
	public tk2dAnimatedSprite 	mRandalSembrar;
	public tk2dAnimatedSprite 	mRandalGrifo;
	public tk2dAnimatedSprite 	mRandalManguera;
	public tk2dAnimatedSprite 	mRandalRiega;
	public tk2dAnimatedSprite 	mGrifo;

	/// <summary>
	/// Zones whose status RunCheckStartingSounds reads to decide which looping sounds to start.
	/// </summary>
	public InteractiveZone		mAvispas;
	public InteractiveZone		mMangueraConPresion;

	/// <summary>
	/// Read by EsponjaEvent: the status of the four mEspantapajaros zones decides which of the two
	/// mMancha zones becomes visible.
	/// </summary>
	public InteractiveZone		mManchaEspantapajarosTraje;
	public InteractiveZone		mManchaEspantapajarosSinTraje;
	public InteractiveZone		mEspantapajarosCompleto;
	public InteractiveZone		mEspantapajarosCuerpo;
	public InteractiveZone		mEspantapajarosCuerpoCabeza;
	public InteractiveZone		mEspantapajarosRenovado;

	/// <summary>
	/// Passed by reference to every DialogAction.ShowPhrase call here, so all phrases in this class
	/// share this one source.
	/// </summary>
	private AudioSource mvAudioSource;

	/// <summary>
	/// Hides the character's renderer and plays mRandalRiega in its place. RegarEvents handles the
	/// clip's frames, and RegarCallback restores the character and continues through a phrase into
	/// Wait24h0; that chain ends in a level change rather than a callback.
	/// </summary>
	public void Cortinilla0(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalRiega.gameObject.SetActive(true);
		mRandalRiega.GetComponent<Renderer>().enabled = true;
		
		mRandalRiega.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RegarCallback);
		mRandalRiega.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RegarEvents);
		
		mRandalRiega.Play();
	}
	
	public void RegarEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		// mangueraPresurizada_6 is hidden while the sprite holds the hose and shown again when it
		// is put down, so the zone and the sprite's hose are not drawn together; the Regar sound
		// runs from the regar frame to the finRegar frame.
		if (frame.eventInfo == "desapareceManguera") {
			SoundReference.Play("Coger");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
		} else if (frame.eventInfo == "apareceManguera") {
			SoundReference.Play("DejarMangueraSuelo");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", true);
		} else if (frame.eventInfo == "regar") {
			SoundReference.Play("Regar");
		} else if (frame.eventInfo == "finRegar") {
			SoundReference.Stop("Regar");
		}
	}
	
	/// <summary>
	/// Chooses the closing phrase from the current zones: gato_6 active first, then cuervo_6,
	/// otherwise the default phrase. The gato_6 case sets JailBedPending2, which Wait24h0 reads to
	/// hide JakeCuervo_6 instead of cuervo_6, plus NoChicleExitoHuerto; the other two cases set
	/// JailBedPending. YardUsed is set in every case, and PhraseEnd runs when the phrase closes.
	/// </summary>
	public void RegarCallback(tk2dAnimatedSprite sprite, int id) {
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalRiega.GetComponent<Renderer>().enabled = false;
		mRandalRiega.gameObject.SetActive(false);

		if (IZonesManager.GetIZonesManager().GetZone("gato_6").GetStatus()) {
			DialogAction.ShowPhrase(65910349, true, true, ref mvAudioSource, PhraseEnd);
	
			GameData.SetVariable("JailBedPending2");
			GameData.SetVariable("NoChicleExitoHuerto");
		} else if (IZonesManager.GetIZonesManager().GetZone("cuervo_6").GetStatus()) {
			DialogAction.ShowPhrase(65910337, true, true, ref mvAudioSource, PhraseEnd);

			GameData.SetVariable("JailBedPending");
		} else {
			DialogAction.ShowPhrase(65910336, true, true, ref mvAudioSource, PhraseEnd);

			GameData.SetVariable("JailBedPending");
		}

		GameData.SetVariable("YardUsed");
	}

	private void PhraseEnd() {
		StartCoroutine("Wait24h0");
	}

	/// <summary>
	/// Shows the phrase while the camera fades, resets the scene's zones and changes level. With
	/// the defaults it waits 1.1 s, fades the text in for about 0.5 s at speed 2, holds it 4 s and
	/// fades it out for about 0.5 s; the level changes 0.8 s later, roughly 6.9 s in all.
	/// </summary>
	private IEnumerator Wait24h0() {		
		// Stops the MangueraPresion sound, which MangueraEnd and RunCheckStartingSounds start.
		SoundReference.Stop("MangueraPresion");

		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(m24hPhraseID);
		if(ph == null) {
			Debug.Log("Phrase not found");
		}
		
		mText.text = ph.mText;
		// Renderer.material gives this renderer its own material instance, so the alpha changes
		// below affect only this text. Alpha is set to 0 and committed before the renderer is
		// enabled, so the text never appears at full opacity on the first frame.
		Material m = mText.GetComponent<Renderer>().material;
		Color c = Color.white;
		c.a = 0f;
		m.color = c;
		mText.Commit();
		mText.GetComponent<Renderer>().enabled = true;
		
		// Fading de la cámara
		SecondaryCamera.sInstance.FadeOut(mFadeLength);
		
		// Wait for it
		yield return new WaitForSeconds(mTextStartTime);
		
		// Aparición del texto
		while (c.a < 1f)
		{
			// Alpha grows by frame time times mTextFadeSpeed and can pass 1 on the last frame,
			// which is why it is set to exactly 1 after the loop.
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 1f;
		m.color = c;
		// Espera, mostrando el texto
		yield return new WaitForSeconds(mTextDuration);

		// Desaparece el texto
		while (c.a > 0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 0f;
		m.color = c;
		mText.GetComponent<Renderer>().enabled = false;
		// Resets the character's position and facing before the level changes.
		CharacterController2D.GetCharacter().SetPosition(new Vector3(525f, -151f, 0f));
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
		
		// Resets zones for the next visit: trebol_6 and tierraarada on, tierraSembrada off,
		// Sleazy_FumandoPatioA6 on and the other three Sleazy zones off. Which crow zone is hidden
		// depends on JailBedPending2.
		IZonesManager.SetZoneStatus("trebol_6", true);
		IZonesManager.SetZoneVisibility("trebol_6", true);
		if(!GameData.IsSetVariable("JailBedPending2")){
			IZonesManager.SetZoneStatus("cuervo_6", false);
			IZonesManager.SetZoneVisibility("cuervo_6", false);
		} else {
			IZonesManager.SetZoneStatus("JakeCuervo_6", false);
			IZonesManager.SetZoneVisibility("JakeCuervo_6", false);
		}
		IZonesManager.SetZoneStatus("tierraarada", true);
		IZonesManager.SetZoneVisibility("tierraarada", true);
		IZonesManager.SetZoneStatus("tierraSembrada", false);
		IZonesManager.SetZoneVisibility("tierraSembrada", false);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PuppetPatioA6", false);

		IZonesManager.SetZoneStatus("chicles_6", true);
		IZonesManager.SetZoneVisibility("chicles_6", true);
		
		// When the scarecrow cat is showing, its clip is stopped and its event delegate removed,
		// so ScarecrowCatEvent sounds cannot fire during the rest of the fade;
		// RunCheckStartingSounds attaches the delegate again.
		if (mScarecrowCatAnimatedSprite.GetComponent<Renderer>().enabled) {
			mScarecrowCatAnimatedSprite.Stop();
			mScarecrowCatAnimatedSprite.animationEventDelegate = null;
		}

		// With the mScarecrow variable set, gato_6 and mangueraEnganchada_6 are active and
		// avispas_6 and manguera_6 are off; otherwise the reverse. Both branches switch
		// mangueraPresurizada_6 and abrevaderoConHojas_6 off and abrevadero_6 on.
		if (GameData.IsSetVariable(mScarecrow)) {
			IZonesManager.SetZoneStatus("gato_6", true);
			IZonesManager.SetZoneVisibility("gato_6", true);
			IZonesManager.SetZoneStatus("avispas_6", false);
			IZonesManager.SetZoneVisibility("avispas_6", false);
			IZonesManager.SetZoneStatus("mangueraPresurizada_6", false);
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
			IZonesManager.SetZoneStatus("mangueraEnganchada_6", true);
			IZonesManager.SetZoneVisibility("mangueraEnganchada_6", true);
			IZonesManager.SetZoneStatus("manguera_6", false);
			IZonesManager.SetZoneVisibility("manguera_6", false);
			IZonesManager.SetZoneStatus("abrevadero_6", true);
			IZonesManager.SetZoneVisibility("abrevadero_6", true);
			IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
			IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		} else {
			IZonesManager.SetZoneStatus("avispas_6", true);
			IZonesManager.SetZoneVisibility("avispas_6", true);
			IZonesManager.SetZoneStatus("mangueraPresurizada_6", false);
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
			IZonesManager.SetZoneStatus("mangueraEnganchada_6", false);
			IZonesManager.SetZoneVisibility("mangueraEnganchada_6", false);
			IZonesManager.SetZoneStatus("manguera_6", true);
			IZonesManager.SetZoneVisibility("manguera_6", true);
			IZonesManager.SetZoneStatus("abrevadero_6", true);
			IZonesManager.SetZoneVisibility("abrevadero_6", true);
			IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
			IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		}

		// MurrayYardPending is set here and cleared again at the start of LoadLevelActions.
		yield return new WaitForSeconds(mAfterTextTime);
		GameData.UnsetVariable("gotCigarette6");
		GameData.SetVariable("MurrayYardPending");

		GameData.ChangeLevel("PasilloCarcel_6", false, null);
	}

	/// <summary>
	/// Places the character at a fixed point, then walks it to mFirstRandalPosition. On arrival
	/// FirstRandalPositionNO runs if mScarecrow is set, otherwise FirstRandalPositionSI. The stored
	/// mvCallback is invoked by Finish24hEvent at the end of either branch.
	/// </summary>
	public void LoadLevelActions(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		GameData.UnsetVariable("MurrayYardPending");
		
		CharacterController2D.GetCharacter().SetPosition(new Vector3(622.1278f, -30f, 0f));
		if (GameData.IsSetVariable(mScarecrow)) {
			CharacterController2D.GetCharacter().ForceDestination(mFirstRandalPosition, false, false, FirstRandalPositionNO);
		} else {
			CharacterController2D.GetCharacter().ForceDestination(mFirstRandalPosition, false, false, FirstRandalPositionSI);
		}
	}
	
	/// <summary>
	/// Plays mCrowTree together with mCat. gato_6 is switched off and the scarecrow cat clip
	/// stopped while mCat stands in for them, and CrowAnimation1End restores both when the crow
	/// clip ends. The crow's frames go through CrowAnimation0Event, whose entrarRandalNo frame
	/// sends the character on to DestinationReachedNO.
	/// </summary>
	public void FirstRandalPositionNO(bool cancelled) {
		mCrowTree.gameObject.SetActive(true);
		mCrowTree.GetComponent<Renderer>().enabled = true;
		mCrowTree.Play("CuervoComeTrebol NO");
		mCrowTree.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CrowAnimation1End);
		mCrowTree.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CrowAnimation0Event);
		SoundReference.Play("AlasCuervo");

		IZonesManager.SetZoneStatus("gato_6", false);
		IZonesManager.SetZoneVisibility("gato_6", false);

		mScarecrowCatAnimatedSprite.Stop();
		mScarecrowCatAnimatedSprite.animationEventDelegate = null;

		mCat.gameObject.SetActive(true);
		mCat.GetComponent<Renderer>().enabled = true;
		mCat.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CatNOEvent);
		mCat.Play("CuervoComeTrebol NO Gato");
	}
	
	/// <summary>
	/// The gatoSalto frame starts GatoSalto and GatoSaltoMaullido together; gatoCae plays GatoCae.
	/// </summary>
	public void CatNOEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("gatoSalto")){
			SoundReference.Play("GatoSalto");
			SoundReference.Play("GatoSaltoMaullido");
		} else if(frame.eventInfo.Equals("gatoCae")){
			SoundReference.Play("GatoCae");
		}
	}

	/// <summary>
	/// Shows trebol_6 and plays mCrow. CrowAnimation0Event hides that zone on the comerTrebol frame
	/// and, on entrarRandal, sends the character on to DestinationReachedSI; CrowAnimation0End only
	/// stops the AlasCuervo sound.
	/// </summary>
	public void FirstRandalPositionSI(bool cancelled) {
		IZonesManager.SetZoneVisibility("trebol_6", true);
		mCrow.gameObject.SetActive(true);
		mCrow.GetComponent<Renderer>().enabled = true;
		mCrow.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CrowAnimation0End);
		mCrow.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CrowAnimation0Event);
		SoundReference.Play("AlasCuervo");
		mCrow.Play("CuervoComeTrebol SI");
	}
	
	public void CrowAnimation0End(tk2dAnimatedSprite sprite, int id) {
		SoundReference.Stop("AlasCuervo");
	}
	
	/// <summary>
	/// Shared by mCrow and mCrowTree. AlasCuervo starts on each vuelo frame and stops on each
	/// landing frame, which also plays AterrizarCuervo. Both entrar events walk the character to
	/// the same point and differ only in the arrival handler.
	/// </summary>
	public void CrowAnimation0Event(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo == "comerTrebol") {
			SoundReference.Play("CuervoCome");
			IZonesManager.SetZoneVisibility("trebol_6", false);
		} else if (frame.eventInfo == "entrarRandalNo") {
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(163.84f, -202f, 0f), false, false, DestinationReachedNO);
		} else if (frame.eventInfo == "entrarRandal") {
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(163.84f, -202f, 0f), false, false, DestinationReachedSI);
		} else if(frame.eventInfo.Equals("aterriza1")){
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		} else if(frame.eventInfo.Equals("vuelo1")){
			SoundReference.Play("AlasCuervo");
		} else if(frame.eventInfo.Equals("aterriza2")){
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		} else if(frame.eventInfo.Equals("vuelo2")){
			SoundReference.Play("AlasCuervo");
		} else if(frame.eventInfo.Equals("aterrizar")){
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		}
	}
	
	/// <summary>
	/// Runs when the mCrowTree clip ends. The cuervo_6 and gato_6 zones replace the mCrowTree and
	/// mCat sprites, and the scarecrow cat clip restarts with its sound delegate.
	/// </summary>
	public void CrowAnimation1End(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneStatus("cuervo_6", true);
		IZonesManager.SetZoneVisibility("cuervo_6", true);
		mCrowTree.GetComponent<Renderer>().enabled = false;
		mCrowTree.gameObject.SetActive(false);

		IZonesManager.SetZoneStatus("gato_6", true);
		IZonesManager.SetZoneVisibility("gato_6", true);
		mScarecrowCatAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ScarecrowCatEvent);
		mScarecrowCatAnimatedSprite.Play();

		mCat.GetComponent<Renderer>().enabled = false;
		mCat.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// SwitchToTalk is given CrowCallback here and SuccessMurrayEnd in DestinationReachedNO as the
	/// continuation.
	/// </summary>
	public void DestinationReachedSI(bool cancelled) {
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, CrowCallback);
	}
	
	public void DestinationReachedNO(bool cancelled) {
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, SuccessMurrayEnd);
	}
	
	/// <summary>
	/// The first call sets CrowPlantsConversation and enables option 1 of dialog 80700. The phrase
	/// depends on whether gato_6 is active and whether the matching flag is already set: the first
	/// time in each case sets the flag and shows the first phrase, later times show the second.
	/// Example: gato_6 active with CrowAppearedScarecrowOn6 unset shows 65910340 and sets the flag,
	/// so the next visit shows 65910341.
	/// </summary>
	public void CrowCallback() {
		if(!GameData.IsSetVariable("CrowPlantsConversation")) {
			GameData.SetVariable("CrowPlantsConversation");
			DialogManager.SetDialogOptionActiveStatus(80700, 1, true);
		}
		if (IZonesManager.GetIZonesManager().GetZone("gato_6").GetStatus()) {
			if (GameData.IsSetVariable("CrowAppearedScarecrowOn6")) {
				DialogAction.ShowPhrase(65910341, true, true, ref mvAudioSource, CrowPhraseEnd);
			} else {
				GameData.SetVariable("CrowAppearedScarecrowOn6");
				DialogAction.ShowPhrase(65910340, true, true, ref mvAudioSource, CrowPhraseEnd);
			}
		} else if (GameData.IsSetVariable("CrowAppeared6")) {
			DialogAction.ShowPhrase(65910339, true, true, ref mvAudioSource, CrowPhraseEnd);
		} else {
			GameData.SetVariable("CrowAppeared6");
			DialogAction.ShowPhrase(65910338, true, true, ref mvAudioSource, CrowPhraseEnd);
		}
	}
	
	public void CrowPhraseEnd() {
		StartCoroutine("CrowAnimation");
	}
	
	/// <summary>
	/// Hides cuervo_suelo6, waits half a second, then plays the MurrayWalkIn multiplexed animation;
	/// CrowMurrayEnd runs when it ends.
	/// </summary>
	private IEnumerator CrowAnimation() {
		IZonesManager.SetZoneStatus("cuervo_suelo6", false);
		IZonesManager.SetZoneVisibility("cuervo_suelo6", false);
		yield return new WaitForSeconds(0.5f);
		AnimationMux.StaticPlay("MurrayWalkIn", new AnimationMux.Callback(CrowMurrayEnd));
	}
	
	/// <summary>
	/// WaitForDirection puts 0.1 s between setting the talk direction and running event 7011196.
	/// </summary>
	public void CrowMurrayEnd() {
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		StartCoroutine("WaitForDirection");
	}
	
	IEnumerator WaitForDirection() {
		yield return new WaitForSeconds(0.1f);
		Persistence.GetEvent(7011196).ExecuteActions(IEvent.EventMode.NORMAL, CrowMurrayConvEnd);
	}
	
	/// <summary>
	/// Both crow branches finish with MurrayWalkAway, either here or in MurrayConversationCallback,
	/// and its end calls Finish24hEvent.
	/// </summary>
	public void CrowMurrayConvEnd(bool cancelled) {
		AnimationMux.StaticPlay("MurrayWalkAway", new AnimationMux.Callback(Finish24hEvent));
	}
	
	/// <summary>
	/// Event 7011204 runs after FastPuppetSwitch(false). On its end MurrayConversationCallback sets
	/// ExitoHuerto, plays Coger and Llave, places item 737 through Inventory.CarryObject and starts
	/// MurrayWalkAway.
	/// </summary>
	public void SuccessMurrayEnd() {
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		Persistence.GetEvent(7011204).ExecuteActions(IEvent.EventMode.NORMAL, MurrayConversationCallback);
	}
	
	public void MurrayConversationCallback(bool cancelled) {
		GameData.SetVariable("ExitoHuerto");
		SoundReference.Play("Coger");
		SoundReference.Play("Llave");
		Inventory.GetInstance().CarryObject(737);
		AnimationMux.StaticPlay("MurrayWalkAway", new AnimationMux.Callback(Finish24hEvent));
	}

	/// <summary>
	/// Ends both crow scenes by invoking mvCallback, which LoadLevelActions last set unless another
	/// sequence has set it since.
	/// </summary>
	public void Finish24hEvent() {
		mvCallback();
	}
	
	/// <summary>
	/// Shows mMurray at mMurrayStart with mStartScale and starts MurrayWalkFront. On arrival that
	/// coroutine hides the sprite, turns on the MurrayHuerto zone and invokes mvMurrayCallback.
	/// </summary>
	public void MurrayWalkIn(MessageInfo.MessageParameters parameters) {
		mvMurrayCallback = parameters.mCallback;
		mMurray.gameObject.SetActive(true);
		mMurray.GetComponent<Renderer>().enabled = true;
		mMurray.Play("MurrayAndaF");
		mMurray.transform.position = mMurrayStart;
		mMurray.transform.localScale = new Vector3(mStartScale, mStartScale, mStartScale);
		
		StartCoroutine("MurrayWalkFront");
	}
	
	private IEnumerator MurrayWalkFront() {
		// Position comes from elapsed time rather than per-frame steps, so the frame rate does not
		// change the path. The loop stops on the first frame past mMurrayEnd, when the direction
		// to the end points back and its dot product with startDirection turns negative. Example:
		// start (0,0,0), end (10,0,0) and mMurrayTime 4 give speed 2.5; at 4.1 s the sprite is at
		// 10.25, the direction is (-1,0,0), the dot is -1, the loop exits and the exact end is
		// set.
		Vector3 startDirection = (mMurrayEnd - mMurrayStart).normalized;
		Vector3 direction = startDirection;
		float movementSpeed = Vector3.Distance(mMurrayEnd, mMurrayStart) / mMurrayTime;
		// scaleSpeed is the absolute difference over mMurrayTime, so the scale grows from
		// mStartScale; with the defaults it reaches 0.45 at 4 s. Inside the loop the z scale is 1.
		float scaleSpeed = Mathf.Abs(mEndScale - mStartScale) / mMurrayTime;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float tmpScale = 1;
		SoundReference.Play("Pasos");
		while (Vector3.Dot(startDirection, direction) >= 0f) {
			mMurray.transform.position = mMurrayStart + elapsedTime * movementSpeed * startDirection;
			tmpScale = mStartScale + elapsedTime * scaleSpeed;
			mMurray.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			yield return null;
			elapsedTime = Time.time - startTime;
			direction = (mMurrayEnd - mMurray.transform.position).normalized;
		}
		SoundReference.Stop("Pasos");
		// ensure exact position
		mMurray.transform.position = mMurrayEnd;
		mMurray.transform.localScale = new Vector3(mEndScale, mEndScale, 1);
		mMurray.GetComponent<Renderer>().enabled = false;
		mMurray.gameObject.SetActive(false);
		
		IZonesManager.SetZoneStatus("MurrayHuerto", true);
		IZonesManager.SetZoneVisibility("MurrayHuerto", true);
		
		mvMurrayCallback.Invoke();
	}
	
	/// <summary>
	/// Turns off the MurrayHuerto zone, shows the mMurray sprite at mMurrayEnd with mEndScale in
	/// its place, and starts MurrayWalkAwayCoroutine, which walks back to mMurrayStart and invokes
	/// mvMurrayCallback.
	/// </summary>
	public void MurrayWalkAway(MessageInfo.MessageParameters parameters) {
		mvMurrayCallback = parameters.mCallback;
		mMurray.gameObject.SetActive(true);
		mMurray.GetComponent<Renderer>().enabled = true;
		
		IZonesManager.SetZoneStatus("MurrayHuerto", false);
		IZonesManager.SetZoneVisibility("MurrayHuerto", false);
		
		mMurray.Play("MurrayAndaE");
		mMurray.transform.position = mMurrayEnd;
		mMurray.transform.localScale = new Vector3(mEndScale, mEndScale, mEndScale);
		
		StartCoroutine("MurrayWalkAwayCoroutine");
	}
	
	private IEnumerator MurrayWalkAwayCoroutine() {
		Vector3 startDirection = (mMurrayStart - mMurrayEnd).normalized;
		Vector3 direction = startDirection;
		float movementSpeed = Vector3.Distance(mMurrayStart, mMurrayEnd) / mMurrayTime;
		// Here the scale speed is signed: with the defaults (0.34 - 0.45) / 4 = -0.0275 per
		// second, so the sprite shrinks from 0.45 back to 0.34. The exit test works as in
		// MurrayWalkFront with start and end swapped.
		float scaleSpeed = (mStartScale - mEndScale) / mMurrayTime;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float tmpScale = 1;
		SoundReference.Play("Pasos");
		while (Vector3.Dot(startDirection, direction) >= 0f) {
			mMurray.transform.position = mMurrayEnd + elapsedTime * movementSpeed * startDirection;
			tmpScale = mEndScale + elapsedTime * scaleSpeed;
			mMurray.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			yield return null;
			elapsedTime = Time.time - startTime;
			direction = (mMurrayStart - mMurray.transform.position).normalized;
		}
		SoundReference.Stop("Pasos");
		// ensure exact position
		mMurray.transform.position = mMurrayStart;
		mMurray.transform.localScale = new Vector3(mStartScale, mStartScale, 1);
		mMurray.GetComponent<Renderer>().enabled = false;
		mMurray.gameObject.SetActive(false);
		
		mvMurrayCallback.Invoke();
	}
	
	/// <summary>
	/// StartCoroutine runs CambiarDiaCoroutine up to its first yield before returning. The
	/// character is disabled, the text set up and the camera fade started before the zone changes
	/// below, all within this same call. No callback is stored; the sequence ends with the
	/// coroutine's level change. DeathCatActive is also unset.
	/// </summary>
	public void CambiarDia(MessageInfo.MessageParameters parameters) {
		StartCoroutine("CambiarDiaCoroutine");
		// Además cambiamos zonas para el día 24
		IZonesManager.SetZoneVisibility("false", true);
		IZonesManager.SetZoneStatus("portal_patioa_huerto2_6", true);
		IZonesManager.SetZoneVisibility("portal_patioa_huerto2_6", true);
		IZonesManager.SetZoneVisibility("portal_patioa_huerto_6", false);
		IZonesManager.SetZoneStatus("portal_patioa_huerto_6", false);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("fogonElectricoCocinaEncendido_6", false);
		IZonesManager.SetZoneStatus("fogonElectricoCocinaEncendido_6", false);
		IZonesManager.SetZoneVisibility("fogonElectricoCocinaEncendido3_6", true);
		IZonesManager.SetZoneStatus("fogonElectricoCocinaEncendido3_6", true);
		IZonesManager.SetZoneStatus("chicles_6", false);
		IZonesManager.SetZoneVisibility("chicles_6", false);
		
		IZonesManager.SetZoneStatus("chicles_cama6", true);
		IZonesManager.SetZoneVisibility("chicles_cama6", true);
		
		// The crow moves from cuervo_6 to JakeCuervo_6, the zone Wait24h0 hides when
		// JailBedPending2 is set.
		IZonesManager.SetZoneStatus("cuervo_6", false);
		IZonesManager.SetZoneVisibility("cuervo_6", false);
		IZonesManager.SetZoneStatus("JakeCuervo_6", true);
		IZonesManager.SetZoneVisibility("JakeCuervo_6", true);
		GameData.UnsetVariable("DeathCatActive");
	}
	
	/// <summary>
	/// Same text fade and timings as Wait24h0, with phrase 610018323. Before it starts, the
	/// character is disabled with SetStatus(false) and mSnoopKey is hidden if assigned.
	/// </summary>
	IEnumerator CambiarDiaCoroutine() {
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(610018323);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		if(ph == null) {
			Debug.Log("Phrase not found");
		}
		
		if (mSnoopKey != null) {
			mSnoopKey.SetActive(false);
		}
		
		mText.text = ph.mText;
		Material m = mText.GetComponent<Renderer>().material;
		Color c = Color.white;
		c.a = 0f;
		m.color = c;
		mText.Commit();
		mText.GetComponent<Renderer>().enabled = true;
		
		// Fading de la cámara
		SecondaryCamera.sInstance.FadeOut(mFadeLength);
		
		// Wait for it
		yield return new WaitForSeconds(mTextStartTime);
		
		// Aparición del texto
		while (c.a < 1f)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 1f;
		m.color = c;
		// Espera, mostrando el texto
		yield return new WaitForSeconds(mTextDuration);

		// Desaparece el texto
		while (c.a > 0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 0f;
		m.color = c;
		mText.GetComponent<Renderer>().enabled = false;

		yield return new WaitForSeconds(mAfterTextTime);
		
		GameData.ChangeLevel("PasilloCarcel_6", false, null);
	}
	
	/// <summary>
	/// Disables mDeathCat, then runs GatoAcercar with the same parameters, so GatoSentado invokes
	/// this message's callback.
	/// </summary>
	public void DeshabilitarGato(MessageInfo.MessageParameters parameters) {
		// Esto no es una animación, pero si ponemos el título correspondiente en esta clase nos puede ahorrar un listener
		
		mDeathCat.DisableDeathCat();
		GatoAcercar(parameters);
	}
	
	/// <summary>
	/// Plays mSmokeSprite with the Fuego sound. Its avispasHuir frame starts WaitForFrame, which
	/// plays avispas_huir on mWaspSprite, and SmokeComplete hides abrevaderoConHojas_6 and invokes
	/// the stored callback.
	/// </summary>
	public void BurnLeaves(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		mSmokeSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AvispasEvents);
		mSmokeSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SmokeComplete);
		mSmokeSprite.GetComponent<Renderer>().enabled = true;
		SoundReference.Play("Fuego");
		mSmokeSprite.Play();
	}
	
	public void AvispasEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo == "avispasHuir") {
			StartCoroutine("WaitForFrame");
		}
	}
	
	public void SmokeComplete(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
		mSmokeSprite.GetComponent<Renderer>().enabled = false;
		
		MultiplexedAnimation.Callback callback = mvCallback;
		// Cleared before the call, so a second completion without a new BurnLeaves would throw.
		mvCallback = null;
		callback.Invoke();
	}
	
	private IEnumerator WaitForFrame() {
		// Example trace: 2.5 s at 10 fps in a 12-frame clip gives 25 % 12 = 1, which is not above
		// 1, so the loop is skipped and the clip switches at once.
		float totalFrames = mWaspSprite.CurrentClip.frames.Length;
		float currentFrame = (mWaspSprite.ClipTimeSeconds * mWaspSprite.ClipFps) % totalFrames;
		
		// Keeps waiting while the wasp clip is mid-cycle and switches only once the frame index is
		// at or below 1 or within one frame of the end. Example: a 12-frame clip keeps waiting
		// while the frame is between 1 and 11. Every value is time times fps wrapped by the
		// frame count, so the first check reads the same scale as the loop.
		while (currentFrame > 1 && currentFrame < (totalFrames - 1)) {
			yield return null;
			currentFrame = (mWaspSprite.ClipTimeSeconds * mWaspSprite.ClipFps) % totalFrames;
		}
		
		// Swaps the Avispas sound for AvispasSeVan. AvispasComplete then only hides the renderer
		// and leaves the object active.
		SoundReference.Stop("Avispas");
		SoundReference.Play("AvispasSeVan");
		
		mWaspSprite.Play("avispas_huir");
		mWaspSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AvispasComplete);
	}
	
	public void AvispasComplete(tk2dAnimatedSprite sprite, int id) {
		mWaspSprite.GetComponent<Renderer>().enabled = false;
	}	

	/// <summary>
	/// Hides the character and plays mSponjaEspantapajaros in its place; EsponjaComplete restores
	/// the character and invokes the stored callback.
	/// </summary>
	public void EsponjaEspantapajaros(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mSponjaEspantapajaros.gameObject.SetActive(true);
		mSponjaEspantapajaros.GetComponent<Renderer>().enabled = true;
		mSponjaEspantapajaros.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EsponjaEvent);
		mSponjaEspantapajaros.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(EsponjaComplete);
		mSponjaEspantapajaros.Play();
	}
	
	public void EsponjaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("frotar")) {
			SoundReference.Play("PringarEspantapajaros");
		} else if (frame.eventInfo.Equals("finFrotar")) {
			SoundReference.Stop("PringarEspantapajaros");
			// If mEspantapajarosCuerpo or mEspantapajarosCuerpoCabeza is active,
			// mManchaEspantapajarosSinTraje is shown. Otherwise mEspantapajarosCompleto or
			// mEspantapajarosRenovado shows mManchaEspantapajarosTraje. With none of the four
			// active, neither zone is shown.
			if(mEspantapajarosCuerpo.GetStatus() || mEspantapajarosCuerpoCabeza.GetStatus()){
				mManchaEspantapajarosSinTraje.SetVisibility(true);
			} else if(mEspantapajarosCompleto.GetStatus() || mEspantapajarosRenovado.GetStatus()){
				mManchaEspantapajarosTraje.SetVisibility(true);
			}
		}
	}
	
	public void EsponjaComplete(tk2dAnimatedSprite sprite, int id) {

		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mSponjaEspantapajaros.GetComponent<Renderer>().enabled = false;
		mSponjaEspantapajaros.gameObject.SetActive(false);
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Pushes the MENUS input mode for the whole walk; GatoSentado pops it, so the two must stay
	/// paired. GatoLevantarse plays first, then GatoLevantado starts GatoAndar and GatoCoroutine.
	/// </summary>
	public void GatoAcercar(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		InputManager.Push(InputModes.MENUS); 
		mMovingCat.gameObject.SetActive(true);
		mMovingCat.GetComponent<Renderer>().enabled = true;
		mMovingCat.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(GatoLevantado);
		mMovingCat.Play("GatoLevantarse");
	}
	
	public void GatoLevantado(tk2dAnimatedSprite sprite, int id) {
		mMovingCat.Play("GatoAndar");
		StartCoroutine("GatoCoroutine");
	}

	private IEnumerator GatoCoroutine() {
		// ObjectMovement.Update moves the transform and reports whether to keep going. The scale
		// follows the fraction of the straight-line distance covered: with distance 200, start
		// scale 0.5 and mCatTargetScale 1, the scale is 0.5 + 0.5 × 50/200 = 0.625 after 50 units.
		// The scale applied at the top of each pass is the one computed on the previous pass.
		ObjectMovement om = new ObjectMovement(mMovingCat.transform, mMovingCatDestination, mCatSpeed, mCatAccel, false);
		float distance = Vector3.Distance(mMovingCat.transform.position, mMovingCatDestination);
		float startScale = mMovingCat.transform.localScale.x;
		float tmpDistanceMoved = distance;
		float scaleDiff = mCatTargetScale - startScale;
		float tmpScale = startScale;
		Vector3 startPosition = mMovingCat.transform.position;
		bool changedLookingDirection = false;
		// The character's pupils follow the cat for the whole walk and are fixed on it again after
		// the puppet switch below.
		CharacterController2D.GetCharacter().mPupilControl.FixedTarget(true, mMovingCat.transform);
		while (om.Update()) {
			mMovingCat.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			if (!changedLookingDirection) {
				// Tested only until the cat first passes left of the character. The puppet is
				// switched off, the talk direction set and the puppet switched back on, each one
				// frame apart, and then the pupils are fixed on the cat again.
				if (mMovingCat.transform.position.x < CharacterController2D.GetCharacter().transform.position.x) {
					changedLookingDirection = true;
					
					// Little hack for late Runtime TalkDirections switch
					CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
					yield return null;					
					CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, false);
					yield return null;
					CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
					yield return null;
					
					CharacterController2D.GetCharacter().mPupilControl.FixedTarget(true, mMovingCat.transform);
				}
			}
			yield return null;
			tmpDistanceMoved = Vector3.Distance(mMovingCat.transform.position, startPosition);
			// Stops once the cat is further from its start than the original distance, even if
			// ObjectMovement would continue; the position and scale are then set exactly to the
			// destination and target.
			if (tmpDistanceMoved > distance) {
				break;
			}
			tmpScale = startScale + (scaleDiff * (tmpDistanceMoved / distance));
		}
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);			
		mMovingCat.transform.localScale = new Vector3(mCatTargetScale, mCatTargetScale, 1);
		mMovingCat.transform.position = mMovingCatDestination;
		mMovingCat.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(GatoSentado);
		mMovingCat.Play("GatoSentarse");
	}
	
	/// <summary>
	/// Replaces the walking sprite with the scarecrow cat objects and restarts their clip with
	/// ScarecrowCatEvent. It then pops the input mode pushed in GatoAcercar and invokes the
	/// callback if one was stored.
	/// </summary>
	public void GatoSentado(tk2dAnimatedSprite sprite, int id) {
		mScarecrowCat.gameObject.SetActive(true);
		mScarecrowCat.GetComponent<Renderer>().enabled = true;
		mScarecrowCatAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mScarecrowCatAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ScarecrowCatEvent);
		mScarecrowCatAnimatedSprite.Play();

		mMovingCat.GetComponent<Renderer>().enabled = false;
		mMovingCat.gameObject.SetActive(false);
		InputManager.Pop();
		
		if (mvCallback != null) {
			mvCallback.Invoke();
		}
		
	}
	
	/// <summary>
	/// All three frotar frames play the same GatoContentoEspantapajaros sound.
	/// </summary>
	public void ScarecrowCatEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("frotar1")) {
				SoundReference.Play("GatoContentoEspantapajaros");
		} else if (frame.eventInfo.Equals("frotar2")) {
				SoundReference.Play("GatoContentoEspantapajaros");
		} else if (frame.eventInfo.Equals("frotar3")) {
				SoundReference.Play("GatoContentoEspantapajaros");
		}
	}
	
	/// <summary>
	/// Hides the character with SetVisiblity while mLanzaEsponja plays; LanzarEsponjaComplete
	/// reverses both and invokes the stored callback.
	/// </summary>
	public void LanzarEsponja(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		mLanzaEsponja.gameObject.SetActive(true);
		mLanzaEsponja.GetComponent<Renderer>().enabled = true;
		mLanzaEsponja.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(LanzarEsponjaEvent);
		mLanzaEsponja.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(LanzarEsponjaComplete);
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mLanzaEsponja.Play();
	}
	
	public void LanzarEsponjaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("lanzar")) {
			SoundReference.Play("LanzamientoEsponja");
		}
	}
	
	public void LanzarEsponjaComplete(tk2dAnimatedSprite sprite, int id) {
		mLanzaEsponja.GetComponent<Renderer>().enabled = false;
		mLanzaEsponja.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetVisiblity(true);
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Plays mRandalSembrar, with SembrarEvent handling its sounds. The character's renderer is
	/// turned off after Play within the same call, and SembrarEnd restores it before invoking the
	/// stored callback.
	/// </summary>
	public void Sembrar(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		mRandalSembrar.gameObject.SetActive(true);
		mRandalSembrar.GetComponent<Renderer>().enabled = true;
		
		mRandalSembrar.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(SembrarEvent);
		mRandalSembrar.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SembrarEnd);
		
		mRandalSembrar.Play();
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
	}
	
	public void SembrarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("sacarCaja")) {
			SoundReference.Play("SacarCajaSimientes");
		} else if (frame.eventInfo.Equals("lanzarSemillas1")) {
			SoundReference.Play("LanzarSimientes");
		} else if (frame.eventInfo.Equals("semillasSuelo1")) {
			SoundReference.Play("CaenSimientes");
		} else if (frame.eventInfo.Equals("lanzarSemillas2")) {
			SoundReference.Play("LanzarSimientes");
		} else if (frame.eventInfo.Equals("semillasSuelo2")) {
			SoundReference.Play("CaenSimientes");
		}
	}
	
	public void SembrarEnd(tk2dAnimatedSprite sprite, int id) {
		mRandalSembrar.GetComponent<Renderer>().enabled = false;
		mRandalSembrar.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback.Invoke();
	}

	/// <summary>
	/// Plays mRandalGrifo with the character hidden. GrifoEvents handles its frames, and
	/// RandalGrifoEnd restores the character and invokes the stored callback. CerrarGrifo plays the
	/// same clip with the same handlers.
	/// </summary>
	public void AbrirGrifo(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalGrifo.GetComponent<Renderer>().enabled = true;
		mRandalGrifo.Play();
		
		mRandalGrifo.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(GrifoEvents);
		
		if (IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada_6").GetStatus()) {
			mRandalGrifo.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalGrifoEnd);
		} else {
			mRandalGrifo.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalGrifoEnd);
		}
	}
	
	public void GrifoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		// On the agua frame, if mangueraEnganchada_6 is active, that zone is hidden and
		// mRandalManguera plays MangueraPresion, with MangueraEnd switching to the loop.
		// Otherwise, unless mangueraPresurizada_6 is active, mGrifo's renderer acts as the toggle
		// state: hidden starts GrifoAguaInicio and then loops through GrifoEnd; shown plays
		// GrifoAguaFinal and hides through GrifoCloseEnd. AbrirGrifo and CerrarGrifo therefore
		// both toggle through this one event.
		if (frame.eventInfo == "agua") {
			if (IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada_6").GetStatus()) {
				IZonesManager.SetZoneVisibility("mangueraEnganchada_6", false);
				mRandalManguera.GetComponent<Renderer>().enabled = true;
				mRandalManguera.Play("MangueraPresion");
				SoundReference.Play("IncioMangueraPresion");
				mRandalManguera.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(MangueraEnd);
			} else if (!IZonesManager.GetIZonesManager().GetZone("mangueraPresurizada_6").GetStatus()) {
				if (!mGrifo.GetComponent<Renderer>().enabled) {
					mGrifo.GetComponent<Renderer>().enabled = true;
					mGrifo.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(GrifoEvent);
					mGrifo.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(GrifoEnd);
					mGrifo.Play("GrifoAguaInicio");
				} else {
					mGrifo.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(GrifoEvent);
					mGrifo.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(GrifoCloseEnd);
					mGrifo.Play("GrifoAguaFinal");
				}
			}
		} else if (frame.eventInfo.Equals("abrirGrifo")) {
			SoundReference.Play("AbrirValvula");
		} else if (frame.eventInfo.Equals("finAbrir")) {
			SoundReference.Stop("AbrirValvula");
		}
	}
	
	public void GrifoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("inicioAgua")) {
			SoundReference.Play("GrifoAgua");
		} else if (frame.eventInfo.Equals("aguaFin")) {
			SoundReference.Stop("GrifoAgua");
		} else if (frame.eventInfo.Equals("aguaSuelo")) {
			SoundReference.Play("AguaSuelo");
		} else if (frame.eventInfo.Equals("aguaSueloFin")) {
			SoundReference.Stop("AguaSuelo");
		}
	}
	
	public void RandalGrifoEnd(tk2dAnimatedSprite sprite, int id) {
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalGrifo.GetComponent<Renderer>().enabled = false;
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// The completion delegate is cleared before the loop clip starts, so the loop's completion
	/// cannot call GrifoEnd again.
	/// </summary>
	public void GrifoEnd(tk2dAnimatedSprite sprite, int id) {
		mGrifo.animationCompleteDelegate = null;
		mGrifo.Play("GrifoAguaBucle");
	}
	
	/// <summary>
	/// Same clearing as GrifoEnd; MangueraPresion starts with the loop clip and is stopped in
	/// Wait24h0.
	/// </summary>
	public void MangueraEnd(tk2dAnimatedSprite sprite, int id) {
		mRandalManguera.animationCompleteDelegate = null;
		SoundReference.Play("MangueraPresion");
		mRandalManguera.Play("MangueraPresionBucle");
	}
	
	public void CerrarGrifo(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalGrifo.GetComponent<Renderer>().enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalGrifoEnd);
		mRandalGrifo.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(GrifoEvents);
	}
	
	/// <summary>
	/// Hides mGrifo, which GrifoEvents reads as the off state on the next agua frame.
	/// </summary>
	public void GrifoCloseEnd(tk2dAnimatedSprite sprite, int id) {
		mGrifo.animationCompleteDelegate = null;
		mGrifo.GetComponent<Renderer>().enabled = false;
	}
	
	
	/// <summary>
	/// Separate field for VideoCigarro's callback, so other sequences setting mvCallback do not
	/// replace it.
	/// </summary>
	private MultiplexedAnimation.Callback mvVideoCallback;
	/// <summary>
	/// Fades the camera out over 1.5 s. VideoFadeOutDone then stops all sounds and the scarecrow
	/// cat clip, plays VideoCigarro and starts FadeOutBeforeEnd, which fades back in after 0.2 s.
	/// VideoCallback invokes the stored callback and fades out again.
	/// </summary>
	public void VideoCigarro(MessageInfo.MessageParameters parameters) {
		mvVideoCallback = parameters.mCallback;
		
		SecondaryCamera.sInstance.FadeOut(1.5f, VideoFadeOutDone);
	}
	
	public void VideoFadeOutDone() {
		SoundSystem.Stop(true);
		mScarecrowCatAnimatedSprite.Stop();
		VideoPlayer.PlayVideo("VideoCigarro", VideoCallback, 0.6f, true);
		StartCoroutine("FadeOutBeforeEnd");
	}
	
	private IEnumerator FadeOutBeforeEnd() {
		yield return new WaitForSeconds(0.2f);
		SecondaryCamera.sInstance.FadeIn(0.9f);
		yield return new WaitForSeconds(17f);
	}
		
	/// <summary>
	/// The stored callback is cleared before the call, so a second video callback would throw.
	/// </summary>
	public void VideoCallback() {
		MultiplexedAnimation.Callback callback = mvVideoCallback;
		mvVideoCallback = null;
		callback();
		SecondaryCamera.sInstance.FadeOut(0.5f);
	}

	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters) {
		// We need to add these checks because messages are not deactivated by default, thus all the sounds will get
		// launched even if the animation isn't there. However, when using the Callback, all the calling IActionScripts
		// will continue executing, thus this mechanism guarantees correct synchronization.
		if (mAvispas.GetStatus()) {
			SoundReference.Play("Avispas");
		}
		if (mMangueraConPresion.GetStatus()) {
			SoundReference.Play("MangueraPresion");
		}
		// Reattaches ScarecrowCatEvent, which Wait24h0 and FirstRandalPositionNO detach, before
		// replaying the clip when the scarecrow cat is showing.
		if (mScarecrowCatAnimatedSprite.GetComponent<Renderer>().enabled) {
			mScarecrowCatAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ScarecrowCatEvent);
			mScarecrowCatAnimatedSprite.Play();
		}
		// The callback is invoked synchronously, only after all three checks have run.
		parameters.mCallback();
	}
}
