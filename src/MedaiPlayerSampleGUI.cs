/*
 * Each GUI pass draws a zero-sized button with a clear background; pressing it does nothing.
 */
using UnityEngine;

public class MedaiPlayerSampleGUI : MonoBehaviour {
	public MediaPlayerCtrl scrMedia;


	void Start(){
	}

	void Update(){
	}

	void OnGUI()
	{
        GUI.backgroundColor = Color.clear;
		if(GUI.Button(new Rect(0, 0, 0, 0), string.Empty))
		{
		}
	}

	void OnEnd(){
	}
}
