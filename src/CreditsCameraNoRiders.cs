/*
 * Shows credits over the menu. Show pauses any music the sound system was playing, disables the
 * menu controller, and plays two tracks in turn on this object's own AudioSource. DoIt then
 * scrolls the text up until it reaches mTargetY or the player presses escape or the left button.
 * JumpToMenu resumes the paused music, destroys this object and re-enables the menu.
 */
using UnityEngine;
using System.Collections;

public class CreditsCameraNoRiders : MonoBehaviour
{
    public Camera mCreditsCamera;

    public float mSpeed = 30.0f;
    public float mTargetY = 100.0f;

    public Transform mTextTransform;

    public AudioClip mAudioTrack1;
    public AudioClip mAudioTrack2;
    public AudioClip mMenuSoundTrack;

    private bool mvWasPlayingMusic;
   
    /// <summary>
    /// If the sound system has no AudioSource, one is added as a 2D source that does not play on
    /// awake. mvWasPlayingMusic is then recomputed from that source's isPlaying, so a freshly added
    /// source counts as not playing.
    /// </summary>
    public void Show() {
        if (SoundSystem.GetInstance() == null) {
            mvWasPlayingMusic = false;
        } else {
            if (SoundSystem.sInstance != null) {
                mvWasPlayingMusic = (SoundSystem.GetInstance().GetComponent<AudioSource>() == null);
                if (mvWasPlayingMusic) {
                    AudioSource source = SoundSystem.GetInstance().gameObject.AddComponent<AudioSource>();
                    source.spatialBlend = 0.0f;
                    source.maxDistance = 100000.0f;
                    source.volume = 0.29f;
                    source.dopplerLevel = 0.0f;
                    source.rolloffMode = AudioRolloffMode.Linear;
                    source.playOnAwake = false;
                }
                mvWasPlayingMusic = SoundSystem.GetInstance().GetComponent<AudioSource>().isPlaying;
            } else {
                mvWasPlayingMusic = false;
            }

            if (mvWasPlayingMusic) {
                SoundSystem.GetInstance().Pause();
            }
        }

        MenuController.GetInstance().enabled = false;
        mCreditsCamera.enabled = true;

        GetComponent<AudioSource>().clip = mAudioTrack1;
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().Play();
        
        StartCoroutine("WaitForMusic");

        StartCoroutine("DoIt");
    }

    /// <summary>
    /// The first track plays once, and the second starts 0.7 s after the first one's length and
    /// then loops.
    /// </summary>
    private IEnumerator WaitForMusic() {
        yield return new WaitForSeconds(mAudioTrack1.length + 0.7f);
        GetComponent<AudioSource>().clip = mAudioTrack2;
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }
	
	/// <summary>
	/// Elapsed time comes from System.DateTime, so the speed follows wall-clock seconds regardless
	/// of Time.timeScale. With mSpeed 30, the text is 60 units above its start after 2 s. Input is
	/// refreshed here each frame through InputManager.UpdateInput.
	/// </summary>
	private IEnumerator DoIt() {
        System.DateTime startDate = System.DateTime.Now;
        float elapsedTime = 0.0f;

        Vector3 tmpPosition = mTextTransform.position;
        Vector3 direction = new Vector3(0, 1, 0);
        Vector3 startPosition = mTextTransform.position;

        yield return null;

        while (tmpPosition.y < mTargetY) {
            yield return null;

            InputManager.UpdateInput();

            elapsedTime = (float)System.DateTime.Now.Subtract(startDate).TotalSeconds;
            tmpPosition = startPosition + elapsedTime * mSpeed * direction;
            mTextTransform.position = tmpPosition;
            if (InputManager.IsEscapePressed() || InputManager.IsLeftButtonPressed())
                break;
        }

        JumpToMenu();
	}
	
	public void JumpToMenu() {
        if (mvWasPlayingMusic) {
            SoundSystem.GetInstance().Resume();
        }
        GetComponent<AudioSource>().Stop();
        mCreditsCamera.enabled = false;
        DestroyImmediate(this.gameObject);
        MenuController.GetInstance().enabled = true;
	}
}
