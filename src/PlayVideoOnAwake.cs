/*
 * Plays mMovie through the static VideoPlayer after mDelay, unless mLock is set, together with a
 * voice track chosen by the configured audio language. When mGamescomAudioSource is assigned,
 * mClip plays on that source and the video gets no clip; otherwise mClip goes to VideoPlayer. The
 * language source starts in both cases. ChangeLevel is registered as the finish callback only when
 * finishing should load the next level or send mMessage. With mAffectCursor false, the cursor is
 * set here and VideoPlayer is told not to hide it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class will play video on load
/// </summary>
public class PlayVideoOnAwake : MonoBehaviour
{
    [System.Serializable]
    public class LanguageAudioAlternative
    {
        public string mLanguage;
        public AudioClip mAudio;
    }

    public float mDelay = 1.0f;
    public string mMovie;
    public AudioClip mClip;
    public AudioSource mLanguageAudioSource;
    public LanguageAudioAlternative[] mAlternatives;
    public bool mHideCursor = true;
    /// <summary>
    /// If true, the next level will be loaded when the video has been finalized
    /// </summary>
    public bool mOnFinishChangeLevel;

    public string mMessage = "Finished";
    public Transform mSendMessageOnFinish;
    public float mEndDelay = 0.0f;
    public float mVolumeCompensation = 1.0f;
    public AudioSource mGamescomAudioSource;

    public bool mStartFromVisibleCursor = true;
    public bool mAffectCursor = true;

    public bool mLock;

    /// <summary>
    /// Initialize
    /// </summary>
    private void Awake()
    {
        if (mLock == true)
        {
            return;
        }

        // The cursor is handled here only when mAffectCursor is false; mHideCursor true makes it
        // invisible until DelayedStart applies mStartFromVisibleCursor.
        if (mAffectCursor == false)
        {
            Cursor.visible = !mHideCursor;
        }
        // Started by name, so the coroutine can be stopped by that same string.
        StartCoroutine("DelayedStart");
    }
	public MediaPlayerCtrl mmPlayer;
    /// <summary>
    /// Coroutine that waits until play
    /// </summary>
    /// <returns>IEnumerator. ONly necessary for the sake of Coroutine</returns>
    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(mDelay);
        // Runs before either Play call below, so mLanguageAudioSource already holds the localized
        // clip when it starts.
        ClipLanguageSetup();

        if (mAffectCursor == false)
        {
            Cursor.visible = mStartFromVisibleCursor;
        }

        if (mGamescomAudioSource != null)
        {
            // Both sources get FX volume times the compensation, for example 1.5 × 0.6 = 0.9.
            mGamescomAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
            mGamescomAudioSource.clip = mClip;
            mGamescomAudioSource.Play();

            mLanguageAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
            mLanguageAudioSource.Play();

            // A finish callback is needed only if one of the two end actions is configured;
            // ChangeLevel then picks between them.
            if(mOnFinishChangeLevel == true || mSendMessageOnFinish != null)
            {
                if(mAffectCursor == false)
                {
                    VideoPlayer.PlayVideoDirect(mMovie, null, new VideoPlayer.VideoCallback(ChangeLevel), 0.0f, false);
                }
                else
                {
                    VideoPlayer.PlayVideoDirect(mMovie, null, new VideoPlayer.VideoCallback(ChangeLevel), 0.0f);
                }
            }
            else
            {
                if(mAffectCursor == false)
                {
                    VideoPlayer.PlayVideoDirect(mMovie, null, null, 0.0f, false);
                }
                else
                {
                    VideoPlayer.PlayVideoDirect(mMovie, null, null, 0.0f);
                }
            }
        }
        else
        {
            if (mOnFinishChangeLevel == true || mSendMessageOnFinish != null)
            {
                if(mAffectCursor == false)
                {
                    VideoPlayer.PlayVideoDirect(mMovie, mClip, new VideoPlayer.VideoCallback(ChangeLevel), 0.0f, false);
                }
                else
                {
                    VideoPlayer.PlayVideoDirect(mMovie, mClip, new VideoPlayer.VideoCallback(ChangeLevel), 0.0f);
                }
            }
            else
            {
                if(mAffectCursor == false)
                {
                    VideoPlayer.PlayVideoDirect(mMovie, mClip, null, 0.0f, false);
                }
                else
                {
                    VideoPlayer.PlayVideoDirect(mMovie, mClip, null, 0.0f);
                }
            }
            // The language track starts right after the video request, while the video itself
            // starts only once VideoPlayer has loaded it.
            mLanguageAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
            mLanguageAudioSource.Play();
        }
        yield return null;
    }
	
    /// <summary>
    /// Makes two passes: the first sets the "en" entry as a default (the last matching entry wins),
    /// then the first entry matching the configured "audioLanguage" overrides it and returns. With
    /// no match, the English clip stays; with no English entry either, the source keeps the clip it
    /// already had.
    /// </summary>
    protected void ClipLanguageSetup()
    {
        if (mAlternatives == null || mAlternatives.Length == 0)
        {
            return;
        }

        for (int i = 0; i < mAlternatives.Length; i++)
        {
            if ("en" == mAlternatives[i].mLanguage)
            {
                mLanguageAudioSource.clip = mAlternatives[i].mAudio;
            }
        }

        GameConfiguration config = GameConfiguration.GetInstance();
        string language = GameConfiguration.GetString("audioLanguage");

        for (int i = 0; i < mAlternatives.Length; i++)
        {
            if (language == mAlternatives[i].mLanguage)
            {
                mLanguageAudioSource.clip = mAlternatives[i].mAudio;
                return;
            }
        }
    }

    /// <summary>
    /// Change level function
    /// </summary>
    public void ChangeLevel()
    {
        // A positive mEndDelay hands the same decision to DelayedEnd after waiting.
        if (mEndDelay > 0)
        {
            StartCoroutine("DelayedEnd");
            return;
        }
        // Loading the next level takes precedence, so the message is sent only when
        // mOnFinishChangeLevel is false; the callback is registered only when one of the two is
        // set, which makes mSendMessageOnFinish non-null here.
        if (mOnFinishChangeLevel == true)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
            return;
        }

        mSendMessageOnFinish.SendMessage(mMessage);
    }

    /// <summary>
    /// Coroutine that waits end delay until apply effect
    /// </summary>
    /// <returns>IEnumerator. Necessary for Coroutine</returns>
    IEnumerator DelayedEnd()
    {
        // Same precedence as ChangeLevel, applied after mEndDelay seconds.
        yield return new WaitForSeconds(mEndDelay);
        if (mOnFinishChangeLevel == true)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
            yield break;
        }

        mSendMessageOnFinish.SendMessage(mMessage);
    }
}
