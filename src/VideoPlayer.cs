/*
 * Plays a video through MediaPlayerCtrl, with an optional AudioClip on its own AudioSource, and
 * then calls a one-time callback. Static entry points reach one scene-wide instance, registered in
 * Awake or found lazily. A request goes from PlayVideo (lookup by name) or PlayVideoDirect into
 * _PlayVideo, which interrupts any current video, then into Play, which loads the video directly
 * or through WaitForVideoStop. The load callback starts WaitForVideoEnd, which waits out the video
 * and calls FinilizeExecution. mvCallback is cleared before it is invoked, so each callback fires
 * at most once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class plays an specified video
/// </summary>
public class VideoPlayer : MonoBehaviour
{
    public delegate void VideoCallback();

    [System.Serializable]
    public class VideoSetup
    {
        public string mName = string.Empty;
        public string mVideo;
        public AudioClip mAudio;
    }

    public VideoSetup[] mVideos;
    public float mVideoDepth = 23.0f;
    public bool mDisableAudioListener = true;
    public float mVolumeCompensation = 1.0f;
    public bool mRestartWait;
    public bool mWaitForAudioEndToo;
    public MediaPlayerCtrl mPlayerControl;

    /// <summary>
    /// Set by Awake or lazily by Instance; IsPlaying, IsInitialized and StopVideo read this field
    /// directly, so they see no player until one of those has run.
    /// </summary>
    protected static VideoPlayer sInstance = null;

    protected static VideoPlayer Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(VideoPlayer)) as VideoPlayer;
            }

            return sInstance;
        }
    }

    private string mvVideo;
    private Renderer mvRenderer;
    private AudioSource mvAudio;
    private VideoCallback mvCallback;
    private AudioListener mvAudioListener;
    private bool mHideCursor;
    private bool mWasCursorVisible;
    private float mvKeepLastFrame;

    public static bool IsPlaying()
    {
        if (sInstance == null)
        {
            return false;
        }

        return sInstance._IsPlaying();
    }

    public static bool IsInitialized()
    {
        return sInstance != null;
    }

    /// <summary>
    /// Goes through Instance, so a player in the scene is found even before its Awake has
    /// registered it.
    /// </summary>
    public static void PlayVideoDirect(string video, AudioClip clip, VideoCallback callback = null, float keepLastFrame = 0, bool hideCursor = true, bool restart = true)
    {
        if (VideoPlayer.Instance == null)
        {
            return;
        }

        sInstance._PlayVideo(video, clip, callback, keepLastFrame, hideCursor, restart);
    }

    public static void PlayVideo(string code, VideoCallback callback = null, float keepLastFrame = 0, bool hideCursor = true)
    {
        if (VideoPlayer.Instance == null)
        {
            return;
        }

        sInstance._PlayVideo(code, callback, keepLastFrame, hideCursor);
    }

    public static void StopVideo()
    {
        if (sInstance == null)
        {
            return;
        }

        sInstance._Stop();
    }

    /// <summary>
    /// Resturns a video's length in seconds
    /// </summary>
    public static float GetVideoLength(string code, float defaultValue = 0)
    {
        return defaultValue;
    }

    private void Awake()
    {
        // The latest VideoPlayer to wake replaces any earlier registration.
        sInstance = this;

        Camera cam = GetComponent<Camera>();
        if (cam == null)
        {
            Debug.Log("Camera is null at video player");
            return;
        }

        mvAudioListener = GetComponent<AudioListener>();
        if (mvAudioListener != null)
        {
            if (mDisableAudioListener == true)
            {
                mvAudioListener.enabled = false;
            }
            else
            {
                mvAudioListener.enabled = true;
            }
        }
    }

    private void Start()
    {
        Vector3 pos = this.transform.position;
        pos.z += mVideoDepth;

        // Guarantees a renderer and an AudioSource exist, since Play and _Stop use them without
        // null checks.
        mvRenderer = this.gameObject.GetComponent<Renderer>();
        if (mvRenderer == null)
        {
            mvRenderer = this.gameObject.AddComponent<MeshRenderer>();
        }

        mvAudio = this.GetComponent<AudioSource>();
        if (mvAudio == null)
        {
            mvAudio = this.gameObject.AddComponent<AudioSource>();
        }
    }

    protected bool _IsPlaying()
    {
        if (mvVideo == null)
        {
            return false;
        }

        // A paused video still counts as playing, so it is interrupted or kept like a running one.
        return mPlayerControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED
                || mPlayerControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
    }

    protected void _PlayVideo(string video, AudioClip clip, VideoCallback callback, float keepLastFrame, bool hideCursor, bool restart)
    {
        mvKeepLastFrame = keepLastFrame;

        // Interrupting a playing video fires its old callback first and restores the cursor, then
        // installs the new callback before Play starts.
        if (mvVideo != null && _IsPlaying() == true)
        {
            if (mvVideo != video)
            {
                StopAllCoroutines();
                if (mvCallback != null)
                {
                    mvCallback();
                }
                RestoreCursor();
                mvCallback = callback;
                mPlayerControl.Stop();
                mvAudio.Stop();
                mHideCursor = hideCursor;
                Play(video, clip);
                return;
            }
            else if (mvVideo == video)
            {
                // Asking again for the same video without restart keeps the current playback and
                // drops the new callback and hideCursor, although mvKeepLastFrame was already
                // overwritten above.
                if (restart == true)
                {
                    StopAllCoroutines();
                    if (mvCallback != null)
                    {
                        mvCallback();
                    }
                    RestoreCursor();
                    mvCallback = callback;
                    mvAudio.Stop();
                    mPlayerControl.Stop();
                    mHideCursor = hideCursor;
                    Play(video, clip);
                }

                return;
            }
        }
        mvCallback = callback;
        mHideCursor = hideCursor;
        Play(video, clip);
    }

    public void _PlayVideo(string code, VideoCallback callback, float keepLastFrame, bool hideCursor)
    {
        // An unknown code invokes the callback at once, so callers waiting on it still continue.
        int pos = GetVideoIndex(code);

        if (pos < 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        _PlayVideo(mVideos[pos].mVideo, mVideos[pos].mAudio, callback, keepLastFrame, hideCursor, true);
    }

    protected void _Stop()
    {
        StopAllCoroutines();

        RestoreCursor();

        mPlayerControl.Stop();

        mvAudio.Stop();

        if (mDisableAudioListener == true)
        {
            AudioListener listener = GetComponent<AudioListener>();
            if (mvAudioListener != null)
            {
                mvAudioListener.enabled = false;
            }
        }

        // The callback is copied and cleared before it runs, so a callback that starts another
        // video keeps the newly installed callback.
        VideoCallback callback = mvCallback;

        mvCallback = null;

        if (callback != null)
        {
            callback();
        }
        GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Returns the index of the first entry whose name equals code, or -1 when there is none or the
    /// list is empty.
    /// </summary>
    protected int GetVideoIndex(string code)
    {
        if (mVideos == null || mVideos.Length == 0)
        {
            return -1;
        }

        int pos = -1;
        for (int i = 0; i < mVideos.Length; i++)
        {
            if (mVideos[i].mName == code)
            {
                pos = i;
                break;
            }
        }

        return pos;
    }

    private void Play(string video, AudioClip clip)
    {
        // A null video ends immediately by invoking the pending callback.
        if (video == null)
        {
            if (mvCallback != null)
            {
                mvCallback();
            }

            return;
        }

        CheckListeners();

        if (mvRenderer == null)
        {
            mvRenderer = GetComponent<Renderer>();
            mvAudio = GetComponent<AudioSource>();
        }

        mvVideo = video;

        mvAudio.clip = clip;
        mvAudio.volume = SoundReference.GetVolume(SoundReference.SourceType.FX) * mVolumeCompensation;
        // With mRestartWait, loading is deferred to WaitForVideoStop, which stops the player and
        // waits a tenth of a second first.
        if (mRestartWait == true)
        {
            Time.timeScale = 1;
            StartCoroutine("WaitForVideoStop");
        }
        else
        {
            mvAudio.Stop();
            mPlayerControl.Stop();
            if (mHideCursor == true)
            {
                mWasCursorVisible = Cursor.visible;
                Cursor.visible = false;
            }

            Time.timeScale = 1;
            // WaitForVideoEnd starts only after MediaPlayerCtrl reports the load through
            // LoadCallback.
            mPlayerControl.Load(video, new MediaPlayerCtrl.LoadCallback(LoadCallback));
        }
    }
	public void LoadCallback()
	{
		StartCoroutine("WaitForVideoEnd");
	}
    IEnumerator WaitForVideoStop()
    {
        mPlayerControl.Stop();
        Time.timeScale = 1;

        // This wait uses scaled time, so timeScale is set to 1 before and after it.
        yield return new WaitForSeconds(1.0f / 10.0f);

        Time.timeScale = 1;

        yield return null;

        mPlayerControl.Load(mvVideo, new MediaPlayerCtrl.LoadCallback(LoadCallback));
        Time.timeScale = 1;

        yield return null;

        if (mHideCursor == true)
        {
            mWasCursorVisible = Cursor.visible;
            Cursor.visible = false;
        }

        Time.timeScale = 1;
    }

    IEnumerator WaitForVideoEnd()
    {
        // Waits until the player leaves NOT_READY, then one more frame, before reading the length
        // and starting playback.
        while (mPlayerControl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY)
        {
            yield return null;
        }
        yield return null;
        float seconds = GetVideoLength(mvAudio.clip);
        mPlayerControl.Play();

        // ERROR also ends this wait, so a failed video still goes through the timing and
        // finalization below.
        while (mPlayerControl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING
                    && mPlayerControl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            yield return null;
        }
        // The video is shown by enabling the Camera on the player control's parent;
        // FinilizeExecution disables it again.
        mPlayerControl.transform.parent.GetComponent<Camera>().enabled = true;
        mvAudio.Play();

        // A known length is waited out as a fixed time; a length of 0 falls back to polling until
        // the player stops being PAUSED or PLAYING.
        if (seconds > 0.0f)
        {
            yield return new WaitForSeconds(seconds);
        }
        else
        {
            while (_IsPlaying())
            {
                Debug.Log(mPlayerControl.GetCurrentState());
                yield return null;
            }
        }

        if (mvKeepLastFrame > 0)
        {
            yield return new WaitForSeconds(mvKeepLastFrame);
        }

        // Optionally keeps waiting until the separate audio clip finishes too.
        if (mWaitForAudioEndToo == true)
            while (mvAudio.isPlaying)
            {
                yield return null;
            }
        FinilizeExecution();
    }
    /// <summary>
    /// Ends a natural playback: stops video and audio, hides the video camera and fires the
    /// callback once, using the same copy-then-clear order as _Stop.
    /// </summary>
    public void FinilizeExecution()
    {
        if (mDisableAudioListener == true)
        {
            AudioListener listener = GetComponent<AudioListener>();
            if (mvAudioListener != null)
            {
                mvAudioListener.enabled = false;
            }
        }

        RestoreCursor();
        mPlayerControl.Stop();

        mPlayerControl.transform.parent.GetComponent<Camera>().enabled = false;
        mvAudio.Stop();

        VideoCallback callback = mvCallback;
        mvCallback = null;

        if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// With this player managing its listener, it disables its own listener, then enables it again
    /// only if exactly one listener was found and none of those found is enabled. For example, if
    /// its own listener is the only one found, disabling it leaves none enabled, so it is switched
    /// back on.
    /// </summary>
    public void CheckListeners()
    {

        if (mvAudioListener == null || mDisableAudioListener == false)
        {
            return;
        }

        AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

        mvAudioListener.enabled = false;

        bool onlyOneIsActive = listeners.Length == 1;
        for (int i = 0; i < listeners.Length; i++)
        {
            if (listeners[i].enabled == true)
            {
                onlyOneIsActive = false;
                break;
            }
        }

        mvAudioListener.enabled = onlyOneIsActive;
    }

    /// <summary>
    /// Restores the visibility saved when this player hid the cursor, and clears the flag so a
    /// second call does nothing.
    /// </summary>
    public void RestoreCursor()
    {
        if (mHideCursor == true)
        {
            Cursor.visible = mWasCursorVisible;
            mHideCursor = false;
        }
    }

    /// <summary>
    /// Reads the player's duration in milliseconds, for example 12000 becomes 12 s; a duration of 0
    /// or less falls back to the clip's length, or to 0, which makes WaitForVideoEnd poll instead.
    /// </summary>
    public float GetVideoLength(AudioClip clip)
    {
        float length = mPlayerControl.GetDuration();
        if (length <= 0)
        {
            if (clip != null)
            {
                length = clip.length;
            }
            else
            {
                length = 0.0f;
            }
        }
        else
        {
            length = length * 0.001f; //Convert from milliseconds to seconds
        }

        return length;
    }
}
