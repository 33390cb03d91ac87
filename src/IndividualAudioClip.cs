/*
 * Plays a whole AudioClip through an AudioSource passed in by the caller and remembers that source
 * for later seeks. JumpTo does nothing until Play has been given a non-null source.
 */
using UnityEngine;

public class IndividualAudioClip : AudioClipInterface {
	private AudioClip clip;
	private AudioSource source;

	public IndividualAudioClip(AudioClip clip) {
		this.clip = clip;
	}

	public void Play(AudioSource source, float volume) {
		if (source == null) {
			return;
		}

		this.source = source;
		source.volume = volume;
		source.clip = clip;
		source.time = 0;
		source.Play();
	}

	public void JumpTo(float seconds) {
		if (source == null) {
			return;
		}

		source.time = seconds;

		if (!source.isPlaying) {
			source.Play();
		}
	}

	public float GetLength() {
		if (clip == null) {
			return 0.0f;
		}

		return clip.length;
	}
}
