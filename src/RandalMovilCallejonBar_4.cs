/*
 * Plays a one-shot phone-call cutscene. After a ring and a two-second delay the player is hidden
 * and a phone clip plays; then a puppet arm is shown while event mEventNr runs, and a closing clip
 * hands control and input back. Each step is chained through tk2d completion delegates and
 * coroutines, and the caller's continuation is held in mvCallback until the very end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandalMovilCallejonBar_4 : MonoBehaviour
{
    public tk2dAnimatedSprite mAnimation;
    public Transform mArmPupped;
    public AudioSource mTelephoneAudioSource;
    public string mAnimationName = "RandalMovil";
    public int mEventNr = 701554;

    MultiplexedAnimation.Callback mvCallback;
    /// <summary>
    /// Set on the first call and never cleared in this class, so later calls return without
    /// starting the sequence.
    /// </summary>
    bool mExecuting = false;

    public void RunConversacionSallyTlf(MessageInfo.MessageParameters parameters)
    {
        if (mExecuting)
        {
            return;  // Just in case the action code is wrongly called more than once (usually from the editor)
        }

        mExecuting = true;
        mvCallback = parameters.mCallback;

        StartCoroutine("FirstCoroutine");
    }

    IEnumerator FirstCoroutine()
    {
        InputManager.Push(IAction.State.INPUT_BLOCKED);
        SoundReference.Play("telefono");
        // The ring plays for two seconds before the clip; AnimationEvents stops it on the
        // "stopTelephone" frame.
        yield return new WaitForSeconds(2f);        
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        // The switch lock is held from here until FinishedEvent releases it.
        CharacterController2D.GetCharacter().SetSwitchLock(true);
        IZonesManager.SetZoneVisibility("Randal_MobilePhoneCallejonBar4", true);
        IZonesManager.SetZoneStatus("Randal_MobilePhoneCallejonBar4", true);
        SetVisibility(true, false);
        mAnimation.Play(mAnimationName);
        mAnimation.animationCompleteDelegate = EndAnimationCallback;
        mAnimation.animationEventDelegate = AnimationEvents;
    }

    public void AnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
    {        
        if(frame.eventInfo == "stopTelephone")
        {
            SoundReference.Stop("telefono");
        }
    }

    public void EndAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {        
        SetVisibility(false, true);        
        // Game sound is paused and a music cue is played for the duration of the event.
        SoundSystem.GetInstance().Pause();
        SoundReference.Play("MusicaChungaSally");
        
        Persistence.GetEvent(mEventNr).ExecuteActions(IEvent.EventMode.NORMAL, FinishedEvent);        
    }

    public void FinishedEvent(bool cancelled)
    {
        SetVisibility(true, false);
        // With the default name this plays "RandalMovilInv".
        mAnimation.Play(mAnimationName+"Inv");
        mAnimation.animationCompleteDelegate = EndInvAnimationCallback;
        CharacterController2D.GetCharacter().SetSwitchLock(false);
    }

    public void EndInvAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {        
        StartCoroutine("ThirdCoroutine");
    }

    IEnumerator ThirdCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        IZonesManager.SetZoneStatus("Randal_MobilePhoneCallejonBar4", false);
        IZonesManager.SetZoneVisibility("Randal_MobilePhoneCallejonBar4", false);
        SetVisibility(false, false);
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        // The first pop matches FirstCoroutine's push; the caller continues after a further 0.8 s
        // and a second pop.
        InputManager.Pop();
        yield return new WaitForSeconds(0.8f);
        InputManager.Pop();
        mvCallback();
    }

    /// <summary>
    /// Shows either the animated sprite or every renderer under mArmPupped; (false, false) hides
    /// both.
    /// </summary>
    public void SetVisibility(bool animationVisibility, bool puppet)
    {
        mAnimation.GetComponent<Renderer>().enabled = animationVisibility;
        foreach (Renderer childRenderer in mArmPupped.GetComponentsInChildren<Renderer>())
        {
            childRenderer.enabled = puppet;
        }
    }
}
