/*
 * Keeps one persistent music player on a single AudioSource and runs its fades, temporary clips
 * and track changes as coroutines. GetInstance finds or creates the object tagged SoundSystem, but
 * Startup must run before playback, since it sets mAudioSource and applies the music setting to
 * mNormalVolume. Most playback methods first call CustomStopAllCoroutines, so a new request
 * cancels a running fade; mpTemporalStopCoroutinesLock exempts MusicEventCoroutine while it starts
 * its own fades. While locked, the play and fade methods return at once; MusicEvent ignores the
 * lock and StopMusic can override it with force.
 */
using UnityEngine;
using System.Collections;

public class SoundSystem : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// Counts as silent: fades end at or below it, and Play restores mNormalVolume when the source
	/// is quieter.
	/// </summary>
	public const float kMinVolume = 0.0001f;
	
	/// <summary>
	/// Startup multiplies this by the music setting, so afterwards it holds the scaled volume used
	/// as the fade-in target.
	/// </summary>
	public float mNormalVolume = 0.6f;
	public float mDefaultFadeOutOST = 0.3f;
	public float mDefaultFadeInOST = 0.1f;

	protected AudioSource mAudioSource = null;
	
	public class PlayFadeParameters
	{
		public float fadeOutTime;
		public AudioClip clip = null;
		public Callback c;
		public float targetVolume;

		public float fadeInTime;

		public bool mLoop = false;

		public bool mLock = true;
		public bool mRestore = true;
	}

	private bool mIsLocked = false;
	private bool mTrackChanged = false;
	
	public static SoundSystem sInstance = null;
	
	/// <summary>
	/// Unscaled mNormalVolume saved by Startup so _UpdateMenuVolume can rescale from it; e.g. 0.6
	/// with a slider of 0.5 gives 0.3.
	/// </summary>
	protected float mpStartVolume = 0.0f;

	protected bool mpTemporalStopCoroutinesLock = false;

	/// <summary>
	/// Startup is not run here, and the playback methods need the AudioSource it sets.
	/// </summary>
	public static SoundSystem GetInstance()
	{
		if( sInstance != null )
		{
			return sInstance;
		}
		
		GameObject managerObject = 
            GameObject.FindGameObjectWithTag( "SoundSystem" );
		if( managerObject != null )
		{
			sInstance = managerObject.GetComponent<SoundSystem>();
		}
		
		if( sInstance == null )
		{
			managerObject = new GameObject( "SoundSystem" );
			managerObject.tag = "SoundSystem";
			sInstance = managerObject.AddComponent<SoundSystem>();
		}
		
		return sInstance;
	}

	/// <summary>
	/// Unlike GetInstance, these static helpers never create the object and do nothing before one
	/// exists.
	/// </summary>
	public static void Stop(bool force = false)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.StopMusic(force);
	}
	
	public static void UpdateMenuVolume(float newVolume)
	{
		if (sInstance == null)
			return;
		
		sInstance._UpdateMenuVolume(newVolume);
	}

	/// <summary>
	/// Destroys a duplicate object, keeping the instance already registered.
	/// </summary>
	private void Awake()
	{
		if( sInstance != null && sInstance != this )
		{
			DestroyImmediate( gameObject );
			return;
		}
	}

	/// <summary>
	/// Before any instance exists this is the raw music setting, afterwards the instance's scaled
	/// mNormalVolume.
	/// </summary>
	public static float GetAdaptedVolume()
	{
		if (sInstance == null)
		{
			return SoundReference.GetVolume(SoundReference.SourceType.MUSIC);
		}

		return sInstance.mNormalVolume;
	}

	public virtual void Startup()
	{
		// Skips repeated setup, which would otherwise multiply mNormalVolume by the setting a
		// second time.
		if (sInstance != null && mAudioSource != null)
		{
			return;
		}

		sInstance = this;
		
		mAudioSource = GetComponent<AudioSource>();
		if (mAudioSource == null)
		{
			mAudioSource = gameObject.AddComponent<AudioSource>();
			mAudioSource.loop = true;
		}

		mpStartVolume = mNormalVolume;
		mNormalVolume *= SoundReference.GetVolume(SoundReference.SourceType.MUSIC);
		mAudioSource.volume = mNormalVolume;

		// Keeps the music playing across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void _UpdateMenuVolume(float newVolume)
	{
		mNormalVolume = mpStartVolume * newVolume;
		mAudioSource.volume = mNormalVolume;
	}

	public void Play ()
	{
		if (IsLocked())
			return;
		
		CustomStopAllCoroutines();

		AudioClip nextClip = AudioSetup.GetNextTrack();

		// The same track is only resumed if stopped, so it does not restart from the beginning.
		if (nextClip == mAudioSource.clip)
		{
			if (!mAudioSource.isPlaying)
			{
				mAudioSource.Play();
			}

			return;
		}
		
		// Restores the volume after a fade that left it near silent.
		if (mAudioSource.volume < kMinVolume)
		{
			mAudioSource.volume = mNormalVolume;
		}
		
		mAudioSource.clip = nextClip;
		mAudioSource.loop = true;
		mAudioSource.Play();
	}

	public void PlayMusic()
	{
		if (IsLocked())
			return;

		CustomStopAllCoroutines();
		
		mAudioSource.loop = true; 
		mAudioSource.Play ();
	}
	
	public void PlayMusic(AudioClip clip, float time = 0.0f)
	{
		if (IsLocked())
			return;

		CustomStopAllCoroutines();

		mAudioSource.clip = clip; 
		mAudioSource.loop = true; 
		mAudioSource.time = time;
		mAudioSource.Play ();
	}

	public void PlayMusicOnceFade(float fadeTime, AudioClip clip, Callback c)
	{
		if (IsLocked())
			return;

		CustomStopAllCoroutines();

		PlayFadeParameters p = new PlayFadeParameters();
		p.fadeOutTime = fadeTime;
		p.clip = clip;
		p.c = c;
		
		StartCoroutine("FadedMusicPlay", p);
	}
	
	private IEnumerator FadedMusicPlay(PlayFadeParameters p)
	{
		// Fades the current track out, plays the clip once while fading back in at the same rate,
		// then returns to the previous clip looping; e.g. mNormalVolume 0.6 and fadeTime 2 change
		// 0.3 per second.
		float speed = mNormalVolume / p.fadeOutTime;
		float targetVolume = mNormalVolume; 

		if (mAudioSource.isPlaying)
		{
			while (mAudioSource.volume > kMinVolume)
			{
				mAudioSource.volume -= speed * Time.deltaTime;
				
				yield return null;
			}
		}
		
		AudioClip previousclip = mAudioSource.clip;
		mAudioSource.clip = p.clip;
		mAudioSource.Play();
		mAudioSource.loop = false;
		
		while (mAudioSource.volume < targetVolume)
		{
			mAudioSource.volume += speed * Time.deltaTime;
			
			yield return null;
		}

		// Counted from the end of the fade-in, less the fade time.
		yield return new WaitForSeconds(p.clip.length - p.fadeOutTime);

		mAudioSource.Stop();
		mAudioSource.clip = previousclip;
		mAudioSource.loop = true;
		mAudioSource.Play();
		mAudioSource.volume = targetVolume;

		if (p.c != null)
		{
			p.c();
		}
	}
	
	public void FadeOut(float fadeTime = -1.0f, float targetVolume = -1.0f, 
                        Callback c = null)
	{
		if (IsLocked())
			return;

		// -1 marks an omitted argument, giving the default fade time and a target of silence.
		if (fadeTime == -1)
		{
			fadeTime = mDefaultFadeOutOST;
		}

		if (targetVolume == -1)
		{
			targetVolume = 0;
		}

		CustomStopAllCoroutines();
		
		PlayFadeParameters p = new PlayFadeParameters();
		p.fadeOutTime = fadeTime;
		p.c = c;
		p.targetVolume = targetVolume;
		
		StartCoroutine("FadeOutCoroutine", p);
	}
	
	private IEnumerator FadeOutCoroutine(PlayFadeParameters p)
	{
		// The rate comes from the starting volume, so the fade takes fadeOutTime whatever that
		// volume is; e.g. 0.6 over 0.3 seconds drops 2 per second.
		float speed = mAudioSource.volume / p.fadeOutTime;
		float targetVolume = p.targetVolume;

		// A negative target becomes kMinVolume, and a target at or below kMinVolume stops the
		// source at the end.
		if (targetVolume < 0.0f)
		{
			targetVolume = kMinVolume;
		}

		if (mAudioSource.isPlaying)
		{
			while (mAudioSource.volume > targetVolume)
			{
				mAudioSource.volume -= speed * Time.deltaTime;
				
				yield return null;
			}
		}
		
		mAudioSource.volume = targetVolume;

		if (targetVolume <= SoundSystem.kMinVolume)
		{
			mAudioSource.Stop();
		}

		if (p.c != null)
		{
			p.c();
		}
	}
	
	public void FadeIn(float fadeTime, float targetVolume, 
                       AudioClip clip, Callback c = null)
	{
		if (IsLocked())
			return;
		
		CustomStopAllCoroutines();
		
		PlayFadeParameters p = new PlayFadeParameters();
		p.fadeOutTime = fadeTime;
		p.clip = clip;
		p.c = c;
		p.targetVolume = targetVolume;
		
		// With no clip the current clip is faded in; with no current clip either, the source is
		// stopped and the callback does not run.
		if (clip == null)
		{
			if (GetComponent<AudioSource>().clip == null)
			{
				GetComponent<AudioSource>().Stop();
				return;
			}
			else
			{
				p.clip = GetComponent<AudioSource>().clip;
			}
		}
		
		StartCoroutine("FadeInCoroutine", p);
	}
	
	private IEnumerator FadeInCoroutine(PlayFadeParameters p)
	{
		// The rate comes from mNormalVolume, not the target, so fadeTime is the time to reach
		// mNormalVolume from silence.
		float speed = mNormalVolume / p.fadeOutTime;
		float targetVolume = p.targetVolume;

		if (targetVolume < 0.0f)
		{
			targetVolume = mNormalVolume;
		}

		if (p.clip != null)
		{
			mAudioSource.clip = p.clip;
		}

		// A new clip or a stopped source restarts from near silence; a clip already playing fades
		// up from its current volume.
		if (!mAudioSource.isPlaying || p.clip != null)
		{
			mAudioSource.volume = kMinVolume;
			mAudioSource.Play();
		}
		
		while (mAudioSource.volume < targetVolume)
		{
			mAudioSource.volume += speed * Time.deltaTime;
			
			yield return null;
		}
		
		mAudioSource.volume = targetVolume;

		if (p.c != null)
		{
			p.c();
		}
	}
	
	public void StopMusic(bool force = false)
	{
		if (IsLocked() && !force)
			return;

		CustomStopAllCoroutines();

		mAudioSource.Stop ();
	}

	public void MusicEvent(
        AudioClip audioClip, float fadeOutTime = 0.0f, float fadeInTime = 0.0f, 
        bool lockIt = true, bool loop = false, bool restorePrevious = true
    )
    {
        PlayFadeParameters p = new PlayFadeParameters();
		p.clip = audioClip;
		p.fadeOutTime = fadeOutTime;
		p.fadeInTime = fadeInTime;
		p.mLock = lockIt;
		p.mLoop = loop;
		p.mRestore = restorePrevious;

		CustomStopAllCoroutines();

		StartCoroutine("MusicEventCoroutine", p);
	}
	
	/// <summary>
	/// Fades out or cuts the current track, plays the event clip with or without a fade-in,
	/// optionally locks, and after the clip's length unlocks and restores the previous clip
	/// looping; with loop set it stays locked and keeps the event clip.
	/// </summary>
	private IEnumerator MusicEventCoroutine(PlayFadeParameters p)
	{
		AudioClip previousClip = mAudioSource.clip;

		if (mAudioSource.isPlaying && p.fadeOutTime != 0.0f)
		{
			// Stops CustomStopAllCoroutines from cancelling this coroutine while the fade runs.
			mpTemporalStopCoroutinesLock = true;

			yield return StartCoroutine("FadeOutCoroutine", p);

			mpTemporalStopCoroutinesLock = false;
		}

		mAudioSource.Stop();

		if (p.fadeInTime != 0.0f)
		{
			mpTemporalStopCoroutinesLock = true;
			// FadeIn starts FadeInCoroutine alongside this one and returns at once, so this
			// coroutine does not wait for the fade-in.
			FadeIn(p.fadeInTime, mNormalVolume, p.clip);
			mpTemporalStopCoroutinesLock = false;
		}
		else
		{
			mAudioSource.volume = mNormalVolume;
			mAudioSource.clip = p.clip;
			mAudioSource.loop = p.mLoop;
			mAudioSource.Play();
		}

		// Locked once its own fades have started, which a lock would refuse.
		if (p.mLock)
		{
			Lock();
		}

		if (p.mLoop)
		{
			yield break;
		}

		yield return new WaitForSeconds(p.clip.length);

		if (p.mLock)
		{
			Unlock();
		}

		if (p.clip != null && p.mRestore)
		{
			mAudioSource.clip = previousClip;
			mAudioSource.loop = true;
			mAudioSource.Play();
		}
	}

	/// <summary>
	/// Records whether AudioSetup switched tracks for the level and fades out only then;
	/// LevelChanged reads the flag to fade in the new track.
	/// </summary>
	public void LevelChangeStart(string levelName)
	{
		if (!AudioSetup.ChangeTrack(levelName))
		{
			mTrackChanged = false;
			return ;
		}
		else
		{
			mTrackChanged = true;
		}

		FadeOut();
	}

	public void LevelChanged()
	{
		// Without a track change, the next track is faded in only when nothing is playing.
		if (mTrackChanged == false)
		{
			mTrackChanged = false;
			if (!mAudioSource.isPlaying)
			{
				FadeIn(mDefaultFadeInOST, mNormalVolume, AudioSetup.GetNextTrack());
			}
			return ;
		}

		mTrackChanged = false;
		FadeIn(mDefaultFadeInOST, mNormalVolume, AudioSetup.GetNextTrack());
	}

	public void Lock() { mIsLocked = true; }
	public void Unlock() { mIsLocked = false; }
	public bool IsLocked() { return mIsLocked; }

	public void Next()
	{
		AudioClip next = AudioSetup.GetNextTrack();

		FadeIn(mDefaultFadeInOST, mNormalVolume, next);
	}
	
	public void Pause()
	{
		mAudioSource.Pause();
	}
	
	public void Resume()
	{
		mAudioSource.Play();
	}

	/// <summary>
	/// Stops every coroutine on this object, fades and MusicEventCoroutine included, and sets the
	/// source back to looping, unless the temporary flag is set.
	/// </summary>
	public void CustomStopAllCoroutines()
	{
		if (mpTemporalStopCoroutinesLock == true)
		{
			return;
		}

		StopAllCoroutines();

		GetComponent<AudioSource>().loop = true;
	}
}
