/*
 * Runs four scripted cutscenes, each started by a message handler that stores the caller's
 * completion callback in mvCallback. Each sequence chains tk2d clips through
 * animationCompleteDelegate handlers and, for three of them, a persisted event, and ends by taking
 * the stored callback, clearing the field and invoking it once. The pipe sequence runs two paths
 * at once: the spoken phrase and the WavesDelay coroutine, which plays an echo and, in episode 4,
 * swaps Travis zones and swaps them back later. In episode 4 the callback waits for both paths,
 * coordinated through mvRandalPipeAnimationEnd.
 */
using UnityEngine;
using System.Collections;

public class Ep4CalleBarCinematicas : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalStandingSprite;
    public tk2dAnimatedSprite mRandalBoxSprite;
    public tk2dAnimatedSprite mRandalPipeSprite;
    public tk2dAnimatedSprite mOndasTuberia;
    public AudioSource mEchoAudio;
    /// <summary>
    /// Holds one pending completion callback, so starting a second sequence before the first
    /// finishes overwrites the first caller's callback.
    /// </summary>
    public MultiplexedAnimation.Callback mvCallback;
    /// <summary>
    /// Intro clip name; the outro is the same name with "Inv" appended, so a clip with that
    /// suffixed name must exist.
    /// </summary>
    public string mAmagoIman = string.Empty;
    public string mAmagoBucle = string.Empty;
    public int mTravisEventAmago = 703579;
    public string mCajaIman = string.Empty;
    public string mCajaImanBucle = string.Empty;
    public int mRandalPhraseID = 9234473;
    /// <summary>
    /// Chooses who fires the pipe callback: WaitBeforeTurn when true, LevantarComplete when false.
    /// </summary>
    public bool mIsEpisode4 = true;
    public int mDentroSinDespisteEvent = 7031057;

    /// <summary>
    /// Set true by LevantarComplete and polled each frame by WaitBeforeTurn.
    /// </summary>
    bool mvRandalPipeAnimationEnd;
    /// <summary>
    /// Keeps 1 when mEchoAudio is unset; otherwise Awake captures the configured volume so later FX
    /// scaling starts from it.
    /// </summary>
    float mvStartVolume = 1.0f;

    void Awake()
    {
        if (mEchoAudio != null)
        {
            mvStartVolume = mEchoAudio.volume;
        }
    }

    /// <summary>
    /// Hides and disables the player character while Randal's standing sprite stands in, then plays
    /// the intro clip.
    /// </summary>
    public void RandalFueraSinDespiste(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetVisiblity(false);
        CharacterController2D.GetCharacter().SetStatus(false);
        mRandalStandingSprite.GetComponent<Renderer>().enabled = true;
        mRandalStandingSprite.Play(mAmagoIman);
        mRandalStandingSprite.animationCompleteDelegate = AmagoComplete;
    }

    public void AmagoComplete(tk2dAnimatedSprite sprite, int id)
    {
        // Cleared before the loop clip starts so this handler does not run again for it.
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.Play(mAmagoBucle);
        // The loop keeps playing while the event's actions run; FinishedAmagoEvent follows whether
        // or not the event was cancelled.
        Persistence.GetEvent(mTravisEventAmago).ExecuteActions(IEvent.EventMode.NORMAL, FinishedAmagoEvent, null);
    }

    public void FinishedAmagoEvent(bool cancelled)
    {
        mRandalStandingSprite.Play(mAmagoIman + "Inv");
        mRandalStandingSprite.animationCompleteDelegate = AmagoInvComplete;
    }

    public void AmagoInvComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetVisiblity(true);
        CharacterController2D.GetCharacter().SetStatus(true);
        // Callback is cleared before it is invoked; it must have been set by the entry method.
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    /// <summary>
    /// Unlike the outside variants, this one leaves the player character visible and active and
    /// uses the box sprite.
    /// </summary>
    public void RandalDentroSinDespiste(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mRandalBoxSprite.GetComponent<Renderer>().enabled = true;
        mRandalBoxSprite.Play(mCajaIman);
        mRandalBoxSprite.animationCompleteDelegate = CajaImanComplete;
    }

    public void CajaImanComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalBoxSprite.animationCompleteDelegate = null;
        mRandalBoxSprite.Play(mCajaImanBucle);
        Persistence.GetEvent(mDentroSinDespisteEvent).ExecuteActions(IEvent.EventMode.NORMAL, FinishedCajaAmagoEvent, null);
    }

    public void FinishedCajaAmagoEvent(bool cancelled)
    {
        mRandalBoxSprite.Play(mCajaIman + "Inv");
        mRandalBoxSprite.animationCompleteDelegate = CajaAmagoInvComplete;
    }

    public void CajaAmagoInvComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalBoxSprite.animationCompleteDelegate = null;
        mRandalBoxSprite.GetComponent<Renderer>().enabled = false;
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    /// <summary>
    /// Same chain as RandalFueraSinDespiste, but for its duration Travis_4 is shown and active
    /// while Travis_42 is hidden and inactive.
    /// </summary>
    public void RandalFueraDespistado(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetVisiblity(false);
        CharacterController2D.GetCharacter().SetStatus(false);
        IZonesManager.SetZoneVisibility("Travis_4", true);
        IZonesManager.SetZoneStatus("Travis_4", true);
        IZonesManager.SetZoneVisibility("Travis_42", false);
        IZonesManager.SetZoneStatus("Travis_42", false);
        mRandalStandingSprite.GetComponent<Renderer>().enabled = true;
        mRandalStandingSprite.Play(mAmagoIman);
        mRandalStandingSprite.animationCompleteDelegate = AmagoCompleteDespistado;
    }

    public void AmagoCompleteDespistado(tk2dAnimatedSprite sprite, int id)
    {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.Play(mAmagoBucle);
        Persistence.GetEvent(mTravisEventAmago).ExecuteActions(IEvent.EventMode.NORMAL, FinishedAmagoDespistadoEvent, null);
    }

    public void FinishedAmagoDespistadoEvent(bool cancelled)
    {
        mRandalStandingSprite.Play(mAmagoIman + "Inv");
        mRandalStandingSprite.animationCompleteDelegate = AmagoInvDespistadoComplete;
    }

    public void AmagoInvDespistadoComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.GetComponent<Renderer>().enabled = false;
        // Always ends with Travis_42 shown and Travis_4 hidden, whatever their state was before
        // the sequence started.
        IZonesManager.SetZoneVisibility("Travis_4", false);
        IZonesManager.SetZoneStatus("Travis_4", false);
        IZonesManager.SetZoneVisibility("Travis_42", true);
        IZonesManager.SetZoneStatus("Travis_42", true);
        CharacterController2D.GetCharacter().SetVisiblity(true);
        CharacterController2D.GetCharacter().SetStatus(true);
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    /// <summary>
    /// Hides the player but leaves its status on, and resets the pipe flag so WaitBeforeTurn waits
    /// for this run's animation.
    /// </summary>
    public void HablarTuberia(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mvRandalPipeAnimationEnd = false;
        CharacterController2D.GetCharacter().SetVisiblity(false);
        mRandalPipeSprite.GetComponent<Renderer>().enabled = true;
        mRandalPipeSprite.Play("TuberiaAgacharHola");
        mRandalPipeSprite.animationCompleteDelegate = AgacharComplete;
    }

    public void AgacharComplete(tk2dAnimatedSprite sprite, int id)
    {
        AudioSource audioSource = null;
        // PhraseFinish runs when the phrase ends and starts the rise clip, which completes the
        // pipe side.
        DialogAction.ShowPhrase(mRandalPhraseID, true, true, ref audioSource, PhraseFinish, true, true, true, false, 0.1f, true);
        // Starts alongside the phrase, so the echo begins 0.5 s after the phrase starts.
        StartCoroutine("WavesDelay");
    }

    IEnumerator WavesDelay()
    {
        yield return new WaitForSeconds(0.5f);
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(mRandalPhraseID);
        // The echo replays the phrase's own clip through mEchoAudio; with a start volume of 0.8
        // and an FX volume of 0.5, it plays at 0.4.
        AudioClipInterface clip = ClipRetriever.GetAudioClip(phrase.mCode);
        clip.Play(mEchoAudio, mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX));
        mOndasTuberia.GetComponent<Renderer>().enabled = true;
        mOndasTuberia.Play();
        // OndasComplete only hides the waves; it plays no part in deciding when the callback
        // fires.
        mOndasTuberia.animationCompleteDelegate = OndasComplete;
        if (mIsEpisode4)
        {
            StartCoroutine("TravisDelayedSwitch");
        }
    }

    public void OndasComplete(tk2dAnimatedSprite sprite, int id)
    {
        mOndasTuberia.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Fires 0.4 s after the echo, about 0.9 s after the phrase starts; if Travis_4S is active it
    /// swaps to Travis_43, otherwise Travis_4 swaps to Travis_42.
    /// </summary>
    IEnumerator TravisDelayedSwitch()
    {
        yield return new WaitForSeconds(0.4f);
        if (IZonesManager.GetIZonesManager().GetZone("Travis_4S").GetStatus())
        {
            IZonesManager.SetZoneVisibility("Travis_4S", false);
            IZonesManager.SetZoneStatus("Travis_4S", false);
            IZonesManager.SetZoneVisibility("Travis_43", true);
            IZonesManager.SetZoneStatus("Travis_43", true);
        }
        else
        {
            IZonesManager.SetZoneVisibility("Travis_4", false);
            IZonesManager.SetZoneStatus("Travis_4", false);
            IZonesManager.SetZoneVisibility("Travis_42", true);
            IZonesManager.SetZoneStatus("Travis_42", true);
        }
        SoundReference.Play("GiroCabeza", null);
        StartCoroutine("WaitBeforeTurn");
    }

    public void PhraseFinish()
    {
        mRandalPipeSprite.Play("TuberiaLevantarHola");
        mRandalPipeSprite.animationCompleteDelegate = LevantarComplete;
    }

    public void LevantarComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalPipeSprite.GetComponent<Renderer>().enabled = false;
        mRandalPipeSprite.animationCompleteDelegate = null;
        CharacterController2D.GetCharacter().SetVisiblity(true);
        mvRandalPipeAnimationEnd = true;
        // In episode 4 this returns without the callback; WaitBeforeTurn fires it once it sees the
        // flag.
        if (!mIsEpisode4)
        {
            MultiplexedAnimation.Callback callback = mvCallback;
            mvCallback = null;
            callback();
        }
    }

    /// <summary>
    /// Fires the callback no earlier than 2.5 s after the zone switch and not before the rise clip
    /// ends; if the rise ends at 5 s and this loop starts at 3.4 s, it polls every frame until 5 s.
    /// </summary>
    IEnumerator WaitBeforeTurn()
    {
        yield return new WaitForSeconds(2.5f);
        while (!mvRandalPipeAnimationEnd)
        {
            yield return null;
        }
        // Reverses TravisDelayedSwitch by checking which pair is now active: Travis_43 goes back
        // to Travis_4S, otherwise Travis_42 goes back to Travis_4.
        if (IZonesManager.GetIZonesManager().GetZone("Travis_43").GetStatus())
        {
            IZonesManager.SetZoneVisibility("Travis_4S", true);
            IZonesManager.SetZoneStatus("Travis_4S", true);
            IZonesManager.SetZoneVisibility("Travis_43", false);
            IZonesManager.SetZoneStatus("Travis_43", false);
        }
        else
        {
            IZonesManager.SetZoneVisibility("Travis_4", true);
            IZonesManager.SetZoneStatus("Travis_4", true);
            IZonesManager.SetZoneVisibility("Travis_42", false);
            IZonesManager.SetZoneStatus("Travis_42", false);
        }
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }
}
