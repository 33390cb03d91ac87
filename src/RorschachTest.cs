/*
 * Shows one Rorschach card per cinematic run: it activates only the current image, switches the
 * scene zones to their Rorschach versions, opens that card's dialog and advances currentTest.
 * ReturnMainCamera switches the zones back and fires the stored cinematic callback. RepeatTest and
 * IsLastIndex let the office scenes replay a card or detect the end.
 */
using UnityEngine;

public class RorschachTest : AnimationClass {

	public CharacterCinematicControl.Callback mpCallback;
	public Transform mRandalEyesTarget;
	public GameObject[] roscharchImages;
	public int[] dialogIDs;
	public int currentTest;

	public override void PlayAnimationClass (CharacterCinematicControl.Callback callback = null)
	{
		mpCallback = callback;
		InputManager.FreeSuperLock ("Theater");
		// For non-negative values this wraps the index into 0 to 4, so a currentTest of 7 shows
		// card 2; both arrays need an entry at that index.
		currentTest = currentTest%5;
		foreach (var item in roscharchImages) {
			item.SetActive(false);
		}
		roscharchImages[currentTest].SetActive(true);
		ChangeNPCsToCinematic();
		InputManager.Push(InputManager.Layers.NORMAL);
		DialogManager.ShowDialog(dialogIDs[currentTest], true, null);
		// Advanced after showing, so it counts the cards already shown; IsLastIndex compares it
		// with the image count.
		currentTest++;
	}

	public void ReturnMainCamera()
	{
		ChangeNPCsToScene();
		InputManager.SuperLock ("Theater");
		// Skipped if called again before the next test, since the callback is cleared when used.
		CharacterCinematicControl.Callback callback = mpCallback;
		mpCallback = null;
		if (callback != null)
			callback();
	}
	
	void ChangeNPCsToCinematic()
	{

		IZonesManager.SetZoneVisibility("Dr Johnson_3", false);
		IZonesManager.SetZoneStatus("Dr Johnson_3", false);
		IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", false);
		IZonesManager.SetZoneStatus("Randal_Psiquiatra3", false);
		
		IZonesManager.SetZoneVisibility("Dr Johnson_Rorschach_3", true);
		IZonesManager.SetZoneStatus("Dr Johnson_Rorschach_3", true);
		IZonesManager.SetZoneVisibility("Randal_Rorschach_3", true);
		IZonesManager.SetZoneStatus("Randal_Rorschach_3", true);
		
		
	}
	
	void ChangeNPCsToScene()
	{
		IZonesManager.SetZoneVisibility("Dr Johnson_Rorschach_3", false);
		IZonesManager.SetZoneStatus("Dr Johnson_Rorschach_3", false);
		IZonesManager.SetZoneVisibility("Randal_Rorschach_3", false);
		IZonesManager.SetZoneStatus("Randal_Rorschach_3", false);

		// Moves the speaker focus back to the eyes target in the main scene.
		SpeakingEntityListener.SNewSpeaker (mRandalEyesTarget);
	}
	
	public void RepeatTest()
	{
		currentTest--;
	}
	
	public bool IsLastIndex()
	{
		return currentTest == roscharchImages.Length;
	}
}
