/*
 * On start, initializes the main camera, sets the secondary camera's fade to zero one frame later,
 * and after mStartWaitTime plays the keyable animation. When that animation completes, the
 * casaEmpenyos level is loaded.
 */
using UnityEngine;
using System.Collections;

public class SellRingController : MonoBehaviour
{
	public KeyableController mKeyableControl;
	public AudioClip mDeslizarClip;
	public float mStartWaitTime = 0.6f;
	public int mGetInventoryObject = 166;
	private float mvStartVolume;
	
	private void Start()
	{
		mvStartVolume = mKeyableControl.GetComponent<AudioSource>().volume;
		GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		mainCam.GetComponent<Camera2D>().Startup(null, false);
		StartCoroutine("DelayedStart");
	}

	private IEnumerator DelayedStart()
	{
		yield return null;
		SecondaryCamera.sInstance.SetFadeValue(0.0f);
		
		yield return new WaitForSeconds(mStartWaitTime);
		
		mKeyableControl.Play(Callback);
		yield return new WaitForSeconds(0.3f);
		// Scales the starting volume stored in Start by the FX volume. For example, a starting
		// volume of 0.8 and an FX volume of 0.5 give 0.4.
		mKeyableControl.GetComponent<AudioSource>().volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		mKeyableControl.GetComponent<AudioSource>().PlayOneShot(mDeslizarClip);
	}
	
	public void Callback()
	{
		GameData.ChangeLevel("casaEmpenyos", false, null, 0, Vector2.zero);
	}
}
