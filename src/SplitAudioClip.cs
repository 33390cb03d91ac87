/*
 * Plays one segment of a merged AudioClip, using the begin offset and length from AudioSplitInfo,
 * and ends it with a scheduled end time on the DSP clock.
 */
using UnityEngine;

public class SplitAudioClip : AudioClipInterface {
	private AudioSplitInfo.AudioTimeInfo timeInfo;
	private AudioClip clip;
	private AudioSource source;

	public SplitAudioClip(AudioSplitInfo.AudioTimeInfo timeInfo, 
                          AudioClip clip) {
		this.timeInfo = timeInfo;
		this.clip = clip;
	}

	public void Play(AudioSource source, float volume) {
		if (source == null) {
			return;
		}

		this.source = source;
		source.volume = volume;
		source.clip = clip;
		source.time = timeInfo.begin;
		source.Play();
		source.SetScheduledEndTime(
            AudioSettings.dspTime + timeInfo.length);
	}

	public void JumpTo(float seconds) {
		if (source == null) {
			return;
		}

		source.Stop();
		source.time = timeInfo.begin + seconds;
		source.Play();
		// Shortens the remaining time by the jump; e.g. length 3 and seconds 1 end 2 seconds from
		// now.
		source.SetScheduledEndTime(
            AudioSettings.dspTime + (timeInfo.length - seconds));
	}

	public float GetLength() {
		return timeInfo.length;
	}
}
