/*
 * Shows this object's animated renderer in place of mClerk during several scripted sequences,
 * driven by game variables and interactive zones. On load, Startup undoes a phone-throw sequence
 * left unfinished. If the puzzle is solved but the office has not been visited, it hides the clerk
 * and loops an idle clip; otherwise it clears the puzzle variables. PlayTaquillera walks the
 * sprite along a sine path to a target and back while the papers clips play, and it branches to
 * Fall, which marks the puzzle solved, when the glue variable is set. The three phone sequences
 * chain clips through completion and frame-event delegates and restore mClerk when they end. Their
 * started flags tell OnLevelChangeStart what to undo.
 */
using UnityEngine;
using System.Collections;

public class TaquilleraHablar : LevelChangeListener
{
    public GameObject mClerk;
    public float mTargetPosition;
    public float mTarget2Position;
    public float mTargetGluePosition;
    public string mPegamentoString = "PapelesPegados";
    public string mBettyPuzzleSolved = "PuzzleBettyPegamento";
    public string mBettyGlueAllowedString = "PuzzlePegamentoEnabled";
    public string mLockThrowPapers = "NoPuedeTirarPapeles";
    public string mDespachoVisitado = "despacho_murray_visitado";
    public string mBettyMoving = "BettyIsMoving";
    public float mSpeedX = 1.0f;
    public float mSpeedY = 1.0f;
    public float mSpeedY2 = 1.0f;
    public float mF = 12;
    public float mA = 1;
    public float mGlueRepositioning = -10.0f;
    public tk2dAnimatedSprite mSprite;
    public tk2dAnimatedSprite mPapersSprite;
    public string mPapersFullSpriteName = "enteros";
    public float mWaitForPapersFull = 1f;
    public UnityEngine.Renderer mBoli;
    public Transform mBettyTlf;
    public tk2dAnimatedSprite mTlfRing;
    public tk2dAnimatedSprite mTlfCable;
    public InteractiveZone mTlf;
    public InteractiveZone mTlfPegamento;
    public tk2dAnimatedSprite mBoliGameboyAnimation;
    /// <summary>
    /// Set by PlayTaquillera and released only through CallBackCaller, which nulls it before
    /// calling so the caller is released at most once.
    /// </summary>
    MultiplexedAnimation.Callback mvCallback;

    public float mMinRandom = 4;
    public float mMaxRandom = 10;

    /// <summary>
    /// Each flag is true from the start of its sequence until that sequence's final completion
    /// handler; OnLevelChangeStart reads them to undo a sequence that was cut short.
    /// </summary>
    bool mvCogerTlfStarted;
    bool mvTirarTlfStarted;
    bool mvCogerTlfCaerStarted;

    public const float m90Rad = Mathf.PI;

    public override void Awake ()
    {
        base.Awake();
        StartCoroutine("Startup");
    }
    IEnumerator Startup ()
    {
        yield return new WaitForSeconds(0.1f);

        // mBettyMoving is still set only if a TirarTelefono sequence never reached
        // BettyRecogerCallback, so its zone and variable changes are reverted here, as
        // OnLevelChangeStart does.
        if(GameData.IsSetVariable(mBettyMoving))
        {
            IZonesManager.SetZoneVisibility("gameboy_betty",false);
            IZonesManager.SetZoneStatus("auricular_telefono_metro", true);
            GameData.UnsetVariable(mBettyMoving);
            GameData.UnsetVariable(mBettyGlueAllowedString);
            GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
        }

        // In this branch every renderer under mClerk is hidden and this one is shown. "Patas" then
        // replays every mMinRandom to mMaxRandom seconds with no exit, so the cleanup below is
        // never reached.
        if (!GameData.IsSetVariable(mDespachoVisitado) && GameData.IsSetVariable(mBettyPuzzleSolved))
        {
            // With no clerk assigned, the coroutine ends here and also skips the variable cleanup
            // below.
            if (mClerk == null)
            {
                yield break;
            }

            Renderer[] renderers = mClerk.GetComponentsInChildren<Renderer>();
            for(int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = false;
            }
            GetComponent<Renderer>().enabled = true;

            while (true)
            {
                mSprite.Play("Patas");
                yield return new WaitForSeconds(Random.Range(mMinRandom, mMaxRandom));
            }
        }

        // In every other state the papers and glue variables are reset, so the puzzle starts over
        // when this object loads.
        GameData.UnsetVariable(mLockThrowPapers);
        GameData.UnsetVariable(mBettyGlueAllowedString);
        GameData.UnsetVariable(mBettyPuzzleSolved);
        GameData.UnsetVariable(mPegamentoString);
    }

    public void PlayTaquillera ( MessageInfo.MessageParameters parameters )
    {
        // Once the puzzle is solved, the caller's callback (if any) is invoked immediately and no
        // animation plays.
        if ( GameData.IsSetVariable(mBettyPuzzleSolved) )
        {
            if ( parameters.mCallback != null )
            {
                parameters.mCallback();
            }
            return;
        }

        mvCallback = parameters.mCallback;
        StartCoroutine("MoveRight");
    }

    IEnumerator MoveRight ()
    {
        // Stays set for the whole walk; only the non-glue ending below unsets it.
        GameData.SetVariable(mLockThrowPapers);
        yield return null;
        // If glue is already set, the walk stops at mTargetGluePosition; this overwrites
        // mTargetPosition, so later calls also use it. Otherwise mBettyGlueAllowedString is set
        // for the duration of the walk.
        if(GameData.IsSetVariable(mPegamentoString))
        {
            mTargetPosition = mTargetGluePosition;
        }
        else
        {
            GameData.SetVariable(mBettyGlueAllowedString);
        }

        AudioSource source = null;
        var phraseValues = DialogAction.ShowPhrase(112608, true, true, ref source);
        yield return new WaitForSeconds(phraseValues.y);

        mClerk.SetActive(false);
        GetComponent<Renderer>().enabled = true;
        mSprite.animationEventDelegate = BoliCallback;
        mSprite.Play("TaquilleraPapeles0");
        while ( mSprite.Playing )
        {
            yield return null;
        }

        float startTime = Time.time;
        float elapsedTime = 0.0f;

        Vector3 position = transform.position;
        float originalY = position.y;
        float originalX = position.x;
        float offsetY = 0.0f;
        // Mirrors the target around the start for the walk back: start x 2 and target 5 give 2 -
        // (5 - 2) = -1.
        float secondTarget = position.x - (mTargetPosition - position.x);
        // Each frame x advances by mSpeedX times deltaTime, while y is originalY plus a sine of
        // amplitude mA and frequency mF plus offsetY. Because offsetY falls by mSpeedY per second,
        // the sprite bobs while it drifts downward.
        while ( mTargetPosition > position.x )
        {
            position.x += Time.deltaTime * mSpeedX;
            offsetY -= mSpeedY * Time.deltaTime;
            position.y = originalY + Mathf.Sin(elapsedTime * mF + m90Rad) * mA + offsetY;
            transform.position = position;
            yield return null;
            // Always measured from startTime. After elapsedTime is zeroed before the walk back,
            // only the first frame uses 0; from then on the sine resumes the timeline of the first
            // walk.
            elapsedTime = Time.time - startTime;
        }

        // Checked again after the walk. If glue is set now, Fall takes over from originalX and
        // this coroutine ends without unsetting mLockThrowPapers; Fall then releases the caller
        // itself.
        if ( GameData.IsSetVariable(mPegamentoString) )
        {
            StartCoroutine("Fall", originalX);
            yield break;
        }

        GameData.UnsetVariable(mBettyGlueAllowedString);
        position.x = originalX;
        transform.position = position;

        mSprite.Play("TaquilleraPapeles1");
        // The papers sprite switches to the full image mWaitForPapersFull seconds into
        // "TaquilleraPapeles1", not at the end of the clip.
        yield return new WaitForSeconds(mWaitForPapersFull);
        mPapersSprite.SetSprite(mPapersFullSpriteName);

        while ( mSprite.Playing )
        {
            yield return null;
        }

        elapsedTime = 0.0f;
        while ( secondTarget < position.x )
        {
            position.x -= Time.deltaTime * mSpeedX;
            offsetY += mSpeedY2 * Time.deltaTime;
            // On the way back, y is recomputed only while it is below originalY and is clamped at
            // originalY. offsetY now rises by mSpeedY2 per second, so the sprite climbs back to
            // its original height without overshooting it.
            if ( position.y < originalY )
            {
                position.y = originalY + Mathf.Sin(elapsedTime * mF + m90Rad) * mA + offsetY;
            }
            if ( position.y > originalY )
            {
                position.y = originalY;
            }
            transform.position = position;
            yield return null;
            elapsedTime = Time.time - startTime;
        }

        position.x = originalX;
        transform.position = position;
        mSprite.Play("TaquilleraPapeles2");

        while ( mSprite.Playing )
        {
            yield return null;
        }

        position.y = originalY;
        transform.position = position;
        // Restores mClerk, hides this sprite, detaches BoliCallback and clears mLockThrowPapers
        // before the caller is released.
        mClerk.SetActive(true);
        GetComponent<Renderer>().enabled = false;
        mSprite.animationEventDelegate = null;
        GameData.UnsetVariable(mLockThrowPapers);
        CallBackCaller();
    }

    /// <summary>
    /// Hands control back to the event that started PlayTaquillera, once.
    /// </summary>
    void CallBackCaller ()
    {
        if ( mvCallback != null )
        {
            MultiplexedAnimation.Callback callback = mvCallback;
            mvCallback = null;
            callback();
        }
    }

    public void BoliCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The pen renderer is shown only on events whose eventInt is 0, and every event enables
        // and shows the "rotulador_seco_metro" zone.
        mBoli.enabled = frame.eventInt == 0;
        IZonesManager.SetZoneStatus("rotulador_seco_metro", true);
        IZonesManager.SetZoneVisibility("rotulador_seco_metro", true);
    }

    IEnumerator Fall ( float originalX )
    {
        // The sprite is shifted by mGlueRepositioning for "TaquilleraPapeles1b" and shifted back
        // before "TaquilleraPegada"; with the default of -10 it sits 10 units left of originalX
        // during the papers clip.
        Vector3 position = transform.position;
        position.x = originalX + mGlueRepositioning;
        transform.position = position;

        mSprite.Play("TaquilleraPapeles1b");
        yield return new WaitForSeconds(mWaitForPapersFull);

        mPapersSprite.SetSprite(mPapersFullSpriteName);
        IZonesManager.SetZoneVisibility("pegamento_papeles", false);

        while ( mSprite.Playing )
        {
            yield return null;
        }

        position.x -= mGlueRepositioning;
        transform.position = position;
        mSprite.Play("TaquilleraPegada");
        SoundReference.Play("TaquilleraPegada");
        yield return null;
        // The puzzle is marked solved, the input lock is freed and the caller is released while
        // "TaquilleraPegada" is still playing.
        GameData.SetVariable(mBettyPuzzleSolved);
        InputManager.FreeLock();
        CallBackCaller();

        while ( mSprite.Playing )
        {
            yield return null;
        }

        // After the clip ends, the sprite idles with no exit, replaying "TaquilleraPiernas" at
        // random intervals between mMinRandom and mMaxRandom seconds.
        yield return new WaitForSeconds(Random.Range(mMinRandom, mMaxRandom));

        while (true)
        {
            mSprite.Play("TaquilleraPiernas");
            yield return new WaitForSeconds(Random.Range(mMinRandom, mMaxRandom));
        }
    }

    public void CogerTelefono ( MessageInfo.MessageParameters parameters )
    {
        mvCogerTlfStarted = true;
        mClerk.SetActive(false);
        GetComponent<Renderer>().enabled = true;
        mTlfRing.Play("TelefonoVibra");
        SoundReference.Play("TelefonoBetty");
        StartCoroutine("CogerTelefonoCoroutine");
    }

    /// <summary>
    /// The ring clip and sound have already started in CogerTelefono; the pickup clip starts 0.9 s
    /// later.
    /// </summary>
    IEnumerator CogerTelefonoCoroutine ()
    {
        IZonesManager.SetZoneVisibility("gameboy_betty",true);
        yield return new WaitForSeconds(0.9f);
        mSprite.Play("CogerTelefono");
        mSprite.animationCompleteDelegate = CogerTelefonoCallback;
        mSprite.animationEventDelegate = CogerTelefonoEventCallback;
    }

    public void CogerTelefonoEventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // Event ints 0 and 1 show and hide the handset, 2 stops the ringing and swaps the ring
        // sprite for the cable, and 3 swaps them back. Any other int does nothing.
        if ( frame.eventInt == 0 )
        {
            mBettyTlf.gameObject.SetActive(true);
        }
        else if ( frame.eventInt == 1 )
        {
            mBettyTlf.gameObject.SetActive(false);
        }
        else if ( frame.eventInt == 2 )
        {
            mTlfRing.Stop();
            SoundReference.Stop("TelefonoBetty");
            SoundReference.Play("DESCOLGAR TELEFONO");
            mTlfRing.GetComponent<Renderer>().enabled = false;
            mTlfCable.GetComponent<Renderer>().enabled = true;
            mTlfCable.Play("TelefonoCable");
        }
        else if ( frame.eventInt == 3 )
        {
            mTlfRing.GetComponent<Renderer>().enabled = true;
            mTlfCable.GetComponent<Renderer>().enabled = false;
            SoundReference.Play("COLGAR TELEFONO");
        }
    }

    public void CogerTelefonoCallback ( tk2dAnimatedSprite sprite, int id )
    {
        // Event 80127001's actions run with DialogoCallback as their callback; the completion
        // delegate is detached so this handler does not run again.
        Persistence.GetEvent(80127001).ExecuteActions(IEvent.EventMode.NORMAL, DialogoCallback);
        mSprite.animationCompleteDelegate = null;
    }

    public void ColgarTelefonoCallback(tk2dAnimatedSprite sprite, int id)
    {
        mSprite.animationCompleteDelegate = null;
    }

    public void DialogoCallback (bool cancelled)
    {
        // Frees input and plays the hang-up clip together with the reversed cable clip;
        // DejarTelefonoCallback then restores the clerk and clears mvCogerTlfStarted.
        InputManager.FreeLock();
        mSprite.Play("ColgarTelefono");
        mSprite.animationCompleteDelegate = DejarTelefonoCallback;
        mTlfCable.Play("TelefonoCableInv");
    }

    public void DejarTelefonoCallback(tk2dAnimatedSprite sprite, int id)
    {
        mSprite.animationCompleteDelegate = null;
        mClerk.SetActive(true);
        GetComponent<Renderer>().enabled = false;
        IZonesManager.SetZoneVisibility("gameboy_betty", false);
        mvCogerTlfStarted = false;
    }

    //TIRAR TELEFONO FUNCTIONS
    public void TirarTelefono ( MessageInfo.MessageParameters parameters )
    {
        // Unlike the other sequences, the caller's callback runs at once, so the fall and pickup
        // play without holding up the caller. mBettyMoving stays set until BettyRecogerCallback,
        // which is how Startup and OnLevelChangeStart detect an unfinished pickup.
        mvTirarTlfStarted = true;
        mTlfRing.Play("TelefonoCaer");
        SoundReference.Play("RANDAL TIRA TELEFONO");
        mTlfRing.animationCompleteDelegate = TelefonoCaerCallback;
        GameData.SetVariable(mBettyMoving);
        IZonesManager.SetZoneVisibility("gameboy_betty", true);
        IZonesManager.SetZoneStatus("auricular_telefono_metro",false);
        mTlfCable.GetComponent<Renderer>().enabled = false;
        parameters.mCallback();
    }

    public void TelefonoCaerCallback ( tk2dAnimatedSprite sprite, int id )
    {
        mTlfRing.GetComponent<Renderer>().enabled = false;
        mTlfRing.animationCompleteDelegate = null;
        mClerk.SetActive(false);
        GetComponent<Renderer>().enabled = true;
        mSprite.Play("RecogerTelefono");
        mSprite.animationEventDelegate = BettyRecogerEventCallback;
        mSprite.animationCompleteDelegate = BettyRecogerCallback;
        // Glue is allowed from the moment the phone has fallen until event int 8 of the pickup
        // clip, when "telefonoBettyDemasiadoTarde" is set in its place; event int 0 clears that
        // variable at the start of each pickup.
        GameData.SetVariable(mBettyGlueAllowedString);
    }

    public void BettyRecogerEventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The int checks come first, so a frame whose eventInt is 0 or 8 never reaches the
        // "boligrafo" string checks.
        if ( frame.eventInt == 0 )
        {
            mTlfRing.GetComponent<Renderer>().enabled = true;
            mTlfRing.SetFrame(0);
            GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
            mTlfCable.GetComponent<Renderer>().enabled = true;
            SoundReference.Play("COLGAR TELEFONO");
        }
        else if ( frame.eventInt == 8 )
        {
            GameData.UnsetVariable(mBettyGlueAllowedString);
            GameData.SetVariable("telefonoBettyDemasiadoTarde");
        }
        else if ( frame.eventInfo == "boligrafo" )
        {
            SoundReference.Play("rebuscar");
            mBoliGameboyAnimation.gameObject.SetActive(true);
        }
        else if ( frame.eventInfo == "boligrafo_back" )
        {
            mBoliGameboyAnimation.gameObject.SetActive(false);
        }
    }

    public void BettyRecogerCallback ( tk2dAnimatedSprite sprite, int id )
    {
        mClerk.SetActive(true);
        GetComponent<Renderer>().enabled = false;
        GameData.UnsetVariable(mBettyMoving);
        IZonesManager.SetZoneVisibility("gameboy_betty",false);
        IZonesManager.SetZoneStatus("auricular_telefono_metro",true);
        mvTirarTlfStarted = false;
    }

    //COGER TELEFONO Y CAER FUNCTIONS
    public void CogerTelefonoYCaer ( MessageInfo.MessageParameters parameters )
    {
        GameData.SetVariable("HINT_1_2");
        mvCogerTlfCaerStarted = true;
        mClerk.SetActive(false);
        GetComponent<Renderer>().enabled = true;
        mTlfRing.Play("TelefonoVibra");
        SoundReference.Play("TelefonoBetty");
        IZonesManager.SetZoneVisibility("gameboy_betty",true);
        StartCoroutine("CogerTelefonoYCaerCoroutine");
    }

    IEnumerator CogerTelefonoYCaerCoroutine ()
    {
        yield return new WaitForSeconds(0.9f);
        mSprite.Play("CogerTelefonoYCaer");
        mSprite.animationEventDelegate = CogerYCaerEventCallback;
        mSprite.animationCompleteDelegate = CogerYCaerCallback;
    }

    public void CogerYCaerEventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The string tags are tested before eventInt, so the eventInt 0 branch runs only for
        // frames that match none of the three tags. That branch stops the ringing and hides the
        // phone zones, and it also disables "telefono_metro" and "auricular_telefono_metro".
        if ( frame.eventInfo == "boligrafo_aparece" )
        {
            mBoliGameboyAnimation.gameObject.SetActive(true);
        }
        else if ( frame.eventInfo == "boligrafo_animacion" )
        {
            mBoliGameboyAnimation.Play();
            IZonesManager.SetZoneVisibility("gameboy_betty", false);
            IZonesManager.SetZoneVisibility("rotulador_betty",false);
            // When the pen clip ends, BoligrafoCallback shows "gameboy_betty" again and shows and
            // enables "rotulador_betty".
            mBoliGameboyAnimation.animationCompleteDelegate = BoligrafoCallback;
            SoundReference.Play("CosasCayendo");
            SoundReference.Play("GOLPE CONTRA EL SUELO");
        }
        else if ( frame.eventInfo == "sound" )
        {
            SoundReference.Play("TaquilleraPegada");
        }
        else if ( frame.eventInt == 0 )
        {
            mTlfRing.Stop();
            SoundReference.Stop("TelefonoBetty");
            mTlfRing.GetComponent<InteractiveZone>().SetVisibility(false);
            mTlfCable.GetComponent<InteractiveZone>().SetVisibility(false);
            mTlf.SetVisibility(false);
            mTlfPegamento.SetVisibility(false);

            IZonesManager.GetIZonesManager().GetZone("telefono_metro").SetStatus(false);
            IZonesManager.GetIZonesManager().GetZone("telefono_metro").SetVisibility(false);
            IZonesManager.GetIZonesManager().GetZone("auricular_telefono_metro").SetStatus(false);
            IZonesManager.GetIZonesManager().GetZone("auricular_telefono_metro").SetVisibility(false);
        }
    }

    public void BoligrafoCallback ( tk2dAnimatedSprite sprite, int id )
    {
        mBoliGameboyAnimation.animationCompleteDelegate = null;
        mBoliGameboyAnimation.gameObject.SetActive(false);
        IZonesManager.SetZoneVisibility("gameboy_betty", true);
        IZonesManager.SetZoneVisibility("rotulador_betty",true);
        IZonesManager.SetZoneStatus("rotulador_betty",true);
    }

    public void CogerYCaerCallback ( tk2dAnimatedSprite sprite, int id )
    {
        // The sequence ends with input freed, the puzzle marked solved and both delegates
        // detached; "Patas" then loops through PiernasCoroutine with no exit.
        InputManager.FreeLock();
        GameData.SetVariable(mBettyPuzzleSolved);
        mSprite.animationCompleteDelegate = null;
        mSprite.animationEventDelegate = null;
        StartCoroutine("PiernasCoroutine");
        mvCogerTlfCaerStarted = false;
    }

    IEnumerator PiernasCoroutine ()
    {
        while (true)
        {
            mSprite.Play("Patas");
            yield return new WaitForSeconds(Random.Range(mMinRandom, mMaxRandom));
        }
    }

    public override void OnLevelChangeStart ()
    {
        // Only the first two flags trigger cleanup, and in that order, so an interrupted
        // CogerTelefonoYCaer is left as it is. The TirarTelefono branch repeats Startup's reset,
        // so the phone zone is re-enabled and its variables are cleared.
        if (mvCogerTlfStarted)
        {
            IZonesManager.SetZoneVisibility("gameboy_betty",false);
        }
        else if( mvTirarTlfStarted )
        {
            IZonesManager.SetZoneVisibility("gameboy_betty", false);
            IZonesManager.SetZoneStatus("auricular_telefono_metro",true);
            GameData.UnsetVariable(mBettyMoving);
            GameData.UnsetVariable(mBettyGlueAllowedString);
            GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
        }
        else if( mvCogerTlfCaerStarted )
        {

        }
    }
}
