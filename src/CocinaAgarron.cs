/*
 * Plays a two-stage grab cinematic with two tk2d sprites, an overlaid keyframed head and a cigar.
 * PlayAnimationClass activates everything and starts the first clips. Frame events from Kramer's
 * clip either play sounds or reveal the head and cigar, and the end of that clip starts
 * KramerCoroutine. The coroutine holds a pause (dialogue with head motion, or one second), hides
 * the overlays and starts the second clips. When those end, the scene is hidden and the stored
 * callback fires.
 */
using UnityEngine;
using System.Collections;

public class CocinaAgarron : AnimationClass
{
    public tk2dAnimatedSprite mKramerSprite;
    public tk2dAnimatedSprite mRandalSprite;
    public KeyableElement mKramerHead;
    public tk2dAnimatedSprite mCigar;

    public CharacterCinematicControl.Callback mpCallback;

    public GameObject mTed;
    public GameObject mFondo;
    public string mKramerAnimation = "Kramer";
    public string mRandalAnimation = "Randal";
    public string mKramerAnimation1 = "Kramer2";
    public string mRandalAnimation1 = "Randal2";
    public string mCigarAnimation = "Puro";
    public string mKramerBeheaded = "KramerPuppet";
    public bool mPlayPhrase = true;

    public void SetActiveElements(bool status)
    {
        mKramerSprite.gameObject.SetActive(status);
        mRandalSprite.gameObject.SetActive(status);
        mKramerHead.gameObject.SetActive(status);
        mTed.gameObject.SetActive(status);
        mFondo.gameObject.SetActive(status);
    }

    void Awake()
    {
        // Head and cigar stay hidden until a frame event without one of the two sound tags reveals
        // them.
        mKramerHead.GetComponent<Renderer>().enabled = false;
        mCigar.GetComponent<Renderer>().enabled = false;
    }

    public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
    {
        mpCallback = callback;

        SetActiveElements(true);

        mKramerSprite.Play(mKramerAnimation);
        // Only Kramer's sprite drives events and completion; Randal's clip runs alongside without
        // callbacks.
        mKramerSprite.animationEventDelegate = AnimationHandler;
        mKramerSprite.animationCompleteDelegate = KramerCallback;

        mRandalSprite.Play(mRandalAnimation);
    }

    public void AnimationHandler(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
    {
        if(frame.eventInfo == "agarronSound")
        {
            SoundReference.Play("agarron");
            SoundReference.Play("gemidoAgarron");
        }
        else if(frame.eventInfo == "soltarse")
        {
            SoundReference.Play("randalSoltarse");
            SoundReference.Play("gemidoSoltarse");
        }
        else
        {
            // Any event string other than the two sound tags lands here, so a new tag added to the
            // clip would reveal the overlays instead of playing a sound.
            mKramerHead.GetComponent<Renderer>().enabled = true;
            mCigar.GetComponent<Renderer>().enabled = true;
        }
    }

    public void KramerCallback(tk2dAnimatedSprite sprite, int clipId)
    {
        StartCoroutine("KramerCoroutine");
    }

    IEnumerator KramerCoroutine()
    {
        //Wait a frame so the animations can take place.
        yield return null;

        mKramerHead.Play(null);

        if(mPlayPhrase)
        {
            mCigar.Play(mCigarAnimation);
            AudioSource source = null;
            Vector2 phraseData = DialogAction.ShowPhrase(1201253, true, false, ref source);

            float startTime = Time.time;
            // Keyframe count divided by frames per second gives seconds; for example, 24 keyframes
            // at 12 FPS make 2 seconds.
            float headAnimationLength = mKramerHead.mAnimationKF.Length / mKramerHead.mFPS;
            float elapsedTime = 0f;
            // phraseData.y is used as the time to hold, and the elapsed time is re-measured from
            // Time.time on each pass.
            while (elapsedTime < phraseData.y)
            {
                // Restarts an idle head on roughly one check in ten, every 0.1 s, and only while a
                // full head animation still fits before the phrase ends.
                if(!mKramerHead.IsPlaying && phraseData.y - elapsedTime >= headAnimationLength && Random.Range(0, 100) < 10)
                {
                    mKramerHead.Play(null);
                }
                yield return new WaitForSeconds(0.1f);
                elapsedTime = Time.time - startTime;
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        mKramerHead.GetComponent<Renderer>().enabled = false;
        mCigar.GetComponent<Renderer>().enabled = false;

        mKramerSprite.Play(mKramerAnimation1);
        mRandalSprite.Play(mRandalAnimation1);

        // Swapping the completion delegate keeps the end of the second clip from starting this
        // coroutine again.
        mKramerSprite.animationCompleteDelegate = KramerCallback1;
    }

    public void KramerCallback1(tk2dAnimatedSprite sprite, int clipId)
    {
        SetActiveElements(false);
        if(mpCallback != null)
        {
            mpCallback();
        }
    }

}
