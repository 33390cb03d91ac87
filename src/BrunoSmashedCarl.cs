/*
 * Runs the bunk-crushing cutscene. It hides Bruno, Carl, the upper bunk and the first pillow, then
 * plays a configurable clip on one sprite. On that clip's "literaAplastada" frame the intact bunk
 * is swapped for the crushed one. When the clip ends, Bruno, Carl's trapped feet and the second
 * pillow appear, Carl's cry plays, and the stored callback resumes the caller. A separate entry
 * point replays the cry only while the game flags say Carl was crushed and not yet freed.
 */
using System;
using UnityEngine;

public class BrunoSmashedCarl : MonoBehaviour
{
    public tk2dAnimatedSprite mBrunoSmashesCarl;

    public InteractiveZone mLiteraSuperior;
    public InteractiveZone mBruno;
    public InteractiveZone mCarl;
    public InteractiveZone mTrappedCarlFeet;
    public InteractiveZone mPillow1;
    public InteractiveZone mPillow2;
    public InteractiveZone mLitera;
    public InteractiveZone mLiteraMachacada;

    /// <summary>
    /// Clip names are set per scene; both default to empty.
    /// </summary>
    public string mBrunoSmashesCarlAnimationName = string.Empty;
    public string mBrunoSmashesCarlBackAnimationName = string.Empty;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunBrunoSmashesCarl(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // These zones are what the clip depicts, so they are hidden before it starts to avoid
        // showing them twice.
        mBruno.SetStatus(false);
        mBruno.SetVisibility(false);
        mCarl.SetStatus(false);
        mCarl.SetVisibility(false);
        mLiteraSuperior.SetStatus(false);
        mLiteraSuperior.SetVisibility(false);

        mBrunoSmashesCarl.gameObject.SetActive(true);
        mBrunoSmashesCarl.GetComponent<Renderer>().enabled = true;

        mPillow1.SetStatus(false);
        mPillow1.SetVisibility(false);

        mBrunoSmashesCarl.animationEventDelegate = BrunoSmashesCarlAnimationEventCallback;
        mBrunoSmashesCarl.animationCompleteDelegate = BrunoSmashesCarlAnimationEndCallback;

        mBrunoSmashesCarl.Play(mBrunoSmashesCarlAnimationName);
    }

    public void BrunoSmashesCarlAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("brunoFuerza"))
        {
            SoundReference.Play("BrunoFuerza");
        }
        else if (frame.eventInfo.Equals("literaAplastada"))
        {
            SoundReference.Play("AplastarLitera");
            SoundReference.Play("CarlAplastado");

            // The bunk swap happens at the impact frame, not at clip end, so the crushed bunk is
            // already in place when the sprite disappears.
            mLitera.SetStatus(false);
            mLitera.SetVisibility(false);
            mLiteraMachacada.SetStatus(true);
            mLiteraMachacada.SetVisibility(true);
        }
    }

    public void BrunoSmashesCarlAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Only the completion handler is detached here.
        mBrunoSmashesCarl.animationCompleteDelegate = null;
        mBrunoSmashesCarl.GetComponent<Renderer>().enabled = false;
        mBrunoSmashesCarl.gameObject.SetActive(false);

        // The zones shown here describe the scene after the crush: the second pillow takes the
        // place of the first one hidden at the start.
        mBruno.SetStatus(true);
        mBruno.SetVisibility(true);
        mTrappedCarlFeet.SetStatus(true);
        mTrappedCarlFeet.SetVisibility(true);
        mPillow2.SetStatus(true);
        mPillow2.SetVisibility(true);

        SoundReference.Play("CarlAuxilio");
        mvCallback();
    }

    // Helper method used in the dialogs to check if the condition Carl is not saved and can show its phrase
    public void RunCheckCarlNotSaved(MessageInfo.MessageParameters parameters)
    {
        // Example: "BrunoMachacaCarl_6" set and "CarlLiberado_6" unset plays the cry; any other
        // combination stays silent.
        if (!GameData.IsSetVariable("CarlLiberado_6") && GameData.IsSetVariable("BrunoMachacaCarl_6"))
            SoundReference.Play("CarlAuxilio");

        // The callback runs in both cases, so the dialogue continues whether or not the cry
        // played.
        parameters.mCallback();
    }

}
