/*
 * Runs a set of animated sequences for one scene and resumes the caller through the callback in
 * the message parameters. Each entry method stores that callback in the single field mvCallback
 * and starts a tk2d clip with event and completion delegates. The completion handler, or a
 * coroutine it starts, restores zones and renderers and then invokes mvCallback. All sequences
 * share that one field, so a new entry call replaces any callback still pending. Sequences
 * therefore have to run one at a time. Frame events named in the clips trigger sounds and zone
 * changes partway through an animation. The two end-event methods choose one of two stored events
 * from a game variable.
 */
using UnityEngine;
using System.Collections;

public class RandalChapter7LivingRoomAnimations : MonoBehaviour {
	/// <summary>
	/// NPC zone hidden while its door clips play and shown again by WaitForDirection and
	/// MuerteFinishedAnimation.
	/// </summary>
	public InteractiveZone mLaMuerteNPC = null;
	public InteractiveZone mMattNPC = null;
	public InteractiveZone mMattJar = null;
    /// <summary>
    /// Ids of stored events, chosen at call time by RunGiveDrinkToMattEndEvent and
    /// RunOpenWindowMattEndEvent depending on a game variable.
    /// </summary>
    public int mGiveDrinkToMattWindowOpenedEndEventID = 0;
	public int mGiveDrinkToMattWindowNotOpenedEndEventID = 0;
    public int mOpenWindowMattHasDrinkEndEventID = 0;
    public int mOpenWindowMattDoesNotHaveDrinkEndEventID = 0;
	public tk2dAnimatedSprite mRandalAbrePuerta = null;
	public tk2dAnimatedSprite mMuertePuerta = null;
	public tk2dAnimatedSprite mMuertePuerta2 = null;
	public tk2dAnimatedSprite mMattPuerta = null;
	public tk2dAnimatedSprite mMattPuerta2 = null;
	public tk2dAnimatedSprite mRandalVentana = null;
	public tk2dSprite mMuerteParche = null;

    /// <summary>
    /// Variable name checked by RunGiveDrinkToMattEndEvent; mBebidaMattVariableName plays the same
    /// role for RunOpenWindowMattEndEvent.
    /// </summary>
    public string mMusicaActivaVariableName = string.Empty;
	public string mBebidaMattVariableName = string.Empty;
    /// <summary>
    /// Level loaded by MattGoesTerrace right after it resumes the caller.
    /// </summary>
    public string mLevelToChangeAfterMattIsConvinced = string.Empty;
	
	public Vector3 mRandalDestination = Vector3.zero;
    /// <summary>
    /// Position the hidden character is moved to when the door clip ends, before it is shown again.
    /// </summary>
    public Vector3 mRandal2ndDestination = new Vector3(57.61472f,-12.480f);

	private MultiplexedAnimation.Callback mvCallback = null; //Callback Delegate

	public void GoToDoor(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The puppet switch is turned off here and again in AbrirPuerta; only WaitForDirection
		// turns it back on, at the end of the door sequence.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().ForceDestination(mRandalDestination,false,false, GoToDoorCallback);
	}
	
	public void GoToDoorCallback(bool cancel)
	{
		// The cancel flag is ignored, so the caller resumes whether or not the walk finished.
		mvCallback();
	}

	public void AbrirPuerta(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		mRandalAbrePuerta.gameObject.SetActive (true);
		mRandalAbrePuerta.GetComponent<Renderer>().enabled = true;
		mRandalAbrePuerta.Play();
		mRandalAbrePuerta.animationCompleteDelegate = DoorIsOpen;
		mRandalAbrePuerta.animationEventDelegate=DoorEvent;
		// The character stays hidden while mRandalAbrePuerta plays; DoorIsOpen shows it again at
		// mRandal2ndDestination.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		// This patch stays visible until MuerteIsOut turns it off at the end of
		// RunDeathGetsOutLivingRoom.
		mMuerteParche.GetComponent<Renderer>().enabled = true;
	}
	public void DoorEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{


		// Event strings come from the clip's frame data; any other string is ignored.
		if (frame.eventInfo=="puerta")
		{
			IZonesManager.SetZoneVisibility("puerta_randal_noche_7",true);
		}
		else if (frame.eventInfo=="abrir")
		{
			SoundReference.Play ("AbrirPuerta");
		}
		else if (frame.eventInfo=="susto")
		{
			SoundReference.Play("SustoRandal");

		}

	}
	public void DoorIsOpen(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetPosition(mRandal2ndDestination);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		IZonesManager.SetZoneStatus("Muerte_Salon7",true);
		IZonesManager.SetZoneVisibility("Muerte_Salon7",true);
		mRandalAbrePuerta.GetComponent<Renderer>().enabled = false;
		mRandalAbrePuerta.gameObject.SetActive (false);
		// The callback is not fired here; WaitForDirection defers it by 0.1 s and turns the puppet
		// switch back on first.
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		StartCoroutine("WaitForDirection");
	}

	private IEnumerator WaitForDirection()
	{
		
		yield return new WaitForSeconds(0.1f);
		
			CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		mLaMuerteNPC.SetStatus(true);
		mLaMuerteNPC.SetVisibility(true);
		mvCallback();

	}

	/// <summary>
	/// Completion handler for mMuertePuerta. It does not call mvCallback, because
	/// RunMattEntersLivingRoom's callback is fired by MattInRoom when the mMattPuerta clip, started
	/// by the MattEntra frame event, completes.
	/// </summary>
	public void MuerteFinishedAnimation(tk2dAnimatedSprite sprite, int id)
	{

		mMuertePuerta.GetComponent<Renderer>().enabled = false;
		mMuertePuerta.gameObject.SetActive (false);
		mLaMuerteNPC.SetStatus(true);
		mLaMuerteNPC.SetVisibility(true);
	}

	/// <summary>
	/// Assigned to both mMuertePuerta and mMattPuerta2, so this one handler takes frame events from
	/// both clips.
	/// </summary>
	public void MuerteEventsAnimation(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo=="MattEntra")
		{
			mMattPuerta.gameObject.SetActive(true);
			mMattPuerta.GetComponent<Renderer>().enabled = true;
			mMattPuerta.animationCompleteDelegate = MattInRoom;
			SoundReference.Play("Pasos");
			mMattPuerta.Play();
		}
		else if (frame.eventInfo=="MattSofa")
		{
			// Sets both Matt sprites to the same fixed z depth.
			mMattPuerta.transform.position = new Vector3(mMattPuerta.transform.position.x, mMattPuerta.transform.position.y, 417.7509f);
			mMattPuerta2.transform.position = new Vector3(mMattPuerta.transform.position.x, mMattPuerta.transform.position.y, 417.7509f);
		}
		else if (frame.eventInfo == "empujon")
		{
			SoundReference.Play("EmpujonMuerte");

		}
		else if (frame.eventInfo == "pasos")
		{
			SoundReference.Play("Pasos");
			
		}
		else if (frame.eventInfo == "finPasos")
		{
			// Stops the footsteps started by the pasos or MattEntra events; MattInRoom also stops
			// them when the entry clip completes.
			SoundReference.Stop("Pasos");
			
		}
		else if (frame.eventInfo == "seSienta")
		{
			SoundReference.Play("MattSeSienta");
			
		}
		else if (frame.eventInfo == "dejaTaza")
		{
			SoundReference.Play("TazaMattSofa");
			
		}
	}
	public void MattInRoom(tk2dAnimatedSprite sprite, int id)
	{
		mMattNPC.SetVisibility(true);
		mMattNPC.SetStatus(true);
		mMattPuerta.GetComponent<Renderer>().enabled = false;
		mMattPuerta.gameObject.SetActive (false);
		SoundReference.Stop("Pasos");
		// Fires the callback stored by RunMattEntersLivingRoom.
		mvCallback();
	}

	public void RunMattEntersLivingRoom(MessageInfo.MessageParameters parameters)
	{
		
		mvCallback = parameters.mCallback;
		mLaMuerteNPC.SetStatus(false);
		mLaMuerteNPC.SetVisibility(false);
		mMuertePuerta.gameObject.SetActive (true);
		mMuertePuerta.GetComponent<Renderer>().enabled = true;
		mMuertePuerta.animationCompleteDelegate = MuerteFinishedAnimation;
		mMuertePuerta.animationEventDelegate = MuerteEventsAnimation;
		mMuertePuerta.Play();
	}

	public void RunDeathGetsOutLivingRoom(MessageInfo.MessageParameters parameters)
	{
		
		mvCallback = parameters.mCallback;
		mLaMuerteNPC.SetVisibility(false);
		mLaMuerteNPC.SetStatus(false);
		// Unlike RunMattEntersLivingRoom, this deactivates the NPC object, not just its zone.
		mLaMuerteNPC.gameObject.SetActive (false);
		mMuertePuerta2.gameObject.SetActive (true);
		mMuertePuerta2.GetComponent<Renderer>().enabled = true;
		mMuertePuerta2.animationEventDelegate = MuerteIsOutEvents;
		mMuertePuerta2.animationCompleteDelegate = MuerteIsOut;
		mMuertePuerta2.Play("MuerteSalida");
		// Hides the door zone that AbrirPuerta's puerta event had shown.
		IZonesManager.SetZoneVisibility("puerta_randal_noche_7",false);
	}
	public void MuerteIsOutEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "puertaCerrar")
		{
			SoundReference.Play("CerrarPuerta");
		}
	}
	public void MuerteIsOut(tk2dAnimatedSprite sprite, int id)
	{
		mMuerteParche.GetComponent<Renderer>().enabled = false;
		mMuertePuerta2.GetComponent<Renderer>().enabled = false;
		mMuertePuerta2.gameObject.SetActive(false);
		mvCallback();
		
	}

	public void RunMattDropsJar(MessageInfo.MessageParameters parameters)
	{
		
		mvCallback = parameters.mCallback;
		mMattNPC.SetVisibility(false);
		mMattNPC.SetStatus(false);
		mMattNPC.gameObject.SetActive (false);
		mMattPuerta2.gameObject.SetActive (true);
		mMattPuerta2.GetComponent<Renderer>().enabled = true;
		mMattPuerta2.animationCompleteDelegate = MattSofa;
		mMattPuerta2.animationEventDelegate = MuerteEventsAnimation;
		// Uses MuerteEventsAnimation, so this clip's MattSofa, empujon and other events are
		// handled there.
		mMattPuerta2.Play("MuerteEmpujaMattPaseoMatt");
	}

	public void MattSofa(tk2dAnimatedSprite sprite, int id)
	{
		mMattJar.SetVisibility(true);
		mMattJar.SetStatus(true);
		IZonesManager.SetZoneStatus("Matt_SofaSalon7",true);
		IZonesManager.SetZoneVisibility("Matt_SofaSalon7",true);
		mMattPuerta2.GetComponent<Renderer>().enabled = false;
		mMattPuerta2.gameObject.SetActive (false);
		mvCallback();
		// Set after the callback returns, so code run synchronously from the callback does not yet
		// see Salon7_Executed.
		GameData.SetVariable("Salon7_Executed");


	}

    public void RunGiveDrinkToMattEndEvent(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // If the variable is set, the window-opened event runs and its completion leads to
        // MattGoesTerrace. Otherwise the other event runs and its completion only resumes the
        // caller.
        if (GameData.IsSetVariable(mMusicaActivaVariableName))
        {
            Persistence.GetEvent(mGiveDrinkToMattWindowOpenedEndEventID).ExecuteActions(
                IEvent.EventMode.NORMAL,
                GiveDrinkToMattWindowOpenedEndEventCallback,
                null);
        }
        else
        {
			Persistence.GetEvent(mGiveDrinkToMattWindowNotOpenedEndEventID).ExecuteActions(
				IEvent.EventMode.NORMAL,
                GiveDrinkToMattWindowNotOpenedEndEventCallback,
                null);
        }
    }

    public void RunOpenWindowMattEndEvent(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        if (GameData.IsSetVariable(mBebidaMattVariableName))
        {
            Persistence.GetEvent(mOpenWindowMattHasDrinkEndEventID).ExecuteActions(
            IEvent.EventMode.NORMAL,
            OpenWindowMattHasDrinkEndEventCallback,
            null);
        }
        else
        {
            Persistence.GetEvent(mOpenWindowMattDoesNotHaveDrinkEndEventID).ExecuteActions(
                IEvent.EventMode.NORMAL,
                OpenWindowMattDoesNotHaveDrinkEndEventCallback,
                null);
        }
    }

    /// <summary>
    /// The canceled flag is ignored in all four end-event callbacks.
    /// </summary>
    private void GiveDrinkToMattWindowOpenedEndEventCallback(bool canceled)
    {
		MattGoesTerrace();
    }

	private void GiveDrinkToMattWindowNotOpenedEndEventCallback(bool canceled)
    {
        mvCallback();
    }
    private void OpenWindowMattHasDrinkEndEventCallback(bool canceled)
    {
       MattGoesTerrace();
    }

    private void OpenWindowMattDoesNotHaveDrinkEndEventCallback(bool canceled)
    {
		mvCallback();
    }
	/// <summary>
	/// Sets MattAzotea_7 and resumes the caller before the level change is requested.
	/// </summary>
	void MattGoesTerrace()
	{
		GameData.SetVariable("MattAzotea_7");
		mvCallback();
		GameData.ChangeLevel(mLevelToChangeAfterMattIsConvinced);
	}

    #region windowCutscene

    public void AbrirVentana(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // The character stays hidden while the window clip plays; VentanaAbierta shows it again.
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalVentana.gameObject.SetActive(true);
        mRandalVentana.GetComponent<Renderer>().enabled = true;
        mRandalVentana.animationCompleteDelegate = VentanaAbierta;
        mRandalVentana.animationEventDelegate = VentanaEvents;
        mRandalVentana.Play();
    }

    public void VentanaAbierta(tk2dAnimatedSprite sprite, int id)
    {
        mRandalVentana.GetComponent<Renderer>().enabled = false;
        mRandalVentana.gameObject.SetActive(false);
        IZonesManager.SetZoneVisibility("ventanaAbierta_SalonRandal_7", true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mvCallback();
    }

    public void VentanaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {


        if (frame.eventInfo == "rojo")
        {
            SoundReference.Play("PaqueteComidaVentanaSuelo");
            // The sound system is paused between the two Play calls; nothing in this class resumes
            // it.
            SoundSystem.GetInstance().Pause();
            SoundReference.Play("CoroApocalipsis");
            IZonesManager.SetZoneVisibility("rojo_ventana_salon_7", true);
        }
        else if (frame.eventInfo == "abrirVentana")
        {
            SoundReference.Play("AbrirVentana");
        }
        else if (frame.eventInfo == "botellaSuelo")
        {
            SoundReference.Play("BotellaVentanaSuelo");

        }

    }


    #endregion

}
