/*
 * Plays two cutscene sprite animations in place of the player character. Each Run method stores
 * the caller's callback in the shared mvCallback, disables and hides the player, hooks the
 * sprite's frame-event and completion delegates, shows the sprite and plays the named clip. Frame
 * events then play sounds, and in the card clip they also reveal the two interactive zones. The
 * completion handler undoes the setup and invokes the stored callback. Both sequences write the
 * same mvCallback field, so starting one while the other is running replaces the earlier callback.
 */
using UnityEngine;

public class CinematicAnimations_BarToilet_5 : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalCatchesPlastifiedCardAnimatedSprite;
    public tk2dAnimatedSprite mRandalPickupCondomsAnimatedSprite;
    public InteractiveZone mManchaA;
    public InteractiveZone mManchaB;
    public string mRandalCatchesPlastifiedCardAnimationName = string.Empty;
    public string mRandalPickupCondomsAnimationName = string.Empty;
    /// <summary>
    /// Holds the callback from the most recent Run call; each end handler invokes it once its clip
    /// has finished.
    /// </summary>
    MultiplexedAnimation.Callback mvCallback;

    public void RunRandalCatchesPlastifiedCard ( MessageInfo.MessageParameters parameters )
    {
        mvCallback = parameters.mCallback;
        // The player is disabled and hidden before the cutscene sprite is shown, so the scene
        // never shows two copies of the character.
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        // Both delegates are attached before Play, so events on the clip's first frames are
        // caught.
        mRandalCatchesPlastifiedCardAnimatedSprite.animationCompleteDelegate = RandalCatchesPlastifiedCardAnimationEndCallback;
        mRandalCatchesPlastifiedCardAnimatedSprite.animationEventDelegate = RandalCatchesPlastifiedCardAnimationEventCallback;
        mRandalCatchesPlastifiedCardAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalCatchesPlastifiedCardAnimatedSprite.Play(mRandalCatchesPlastifiedCardAnimationName);
    }

    void RandalCatchesPlastifiedCardAnimationEventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The frame's eventInfo tag chooses the action. "manchaA" and "manchaB" enable and show
        // their zones, and "manchaB" also plays a sound. Every other listed tag only plays a
        // sound, and tags that match none of them are ignored.
        if ( frame.eventInfo.Equals("manchaA") )
        {
            mManchaA.SetStatus(true);
            mManchaA.SetVisibility(true);
        }
        else if ( frame.eventInfo.Equals("manchaB") )
        {
            SoundReference.Play("SalpiconSuelo");
            mManchaB.SetStatus(true);
            mManchaB.SetVisibility(true);
        }
        else if ( frame.eventInfo.Equals("sacudida") )
        {
            SoundReference.Play("sacudidaTarjeta");
        }
        else if(frame.eventInfo == "ponerGuante")
        {
            SoundReference.Play("Poner guante");
        }
        else if(frame.eventInfo == "rebuscando")
        {
            SoundReference.Play("Rebuscar vomito");
        }
        else if(frame.eventInfo == "salpicon")
        {
            SoundReference.Play("Salpicon");
        }
        else if(frame.eventInfo == "quitarGuante")
        {
            SoundReference.Play("Quitar guante");
        }
        else if(frame.eventInfo == "salpiconGuante")
        {
            SoundReference.Play("Salpicon guante");
        }
        else if(frame.eventInfo == "guardaTarjeta")
        {
            SoundReference.Play("guardaTarjeta");
        }
        else if(frame.eventInfo == "sacarTarjeta")
        {
            SoundReference.Play("SacarTarjeta");
        }
    }

    void RandalCatchesPlastifiedCardAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
    {
        // Only the completion delegate is detached; the event delegate stays attached to the
        // sprite.
        mRandalCatchesPlastifiedCardAnimatedSprite.animationCompleteDelegate = null;
        mRandalCatchesPlastifiedCardAnimatedSprite.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().SetStatus(true);
        mvCallback();
    }

    public void RunRandalCatchesCondomsAnimation ( MessageInfo.MessageParameters parameters )
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalPickupCondomsAnimatedSprite.animationCompleteDelegate = RunRandalCatchesCondomsAnimationEndCallback;
        mRandalPickupCondomsAnimatedSprite.animationEventDelegate = RunRandalCatchesCondomsAnimationEventCallback;
        mRandalPickupCondomsAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalPickupCondomsAnimatedSprite.Play(mRandalPickupCondomsAnimationName);
    }

    public void RunRandalCatchesCondomsAnimationEventCallback ( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The sound starts on "destornillador" and stops on "finDestornillador", so it lasts for
        // the frames between those two events.
        if ( frame.eventInfo == "destornillador" )
        {
            SoundReference.Play("Destornillador");
        }
        else if(frame.eventInfo == "finDestornillador")
        {
            SoundReference.Stop("Destornillador");
        }
    }

    public void RunRandalCatchesCondomsAnimationEndCallback ( tk2dAnimatedSprite sprite, int id )
    {
        mRandalPickupCondomsAnimatedSprite.animationCompleteDelegate = null;
        mRandalPickupCondomsAnimatedSprite.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mvCallback();
    }
}
