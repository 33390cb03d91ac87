/*
 * Stages a pool shot. Startup hides the player character and two zones, then plays a positioning
 * animation whose completion opens the drop mode. The first accepted object plays a failed shot
 * and reopens the drop mode; the second runs a winning chain of shot, lamp, ball and chalk
 * animations linked by frame events. That chain ends in a persistent event that closes the drop
 * mode. End either reverses the setup or, once mvFinished is set by a win, puts the scene into its
 * final state; both paths restore the character, walk it to a fixed point, play a pickup and
 * invoke the stored callback.
 */
using System.Collections;
using UnityEngine;

public class PoolDropScript : DropModeScript
{
    /// <summary>
    /// GameData flags set by this script. kPrimeraTiradaHecha is set on each failed shot and
    /// kJugadaExitosa when the winning animation completes.
    /// </summary>
    public static string kJugadaMaestraAprendida = "JugadaMaestraAprendida";
    public static string kPrimeraTiradaHecha = "PrimeraTiradaHecha";
    public static string kJugadaExitosa = "padreRoyTumbado_3";

    /// <summary>
    /// Clip names played on the tk2d sprites. End plays mBillarPosicion with "Inv" appended as the
    /// return animation, so a clip with that name must exist.
    /// </summary>
    public string mBillarPosicion = "BillarIrPosicion";
    public string mBolaBlancaAnim = string.Empty;
    public string mLamparaAnim = string.Empty;
    public string mBolasFail = "BillarBolasFracaso";
    public string mBolasWin = "BillarBolasExito";
    public string mPadreRoyAgacharse = "BillarPadreRoyAgacharse";
    public string mPadreRoyAnalizar = "BillarPadreRoyAnalizar";

    /// <summary>
    /// Whether the cursor is shown while waiting for a drop, both on entry and after a failed shot.
    /// </summary>
    public bool mShowCursorOnDrop = true;

    public tk2dAnimatedSprite mRandalMesa;
    public tk2dAnimatedSprite mBolasSprite;
    public tk2dAnimatedSprite mBolaBlanca;
    public tk2dAnimatedSprite mLamparaSprite;
    public tk2dAnimatedSprite mPadreRoy;
    public tk2dAnimatedSprite mTiza;

    /// <summary>
    /// Set only when the winning animation completes. End reads it to choose between undoing the
    /// setup and finalising the scene.
    /// </summary>
    bool mvFinished;

    /**
    *
    *  Drop script start up, hide the character and play the
    * animation that places it at the pool table
    * 
    */
    public override void Startup(DropModeController controller,
                                 DropModeController.Callback callback)
    {
        base.Startup(controller, callback);

        //Randal
        mRandalMesa.GetComponent<Renderer>().enabled = true;

 
        
        // The walking character is disabled and hidden while the mRandalMesa sprite is shown at
        // the table in its place.
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        //Bolas
        IZonesManager.SetZoneVisibility("bolasBillar_3", false);

        //Bola
        IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", false);

        //Animaciones
        mBolasSprite.GetComponent<Renderer>().enabled = true;

        // The drop mode opens only once this clip finishes, through CompleteFirstAnimation.
        mRandalMesa.animationCompleteDelegate =
                                   new tk2dAnimatedSprite.AnimationCompleteDelegate(
                                                                CompleteFirstAnimation);

        mRandalMesa.Play(mBillarPosicion);
    }

    /**
     *
     * The place animation has finished iniciate the drop mode
     * 
     */
    public void CompleteFirstAnimation(tk2dAnimatedSprite sprite, int id)
    {
        // Unhooked first so that later clips on the same sprite do not reopen the drop mode.
        mRandalMesa.animationCompleteDelegate = null;

        mController.SetObjectRenderers(true);

        //we accept any interactuated item
        Cursor.SetInstanceLockedStatus(true, false);
        Cursor.SetVisibility(mShowCursorOnDrop, true);

        // Tells the controller the drop mode is ready, then nulls the callback so it cannot be
        // invoked twice.
        mpCallback.Invoke();
        mpCallback = null;
    }

    /**
     *
     *  Bola blanca -> Tirada fallada
     *  Bolas -> Tirada acertada
     * 
     */
    public override void Select(InteractiveZone zone)
    {
        // As the header comment states, mAcceptedObjects[0] is the failed shot and
        // mAcceptedObjects[1] the winning one. Any other zone does nothing.
        if(zone.mID == mAcceptedObjects[0])
        {
            // Input stays locked under this key until AnimationCompleteDelegate frees it, and the
            // drop objects stay hidden until then.
            InputManager.SuperLock("WaitForAnimation");

            GameData.SetVariable(kPrimeraTiradaHecha);

            // This handler advances the chain: its Golpe frame starts the mBolasFail clip on the
            // balls sprite.
            mRandalMesa.animationEventDelegate = 
                                   new tk2dAnimatedSprite.AnimationEventDelegate(
                                                                AnimationEventDelegate);

            mRandalMesa.animationCompleteDelegate = 
                                    new tk2dAnimatedSprite.AnimationCompleteDelegate(
                                                                AnimationCompleteDelegate);

            mRandalMesa.Play(mBolaBlancaAnim);

            SoundReference.Play("billar fracaso");

            mController.SetObjectRenderers(false);
        }
        else if(zone.mID == mAcceptedObjects[1])
        {
            SoundReference.Play("billar exito");

            // Freed in AnimationCompleteDelegateWin once the balls sprite finishes, not when the
            // lamp clip on mRandalMesa ends.
            InputManager.SuperLock("WaitForAnimation");

            mRandalMesa.animationEventDelegate = 
                                   new tk2dAnimatedSprite.AnimationEventDelegate(
                                                                AnimationEventDelegate);

            // Completion is watched on mBolasSprite rather than mRandalMesa. The winning balls
            // clip starts last, from the LamparaCaida event, so its end marks the end of the whole
            // chain.
            mBolasSprite.animationCompleteDelegate = 
                                    new tk2dAnimatedSprite.AnimationCompleteDelegate(
                                                                AnimationCompleteDelegateWin);
            mRandalMesa.Play(mLamparaAnim);

            mPadreRoy.animationCompleteDelegate = 
                                    new tk2dAnimatedSprite.AnimationCompleteDelegate(
                                                                PadreRoyAnimationCompleteDelegate);

            // Plays alongside the shot; when it finishes, PadreRoyAnimationCompleteDelegate swaps
            // the zones.
            mPadreRoy.Play(mPadreRoyAgacharse);

            IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", false);

            // The balls sprite is set to a fixed frame here, and the winning clip is started on it
            // later.
            mBolasSprite.SetSprite("BOLAS0099");

            mController.SetObjectRenderers(false);
        }
    }

    /**
     *
     * Handle the animation events of the shot, the balls and the lamp
     * 
     */
    public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
                                       tk2dSpriteAnimationClip clip,
                                       tk2dSpriteAnimationFrame frame,
                                       int id)
    {
        // One handler is attached to mRandalMesa, mBolaBlanca and mLamparaSprite, so any of them
        // can fire these events. Each event starts the next sprite and hooks this handler onto it,
        // which lets the chain continue.
        if(frame.eventInfo == "Golpe")
        {
            mBolasSprite.Play(mBolasFail);
        }
        else if(frame.eventInfo == "GolpeFuerte")
        {
            mBolaBlanca.GetComponent<Renderer>().enabled = true;
    
            mBolaBlanca.animationEventDelegate = 
                                      new tk2dAnimatedSprite.AnimationEventDelegate(
                                                                   AnimationEventDelegate);

            mBolaBlanca.Play();
        }
        else if(frame.eventInfo == "LamparaCae")
        {
            // The lamp zone is hidden and disabled while the animated lamp sprite is shown in its
            // place.
            IZonesManager.SetZoneVisibility("lampara_3", false);
            IZonesManager.SetZoneStatus("lampara_3", false);

            mLamparaSprite.GetComponent<Renderer>().enabled = true;

            mLamparaSprite.animationEventDelegate = 
                                      new tk2dAnimatedSprite.AnimationEventDelegate(
                                                                   AnimationEventDelegate);

            mLamparaSprite.Play();
        }
        else if(frame.eventInfo == "LamparaCaida")
        {
            SoundReference.Play("lampara");

            // Starting the winning balls clip here is what later triggers
            // AnimationCompleteDelegateWin.
            mBolasSprite.Play(mBolasWin);


            IZonesManager.SetZoneVisibility("tizaesc_3", false);
            IZonesManager.SetZoneStatus("tizaesc_3", false);

            // The chalk uses separate handlers, so its events and its completion never reach this
            // dispatcher.
            mTiza.animationEventDelegate = 
                                      new tk2dAnimatedSprite.AnimationEventDelegate(
                                                                   ChalkAnimationEvents);

            mTiza.animationCompleteDelegate =
                                      new tk2dAnimatedSprite.AnimationCompleteDelegate(
                                                                   ChalkAnimationComplete);

            mTiza.Play();

            mTiza.GetComponent<Renderer>().enabled = true;
        }
    }

    public void ChalkAnimationEvents(tk2dAnimatedSprite sprite,
                                     tk2dSpriteAnimationClip clip,
                                     tk2dSpriteAnimationFrame frame,
                                     int id)
    {
        // Both impact events play the same sound; any other event is ignored.
        if(frame.eventInfo == "golpe1")
        {
            SoundReference.Play("tizaSuelo");
        }
        else if(frame.eventInfo == "golpe2")
        {
            SoundReference.Play("tizaSuelo");
        }
    }

    public void ChalkAnimationComplete(tk2dAnimatedSprite sprite, int id)
    {
        // Replaces the animated chalk sprite with an enabled zone on the floor.
        IZonesManager.SetZoneVisibility("tizaescSuelo_3", true);
        IZonesManager.SetZoneStatus("tizaescSuelo_3", true);

        mTiza.GetComponent<Renderer>().enabled = false;
    }

    /**
     *
     * Animation has end, break de input lock and enable objetcs
     * 
     */
    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int id)
    {
        // Reached only on the failed path, where it is hooked on mRandalMesa. It frees the lock
        // and reopens the drop mode without invoking any callback, so another drop can be made.
        mRandalMesa.animationCompleteDelegate = null;

        InputManager.FreeSuperLock("WaitForAnimation");
        mController.SetObjectRenderers(true);

        //we accept any interactuated item
        Cursor.SetInstanceLockedStatus(true, false);
        Cursor.SetVisibility(mShowCursorOnDrop, true);
    }

    /**
     *
     * Winning animation has end, break de input lock, restore the
     * character and run the success event
     * 
     */
    public void AnimationCompleteDelegateWin(tk2dAnimatedSprite sprite, int id)
    {
        // Unhooked so that the balls sprite does not repeat this on a later clip.
        mBolasSprite.animationCompleteDelegate = null;

        mBolasSprite.GetComponent<Renderer>().enabled = false;

        InputManager.FreeSuperLock("WaitForAnimation");
        mController.SetObjectRenderers(false);


        // Set before the event runs, so that End takes the final-state path whenever it is called.
        mvFinished = true;
        GameData.SetVariable(kJugadaExitosa);

        mRandalMesa.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);

        // When this event's actions finish, EndDrop closes the drop mode.
        Persistence.GetEvent(701896).ExecuteActions(
                                        IEvent.EventMode.NORMAL,
                                         new IEvent.ActionBranchFinishCallback(EndDrop),
                                         null);
    }

    public void EndDrop(bool cancel)
    {
        mController.EndDropMode(false);
    }

    /**
     *
     * Crouch animation has end, switch to the watching zone
     * 
     */
    public void PadreRoyAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int id)
    {
        //Cambiamos la animación
        IZonesManager.SetZoneAnimation("Padre Roy_Bar_3_bebiendo",
                                        mPadreRoyAnalizar);
        // The first zone is given the mPadreRoyAnalizar clip and disabled; the watching zone is
        // then enabled and shown in its place.
        IZonesManager.SetZoneStatus("Padre Roy_Bar_3_bebiendo", false);

        //Activamos la nueva zona
        IZonesManager.SetZoneStatus("Padre Roy_Bar3Mirando", true);
        IZonesManager.SetZoneVisibility("Padre Roy_Bar3Mirando", true);
    }

    /**
     *
     *  Return to default state of the drop script
     * 
     */
    public override void End(DropModeController.Callback callback)
    {
        base.End(callback);

        // Without a win, the return clip plays and the zones and balls sprite are put back as they
        // were before Startup. CompleteEndAnimation runs when that clip ends.
        if(!mvFinished)
        {
            mRandalMesa.animationCompleteDelegate = 
                                      new tk2dAnimatedSprite.AnimationCompleteDelegate(     
                                                                CompleteEndAnimation);

            // With the default field value, "BillarIrPosicion" becomes "BillarIrPosicionInv".
            mRandalMesa.Play(mBillarPosicion + "Inv");

            IZonesManager.SetZoneStatus("bolasBillar_3", true);
            IZonesManager.SetZoneVisibility("bolasBillar_3", true);
            IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", true);

            mBolasSprite.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            // After a win no clip is played: the scene is set to its final state and
            // CompleteEndAnimation is called at once with a null sprite, which it does not use.
            IZonesManager.SetZoneVisibility("tacos_3", false);
            IZonesManager.SetZoneStatus("tacos_3", false);

            IZonesManager.SetZoneStatus("bolaBillarBlanca_3", false);
            IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", true);

            mBolaBlanca.GetComponent<Renderer>().enabled = false;

            GameData.SetVariable("padreRoyTumbado_3");

            IZonesManager.SetZoneStatus("bolasBillar_3.1", false);

            mBolasSprite.GetComponent<Renderer>().enabled = false;
            IZonesManager.SetZoneVisibility("bolasBillar_3.1", false);

            IZonesManager.SetZoneVisibility("lamparaRota_3", true);
            IZonesManager.SetZoneStatus("lamparaRota_3", true);

            mLamparaSprite.GetComponent<Renderer>().enabled = false;

            // The seven single-ball zones are first disabled, then hidden.
            IZonesManager.SetZoneStatus("bola1_3", false);
            IZonesManager.SetZoneStatus("bola2_3", false);
            IZonesManager.SetZoneStatus("bola3_3", false);
            IZonesManager.SetZoneStatus("bola4_3", false);
            IZonesManager.SetZoneStatus("bola5_3", false);
            IZonesManager.SetZoneStatus("bola6_3", false);
            IZonesManager.SetZoneStatus("bola7_3", false);

            IZonesManager.SetZoneVisibility("bola1_3", false);
            IZonesManager.SetZoneVisibility("bola2_3", false);
            IZonesManager.SetZoneVisibility("bola3_3", false);
            IZonesManager.SetZoneVisibility("bola4_3", false);
            IZonesManager.SetZoneVisibility("bola5_3", false);
            IZonesManager.SetZoneVisibility("bola6_3", false);
            IZonesManager.SetZoneVisibility("bola7_3", false);

            CompleteEndAnimation(null, 0);
        }
    }

    /**
     *
     * The return animation has finished, restore the character
     * 
     */
    public void CompleteEndAnimation(tk2dAnimatedSprite sprite, int id)
    {
        // Restores the character that Startup disabled, then starts the walk and pickup sequence.
        mRandalMesa.GetComponent<Renderer>().enabled = false;

        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);

        // Started by name, so this string must match the coroutine method.
        StartCoroutine("FirstCoroutine");
    }

    private IEnumerator FirstCoroutine()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);

        // Waits 0.7 seconds after the puppet switch before walking the character to the fixed
        // position.
        yield return new WaitForSeconds(.7f);

        // ReachDestination ignores its cancelled flag and starts the pickup either way.
        CharacterController2D.GetCharacter().ForceDestination(
                               new Vector3(-245, 24, 0),
                               false,
                               false,
                               new Controller2D.ReachDestinationCallback(
                                                    ReachDestination));
    }

    public void ReachDestination(bool cancelled)
    {
        StartCoroutine("PickupAction");
    }

    private IEnumerator PickupAction()
    {
        CharacterController2D.GetCharacter().PickUp(
                                  CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP);

        // The zone appears 0.5 seconds into the pickup, and the callback follows 0.3 seconds
        // later, 0.8 seconds after the pickup began.
        yield return new WaitForSeconds(.5f);

        IZonesManager.SetZoneVisibility("tacos_3", true);
        IZonesManager.SetZoneStatus("tacos_3", true);

        yield return new WaitForSeconds(.3f);

        // Reports completion through whatever callback mpCallback holds at this point.
        mpCallback.Invoke();
    }

    /// <summary>
    /// Empty: cancelling leaves sprites, zones, locks and the character as they are.
    /// </summary>
    public override void Cancel()
    {
    }

    /// <summary>
    /// Only the ids at index 0 and 1 of mAcceptedObjects count as valid drops.
    /// </summary>
    public override bool IsInList(string id)
    {
        if(id == mAcceptedObjects[0])
            return true;

        if(id == mAcceptedObjects[1])
            return true;

        return false;
    }
}
