/*
 * Plays a door-knock sequence on request. DoorKnock stores the caller's callback and starts a
 * coroutine. The coroutine can first play a pickup pose, then plays the knock clip and sound three
 * times, waiting one clip length plus 0.1 s after each. Finally it hides the sprite and invokes
 * the callback.
 */
using UnityEngine;
using System.Collections;

public class RandalScriptSalon : MonoBehaviour {
	public tk2dAnimatedSprite mDoorKnock = null;
    public AudioSource mDoorAudioSource = null;
    public string mAudioClipName = "DoorKnock";
    public bool mPlayPickup = true;

	private MultiplexedAnimation.Callback mvCallback = null; //Callback Delegate
	
	public void DoorKnock(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		StartCoroutine("DoorKnockCoroutine");
	}
	
	private IEnumerator DoorKnockCoroutine()
	{

        if (mPlayPickup)
        {
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, null, null);
            yield return new WaitForSeconds(0.1f);
        }
        

		
		
		mDoorKnock.gameObject.SetActive(true);
		mDoorKnock.GetComponent<Renderer>().enabled = true;
		mDoorKnock.Play();
		
		// Clip length in seconds is frame count over fps; for example, 12 frames at 24 fps gives
		// 0.5 s, so each knock waits 0.6 s.
		float animLength = (float)mDoorKnock.CurrentClip.frames.Length / mDoorKnock.CurrentClip.fps;
		
        SoundReference.SoundConfigs sc = SoundReference.GetConfig(mAudioClipName);
        // The volume is set once from the named config and applies to all three PlayOneShot calls.
        mDoorAudioSource.volume = sc.Volume;
        mDoorAudioSource.PlayOneShot(SoundReference.GetSound(mAudioClipName));
		
		yield return new WaitForSeconds(animLength + 0.1f);
		
		mDoorKnock.Play();
        mDoorAudioSource.PlayOneShot(SoundReference.GetSound(mAudioClipName));
		
		yield return new WaitForSeconds(animLength + 0.1f);
		
		mDoorKnock.Play();
        mDoorAudioSource.PlayOneShot(SoundReference.GetSound(mAudioClipName));

		yield return new WaitForSeconds(animLength + 0.1f);
		
		mDoorKnock.GetComponent<Renderer>().enabled = false;
		mDoorKnock.gameObject.SetActive(false);
		
		mvCallback();
	}
}
