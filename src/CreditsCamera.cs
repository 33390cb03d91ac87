/*
 * Plays the end-of-game sequence. Show swaps the main camera for the credits camera and starts the
 * music and DoIt. DoIt fades a text mesh in and out, scrolls the credits text upward and finally
 * calls JumpToMenu. While the text scrolls, a delayed chain of coroutines and animation callbacks
 * brings the riders in, shows the four NPCs during a stored event, and plays the riders out again.
 * JumpToMenu destroys the game data, switches to menu music and loads the menu scene after a short
 * delay.
 */
using UnityEngine;
using System.Collections;

public class CreditsCamera : MonoBehaviour 
{
	public Camera mMainCamera;
	public Camera mHudCamera;
	public Camera mCreditsCamera;
	
	public float mFadeSpeed = 1.0f;
	public Renderer mTheEnd;
	public float mTheEndDuration;
    public Transform mTextTransform;
	public float mSpeed = 30.0f;
	public float mTargetY = 100.0f;
	public float mRidersDelay = 2.0f;
	public tk2dAnimatedSprite mAnimatedRiders;
	public NPC mPeste;
    public NPC mMuerte;
    public NPC mGuerra;
    public NPC mHambre;

    public float mTimeBetweenTheEndAndCredits = 1.0f;
    public float mAfterRidersAppearedWaitTime = 0.1f;

    public Material mFadeMaterial;

    public AudioClip mAudioTrack1;
    public AudioClip mAudioTrack2;
    public AudioClip mMenuSoundTrack;

    MultiplexedAnimation.Callback mvCallback;

	public void Show(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;
        mMainCamera.enabled = false;
        mCreditsCamera.enabled = true;
        // Copies the main camera's orthographic size so the framing does not jump at the switch.
        mCreditsCamera.orthographicSize = mMainCamera.orthographicSize;

        // Here I play the firs AudioClip
        SoundSystem.GetInstance().MusicEvent(mAudioTrack1, 0.0f, 1.0f);
        StartCoroutine("WaitForMusic");

		StartCoroutine("DoIt");
	}

    /// <summary>
    /// Starts the second track 0.7 s after the first clip's length has elapsed.
    /// </summary>
    private IEnumerator WaitForMusic() {
        yield return new WaitForSeconds(mAudioTrack1.length + 0.7f);
        SoundSystem.GetInstance().MusicEvent(mAudioTrack2, 0.0f, 1.0f);
    }
	
	private IEnumerator DoIt() {
        XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(80610513);
        mTheEnd.GetComponent<tk2dTextMesh>().text = ph.mText;
        mTheEnd.GetComponent<tk2dTextMesh>().Commit();

        mTheEnd.material = mFadeMaterial;

		Color c = mTheEnd.material.color;
		c.a = 0.0f;
        float startAlpha = 0.0f;
        float startTime = Time.time;
        mTheEnd.material.color = c;

        mTheEnd.GetComponent<Renderer>().enabled = true;
		// Alpha rises by mFadeSpeed per second, so 1.0 gives a one-second fade. mFadeSpeed must be
		// positive for this loop to end, and the assignment after the loop removes any overshoot.
		while (c.a < 1.0f) {
            c.a = startAlpha + mFadeSpeed * (Time.time - startTime);
			mTheEnd.material.color = c;
			yield return null;
		}

        c.a = 1.0f;
        mTheEnd.material.color = c;

		yield return new WaitForSeconds(mTheEndDuration);
	
		startTime = Time.time;

		// The fade-out yields before each update and falls from full alpha at the same rate as the
		// fade-in.
		while (c.a > 0.0f) {
			yield return null;
			c.a = 1.0f - mFadeSpeed * (Time.time - startTime);
			mTheEnd.material.color = c;
		}

        c.a = 0.0f;
        mTheEnd.material.color = c;

        yield return new WaitForSeconds(mTimeBetweenTheEndAndCredits);
	
        mTextTransform.gameObject.SetActive(true);

        ObjectMovement om = new ObjectMovement(mTextTransform, new Vector3(mTextTransform.position.x, mTargetY, mTextTransform.position.z), mSpeed, 0, false);
		
		StartCoroutine("RidersDelayed");
		// Scrolling stops when the movement reports it is done or when escape is pressed. Either
		// way JumpToMenu runs.
		while (om.Update())
        {
			yield return null;
            if (InputManager.IsEscapePressed())
                break;
        }
		JumpToMenu();
	}
	
	/// <summary>
	/// Destroys the GameData object immediately, before the menu level is loaded.
	/// </summary>
	public void JumpToMenu() {
        if (GameData.GetInstance() != null) {
            DestroyImmediate(GameData.GetInstance().gameObject);
        }
 
        SoundSystem.GetInstance().Unlock();
        SoundSystem.GetInstance().MusicEvent(mMenuSoundTrack, 0.4f, 0.0f, false, true, false);
        StartCoroutine("DelayedLevelChange");
	}

    private IEnumerator DelayedLevelChange() {
        yield return new WaitForSeconds(0.2f);
        Application.LoadLevel("MenuTest");
    }
	
	private IEnumerator RidersDelayed() {
		yield return new WaitForSeconds(mRidersDelay);
		mAnimatedRiders.gameObject.SetActive(true);
		mAnimatedRiders.GetComponent<Renderer>().enabled = true;
		mAnimatedRiders.Play("JinetesEntrada");
		mAnimatedRiders.animationCompleteDelegate = RidersEntered;
		SoundReference.Play("JinetesAparecenSalen", null);
	}
	
	/// <summary>
	/// Clearing the delegate first means the entry animation starts the riders event only once.
	/// FinishedRidersTalk later installs RidersOut for the exit animation.
	/// </summary>
	public void RidersEntered(tk2dAnimatedSprite sprite, int id) {
		mAnimatedRiders.animationCompleteDelegate = null;
		StartCoroutine("RidersEvent");
	}
	
	/// <summary>
	/// Swaps the animated sprite for the four NPCs, then runs a stored event whose completion calls
	/// FinishedRidersTalk. The skip lock is set after the event starts.
	/// </summary>
	private IEnumerator RidersEvent() {
		mAnimatedRiders.GetComponent<Renderer>().enabled = false;
		mAnimatedRiders.gameObject.SetActive(false);
		SetRidersVisibility(true);
        yield return new WaitForSeconds(mAfterRidersAppearedWaitTime);
		Persistence.GetEvent(7011255).ExecuteActions(IEvent.EventMode.NORMAL, FinishedRidersTalk, null);
        ActionManager.SetSkipLockStatus(0, true);
    }
	
	public void FinishedRidersTalk(bool cancelled)
    {
	
		SetRidersVisibility(false);
		SoundReference.Play("JinetesAparecenSalen", null);
		mAnimatedRiders.gameObject.SetActive(true);
		mAnimatedRiders.GetComponent<Renderer>().enabled = true;
		mAnimatedRiders.Play("JinetesSalida");
		mAnimatedRiders.animationCompleteDelegate = RidersOut;
	}
	
	public void RidersOut(tk2dAnimatedSprite sprite, int id) {
		mAnimatedRiders.GetComponent<Renderer>().enabled = false;
		mAnimatedRiders.gameObject.SetActive(false);
	}
	
	private void SetRidersVisibility(bool visible) {
		mPeste.SetStatus(visible);
		mPeste.SetVisibility(visible);
		mMuerte.SetStatus(visible);
		mMuerte.SetVisibility(visible);
		mHambre.SetStatus(visible);
		mHambre.SetVisibility(visible);
		mGuerra.SetStatus(visible);
		mGuerra.SetVisibility(visible);
	}

}
