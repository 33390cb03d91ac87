/*
 * Plays random clips on random audio sources in an endless coroutine. Start takes the first
 * source's volume as the base. Play scales the chosen source by the FX volume on every pass, so
 * changes to that setting apply to the next sound.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

//-------------------------------------------------------------
public class PidgeonsMaster : MonoBehaviour
{
	public AudioSource[] mAudioSources;
	public AudioClip[] mClips;
	public int minWaitTime=2;
	public int mMaxWaitTime=20;
	
	// Volumen inicial
	float mvStartVolume = 1.0f;

	void Start()
	{
		if (mAudioSources != null && mAudioSources.Length > 0)
			mvStartVolume = mAudioSources[0].volume;
		
		StartCoroutine("Play");
	}
	
	// Corutina de reproducción de sonido
	private IEnumerator Play ()
	{
		int audioSource =0;
		int audioClip=0;
		
		yield return new WaitForSeconds(Random.Range(0,5));
		while (true) 
		{
			audioSource = Random.Range(0, mAudioSources.Length);
			audioClip = Random.Range(0, mClips.Length);
			
			mAudioSources[audioSource].volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mAudioSources[audioSource].PlayOneShot(mClips[audioClip]);
			// Integer Random.Range excludes its upper bound, so the default pause is 2 to 19 whole
			// seconds.
			yield return new WaitForSeconds(Random.Range(minWaitTime, mMaxWaitTime));
		}
	}
}
