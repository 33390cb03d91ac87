/*
 * Plays two cutscene sequences on two tk2d sprites, hiding each character's interactive zone while
 * its sprite plays and showing it again when the clip completes. RunRandalDoesMagicTrick hides the
 * player and plays Randal's trick clip. One frame event in that clip starts Murray's paw clip on
 * the second sprite, so the two clips overlap. RunMurrayChecksMagicTrick plays Murray's check
 * clip, and one of its frame events starts Randal's box-storing clip. That clip ends with a
 * coroutine that brings the player back. Both sequences store their completion callback in the one
 * shared mvCallback field, so starting a sequence before the previous one finishes replaces the
 * earlier callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicTrickAnimation : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalMagicTrickAnimatedSprite;
    public tk2dAnimatedSprite mMurrayMagicTrickAnimatedSprite;

    public string mRandalDoesMagicTrickAnimationName = string.Empty;
    public string mRandalStoresMagicBoxAnimationName = string.Empty;
    public string mMurrayPutsRabbitPawInsideBoxAnimationName = string.Empty;
    public string mMurrayChecksMagicTrickAnimationName = string.Empty;

    public InteractiveZone mRandalMagicTrickNPC;
    public InteractiveZone mMurrayNPC;

    /// <summary>
    /// Callback taken from the message that started the current sequence; invoked once when that
    /// sequence is over, after the scene state has been restored.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalDoesMagicTrick(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // Hides the player puppet and renderer so the Randal sprite can stand in for it. Nothing
        // in this first sequence turns them back on; RotateRandal, at the end of the Murray-check
        // sequence, is the only place here that does.
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        mRandalMagicTrickAnimatedSprite.gameObject.SetActive(true);
        // The delegates are assigned before Play so that frame events and completion of this clip
        // reach the handlers below.
        mRandalMagicTrickAnimatedSprite.animationEventDelegate = RandalDoesMagicTrickAnimaciontEventCallback;
        mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = RandalDoesMagicTrickAnimationEndCallback;
        mRandalMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalMagicTrickAnimatedSprite.Play(mRandalDoesMagicTrickAnimationName);
    }

    /// <summary>
    /// Dispatches on the frame's event string. "murrayMetePata" starts Murray's clip while Randal's
    /// keeps playing, and the other known strings play sounds. Any unrecognised string is ignored.
    /// </summary>
    public void RandalDoesMagicTrickAnimaciontEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("murrayMetePata"))
        {
            MurrayPutsRabbitPawInsideBox();
        }
        else if (frame.eventInfo.Equals("sacarCaja"))
        {
            SoundReference.Play("RandalSacaCaja");
        }
        else if (frame.eventInfo.Equals("agitarCaja"))
        {
            SoundReference.Play("AgitarCaja");
        }
        else if (frame.eventInfo.Equals("pataSuelo"))
        {
            SoundReference.Play("PataSuelo");
        }
        else if (frame.eventInfo.Equals("patadaPata"))
        {
            SoundReference.Play("GolpeAPata");
        }
        else if (frame.eventInfo.Equals("rebotePata"))
        {
            SoundReference.Play("PataSuelo");
        }
    }

    /// <summary>
    /// Both delegates are cleared so that a later clip on this same sprite, such as
    /// RandalStoresMagicBox, does not route back into this sequence's handlers.
    /// </summary>
    public void RandalDoesMagicTrickAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalMagicTrickAnimatedSprite.animationEventDelegate = null;
        mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = null;

        mRandalMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mRandalMagicTrickAnimatedSprite.gameObject.SetActive(false);

        // The Randal zone is shown again before mvCallback runs, so the caller resumes with the
        // scene already interactive.
        mRandalMagicTrickNPC.SetStatus(true);
        mRandalMagicTrickNPC.SetVisibility(true);

        mvCallback();
    }

    /// <summary>
    /// Reached from a frame event of Randal's trick clip rather than from a message. It swaps
    /// Murray's zone for the animated sprite.
    /// </summary>
    public void MurrayPutsRabbitPawInsideBox()
    {
        mMurrayNPC.SetStatus(false);
        mMurrayNPC.SetVisibility(false);

        mMurrayMagicTrickAnimatedSprite.gameObject.SetActive(true);
        mMurrayMagicTrickAnimatedSprite.animationEventDelegate = MurrayPutsRabbitPawInsideBoxAnimationEventCallback;
        mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = MurrayPutsRabbitPawInsideBoxAnimationEndCallback;
        mMurrayMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mMurrayMagicTrickAnimatedSprite.Play(mMurrayPutsRabbitPawInsideBoxAnimationName);
    }

    public void MurrayPutsRabbitPawInsideBoxAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("meterPata"))
        {
            SoundReference.Play("PonerPataConejoEnCaja");
        }
    }

    /// <summary>
    /// Clears only the completion delegate; the event delegate stays assigned until the next
    /// sequence on this sprite replaces it. This handler restores Murray but does not invoke
    /// mvCallback, because the first sequence finishes on Randal's clip.
    /// </summary>
    public void MurrayPutsRabbitPawInsideBoxAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = null;

        mMurrayMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mMurrayMagicTrickAnimatedSprite.gameObject.SetActive(false);

        mMurrayNPC.SetStatus(true);
        mMurrayNPC.SetVisibility(true);
    }

    /// <summary>
    /// Stores the callback for the second sequence. That callback is invoked at the end of
    /// RotateRandal, not when Murray's clip completes.
    /// </summary>
    public void RunMurrayChecksMagicTrick(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mMurrayNPC.SetStatus(false);
        mMurrayNPC.SetVisibility(false);

        mMurrayMagicTrickAnimatedSprite.gameObject.SetActive(true);
        mMurrayMagicTrickAnimatedSprite.animationEventDelegate = MurrayChecksMagicTrickAnimationEventCallback;
        mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = MurrayChecksMagicTrickAnimationEndCallback;
        mMurrayMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mMurrayMagicTrickAnimatedSprite.Play(mMurrayChecksMagicTrickAnimationName);
    }

    public void MurrayChecksMagicTrickAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // This event hands over to Randal's box-storing clip on the other sprite while Murray's
        // clip continues.
        if (frame.eventInfo.Equals("randalGuardarCaja"))
        {
            RandalStoresMagicBox();
        }
    }

    public void MurrayChecksMagicTrickAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mMurrayMagicTrickAnimatedSprite.animationEventDelegate = null;
        mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = null;

        mMurrayMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mMurrayMagicTrickAnimatedSprite.gameObject.SetActive(false);

        mMurrayNPC.SetStatus(true);
        mMurrayNPC.SetVisibility(true);
    }

    /// <summary>
    /// Replaces both delegates on the Randal sprite, so the earlier trick handlers no longer
    /// receive its events.
    /// </summary>
    public void RandalStoresMagicBox()
    {
        mRandalMagicTrickNPC.SetStatus(false);
        mRandalMagicTrickNPC.SetVisibility(false);

        mRandalMagicTrickAnimatedSprite.gameObject.SetActive(true);
        mRandalMagicTrickAnimatedSprite.animationEventDelegate = RandalStoresMagicBoxAnimationEventCallback;
        mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = RandalStoresMagicBoxAnimationEndCallback;
        mRandalMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalMagicTrickAnimatedSprite.Play(mRandalStoresMagicBoxAnimationName);
    }

    public void RandalStoresMagicBoxAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("guardarCaja"))
        {
            SoundReference.Play("RandalGuardaCaja");
        }
    }

    public void RandalStoresMagicBoxAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = null;

        mRandalMagicTrickAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mRandalMagicTrickAnimatedSprite.gameObject.SetActive(false);

        // StartCoroutine with a string looks the coroutine up by method name, so renaming
        // RotateRandal requires changing this string too.
        StartCoroutine("RotateRandal");
    }

    /// <summary>
    /// Shows the player renderer facing front-right, then waits 0.1 s before switching the puppet
    /// back on. Only after that does it finish the second sequence through mvCallback.
    /// </summary>
    private IEnumerator RotateRandal()
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
        yield return new WaitForSeconds(0.1f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true);

        mvCallback();
    }
}
