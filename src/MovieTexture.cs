/*
 * Exposes a public duration and playing flag, with empty Play and Stop.
 */
using UnityEngine;

public class MovieTexture {
	public float duration;
	public bool isPlaying;
	public MovieTexture(){
	}
	public void Play(){
	}
	public void Stop(){
	}
}
