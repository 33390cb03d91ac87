/*
 * Plays the character's barrier cutscene and picks one of two branches from kPuzzleVariable. If
 * that variable is unset, the attempt clip plays while IntentoCoroutine shows one phrase, waits on
 * the mAnimationCompleted handshake with CompleteIntentoCallback, shows a second phrase and then
 * frees input. If it is set, the camera pans in cinematic mode and the jump clip plays. That
 * clip's frame events play sounds or open the doors and start Murray's movement and phrase. When
 * the jump clip completes, the screen fades and FinishCoroutine loads mNextLevel one second later.
 * PlayAnimationClass locks input at the start of both branches.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class RandalVallaMetro : AnimationClass
{
    public UnityEngine.Renderer mRandalRenderer;
    public tk2dAnimatedSprite mDoorSprite;
    public tk2dAnimatedSprite mMurrayDoor;
    public Vector3 mSpriteOffset = Vector3.zero;
    public const string kPuzzleVariable = "PuzzleBettyPegamento";
    public const string kRandalVallaAnimationName = "SaltoValla";
    public const string kRandalIntentoVallaAnimationName = "IntentoSaltoValla";
    public string mNextLevel = "DespachoMurrayInterrogatorio";
    public float mScale = 0.6364801f;

    public float mDelayForBettyComplaint = 0.5f;
    public float mMurrayPhraseDelay = 0.4f;

    tk2dAnimatedSprite mvSprite;
    CharacterCinematicControl.Callback mvCallback;
    /// <summary>
    /// Set by CompleteIntentoCallback and cleared by IntentoCoroutine once seen, so the coroutine
    /// can wait for the attempt clip to end.
    /// </summary>
    bool mAnimationCompleted;

    /// <summary>
    /// Must run before PlayAnimationClass, because mvSprite is assigned only here.
    /// </summary>
    public void CinematicAnimationClassStartup ()
    {
        mvSprite = GetComponent<tk2dAnimatedSprite>();
    }

    public override void PlayAnimationClass ( CharacterCinematicControl.Callback callback = null )
    {
        InputManager.Lock();
        mvCallback = callback;
        mvSprite.transform.localScale = new Vector3(mScale,mScale,mScale);
        if(!GameData.IsSetVariable(kPuzzleVariable))
        {
            mvSprite.Play(kRandalIntentoVallaAnimationName);
            mvSprite.animationCompleteDelegate = CompleteIntentoCallback;
            CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
            StartCoroutine("IntentoCoroutine");
            return;
        }
        Camera2D.sInstance.mBounds.y = 1103;
        Camera2D.sInstance.SwitchToCinematic();
        CinematicCamera.sInstance.MoveWithEasing(new Vector3(1103, 0, -10), 2.0f, Vector2.zero, 0.1f, 0.7f, null);
        mvSprite.animationCompleteDelegate = CompleteCallback;
        mvSprite.animationEventDelegate = EventCallback;
        mvSprite.Play(kRandalVallaAnimationName);
        // This adds to the position rather than setting it, so each run of the solved branch moves
        // the object by another mSpriteOffset.
        transform.position += mSpriteOffset;
    }

	IEnumerator IntentoCoroutine ()
    {
        yield return new WaitForSeconds(mDelayForBettyComplaint);

        AudioSource source = null;
        // The returned y is used as the time to show the phrase, and x is cast to int and passed
        // to SetStatusSingle to hide it afterwards.
        var phraseValues = DialogAction.ShowPhrase(112606, true, true, ref source);
        yield return new WaitForSeconds(phraseValues.y);
        TextUI.sInstance.SetStatusSingle(false, (int)phraseValues.x, true, true);

        // Polls every frame until CompleteIntentoCallback flags the end of the attempt clip; the
        // flag is then reset so a later attempt waits again.
        while(!mAnimationCompleted)
        {
            yield return null;
        }
        mAnimationCompleted = false;

        CharacterController2D.sInstance.SwitchToTalk(IEvent.EventMode.TALK, null);
        yield return new WaitForSeconds(0.1f);

        phraseValues = DialogAction.ShowPhrase(112607, true, true, ref source);
        yield return new WaitForSeconds(phraseValues.y);
        TextUI.sInstance.SetStatusSingle(false, (int)phraseValues.x, true, true);

        CharacterController2D.sInstance.SwitchToTalk(IEvent.EventMode.TALK, null);
        yield return new WaitForSeconds(0.1f);

        InputManager.FreeLock();
    }

    public void EventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // "saltar" and "caer" play a sound and return. Any other event tag falls through to open
        // both doors and start both Murray coroutines, so every other tagged frame in the jump
        // clip repeats that.
        if ( frame.eventInfo == "saltar" )
        {
            SoundReference.Play("SaltaMetro");
            return;
        }
        if ( frame.eventInfo == "caer" )
        {
            SoundReference.Play("CaerMetro");
            return;
        }
        mDoorSprite.Play();
        mMurrayDoor.Play();
        SoundReference.Play("PuertaMurray");
        StartCoroutine("MoveMurray");
        StartCoroutine("MurrayTalk");
    }

    IEnumerator MurrayTalk ()
    {
        yield return new WaitForSeconds(mMurrayPhraseDelay);
        AudioSource source = null;
        var phraseValues = DialogAction.ShowPhrase(112609, true, true, ref source);
        yield return new WaitForSeconds(phraseValues.y);
    }

    IEnumerator MoveMurray ()
    {
        Vector3 position = mMurrayDoor.transform.position;
        // Decreases z by 10 units per second until z is no longer above 814; starting at z 820,
        // this takes about 0.6 s. If z starts at 814 or below, nothing moves.
        while ( position.z > 814 )
        {
            position.z -= Time.deltaTime * 10;
            mMurrayDoor.transform.position = position;
            yield return null;
        }
    }

    public void CompleteCallback ( tk2dAnimatedSprite sprite, int id )
    {
        // mvCallback may be null because the callback parameter of PlayAnimationClass defaults to
        // null.
        if ( mvCallback != null )
        {
            mvCallback();
        }
        // The 1 s fade matches the 1 s wait in FinishCoroutine before the next level loads.
        SecondaryCamera.sInstance.FadeOut(1.0f, null);
        StartCoroutine("FinishCoroutine");
    }

    IEnumerator FinishCoroutine ()
    {
        yield return new WaitForSeconds(1.0f);
        GameData.GetInstance().LoadLevel(mNextLevel, false);
    }

    public void CompleteIntentoCallback (tk2dAnimatedSprite sprite, int id)
    {
        if(mvCallback != null)
        {
            mvCallback();
        }
        // Shows the character's renderer again and hides the cutscene sprite, then raises the flag
        // that IntentoCoroutine is waiting for.
        mRandalRenderer.enabled = true;
        mvSprite.GetComponent<Renderer>().enabled = false;
        mAnimationCompleted = true;
    }
}
