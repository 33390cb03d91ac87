/*
 * Runs a rooftop cutscene that alternates full-screen videos with in-engine animated sprites and
 * NPCs. StartCorchazo scales the stored zooms, plays the first video and, when it ends, Coroutine1
 * stages the first shot. Randal's intro animation then starts persistent event 80166301, whose
 * completion releases the global callback. Each public step method that takes MessageParameters
 * stores the caller's callback in mvCallback and invokes it once its animation or video finishes,
 * so only one such step can be pending at a time. RandalCarcel ends the scene by resetting game
 * state and loading the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EscenaCorchazo : MonoBehaviour
{
	public const float kCamZ = -10f;

	public telsanex telsanex;

	public tk2dAnimatedSprite mMattC1;

	public tk2dAnimatedSprite mMattC2;

	public tk2dAnimatedSprite mMattC3;

	public tk2dAnimatedSprite mMattC4;

	public tk2dAnimatedSprite mMattC5;

	public tk2dAnimatedSprite mMattC6;

	public tk2dAnimatedSprite mGun;

	public tk2dAnimatedSprite mRandalC1;

	public tk2dAnimatedSprite mRandalC2;

	public tk2dAnimatedSprite mKramerC1;

	public tk2dAnimatedSprite mKramerC2;

	public NPC mMattP1;

	public NPC mMattP2;

	public NPC mRandalP1;

	public NPC mRandalP2;

	public NPC mRandalP3;

	public NPC mKramerP1;

	public Transform mRandalOjos;

	public Transform mMattSuelo;

	public Camera mCloseUpCamera;

	public tk2dAnimatedSprite mRandalCloseup;

	/// <summary>
	/// Z-axis rotation in degrees, applied to the camera in Coroutine1.
	/// </summary>
	public float mCameraRotation2;

	public SplineController mSplines;

	public Transform mOpenDoor;

	public Transform mClosedDoor;

	/// <summary>
	/// Deactivated once the first video is playing; nothing in this class turns them back on.
	/// </summary>
	public GameObject[] mDisableGameObjects;

	/// <summary>
	/// For each camera setup, x and y are the camera position and z is the zoom, which
	/// CalculateZoom rescales in place.
	/// </summary>
	public Vector3 mCameraSetup1 = Vector3.zero;

	public float mOpenZoom1 = 168f;

	public float mOpenZoom2 = 313f;

	public Vector3 mCameraSetup2 = Vector3.zero;

	public Vector3 mCameraSetup3 = Vector3.zero;

	public Vector3 mCameraSetup4 = Vector3.zero;

	public Vector3 mCameraSetup5 = Vector3.zero;

	public Vector3 mCameraSetup6 = Vector3.zero;

	public Vector3 mCameraSetup7 = Vector3.zero;

	public Vector3 mCameraSetup8 = Vector3.zero;

	public Vector3 mCameraSetup9 = Vector3.zero;

	public Vector3 mCameraSetup10 = Vector3.zero;

	/// <summary>
	/// The only item left in the inventory after RandalCarcel empties it.
	/// </summary>
	public int mMeasureTapeInventoryObjectID = 455;

	/// <summary>
	/// Set by StartCorchazo and invoked once, in FinishedEvent0, after the first event chain ends.
	/// </summary>
	private MultiplexedAnimation.Callback mvGlobalCallback;

	/// <summary>
	/// Overwritten by every step method, so a second step started before the first finishes
	/// replaces the first step's callback.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public EscenaCorchazo()
	{
	}

	private void Awake()
	{
		// The open door stays hidden until EndThirdVideo swaps it with the closed one.
		this.mOpenDoor.gameObject.SetActive(false);
		this.telsanex = base.gameObject.GetComponent<telsanex>();
	}

	/// <summary>
	/// Shows the phrase with Lock.Free as its completion delegate, then yields every frame until
	/// that delegate has run.
	/// </summary>
	private IEnumerator TalkSkipEnabled(int phrase)
	{
		AudioSource source = null;
		EscenaCorchazo.Lock l = new EscenaCorchazo.Lock(phrase);
		DialogAction.ShowPhrase(phrase, true, true, ref source, new DialogAction.PhraseDelegate(l.Free), true, true, true, false, 0.1f, true);
		while (l.IsLocked())
		{
			yield return null;
		}
		yield break;
	}

	public void StartCorchazo(MessageInfo.MessageParameters parameters)
	{
		// Must run before any SetZoom below; because it multiplies fields in place, calling
		// StartCorchazo twice would scale the zooms twice.
		this.CalculateZoom();
		this.mvGlobalCallback = parameters.mCallback;
		// Hides the player and props as soon as the video starts, so the scene behind it is ready;
		// VideoC1 repeats the same setup when the video ends.
		base.StartCoroutine("DisableObjectsForAzotea1Coroutine");
		VideoPlayer.PlayVideo("AZOTEA 1", new VideoPlayer.VideoCallback(this.VideoC1), 0f, true);
		this.telsanex.tienda5(1.5f);
	}

	private IEnumerator DisableObjectsForAzotea1Coroutine()
	{
		while (!VideoPlayer.IsPlaying())
		{
			yield return null;
		}
		this.DisableObjectsForAzotea1();
		yield break;
	}

	private void DisableObjectsForAzotea1()
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		Camera2D.sInstance.SwitchToCinematic();
		Camera2D.sInstance.ForcePosition(new Vector3(this.mCameraSetup1.x, this.mCameraSetup1.y, -10f), 0f, 10000f);
		Camera2D.sInstance.SetZoom(this.mCameraSetup1.z);
		for (int i = 0; i < this.mDisableGameObjects.Length; i++)
		{
			this.mDisableGameObjects[i].SetActive(false);
		}
	}

	public void VideoC1()
	{
		this.DisableObjectsForAzotea1();
		base.StartCoroutine("Coroutine1");
	}

	/// <summary>
	/// Converts each zoom into the camera's units. For example, with a ratio of 0.5, mOpenZoom1
	/// becomes 168 × 0.5 = 84, and a second call would make it 42.
	/// </summary>
	protected void CalculateZoom()
	{
		float orthoConvertRatio = Camera2D.GetOrthoConvertRatio();
		this.mCameraSetup1.z *= orthoConvertRatio;
		this.mOpenZoom1 *= orthoConvertRatio;
		this.mOpenZoom2 *= orthoConvertRatio;
		this.mCameraSetup2.z *= orthoConvertRatio;
		this.mCameraSetup3.z *= orthoConvertRatio;
		this.mCameraSetup4.z *= orthoConvertRatio;
		this.mCameraSetup5.z *= orthoConvertRatio;
		this.mCameraSetup6.z *= orthoConvertRatio;
		this.mCameraSetup7.z *= orthoConvertRatio;
		this.mCameraSetup8.z *= orthoConvertRatio;
		this.mCameraSetup9.z *= orthoConvertRatio;
		this.mCameraSetup10.z *= orthoConvertRatio;
	}

	private IEnumerator Coroutine1()
	{
		// The zoom is immediately overridden by setup 2; the one-frame yield lets the forced
		// position and zoom take effect before ForceZoom moves toward mOpenZoom2.
		Camera2D.sInstance.SetZoom(this.mOpenZoom1);
		this.mMattP1.SetVisibility(true);
		this.mMattP1.SetStatus(true);
		this.mMattP1.FixedTarget(this.mRandalOjos, true);
		this.mRandalP1.FixedTarget(this.mMattP1.GetEyeTransform(), true);
		this.mRandalC1.GetComponent<Renderer>().enabled = true;
		this.mRandalC1.Play("TerrazaEsc02RandalInicio");
		// Assigned after Play, which is still in time because completion is reported on a later
		// frame.
		this.mRandalC1.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RandalStartComplete);
		Camera2D.sInstance.ForcePosition(new Vector3(this.mCameraSetup2.x, this.mCameraSetup2.y, -10f), 0f, 10000f);
		Camera2D.sInstance.SetZoom(this.mCameraSetup2.z);
		Camera2D.sInstance.transform.localRotation = Quaternion.Euler(0f, 0f, this.mCameraRotation2);
		yield return null;
		Camera2D.sInstance.ForceZoom(this.mOpenZoom2, 1f, 1f);
		yield break;
	}

	public void RandalStartComplete(tk2dAnimatedSprite sprite, int id)
	{
		this.mRandalC1.GetComponent<Renderer>().enabled = false;
		this.mRandalP1.SetStatus(true);
		this.mRandalP1.SetVisibility(true);
		// When this event chain ends, FinishedEvent0 releases the global callback.
		Persistence.GetEvent(80166301).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.FinishedEvent0), null);
	}

	/// <summary>
	/// Hides the static Matt NPC and plays the transition sprite; on completion, ApuntaRandalEnd0
	/// shows mMattP2 aiming at Randal's eyes.
	/// </summary>
	public void ApuntaARandal0(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mMattC2.GetComponent<Renderer>().enabled = true;
		this.mMattP1.SetVisibility(false);
		this.mMattP1.SetStatus(false);
		this.mMattC2.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.ApuntaEvents);
		this.mMattC2.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.ApuntaRandalEnd0);
		this.mMattC2.Play("TerrazaEsc02MattCambioSienRandal");
	}

	public void ApuntaRandalEnd0(tk2dAnimatedSprite sprite, int id)
	{
		this.mMattC2.GetComponent<Renderer>().enabled = false;
		this.mMattP2.SetVisibility(true);
		this.mMattP2.SetStatus(true);
		this.mMattP2.FixedTarget(this.mRandalOjos, true);
		this.mvCallback();
	}

	public void ApuntaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Only frames tagged "apuntar" play the sound; every other frame event is ignored.
		if (frame.eventInfo == "apuntar")
		{
			SoundReference.Play("ApuntarPistola", null);
		}
	}

	/// <summary>
	/// The reverse of ApuntaRandal0: it swaps mMattP2 back to mMattP1 through the same sprite.
	/// </summary>
	public void ApuntarASien0(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mMattC2.GetComponent<Renderer>().enabled = true;
		this.mMattP2.SetVisibility(false);
		this.mMattP2.SetStatus(false);
		this.mMattC2.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.ApuntarASienEnd0);
		this.mMattC2.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.ApuntaEvents);
		this.mMattC2.Play("TerrazaEsc02MattCambioRandalSien");
	}

	public void ApuntarASienEnd0(tk2dAnimatedSprite sprite, int id)
	{
		this.mMattC2.GetComponent<Renderer>().enabled = false;
		this.mMattP1.SetVisibility(true);
		this.mMattP1.SetStatus(true);
		this.mvCallback();
	}

	public void FinishedEvent0(bool cancelled)
	{
		// The global callback is released before event 80166401 starts; FinishedEvent1 is empty,
		// so nothing follows that chain here.
		this.mvGlobalCallback();
		Persistence.GetEvent(80166401).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.FinishedEvent1), null);
	}

	private void FinishedEvent1(bool cancelled)
	{
	}

	public void MattBajaArma(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		VideoPlayer.PlayVideo("AZOTEA 2", new VideoPlayer.VideoCallback(this.FinishAzotea2), 0f, true);
		// Runs alongside the video, so the NPCs are swapped for the still sprite behind it two
		// seconds in.
		base.StartCoroutine("DelayedVisibilities");
	}

	private IEnumerator DelayedVisibilities()
	{
		yield return new WaitForSeconds(2f);
		this.mRandalP1.SetVisibility(false);
		this.mMattP1.SetVisibility(false);
		this.mMattP2.SetVisibility(false);
		this.mMattC6.gameObject.SetActive(true);
		this.mMattC6.GetComponent<Renderer>().enabled = true;
		this.mMattC6.SetSprite("matt0035");
		yield break;
	}

	public void TiraRevolver(MessageInfo.MessageParameters parameters)
	{
		// Performs no action of its own and releases the caller at once.
		parameters.mCallback();
	}

	/// <summary>
	/// Called at the end of video "AZOTEA 2": it frames setup 6, retires the running sprite and
	/// shows Randal looking at mMattSuelo before releasing the caller.
	/// </summary>
	public void FinishAzotea2()
	{
		Camera2D.sInstance.ForcePosition(new Vector3(this.mCameraSetup6.x, this.mCameraSetup6.y, -10f), 0f, 10000f);
		Camera2D.sInstance.SetZoom(this.mCameraSetup6.z);
		this.mRandalC2.GetComponent<Renderer>().enabled = false;
		this.mRandalC2.gameObject.SetActive(false);
		this.mRandalP2.SetStatus(true);
		this.mRandalP2.SetVisibility(true);
		this.mRandalP2.FixedTarget(this.mMattSuelo, true);
		this.mvCallback();
	}

	public void RandalCorre(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mRandalC2.gameObject.SetActive(true);
		this.mRandalC2.GetComponent<Renderer>().enabled = true;
		this.mRandalC2.Play("TerrazaEsc07RandalCorre");
		// Swaps the NPC for the running sprite; EndRandalCorre releases the caller when the run
		// animation completes.
		this.mRandalC2.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.EndRandalCorre);
		this.mRandalP2.SetStatus(false);
		this.mRandalP2.SetVisibility(false);
	}

	public void EndRandalCorre(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared so that a later replay of this sprite does not invoke a stale callback.
		this.mRandalC2.animationCompleteDelegate = null;
		this.mvCallback();
	}

	public void KramerAparece(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		VideoPlayer.PlayVideo("AZOTEA 2B", new VideoPlayer.VideoCallback(this.EndThirdVideo), 0f, true);
	}

	public void EndThirdVideo()
	{
		this.mOpenDoor.gameObject.SetActive(true);
		this.mClosedDoor.gameObject.SetActive(false);
		// This shot uses CinematicCamera rather than Camera2D for position and zoom.
		CinematicCamera.sInstance.SetPosition(new Vector3(this.mCameraSetup8.x, this.mCameraSetup8.y, -10f));
		CinematicCamera.sInstance.Zoom(this.mCameraSetup8.z, 0f, null);
		this.mKramerC2.GetComponent<Renderer>().enabled = false;
		this.mKramerC1.GetComponent<Renderer>().enabled = false;
		this.mKramerC1.gameObject.SetActive(false);
		this.mRandalC2.GetComponent<Renderer>().enabled = false;
		this.mRandalC2.gameObject.SetActive(false);
		this.mMattC6.gameObject.SetActive(true);
		this.mMattC6.GetComponent<Renderer>().enabled = true;
		// Randal and Kramer each look at the other's eyes.
		this.mRandalP3.FixedTarget(this.mKramerP1.GetEyeTransform(), true);
		this.mKramerP1.FixedTarget(this.mRandalP3.GetEyeTransform(), true);
		this.mRandalP3.SetStatus(true);
		this.mRandalP3.SetVisibility(true);
		this.mKramerP1.SetStatus(true);
		this.mKramerP1.SetVisibility(true);
		this.mvCallback();
	}

	public void RandalCarcel(MessageInfo.MessageParameters parameters)
	{
		// This is the only step that null-checks the callback before invoking it.
		if (parameters.mCallback != null)
		{
			parameters.mCallback();
		}
		// The caller is released first; after that, actions are reset, the inventory is rebuilt
		// and input locks are cleared before the level change.
		ActionManager.Reset();
		GameData.SetMondayNumber(6);
		Inventory.EmptyInventory();
		Inventory.sInstance.CarryObject(this.mMeasureTapeInventoryObjectID, (IAction.Callback)null);
		InputManager.CleanInputLocks();
		this.mMattC6.gameObject.SetActive(false);
		GameData.ChangeLevel("episode6shop", false, (IAction)null, 0f);
	}

	/// <summary>
	/// A one-shot flag that starts locked and stays unlocked after Free; the id is used only by
	/// PrintDebug.
	/// </summary>
	public class Lock
	{
		private bool mvLock = true;

		private int mvID = -1;

		public Lock(int id)
		{
			this.mvID = id;
		}

		public void Free()
		{
			this.mvLock = false;
		}

		public bool IsLocked()
		{
			return this.mvLock;
		}

		public void PrintDebug()
		{
			Debug.Log(this.mvID);
		}
	}
}
