/*
 * Turns this object about its local Y axis by each touch's horizontal drag, and draws buttons that
 * play, stop, pause and unload the media player; the Load button does nothing.
 */
using UnityEngine;

public class MedaiPlayerSampleSphereGUI : MonoBehaviour {
	public MediaPlayerCtrl scrMedia;



	
	void Start(){
	}
	
	void Update(){
		// Every touch adds its own drag, so two fingers each moving 10 pixels turn the object 20
		// degrees in one frame.
		foreach ( Touch currentTouch in Input.touches )
		{
			transform.localEulerAngles = new Vector3( transform.localEulerAngles.x,
			transform.localEulerAngles.y + currentTouch.deltaPosition.x,
			transform.localEulerAngles.z);
		}
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(50, 50, 100, 100), "Load"))
		{
		}
		
		if(GUI.Button(new Rect(50, 200, 100, 100), "Play"))
		{
			scrMedia.Play();
		}
		
		if(GUI.Button(new Rect(50, 350, 100, 100), "stop"))
		{
			scrMedia.Stop();
		}
		
		if(GUI.Button(new Rect(50, 500, 100, 100), "pause"))
		{
			scrMedia.Pause();
		}
		
		if(GUI.Button(new Rect(50, 650, 100, 100), "Unload"))
		{
			scrMedia.UnLoad();
		}
		
	}
}
