/*
 * Waits until game data and the sound system exist, then checks one condition and, if it holds,
 * stops the music and plays mSoundString. Nothing happens once AnilloRecogido_4 is set. The
 * condition is the mVariable test when that name is given, and otherwise the state of the mZone
 * zone.
 */
using UnityEngine;
using System.Collections;

//--------------------------------
public class RadioRestoreMusic : MonoBehaviour {

	public bool mNegated = false;
	public string mZone = string.Empty;
	public bool mZoneIsActive = true;
	public string mVariable = string.Empty;
    public string mSoundString = string.Empty;

	//----------------------------
	void Awake () 
	{
		StartCoroutine("WaitForSoundSystem");
	}

	//--------------------------------------------
	private IEnumerator WaitForSoundSystem ()
	{
		while (GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return null;
		
		if (GameData.IsSetVariable ("AnilloRecogido_4")) 
		{
			yield break;
		}
		
		while (SoundSystem.sInstance == null || GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return null;
		if (!string.IsNullOrEmpty (mVariable))
		{
		    bool isVariableSet = GameData.IsSetVariable(mVariable);
		    // The sound plays only when the variable's set state differs from mNegated: with
		    // mNegated false the variable must be set, and with true it must be unset.
		    if (isVariableSet == mNegated)
			{
				yield break;
			}
		}
		else
		{
			// A zone that is missing or whose status differs from mZoneIsActive stops the
			// coroutine.
			InteractiveZone iz = IZonesManager.GetIZonesManager().GetZone(mZone);
		    if (iz == null || iz.GetStatus () != mZoneIsActive)
			{
				yield break;
			}
		}
		
		yield return null;
		
		SoundSystem.GetInstance().StopMusic(false);
        SoundReference.Play(mSoundString);
	}
}
