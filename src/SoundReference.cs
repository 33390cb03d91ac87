/*
 * Maps string codes to sound configurations set up in the inspector and plays them through their
 * AudioSources, with an optional start delay, fade-in and fade-out run as chained coroutines.
 * Static wrappers find the scene's instance and forward to the underscored instance methods, and
 * Play still runs its callback when there is no instance. A play runs StartDelay, then FadeIn,
 * then BasePlay, then FadeOut, and each stage checks mPlayNumber so that a newer play or a Stop
 * ends older chains. Volumes combine each config's own volume with the player's per-type setting
 * read from GameConfiguration.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SoundReference : MonoBehaviour
{
	/// <summary>
	/// Extra gain for FX only, applied in Volume and UpdateVolumes; e.g. mVolume 0.5 with an FX
	/// setting of 0.8 gives 0.5 * 0.8 * 1.3 = 0.52.
	/// </summary>
	public const float kFX_COMPENSATION = 1.3f;
	
	/// <summary>
	/// One playable sound keyed by mCode; as a class, the same instance held in mSoundConfigs is
	/// changed by _Play and the coroutines.
	/// </summary>
	[Serializable]
	public class SoundConfigs

	{
		public string mCode = string.Empty;
		public AudioClip mClip;
		public SourceType mType = SourceType.FX;
		public float mVolume = 1.0f;
		/// <summary>
		/// Left empty, it is filled by _Play with the shared fallback source.
		/// </summary>
		public AudioSource mAudioSource;
		public bool mLoop = false;

		/// <summary>
		/// Recomputed on each read from the stored per-type setting, so it follows changes to that
		/// setting.
		/// </summary>
		public float Volume {
			get {
				if ( mType == SourceType.FX ) {
					return mVolume 
                           * SoundReference.GetVolume( mType ) 
                           * kFX_COMPENSATION;
				} else {
					return mVolume * SoundReference.GetVolume( mType );
				}
			}
		}

		public float mFadeIn = 0.0f;
		public float mFadeOut = 0.0f;
		/// <summary>
		/// When positive, used in place of the clip length as the total play time including both
		/// fades.
		/// </summary>
		public float mLength = 0.0f;
		/// <summary>
		/// Copied to AudioSource.panStereo, where -1 is full left and 1 is full right.
		/// </summary>
		public float mPan = 1.0f;
		public float mStartDelay = 0.0f;
		public AudioCallback mCallback = null;
		/// <summary>
		/// Counts the plays and stops, so the timing coroutines of an earlier play see that they
		/// are out of date and end.
		/// </summary>
		[NonSerialized] public int mPlayNumber = 0;
	}

	public struct CallbackCoroutineParams
	{
		public SoundConfigs mSoundConfig;
		public float mSeconds;
	}

	public enum SourceType
	{
		AMBIENT,
		FX,
		MUSIC,
		VOICE,
	}

	/// <summary>
	/// Searched from the last element backwards, so when codes repeat the later entry wins.
	/// </summary>
	public SoundConfigs[] mSoundConfigs;

	/// <summary>
	/// Shared fallback source, created from the AudioSourcePrefab resource the first time a config
	/// without a source plays; later such configs reuse it.
	/// </summary>
	protected AudioSource mpAuxSource = null;

	protected static SoundReference sInstance = null;
	/// <summary>
	/// Caches the first SoundReference found by type search; it returns null while none exists, and
	/// the search repeats on each call until one does.
	/// </summary>
	public static SoundReference GetInstance()
	{
		if( sInstance == null )
		{
			sInstance = FindObjectOfType( typeof( SoundReference ) ) as SoundReference;

			if( sInstance == null )
			{
				return null;
			}
		}

		return sInstance;
	}

	public static AudioClip GetSound(string code)
	{
		if( GetInstance() == null )
		{
			return null;
		}

		return sInstance._GetSound(code);
	}

	public static SoundReference.SoundConfigs GetConfig( string code )
	{
		if( GetInstance() == null )
		{
			return null;
		}
		
		return sInstance._GetConfig(code);
	}

	/// <summary>
	/// With no instance the callback runs at once, so code waiting on it still goes on.
	/// </summary>
	public static void Play( string code, AudioCallback callback = null )
	{
		if( GetInstance() == null )
		{
			if (callback != null)
			{
				callback();
			}

			return;
		}

		sInstance._Play(code, callback);
	}

	public static void Stop( string code )
	{
		if( GetInstance() == null )
		{
			return;
		}
		
		sInstance._Stop(code);
	}

	/// <summary>
	/// Takes over as the instance on load, replacing any one cached by GetInstance.
	/// </summary>
	void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// Reads the stored slider value for the type and defaults to 1 when it is unset; AMBIENT and
	/// MUSIC both read the Music slider.
	/// </summary>
	public static float GetVolume( SourceType type )
	{
		float volumedB = 1.0f;
		
		switch ( type )
		{
		case SourceType.AMBIENT:
			volumedB = GameConfiguration.GetFloat(
                SliderButton.GetConfigString( SliderButton.ButtonMode.Music ), 
                volumedB );
			break;
		case SourceType.FX:
			volumedB = GameConfiguration.GetFloat(
                SliderButton.GetConfigString( SliderButton.ButtonMode.FX ), 
                volumedB );
			break;
		case SourceType.MUSIC:
			volumedB = GameConfiguration.GetFloat(
                SliderButton.GetConfigString( SliderButton.ButtonMode.Music ), 
                volumedB );
			break;
		case SourceType.VOICE:
			volumedB = GameConfiguration.GetFloat(
                SliderButton.GetConfigString( SliderButton.ButtonMode.Voice ), 
                volumedB );
			break;
		}
		
		return volumedB;
	}

	/// <summary>
	/// FX and voice sources are set as the Volume property sets them, with the new value in place
	/// of the stored setting.
	/// </summary>
	public void UpdateVolumes(float newMenuVolume, SourceType type)
	{
		// AMBIENT goes to every AmbientSoundSystem in the scene and MUSIC to the SoundSystem
		// instance; newMenuVolume is not stored here, so later plays read Volume from the stored
		// setting.
		switch (type)
		{
		case SourceType.AMBIENT:
			{
				AmbientSoundSystem[] ambientSystems = 
                    (AmbientSoundSystem[])FindObjectsOfType(
                        typeof(AmbientSoundSystem));

				foreach (AmbientSoundSystem ambientSystem in ambientSystems)
				{
					ambientSystem.UpdateMenuVolume(newMenuVolume);
				}
			}
			break;
		case SourceType.FX:
			for (int i = 0; i < mSoundConfigs.Length; i++)
			{
				if (mSoundConfigs[i].mAudioSource != null && 
                    mSoundConfigs[i].mType == SourceType.FX)
				{
					mSoundConfigs[i].mAudioSource.volume = 
                        mSoundConfigs[i].mVolume 
                        * newMenuVolume * kFX_COMPENSATION;
				}
			}
			break;
		case SourceType.MUSIC:
			SoundSystem.UpdateMenuVolume(newMenuVolume);
			break;
		case SourceType.VOICE:
			for (int i = 0; i < mSoundConfigs.Length; i++)
			{
				if (mSoundConfigs[i].mAudioSource != null && 
                    mSoundConfigs[i].mType == SourceType.VOICE)
				{
					mSoundConfigs[i].mAudioSource.volume = 
                        mSoundConfigs[i].mVolume 
                        * newMenuVolume;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Looks in this object's configs, then in Inventory's, each from the end backwards; returns
	/// null on no match, and returns null at once, without looking in Inventory, when this object
	/// has no configs.
	/// </summary>
	protected SoundConfigs _GetConfig( string code )
	{
		if( mSoundConfigs == null || mSoundConfigs.Length == 0 )
		{
			return null;
		}
		
		for( int i = mSoundConfigs.Length - 1; i >= 0; --i )
		{
			if( mSoundConfigs[i].mCode == code )
			{
				return mSoundConfigs[i];
			}
		}
		
		if( Inventory.GetInstance() != null )
		{
			SoundConfigs[] configs = Inventory.GetInstance().mSoundConfigs;
			for( int i = configs.Length - 1; i >= 0; --i )
			{
				if( configs[i].mCode == code )
				{
					return configs[i];
				}
			}
		}
		
		return null;
	}
	
	protected AudioClip _GetSound(string code)
	{
		SoundConfigs config = _GetConfig( code );
		
		if( config == null )
			return null;
		
		return config.mClip;
	}
	
	protected void _Play( string code, AudioCallback callback = null )
	{
		SoundConfigs soundConfig = _GetConfig( code );
		
		if( soundConfig == null )
		{
			if (callback != null)
			{
				callback();
			}

			return;
		}
		
		// Only the first play of a config without a source instantiates the prefab; if that
		// instance is null, the play ends without running the callback.
		if (soundConfig.mAudioSource == null)
		{
			if (mpAuxSource != null)
			{
				soundConfig.mAudioSource = mpAuxSource;
			}
			else
			{
				GameObject loadedPrefabInstance = 
					(GameObject)GameObject.Instantiate(
						Resources.Load("AudioSourcePrefab"));

				Debug.LogError("[AUDIO] NO AUDIO SOURCE ASSIGNED!!");

				if (loadedPrefabInstance == null)
				{
					Debug.LogError("[AUDIO] IMPOSSIBLE TO PLAY.");

					return;
				}

				mpAuxSource = soundConfig.mAudioSource = 
					loadedPrefabInstance.GetComponent<AudioSource>();

				Debug.LogWarning("[AUDIO] Using prefab instance: " + 
                                 loadedPrefabInstance.name);
			}
		}
		
		soundConfig.mAudioSource.clip    	= soundConfig.mClip;
		soundConfig.mAudioSource.volume  	= soundConfig.Volume;
		soundConfig.mAudioSource.panStereo	= soundConfig.mPan;
		soundConfig.mAudioSource.loop    	= soundConfig.mLoop;
		// Position and settings are reset on each play, since the source may be shared with other
		// configs.
		soundConfig.mAudioSource.time	 	= 0.0f;
		soundConfig.mCallback				= callback;
		// Must come before the coroutine starts, because each coroutine records the value current
		// when it begins.
		soundConfig.mPlayNumber++;

		if (soundConfig.mStartDelay > 0.0f)
		{
			// The delay runs before Play is called on the source, so nothing is heard during it.
			StartCoroutine("StartDelay", soundConfig);
		}
		else
		{
			StartCoroutine("FadeIn", soundConfig);
		}
	}

	private IEnumerator StartDelay( SoundConfigs soundConfig )
	{
		int play = soundConfig.mPlayNumber;
		yield return new WaitForSeconds(soundConfig.mStartDelay);
		if (play != soundConfig.mPlayNumber) yield break;

		StartCoroutine("FadeIn", soundConfig);
	}

	private IEnumerator FadeIn(SoundConfigs soundConfig)
	{
		// Playback starts at the volume _Play set, and a positive mFadeIn then drops it to 0
		// before rising.
		soundConfig.mAudioSource.Play();

		if (soundConfig.mFadeIn <= 0.0f)
		{
			StartCoroutine("BasePlay", soundConfig);

			yield break;
		}

		// Rises linearly from 0 to Volume (an AudioSource stops at 1) over mFadeIn seconds; e.g. Volume 0.6 and mFadeIn 2
		// gives 0.3 per second.
		float speed = soundConfig.Volume / soundConfig.mFadeIn;
		soundConfig.mAudioSource.volume = 0f;
		int play = soundConfig.mPlayNumber;
		
		while (soundConfig.mAudioSource.volume < Mathf.Min(1f, soundConfig.Volume))
		{
			soundConfig.mAudioSource.volume += speed * Time.deltaTime;

			yield return null;
			if (play != soundConfig.mPlayNumber) yield break;
		}

		// Sets the exact target, removing any overshoot from the last frame's step.
		soundConfig.mAudioSource.volume = soundConfig.Volume;

		// Looping sounds report completion once fully audible; non-looping ones go on to BasePlay,
		// which fades them out at their end.
		if (soundConfig.mLoop == true)
		{
			PlayCallback(soundConfig);

			yield break; 
		}

		StartCoroutine("BasePlay", soundConfig);
	}

	private IEnumerator BasePlay(SoundConfigs soundConfig)
	{
		// Looping sounds with no fade-in reach here and report completion at once, having no end
		// to wait for.
		if (soundConfig.mLoop == true)
		{
			PlayCallback(soundConfig);

			yield break;
		}
			
		int play = soundConfig.mPlayNumber;
		if (soundConfig.mLength > 0)
		{
			// Waits until the fade-out must begin; e.g. mLength 5, mFadeIn 1 and mFadeOut 1 wait 3
			// seconds, so the sound lasts 5 in all.
			yield return new WaitForSeconds(soundConfig.mLength - 
			                                (soundConfig.mFadeIn +
			                                 soundConfig.mFadeOut));
			if (play != soundConfig.mPlayNumber) yield break;

			StartCoroutine("FadeOut", soundConfig);

			yield break;
		}
		
		// Without mLength, both fades come out of the clip's own length.
		yield return new WaitForSeconds(soundConfig.mClip.length - 
		                                (soundConfig.mFadeIn + 
		                                 soundConfig.mFadeOut));
		if (play != soundConfig.mPlayNumber) yield break;

		StartCoroutine("FadeOut", soundConfig);
	}

	private IEnumerator FadeOut(SoundConfigs soundConfig)
	{
		if (soundConfig.mFadeOut <= 0.0f)
		{
			soundConfig.mAudioSource.Stop();
			PlayCallback(soundConfig);

			yield break;
		}

		// Falls at a constant rate from the current volume to 0 over mFadeOut seconds; e.g. 0.6
		// over 2 seconds drops 0.3 per second.
		float speed = soundConfig.mAudioSource.volume / soundConfig.mFadeOut;
		int play = soundConfig.mPlayNumber;

		while (soundConfig.mAudioSource.volume > 0f)
		{
			soundConfig.mAudioSource.volume -= speed * Time.deltaTime;

			yield return null;
			if (play != soundConfig.mPlayNumber) yield break;
		}

		// Clears any negative value left by the last step before stopping.
		soundConfig.mAudioSource.volume = 0f;
		soundConfig.mAudioSource.Stop();

		PlayCallback(soundConfig);
	}

	/// <summary>
	/// Runs the callback stored by the latest _Play of this config; the callback stays stored after
	/// it runs.
	/// </summary>
	protected void PlayCallback(SoundConfigs soundConfig)
	{
		if (soundConfig.mCallback == null)
		{
			return;
		}

		soundConfig.mCallback();
	}

	/// <summary>
	/// Raising mPlayNumber ends each pending coroutine of this config at its next check, so no
	/// earlier play goes on to its callback.
	/// </summary>
	protected void _Stop( string code )
	{
		SoundConfigs soundConfig = _GetConfig( code );
		if( soundConfig == null || soundConfig.mAudioSource == null )
			return;
		soundConfig.mPlayNumber++;
		soundConfig.mAudioSource.Stop();
	}
	
	public delegate void AudioCallback();
}
