// Stand-in for the MediaPlayerCtrl video plug-in (EasyMovieTexture, with Load taking a callback): decodes nothing; a missing file ends in ERROR.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		PAUSED,
		STOPPED,
		ERROR
	}

	public delegate void LoadCallback();

	private MEDIAPLAYER_STATE mState = MEDIAPLAYER_STATE.NOT_READY;
	// Seconds played of the loaded video.
	private float mPlayTime = 0.0f;

	/// <summary>
	/// A path that is not an existing file ends in ERROR; an existing one is READY. Either way the
	/// callback is called.
	/// </summary>
	public void Load(string strFileName, LoadCallback callback)
	{
		mPlayTime = 0.0f;
		if (File.Exists(strFileName))
		{
			mState = MEDIAPLAYER_STATE.READY;
		}
		else
		{
			Debug.LogWarning("MediaPlayerCtrl: no video file " + strFileName);
			mState = MEDIAPLAYER_STATE.ERROR;
		}

		if (callback != null)
		{
			callback();
		}
	}

	public void Play()
	{
		if (mState == MEDIAPLAYER_STATE.NOT_READY || mState == MEDIAPLAYER_STATE.ERROR)
		{
			return;
		}
		if (mState == MEDIAPLAYER_STATE.END || mState == MEDIAPLAYER_STATE.STOPPED)
		{
			mPlayTime = 0.0f;
		}
		mState = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (mState == MEDIAPLAYER_STATE.PLAYING)
		{
			mState = MEDIAPLAYER_STATE.PAUSED;
		}
	}

	/// <summary>
	/// Without a loaded video (NOT_READY, ERROR) there is nothing to stop.
	/// </summary>
	public void Stop()
	{
		if (mState != MEDIAPLAYER_STATE.NOT_READY && mState != MEDIAPLAYER_STATE.ERROR)
		{
			mState = MEDIAPLAYER_STATE.STOPPED;
		}
	}

	public void UnLoad()
	{
		mState = MEDIAPLAYER_STATE.NOT_READY;
		mPlayTime = 0.0f;
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return mState;
	}

	/// <summary>
	/// Length of the loaded video in milliseconds. Nothing is decoded here, so it is 0.
	/// </summary>
	public int GetDuration()
	{
		return 0;
	}

	/// <summary>
	/// A playing video reaches END once its duration has passed.
	/// </summary>
	void Update()
	{
		if (mState != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}

		mPlayTime += Time.deltaTime;
		if (mPlayTime * 1000.0f >= GetDuration())
		{
			mState = MEDIAPLAYER_STATE.END;
		}
	}
}
