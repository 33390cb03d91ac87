/*
 * Drives Carl's conversation cutscenes on one shared animated sprite: handing bubble gum to
 * Randal, bringing out and storing his notebook, and starting or stopping a writing clip. During
 * these the Carl NPC zone is swapped for a feet-only zone, then swapped back when the sequence
 * ends. Every Run method stores the caller's callback in the same field, so a new call replaces
 * the continuation of any sequence still in progress. The notebook pair is split: bringing it out
 * leaves the sprite shown and the NPC hidden until the storing call restores them.
 */
using UnityEngine;

public class CarlConversationAnimations : MonoBehaviour
{
    public string mCarlShowsNotebookAnimationName = string.Empty;
    public string mCarlStoresNotebookAnimationName = string.Empty;
    public string mCarlWritesOnHisNotebookAnimationName = string.Empty;
    public string mCarlGivesRandalBubbleGumAnimationName = string.Empty;

    public tk2dAnimatedSprite mCarlConversationsAnimatedSprite;
    public InteractiveZone mCarlNPC;
    public InteractiveZone mCarlFeetConversationAnimation;
    /// <summary>
    /// Randal walks to the near point before the hand-over and to the far point after picking the
    /// gum up.
    /// </summary>
    public Vector3 mRandalNearCarlDestination;
    public Vector3 mRandalFarCarlDestination;

    private MultiplexedAnimation.Callback mvCallback;

    /// <summary>
    /// Two parallel branches must both finish before the dialogue resumes: Carl's clip and Randal's
    /// pick-up and walk. Both flags are cleared at the start of each run.
    /// </summary>
    bool mvAnimacion1Terminada, mvAnimacion2Terminada;

    public void RunCarlGivesBubbleGumToRandal(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mvAnimacion1Terminada = false;
        mvAnimacion2Terminada = false;

        // Paired with the switch back to true once Randal reaches the far point, at the end of his
        // branch.
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);

        // The hand-over starts only on arrival; the canceled flag passed to the next method is not
        // checked.
        CharacterController2D.GetCharacter().ForceDestination(
            mRandalNearCarlDestination, false, true, CarlGivesBubbleGumToRandal);
    }

    public void CarlGivesBubbleGumToRandal(bool canceled)
    {
        mCarlNPC.SetStatus(false);
        mCarlNPC.SetVisibility(false);
        mCarlFeetConversationAnimation.SetStatus(true);
        mCarlFeetConversationAnimation.SetVisibility(true);

        mCarlConversationsAnimatedSprite.gameObject.SetActive(true);
        mCarlConversationsAnimatedSprite.animationCompleteDelegate = CarlGivesBubbleGumToRandalAnimationEndCallback;
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = true;

        // Randal's pick-up starts just before Carl's clip, and both branches then run
        // independently.
        RandalPicksUpBubbleGum();

        mCarlConversationsAnimatedSprite.Play(mCarlGivesRandalBubbleGumAnimationName);
    }

    public void CarlGivesBubbleGumToRandalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mCarlConversationsAnimatedSprite.gameObject.SetActive(false);

        mCarlFeetConversationAnimation.SetStatus(false);
        mCarlFeetConversationAnimation.SetVisibility(false);
        mCarlNPC.SetStatus(true);
        mCarlNPC.SetVisibility(true);

        // Example: if Randal's walk ended first, the second flag is already true, so setting the
        // first fires the callback here; otherwise the other branch fires it.
        mvAnimacion1Terminada = true;
        if (mvAnimacion1Terminada && mvAnimacion2Terminada)
        {
            mvCallback();
        }
    }

    public void RandalPicksUpBubbleGum()
    {
        CharacterController2D.GetCharacter().PickUp(
            CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, RandalPicksUpBubbleGumCallback);
    }

    public void RandalPicksUpBubbleGumCallback()
    {
        SoundReference.Play("Coger");

        // The second walk starts only after the pick-up animation reports completion.
        CharacterController2D.GetCharacter().ForceDestination(
            mRandalFarCarlDestination, false, true, RandalReachesDestinationsAfterPickUpCallback);
    }

    public void RandalReachesDestinationsAfterPickUpCallback(bool canceled)
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);

        // Mirrors the join on Carl's side; whichever branch finishes last calls the continuation,
        // once.
        mvAnimacion2Terminada = true;
        if (mvAnimacion1Terminada && mvAnimacion2Terminada)
        {
            mvCallback();
        }
    }

    public void RunCarlBringsOutHisNotebook(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mCarlNPC.SetStatus(false);
        mCarlNPC.SetVisibility(false);
        mCarlFeetConversationAnimation.SetStatus(true);
        mCarlFeetConversationAnimation.SetVisibility(true);

        mCarlConversationsAnimatedSprite.gameObject.SetActive(true);
        // The event delegate is replaced on each run, so only the current clip's frame events get
        // handled.
        mCarlConversationsAnimatedSprite.animationEventDelegate = CarlBringsOutHisNotebookAnimationEventCallback;
        mCarlConversationsAnimatedSprite.animationCompleteDelegate = CarlBringsOutHisNotebookAnimationEndCallback;
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = true;

        mCarlConversationsAnimatedSprite.Play(mCarlShowsNotebookAnimationName);
    }

    public void CarlBringsOutHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo.Equals("sacaLibreta"))
        {
            SoundReference.Play("SacarLibretaCarl");
        }
    }

    public void CarlBringsOutHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Only the completion handler is detached. The sprite stays visible and the NPC zone stays
        // hidden, holding the notebook pose until the storing call.
        mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;

        mvCallback();
    }

    public void RunCarlStoresHisNotebook(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // No zone swap is done here; it relies on the state left by bringing the notebook out.
        mCarlConversationsAnimatedSprite.gameObject.SetActive(true);
        mCarlConversationsAnimatedSprite.animationEventDelegate = CarlStoresHisNotebookAnimationEventCallback;
        mCarlConversationsAnimatedSprite.animationCompleteDelegate = CarlStoresHisNotebookAnimationEndCallback;
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = true;

        mCarlConversationsAnimatedSprite.Play(mCarlStoresNotebookAnimationName);
    }

    public void CarlStoresHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo.Equals("guardaLibreta"))
        {
            SoundReference.Play("GuardarLibretaCarl");
        }
    }

    public void CarlStoresHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mCarlConversationsAnimatedSprite.gameObject.SetActive(false);

        // Restores the zones swapped when the notebook came out.
        mCarlFeetConversationAnimation.SetStatus(false);
        mCarlFeetConversationAnimation.SetVisibility(false);
        mCarlNPC.SetStatus(true);
        mCarlNPC.SetVisibility(true);

        mvCallback();
    }

    public void RunStartCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mCarlConversationsAnimatedSprite.gameObject.SetActive(true);
        mCarlConversationsAnimatedSprite.GetComponent<Renderer>().enabled = true;

        mCarlConversationsAnimatedSprite.Play(mCarlWritesOnHisNotebookAnimationName);
        SoundReference.Play("EscribirCarl");

        // The callback runs straight away, so the dialogue continues while the clip and sound
        // play; the stop call ends them.
        mvCallback();
    }

    public void RunStopCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Only the clip and its sound are halted. The sprite's active and renderer state are left
        // as the start call set them.
        mCarlConversationsAnimatedSprite.Stop();
        SoundReference.Stop("EscribirCarl");

        mvCallback();
    }


}
