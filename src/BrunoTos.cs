/*
 * Once GameData exists, waits one more frame and then plays the coughing sound if the
 * "BrunoToser_Cocina" zone is visible.
 */
using System.Collections;
using UnityEngine;

public class BrunoTos : MonoBehaviour {

	void Start() {
		StartCoroutine("WaitForGameData");
	}

	IEnumerator WaitForGameData() {
		
		while (GameData.GetInstance() == null) {
			yield return null;
		}
		
		// The extra frame gives the zones time to get their saved visibility before it is read.
		yield return null;
		
		InteractiveZone izone = IZonesManager.GetIZonesManager().GetZone("BrunoToser_Cocina");
		if ((izone != null) && izone.GetVisibility()) {
			SoundReference.Play("BrunoTosiendo");
		}
		yield break;
	}
}
