using UnityEngine;

/// <summary>
/// Marks a sound source with the volume setting it follows (same values as
/// SoundReference.SourceType).
/// </summary>
public class AudioTag : MonoBehaviour
{
	public enum SourceType
	{
		AMBIENT,
		FX,
		MUSIC,
		VOICE,
	}
}
