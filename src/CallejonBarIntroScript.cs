/*
 * Drives the alley intro cinematic as one chain of coroutines, animation-complete delegates and
 * video callbacks, where each step starts the next. Awake sets up music, camera and locks, then
 * First plays Randal's opening phrase and opens dialog 700. While that dialog runs, its message
 * handlers (MattLevantarse, MattLevantarBrazos, MattBajarBrazos, MattVolverBar) move Matt and hand
 * control back through the callback carried in the message parameters, kept in mMuxCallback. Matt
 * then walks off and drops his wallet, and Randal takes it across two videos. End runs the closing
 * dialogue while the camera travels, and WaitForLogo waits for both before the logo plays and the
 * next level loads.
 */
using System.Collections;
using UnityEngine;

public class CallejonBarIntroScript : MonoBehaviour
{
	/// <summary>
	/// Bundles the arguments TalkSkipEnabled takes as its single parameter; the callback and
	/// mShorten default to null and zero.
	/// </summary>
	public class SkipCoroutineParameters
	{
		public CharacterCinematicInterface mCharacter;

		public int mPhrase;

		public MouthControl.EndCallback mCallback;

		public float mShorten;

		public SkipCoroutineParameters(CharacterCinematicInterface character, int phrase, MouthControl.EndCallback callback = null, float shorten = 0f)
		{
			mCharacter = character;
			mPhrase = phrase;
			mCallback = callback;
			mShorten = shorten;
		}
	}

	public const float kDefaultFadeIn = 1f;

	public const float kDefaultFadeOut = 1f;

	public CharacterController2D mRandalController;

	public CharacterCinematicInterface mRandal;

	public CharacterCinematicInterface mMattVomit;

	public CharacterCinematicInterface mMattTalk;

	public MoveObject mMattBrocha;

	public tk2dAnimatedSprite mMattCarteraBrocha;

	public CharacterCinematicInterface mSally;

	public tk2dAnimatedSprite mMattGiro;

	public tk2dAnimatedSprite mMattCarteraCae;

	public Transform mMattCarteraCaeBG;

	public KeyableController mRandalPP;

	public Transform mRandalPPBG;

	public KeyableController mCarteraC;

	public KeyableController mCarteraD;

	public Transform mRandalCarteraDBG;

	public Transform mRandalEyes;

	public MoveObject mMattPuerta;

	public KeyableController mRandalFront;

	public tk2dAnimatedSprite mRandalMira;

	public tk2dAnimatedSprite mRandalMiraArriba;

	public AudioSource mThunderSource;

	public AudioSource mDonkeyAudioSource;

	public NPC mRandalNPC;

	public Camera mTheaterCamera;

	public LogoAnimation mLogoAnimation;

	private CallejonBarCamera mvCallejonBarCamera;

	private int mvSelectedOptions;

	private float mvMattTalkZPosition;

	/// <summary>
	/// Set true while a Matt gesture plays; Unlock, passed as the gesture's end callback, clears
	/// it, and FinishArmsUp and FinishArmsDown poll it.
	/// </summary>
	private bool mvLockAnim = true;

	public Vector3 kCameraCloseUp = new Vector3(2211.776f, 17.85986f, -2.7545f);

	/// <summary>
	/// Set by PlayRandal and PlayRandalNoSkip before a phrase starts and cleared by UnlockPhrase,
	/// which they hand to ShowPhrase as its end callback.
	/// </summary>
	private bool mvLockPhrase;

	/// <summary>
	/// Completion callback of the dialog message being handled; invoking it lets the dialog
	/// continue once Matt's animation has finished.
	/// </summary>
	private MultiplexedAnimation.Callback mMuxCallback;

	/// <summary>
	/// True from the start of the camera travel until End's last phrase is over; WaitForLogo holds
	/// the logo back while it is set.
	/// </summary>
	private bool mLockCameraTravelling;

	private void Awake()
	{
		if (SoundSystem.sInstance != null)
		{
			// The playback time is read before MusicEvent and written back after it, so the audio
			// continues from the same point instead of starting at zero.
			float time = SoundSystem.sInstance.GetComponent<AudioSource>().time;
			SoundSystem.sInstance.MusicEvent(AudioSetup.GetNextTrack(), 0f, 0.2f, lockIt: true, loop: false);
			SoundSystem.sInstance.GetComponent<AudioSource>().time = time;
		}
		// Randal's walking controller is disabled and hidden for the whole cinematic.
		mRandalController.SetStatus(status: false);
		mRandalController.SetRendererStatus(status: false);
		// If the scene has no CallejonBarCamera, the cast yields null and Startup throws.
		mvCallejonBarCamera = Object.FindObjectOfType(typeof(CallejonBarCamera)) as CallejonBarCamera;
		mvCallejonBarCamera.Startup();
		Inventory.SetCustomLock("Callejon");
		StartCoroutine("First");
	}

	private IEnumerator TalkSkipEnabled(SkipCoroutineParameters p)
	{
		// Talk returns the phrase length in seconds, and mShorten trims the wait; a 3 s phrase
		// with mShorten 0.5 waits 2.5 s. A left click during the wait cancels the speech and ends
		// the coroutine at once.
		float duration = p.mCharacter.Talk(p.mPhrase, p.mCallback) - p.mShorten;
		float startTime = Time.time;
		bool cancelled = false;
		while (Time.time - startTime < duration && !cancelled)
		{
			yield return null;
			if (InputManager.IsLeftButtonPressed(0))
			{
				p.mCharacter.CancelSpeak();
				yield break;
			}
		}
	}

	public void Unlock()
	{
		mvLockAnim = false;
	}

	public void UnlockPhrase()
	{
		mvLockPhrase = false;
	}

	private IEnumerator First()
	{
		// Waits one frame and then until SecondaryCamera exists before it locks inventory, cursor,
		// character and input.
		yield return null;
		while (SecondaryCamera.sInstance == null)
		{
			yield return null;
		}
		Inventory.SetInstanceLockedStatus(status: false, lockIt: true);
		Cursor.SetInstanceStatus(status: false);
		CharacterController2D.sInstance.SetStatus(status: false);
		InputManager.Lock(1);
		mMattBrocha.gameObject.SetActive(value: false);
		mMattGiro.GetComponent<Renderer>().enabled = false;
		mMattTalk.mBodyParts.mPupilControl.NewSpeaker(mRandalEyes);
		// Talking Matt is moved to z 3000 until he stands up, and his original z is saved so that
		// MattGiroCoroutine can restore it.
		Vector3 position = mMattTalk.transform.position;
		mvMattTalkZPosition = position.z;
		position.z = 3000f;
		mMattTalk.transform.position = position;
		yield return new WaitForSeconds(1f);
		// The phrase id is passed as the coroutine's single argument, and yielding on it waits
		// until the phrase has ended.
		yield return StartCoroutine("PlayRandal", -104101);
		yield return new WaitForSeconds(0.5f);
		DialogManager.ShowDialog(700, true, null);
	}

	public void MattLevantarse(MessageInfo.MessageParameters parameters)
	{
		// Swaps the vomiting Matt for the turning sprite and keeps the dialog's callback until the
		// turn finishes.
		mMattVomit.gameObject.SetActive(value: false);
		mMattGiro.GetComponent<Renderer>().enabled = true;
		mMattGiro.animationCompleteDelegate = GiroEndCallback;
		mMattGiro.Play("Giro");
		mMuxCallback = parameters.mCallback;
	}

	public void GiroEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The delegate is cleared first so that later clips on this sprite do not run this method
		// again.
		mMattGiro.animationCompleteDelegate = null;
		StartCoroutine("MattGiroCoroutine");
	}

	private IEnumerator MattGiroCoroutine()
	{
		// Hides the turn sprite and returns talking Matt to his saved z, then waits one frame
		// before resuming the dialog.
		mMattGiro.gameObject.SetActive(value: false);
		Vector3 position = mMattTalk.transform.position;
		position.z = mvMattTalkZPosition;
		mMattTalk.transform.position = position;
		yield return null;
		CinematicInterface.PlayParameters parameters = default(CinematicInterface.PlayParameters);
		parameters.text = "A";
		parameters.vector1 = new Vector3(0f, 1f, 1f);
		mvLockAnim = true;
		mMuxCallback();
	}

	public void MattLevantarBrazos(MessageInfo.MessageParameters parameters)
	{
		CinematicInterface.PlayParameters playParameters = new CinematicInterface.PlayParameters();
		playParameters.text = "Abrazo";
		playParameters.vector1 = new Vector3(0f, 1f, 1f);
		// mvLockAnim goes true before Play so that FinishArmsUp never sees a false left over from
		// an earlier gesture.
		mvLockAnim = true;
		mMattTalk.Play("MattCallejonGestures", playParameters, Unlock);
		mMuxCallback = parameters.mCallback;
		StartCoroutine("FinishArmsUp");
	}

	private IEnumerator FinishArmsUp()
	{
		// Polls once per frame until Unlock runs, then resumes the dialog.
		while (mvLockAnim)
		{
			yield return null;
		}
		mMuxCallback();
	}

	public void MattBajarBrazos(MessageInfo.MessageParameters parameters)
	{
		CinematicInterface.PlayParameters playParameters = new CinematicInterface.PlayParameters();
		playParameters.text = "Abrazo";
		// A vector1.x of -1 makes the puppet play the mirrored Inv arm clip, and a z of 2 selects
		// its mirrored body clip.
		playParameters.vector1 = new Vector3(-1f, 1f, 2f);
		mvLockAnim = true;
		mMuxCallback = parameters.mCallback;
		mMattTalk.Play("MattCallejonGestures", playParameters, Unlock);
		StartCoroutine("FinishArmsDown");
	}

	private IEnumerator FinishArmsDown()
	{
		while (mvLockAnim)
		{
			yield return null;
		}
		mMuxCallback();
	}

	public void MattVolverBar(MessageInfo.MessageParameters parameters)
	{
		// The dialog callback runs with character switching locked, and the walk starts only after
		// it returns.
		CharacterController2D.GetCharacter().SetSwitchLock(status: true);
		parameters.mCallback();
		CharacterController2D.GetCharacter().SetSwitchLock(status: false);
		MattStartWalk();
	}

	public void MattStartWalk()
	{
		StartCoroutine("MattStartWalkCoroutine");
	}

	private IEnumerator MattStartWalkCoroutine()
	{
		// Talking Matt is parked away from the scene while the walking sprite takes over.
		mMattTalk.transform.position = new Vector3(-1500f, -550f, 2000f);
		mMattBrocha.gameObject.SetActive(value: true);
		// Move returns the walk duration, and the wallet starts falling after 76% of it; for a 5 s
		// walk that is 3.8 s.
		float seconds = mMattBrocha.Move(null);
		mMattBrocha.GetComponent<tk2dAnimatedSprite>().Play();
		mMattCarteraBrocha.Play();
		SoundReference.Play("pasosMatt", null);
		yield return new WaitForSeconds(seconds * 0.76f);
		mMattCarteraBrocha.animationCompleteDelegate = CarteraCaeCallback;
		mMattCarteraBrocha.Play("CarteraCae");
		// Unparenting leaves the falling wallet where it is instead of carrying it along with
		// Matt.
		mMattCarteraBrocha.transform.parent = null;
	}

	public void CarteraCaeCallback(tk2dAnimatedSprite sprite, int id)
	{
		SoundReference.Stop("pasosMatt");
		mMattCarteraBrocha.animationCompleteDelegate = null;
		// The zone swap waits until the video is playing, so it happens behind the video.
		// CarteraSueloCallback repeats the same swap when the video ends, and both calls set the
		// same states.
		StartCoroutine("AlterWalletZonesCoroutine");
		VideoPlayer.PlayVideo("CaeCartera", CarteraSueloCallback, 0f, true);
	}

	private IEnumerator AlterWalletZonesCoroutine()
	{
		while (!VideoPlayer.IsPlaying())
		{
			yield return null;
		}
		AlterWalletZones();
	}

	private void AlterWalletZones()
	{
		mMattBrocha.gameObject.SetActive(value: false);
		mMattCarteraBrocha.gameObject.SetActive(value: false);
		IZonesManager.SetZoneVisibility("cartera_matt_intro_suelo", visibility: true);
		IZonesManager.SetZoneStatus("cartera_matt_intro_suelo", status: true);
	}

	public void CarteraSueloCallback()
	{
		AlterWalletZones();
		// mMattCarteraCae may be unassigned, so it is null-checked here and in
		// CarteraSueloCallbackCt.
		if (mMattCarteraCae != null)
		{
			mMattCarteraCae.animationCompleteDelegate = null;
		}
		mMattPuerta.gameObject.SetActive(value: true);
		mMattPuerta.GetComponent<tk2dAnimatedSprite>().Play();
		// When the door clip ends, MattDesaparece hides Matt.
		mMattPuerta.GetComponent<tk2dAnimatedSprite>().animationCompleteDelegate = MattDesaparece;
		// The Randal NPC is pushed 1000 units along z while the looking sprite stands in for him.
		mRandalNPC.transform.position = mRandalNPC.transform.position + new Vector3(0f, 0f, 1000f);
		mRandalMira.gameObject.SetActive(value: true);
		mRandalMira.Play();
		StartCoroutine("CarteraSueloCallbackCt");
	}

	public void MattDesaparece(tk2dAnimatedSprite sprite, int id)
	{
		mMattPuerta.gameObject.SetActive(value: false);
	}

	private IEnumerator CarteraSueloCallbackCt()
	{
		// The phrase here cannot be skipped, and the stealing video starts only after it ends.
		yield return StartCoroutine("PlayRandalNoSkip", -104145);
		if (mMattCarteraCae != null)
		{
			mMattCarteraCae.gameObject.SetActive(value: false);
		}
		StartCoroutine("AlterRandalMiraZonesCoroutine");
		VideoPlayer.PlayVideo("RobaCartera", CarteraDCallback, 0f, true);
	}

	private IEnumerator AlterRandalMiraZonesCoroutine()
	{
		while (!VideoPlayer.IsPlaying())
		{
			yield return null;
		}
		AlterRandalMiraZones();
	}

	private void AlterRandalMiraZones()
	{
		mRandalMira.gameObject.SetActive(value: false);
		mRandalMiraArriba.gameObject.SetActive(value: true);
		mMattPuerta.gameObject.SetActive(value: false);
		IZonesManager.SetZoneVisibility("cartera_matt_intro_suelo", visibility: false);
		IZonesManager.SetZoneStatus("cartera_matt_intro_suelo", status: false);
	}

	public void CarteraDCallback()
	{
		AlterRandalMiraZones();
		// Notifications are switched off around CarryObject, so item 140 is added without showing
		// them.
		Inventory.GetInstance().SetNotificationStatus(visible: false);
		Inventory.GetInstance().CarryObject(140, null);
		Inventory.GetInstance().SetNotificationStatus(visible: true);
		StartCoroutine("End");
	}

	private IEnumerator End()
	{
		SoundReference.Play("tormenta", null);
		mRandalMiraArriba.Play();
		yield return new WaitForSeconds(1.2f);
		// The camera travel and the closing dialogue run in parallel. CameraCallback fires when
		// the travel ends, but the logo still waits until this coroutine clears
		// mLockCameraTravelling after its last phrase.
		mvCallejonBarCamera.Run(CameraCallback);
		mLockCameraTravelling = true;
		yield return new WaitForSeconds(2f);
		SoundReference.Play("burroA", null);
		yield return new WaitForSeconds(3.5f);
		mMattTalk.transform.position = new Vector3(-1500f, -1550f, 2000f);
		// Each Talk returns its phrase length, which is used as the wait before the next line.
		yield return new WaitForSeconds(mMattTalk.Talk(-104146, null));
		yield return new WaitForSeconds(mMattTalk.Talk(-104147, null));
		yield return new WaitForSeconds(mSally.Talk(-104148, null));
		SoundReference.Play("burroB", null);
		yield return new WaitForSeconds(mMattTalk.Talk(-104149, null));
		yield return StartCoroutine("PlayRandal", -104150);
		mLockCameraTravelling = false;
	}

	public void CameraCallback()
	{
		StartCoroutine("WaitForLogo");
	}

	private IEnumerator WaitForLogo()
	{
		while (mLockCameraTravelling)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.8f);
		SoundReference.Play("tormenta", null);
		mLogoAnimation.Execute(FinalCallback);
	}

	public void FinalCallback()
	{
		// CarryObject(140) runs again here before level despertador is loaded.
		Inventory.GetInstance().CarryObject(140, null);
		GameData.ChangeLevel("despertador", false, null, 0f);
	}

	private IEnumerator PlayRandal(int id)
	{
		AudioSource audioSource = null;
		mvLockPhrase = true;
		// UnlockPhrase is given as the end callback. PlayRandalNoSkip differs only in two
		// arguments: false instead of true, and 0 instead of 0.1.
		DialogAction.ShowPhrase(id, true, true, ref audioSource, UnlockPhrase, true, false, true, false, 0.1f, true);
		while (mvLockPhrase)
		{
			yield return null;
		}
	}

	private IEnumerator PlayRandalNoSkip(int id)
	{
		AudioSource audioSource = null;
		mvLockPhrase = true;
		DialogAction.ShowPhrase(id, true, true, ref audioSource, UnlockPhrase, false, false, true, false, 0f, true);
		while (mvLockPhrase)
		{
			yield return null;
		}
	}

	private int GetSelectedOption()
	{
		// The first set variable among Option0 to Option3 wins, and only that one is cleared. With
		// Option2 and Option3 both set, it returns 2 and Option3 stays set. When none is set it
		// returns 0, the same as for Option0.
		int result = 0;
		if (GameData.IsSetVariable("Option0"))
		{
			result = 0;
			GameData.UnsetVariable("Option0");
		}
		else if (GameData.IsSetVariable("Option1"))
		{
			result = 1;
			GameData.UnsetVariable("Option1");
		}
		else if (GameData.IsSetVariable("Option2"))
		{
			result = 2;
			GameData.UnsetVariable("Option2");
		}
		else if (GameData.IsSetVariable("Option3"))
		{
			result = 3;
			GameData.UnsetVariable("Option3");
		}
		return result;
	}
}
