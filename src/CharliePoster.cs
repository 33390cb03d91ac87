/*
 * Animates Charlie climbing out of and back into a hole behind a poster, using one sprite with two
 * configurable clips. Exiting hides the poster zone, plays the exit clip, and shows the Charlie
 * NPC zone when it ends. Entering reverses this: Charlie is hidden first and the poster is shown
 * once the clip ends. Both directions play the same sound on their frame event and resume the
 * stored caller callback at clip end.
 */
using UnityEngine;

public class CharliePoster : MonoBehaviour
{
    public tk2dAnimatedSprite mCharliePosterAnimatedSprite;

    public string mCharlieSalePosterAnimationName = string.Empty;
    public string mCharlieEntraPosterAnimationName = string.Empty;

    public InteractiveZone mCharlieNPC;
    public InteractiveZone mPoster;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunCharlieExitsHole(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mPoster.SetStatus(false);
        mPoster.SetVisibility(false);

        // The event and completion handlers are swapped on every run, so the shared sprite always
        // reports to the direction currently playing.
        mCharliePosterAnimatedSprite.animationEventDelegate = CharlieExitsHoleAnimationEventCallback;
        mCharliePosterAnimatedSprite.animationCompleteDelegate = CharlieExitsHoleAnimationEndCallback;

        // Here only the renderer is toggled around each clip; the sprite's GameObject is not
        // activated or deactivated.
        mCharliePosterAnimatedSprite.GetComponent<Renderer>().enabled = true;

        mCharliePosterAnimatedSprite.Play(mCharlieSalePosterAnimationName);
    }

    public void CharlieExitsHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("salirPoster"))
        {
            SoundReference.Play("SalirEntrarPoster");
        }
    }

    public void CharlieExitsHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCharliePosterAnimatedSprite.animationCompleteDelegate = null;

        mCharliePosterAnimatedSprite.GetComponent<Renderer>().enabled = false;
        // Charlie appears only after the sprite is hidden, so the animated and static versions are
        // never drawn together.
        mCharlieNPC.SetVisibility(true);
        mCharlieNPC.SetStatus(true);

        mvCallback();
    }


    public void RunCharlieEntersHole(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // The static Charlie is hidden before the clip starts, for the same reason the poster is
        // hidden on exit.
        mCharlieNPC.SetVisibility(false);
        mCharlieNPC.SetStatus(false);

        mCharliePosterAnimatedSprite.animationEventDelegate = CharlieEntersHoleAnimationEventCallback;
        mCharliePosterAnimatedSprite.animationCompleteDelegate = CharlieEntersHoleAnimationEndCallback;

        mCharliePosterAnimatedSprite.GetComponent<Renderer>().enabled = true;

        mCharliePosterAnimatedSprite.Play(mCharlieEntraPosterAnimationName);
    }

    public void CharlieEntersHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("entrarPoster"))
        {
            SoundReference.Play("SalirEntrarPoster");
        }
    }

    public void CharlieEntersHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mCharliePosterAnimatedSprite.animationCompleteDelegate = null;

        mCharliePosterAnimatedSprite.GetComponent<Renderer>().enabled = false;
        // The poster zone returns once Charlie is fully inside, restoring the state before he came
        // out.
        mPoster.SetStatus(true);
        mPoster.SetVisibility(true);

        mvCallback();
    }
}
