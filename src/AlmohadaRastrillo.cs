/*
 * Plays a two-stage rake cutscene. The player character is hidden and replaced by a sprite of
 * Randal using the rake, and a "rastrillo" frame event in that clip starts a second sprite for the
 * rake itself. A "fundaCogida" frame event in the rake clip swaps the pillow zone for its
 * coverless version. The caller's callback is invoked when Randal's clip finishes, not when the
 * rake clip finishes. Each sprite's delegates are wired before Play and cleared again on
 * completion.
 */
using UnityEngine;

public class AlmohadaRastrillo : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalRastrilloAlmohada;
    public tk2dAnimatedSprite mRastrilloAlmohada;

    public InteractiveZone mAlmohada;
    public InteractiveZone mAlmohadaSinFunda;

    /// <summary>
    /// Continuation from the triggering message; invoked once, from the end of Randal's clip. A
    /// second run before then overwrites it.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalCogeAlmohadaRastrillo(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // The player renderer stays hidden while the sprite stands in for it, and is turned back
        // on in the end handler.
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalRastrilloAlmohada.gameObject.SetActive(true);
        // Handlers are attached before Play so that this run's events and completion reach them.
        mRandalRastrilloAlmohada.animationCompleteDelegate = RandalCogeAlmohadaRastrilloAnimationEndCallback;
        mRandalRastrilloAlmohada.animationEventDelegate = RandalCogeAlmohadaRastrilloAnimationEventsCallback;
        mRandalRastrilloAlmohada.GetComponent<Renderer>().enabled = true;

        mRandalRastrilloAlmohada.Play();
    }

    public void RandalCogeAlmohadaRastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo.Equals("rastrillo"))
        {
            // The rake clip starts alongside Randal's clip, which keeps playing; the two sprites
            // animate in parallel.
            RastrilloAnimation();
        }
        else if (frame.eventInfo.Equals("Coger"))
        {
            SoundReference.Play("Coger");
        }
    }

    public void RandalCogeAlmohadaRastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Detaching the handlers stops any later play of this sprite from re-entering them and
        // firing the stored callback again.
        mRandalRastrilloAlmohada.animationCompleteDelegate = null;
        mRandalRastrilloAlmohada.animationEventDelegate = null;
        mRandalRastrilloAlmohada.GetComponent<Renderer>().enabled = false;
        mRandalRastrilloAlmohada.gameObject.SetActive(false);

        CharacterController2D.GetCharacter().SetRendererStatus(true);

        // Resumes the caller. The rake clip is not awaited, so it may still be playing at this
        // point.
        mvCallback();
    }


    public void RastrilloAnimation()
    {
        mRastrilloAlmohada.gameObject.SetActive(true);
        mRastrilloAlmohada.animationCompleteDelegate = RastrilloAnimationEndCallback;
        mRastrilloAlmohada.animationEventDelegate = RastrilloAnimationEventsCallback;
        mRastrilloAlmohada.GetComponent<Renderer>().enabled = true;

        mRastrilloAlmohada.Play();
    }

    public void RastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo.Equals("fundaCogida"))
        {
            // Swap almohadas
            mAlmohada.SetStatus(false);
            mAlmohada.SetVisibility(false);
            mAlmohadaSinFunda.SetStatus(true);
            mAlmohadaSinFunda.SetVisibility(true);

            SoundReference.Play("CogerFundaRastrillo");
        }
    }

    public void RastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Only cleanup happens here; the caller was already resumed from Randal's clip.
        mRastrilloAlmohada.animationCompleteDelegate = null;
        mRastrilloAlmohada.animationEventDelegate = null;
        mRastrilloAlmohada.GetComponent<Renderer>().enabled = false;
        mRastrilloAlmohada.gameObject.SetActive(false);
    }
}
