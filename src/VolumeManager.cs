/*
 * Gives lazy access to the scene's VolumeManager, found by type search and cached in sInstance;
 * Register takes an audio source with its type and returns 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeManager : MonoBehaviour
{
	private List<AudioTag> mFXSources;
	private List<AudioTag> mAmbientSources;
	private List<AudioTag> mMusicSources;
	private List<AudioTag> mVoiceSources;

	protected static VolumeManager sInstance = null;
	public static VolumeManager GetInstance()
	{
		// While none is found the search repeats on each call, since a null result is not cached.
		if (sInstance == null)
		{
			sInstance = FindObjectOfType(
				typeof(VolumeManager)) as VolumeManager;
		}
		
		return sInstance;
	}

	public static float Register(AudioTag source, AudioTag.SourceType type)
	{
		switch (type)
		{
		case AudioTag.SourceType.AMBIENT:
			break;
		case AudioTag.SourceType.FX:
			break;
		case AudioTag.SourceType.MUSIC:
			break;
		case AudioTag.SourceType.VOICE:
			break;
		}

		return 0.0f;
	}
}
