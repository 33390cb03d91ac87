/*
 * Plays three message-driven sequences, each storing the caller's callback in mCallback. The
 * extinguisher clip temporarily replaces the player sprite. The claws-out and claws-in clips swap
 * between two InteractiveZones. Frame events drive sounds, zone swaps and a bandage clip. In the
 * claws-out sequence, the callback runs only when the bandage clip (started by a frame event)
 * ends; the main clip's end just enables the claws zone.
 */
using UnityEngine;

public class ComicsCinematic4 : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalExtintor;
    public tk2dSprite mRandalExtintorFijo;
    public tk2dAnimatedSprite mCharlieGarrasAnimatedSprite;
    public tk2dAnimatedSprite mVendasAnimatedSprite;
    public InteractiveZone mCharlieNPC;
    public InteractiveZone mCharlieGarrasNPC;

    public string mCharlieSacaGarrasAnimationName = string.Empty;
    public string mCharlieGuardaGarrasAnimationName = string.Empty;
    public string mVendasAnimationName = string.Empty;

    /// <summary>
    /// Holds one callback at a time; each Run method overwrites it.
    /// </summary>
    private MultiplexedAnimation.Callback mCallback;

    public void RunExtintor(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;

        // The player is shown again by the RecuperarRandal frame event, not in ExtintorFinish.
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalExtintor.GetComponent<Renderer>().enabled = true;
        mRandalExtintor.animationCompleteDelegate = this.ExtintorFinish;
        mRandalExtintor.animationEventDelegate = this.ExtintorEvents;
        mRandalExtintor.Play();
    }

    public void ExtintorEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "ActivarFijo")
        {
            // ActivarFijo and DesactivarFijo show and hide the static extinguisher sprite
            // alongside the animated one.
            mRandalExtintorFijo.GetComponent<Renderer>().enabled = true;
        }
        else if (frame.eventInfo == "DesactivarFijo")
        {
            mRandalExtintorFijo.GetComponent<Renderer>().enabled = false;
        }
        else if (frame.eventInfo == "RecuperarRandal")
        {
            CharacterController2D.GetCharacter().SetRendererStatus(true);
        }
        else if (frame.eventInfo == "extintorOn")
        {
            SoundReference.Play("extintor");
        }
        else if (frame.eventInfo == "extintorOff")
        {
            // Stops the extinguisher sound and swaps the laserRotoIncandescente_4 zone for
            // laserRoto_4.
            SoundReference.Stop("extintor");
            IZonesManager.SetZoneStatus("laserRotoIncandescente_4", false);
            IZonesManager.SetZoneVisibility("laserRotoIncandescente_4", false);
            IZonesManager.SetZoneStatus("laserRoto_4", true);
            IZonesManager.SetZoneVisibility("laserRoto_4", true);
        }
    }

    public void ExtintorFinish(tk2dAnimatedSprite sprite, int id)
    {
        mRandalExtintor.GetComponent<Renderer>().enabled = false;
        MultiplexedAnimation.Callback callback = mCallback;
        // Cleared before the call so a stray completion cannot call it twice.
        mCallback = null;
        callback();
    }

    public void RunCharlieShowsClaws(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;
        // The plain NPC zone is hidden for the clip and mCharlieGarrasNPC takes its place at the
        // end.
        mCharlieNPC.SetStatus(false);
        mCharlieNPC.SetVisibility(false);
        mCharlieGarrasAnimatedSprite.animationCompleteDelegate = this.CharlieShowsClawsAnimationEndCallback;
        mCharlieGarrasAnimatedSprite.animationEventDelegate = this.CharlieShowsClawsAnimationEventCallback;
        mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled = true;
        SoundReference.Play("Garras Salen");
        mCharlieGarrasAnimatedSprite.Play(mCharlieSacaGarrasAnimationName);
    }

    public void CharlieShowsClawsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // Starts a second sprite. The stored callback is then called from
        // BandagesAnimationEndCallback, not from the claws clip's end.
        if (frame.eventInfo.Equals("vendas"))
        {
            SoundReference.Play("Vendas");
            this.BandagesAnimation();
        }
    }

    /// <summary>
    /// Leaves the claws zone enabled and does not call mCallback; control returns only through the
    /// bandage clip's completion.
    /// </summary>
    public void CharlieShowsClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
        mCharlieGarrasAnimatedSprite.animationEventDelegate = null;
        mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mCharlieGarrasNPC.SetStatus(true);
        mCharlieGarrasNPC.SetVisibility(true);
    }

    public void BandagesAnimation()
    {
        mVendasAnimatedSprite.animationCompleteDelegate = this.BandagesAnimationEndCallback;
        mVendasAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mVendasAnimatedSprite.Play(mVendasAnimationName);
    }

    public void BandagesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mVendasAnimatedSprite.animationCompleteDelegate = null;
        mVendasAnimatedSprite.GetComponent<Renderer>().enabled = false;
        mCallback();
    }

    public void RunCharlieStoresClaws(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;
        mCharlieGarrasNPC.SetStatus(false);
        mCharlieGarrasNPC.SetVisibility(false);
        // After a completed claws-out sequence the event delegate is null, so this clip's frame
        // events trigger nothing.
        mCharlieGarrasAnimatedSprite.animationCompleteDelegate = this.CharlieStoresClawsAnimationEndCallback;
        mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled = true;
        SoundReference.Play("Garras Entran");
        mCharlieGarrasAnimatedSprite.Play(mCharlieGuardaGarrasAnimationName);
    }

    public void CharlieStoresClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
        mCharlieGarrasAnimatedSprite.GetComponent<Renderer>().enabled = false;
        // Restores the plain NPC zone before returning control to the caller.
        mCharlieNPC.SetStatus(true);
        mCharlieNPC.SetVisibility(true);
        mCallback();
    }
}
