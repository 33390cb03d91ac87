/*
 * Common playback contract for whole clips and segments of merged clips.
 */
using UnityEngine;

public interface AudioClipInterface {
	void Play(AudioSource source, float volume);
	void JumpTo(float seconds);
	float GetLength();
}
