using UnityEngine;

/// <summary>
/// A scene's ambient sound source. Its volume is its own level times the music setting, which the
/// ambient sound shares; the options menu passes a new setting through UpdateMenuVolume.
/// </summary>
public class AmbientSoundSystem : MonoBehaviour
{
	protected AudioSource mvAudioSource = null;
	protected float mvStartVolume = 1.0f;

	void Awake()
	{
		mvAudioSource = GetComponent<AudioSource>();
		if (mvAudioSource == null)
		{
			return;
		}
		mvStartVolume = mvAudioSource.volume;
		mvAudioSource.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.AMBIENT);
	}

	public void UpdateMenuVolume(float newVolume)
	{
		if (mvAudioSource == null)
		{
			return;
		}
		mvAudioSource.volume = mvStartVolume * newVolume;
	}
}
