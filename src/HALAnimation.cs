/*
 * Plays a hammer sequence on HAL in two message-driven steps, plus a separate dying clip.
 * RunRandalPreparesToBreakHAL disables the player character and moves it to z 10000 while mRandal
 * plays a lead-in clip. DarMartillazo then plays the hit clip. Its frame events play sounds and
 * hide the laser, light and support zones. Its completion restores the saved position and
 * re-enables the player. mvPosition and mvOriginalZ carry the position between the two steps.
 */
using UnityEngine;

public class HALAnimation : MonoBehaviour
{
    public string mBreakHALPreviousAnimationName = string.Empty;
    public string mBreakHALAnimationName = string.Empty;
    public tk2dAnimatedSprite mRandal;
    public tk2dAnimatedSprite mChispas;
    public tk2dSprite mHALRoto;
    public tk2dAnimatedSprite mHALDies;
    public InteractiveZone mHAL2;
    public InteractiveZone mLaser1;
    public InteractiveZone mLaser2;
    public InteractiveZone mLuzA;
    public InteractiveZone mLuzB;
    public InteractiveZone mSoporteHAL;
    private MultiplexedAnimation.Callback mvCallback;
    private float mvOriginalZ;
    private Vector3 mvPosition = Vector3.zero;

    public void RunRandalPreparesToBreakHAL(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus(false);
        // The whole position is saved, so CompleteCallback also undoes any x or y movement made
        // between the two steps.
        mvPosition = CharacterController2D.GetCharacter().transform.position;
        mvOriginalZ = mvPosition.z;
        mvPosition.z = 10000.0f;
        CharacterController2D.GetCharacter().transform.position = mvPosition;
        mRandal.GetComponent<Renderer>().enabled = true;
        mRandal.animationCompleteDelegate = this.RandalPreparesToBreakHALAnimationEndCallback;
        mRandal.Play(mBreakHALPreviousAnimationName);
    }

    public void RandalPreparesToBreakHALAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // mRandal stays visible after the lead-in, until the hit clip completes.
        mRandal.animationCompleteDelegate = null;
        mvCallback();
    }

    public void DarMartillazo(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mRandal.animationCompleteDelegate = this.CompleteCallback;
        mRandal.animationEventDelegate = this.EventsCallback;
        mRandal.Play(mBreakHALAnimationName);
    }

    private void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "martillazo")
        {
            SoundReference.Play("MARTILLO");
            // The first hit shows HalRoto1_2 and starts the sparks; martillazo5 later swaps it for
            // HalRoto2_2.
            IZonesManager.SetZoneVisibility("HalRoto1_2", true);
            mChispas.GetComponent<Renderer>().enabled = true;
            mChispas.Play();
            SoundReference.Play("ApagarHAL");
            // Turns off both lasers, both lights and the support zone at the first hit.
            mLaser1.SetStatus(false);
            mLaser1.SetVisibility(false);
            mLaser2.SetStatus(false);
            mLaser2.SetVisibility(false);
            mLuzA.SetStatus(false);
            mLuzA.SetVisibility(false);
            mLuzB.SetStatus(false);
            mLuzB.SetVisibility(false);
            mSoporteHAL.SetStatus(false);
            mSoporteHAL.SetVisibility(false);
        }
        else if (frame.eventInfo == "martillazo2")
        {
            SoundReference.Play("MARTILLO2");
        }
        else if (frame.eventInfo == "martillazo3")
        {
            SoundReference.Play("MARTILLO3");
        }
        else if (frame.eventInfo == "martillazo4")
        {
            SoundReference.Play("MARTILLO4");
        }
        else if (frame.eventInfo == "martillazo5")
        {
            // The final hit stops the alarma sound.
            SoundReference.Stop("alarma");
            IZonesManager.SetZoneVisibility("HalRoto1_2", false);
            IZonesManager.SetZoneVisibility("HalRoto2_2", true);
        }
    }

    private void CompleteCallback(tk2dAnimatedSprite sprite, int id)
    {
        mChispas.GetComponent<Renderer>().enabled = false;
        mRandal.GetComponent<Renderer>().enabled = false;
        // Writes back the original z into the position saved before the lead-in.
        mvPosition.z = mvOriginalZ;
        CharacterController2D.GetCharacter().transform.position = mvPosition;
        CharacterController2D.GetCharacter().SetStatus(true);
        mRandal.animationCompleteDelegate = null;
        MultiplexedAnimation.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }

    private void ApagarHAL(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Replaces the mHAL2 zone with the dying clip; its completion hides the clip and calls the
        // stored callback.
        mHAL2.SetStatus(false);
        mHAL2.SetVisibility(false);
        mHALDies.GetComponent<Renderer>().enabled = true;
        mHALDies.animationCompleteDelegate = this.HALDiesAnimationCompleteCallback;
        SoundReference.Play("HALHumoChispas");
        mHALDies.Play();
    }

    public void HALDiesAnimationCompleteCallback(tk2dAnimatedSprite sprite, int id)
    {
        mHALDies.GetComponent<Renderer>().enabled = false;
        mHALDies.animationCompleteDelegate = null;
        mvCallback();
    }
}
