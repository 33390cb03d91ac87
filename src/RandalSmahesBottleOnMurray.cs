/*
 * Plays the cutscene in which Randal smashes a bottle on Murray, in two clips on one sprite with a
 * scripted close-up between them. The run method hides the player and Murray's zone, then plays
 * the first clip. When that clip completes, the "Botellazo" theater script runs, and its callback
 * starts the second clip. The second clip's completion shows the hatless Murray and the hat on the
 * floor, restores the player and invokes the stored callback.
 */
using UnityEngine;

public class RandalSmahesBottleOnMurray : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalSmashesBottleOnMurrayAnimatedSprite;

    public string mRandalSmashesBottleOnMurrayAnimationName = string.Empty;
    public string mRandalSmashesBottleOnMurraySecondPhaseAnimationName = string.Empty;

    public InteractiveZone mMurayNPC;
    public InteractiveZone mMurrayWithoutHatNPC;
    public InteractiveZone mMurrayHatOnFloor;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalSmashesBottleOnMurray(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        // The original Murray zone is switched off here and is not switched back on anywhere in
        // this class; the two zones enabled at the end replace it.
        mMurayNPC.SetStatus(false);
        mMurayNPC.SetVisibility(false);

        // The sprite's GameObject is not activated here, so it must already be active for Play to
        // run.
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationEventDelegate = RandalSmashesBottleOnMurrayAnimationEventCallback;
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = RandalSmashesBottleOnMurrayAnimationEndCallback;
        mRandalSmashesBottleOnMurrayAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalSmashesBottleOnMurrayAnimatedSprite.Play(mRandalSmashesBottleOnMurrayAnimationName);
    }

    public void RandalSmashesBottleOnMurrayAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("botellazo"))
        {
            SoundReference.Play("RandaBotellazo");
        }
        else if (frame.eventInfo.Equals("gemido"))
        {
            SoundReference.Play("GemidoRandal");
        }
    }

    public void RandalSmashesBottleOnMurrayAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Clears only the completion delegate; the event delegate stays until
        // SmashBottleSecondPhase replaces it.
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = null;

        CinematicsTheater.RunScript("Botellazo", SmashBootleCloseUp);
    }

    public void SmashBootleCloseUp()
    {
        SmashBottleSecondPhase();
    }

    public void SmashBottleSecondPhase()
    {
        // Replacing both delegates stops the first-phase handlers from receiving this clip's
        // events.
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationEventDelegate = SmashBottleSecondPhaseAnimationEventCallback;
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = SmashBottleSecondPhaseAnimationEndCallback;
        mRandalSmashesBottleOnMurrayAnimatedSprite.GetComponent<Renderer>().enabled = true;
        mRandalSmashesBottleOnMurrayAnimatedSprite.Play(mRandalSmashesBottleOnMurraySecondPhaseAnimationName);
    }

    public void SmashBottleSecondPhaseAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("gorraSuelo"))
        {
            SoundReference.Play("GorraSuelo");
        }
    }

    public void SmashBottleSecondPhaseAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = null;
        // Only the renderer is turned off; the sprite's GameObject stays active.
        mRandalSmashesBottleOnMurrayAnimatedSprite.GetComponent<Renderer>().enabled = false;

        mMurrayWithoutHatNPC.SetStatus(true);
        mMurrayWithoutHatNPC.SetVisibility(true);

        mMurrayHatOnFloor.SetStatus(true);
        mMurrayHatOnFloor.SetVisibility(true);

        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true);

        mvCallback();
    }
}
