/*
 * Runs three alley cinematic steps started by messages: the tramp's approach with Randal's scare,
 * Rod handing over the moustache, and Randal's fall. Each handler stores the message's mCallback
 * in mvCallback and calls it once its animations are complete, so the caller waits until then. The
 * Rod and fall sprites are created on first access through the lazy properties, from the names in
 * mRodSpriteString and mRandalCaeSpriteString.
 */
using System.Collections;
using UnityEngine;

public class CallejonCinematics : MonoBehaviour
{
	public Transform mTransform;

	public Vector3 mDestination = Vector3.zero;

	public float mSpeed;

	public float mSustoSeconds;

	public float mAccel = 1f;

	public tk2dAnimatedSprite mRandalSusto;

	public string mRodSpriteString = "RodBigote";

	public string mRandalCaeSpriteString = "SaltoCallejon";

	private tk2dAnimatedSprite rodSprite;

	private tk2dAnimatedSprite randalCaeSprite;

	/// <summary>
	/// Set when the scare starts, so it plays only once during the move.
	/// </summary>
	private bool mvSustoExecuted;

	/// <summary>
	/// Set by SustoComplete; VagabundoMove does not call back until it is true.
	/// </summary>
	private bool mvSustoAnimComplete;

	private MultiplexedAnimation.Callback mvCallback;

	/// <summary>
	/// Meeting point for DarBigote, where both the pickup and Rod's clip must finish. Whichever
	/// finishes first sets this flag, and the second one invokes mvCallback.
	/// </summary>
	private bool mvExecutionControl;

	public tk2dAnimatedSprite mRodSprite
	{
		get
		{
			if (rodSprite == null)
			{
				// Instantiated on first read and reused afterwards.
				rodSprite = RamResourcesLoader.Instantiate(mRodSpriteString).GetComponent<tk2dAnimatedSprite>();
			}
			return rodSprite;
		}
	}

	public tk2dAnimatedSprite mRandalCaeSprite
	{
		get
		{
			if (randalCaeSprite == null)
			{
				randalCaeSprite = RamResourcesLoader.Instantiate(mRandalCaeSpriteString).GetComponent<tk2dAnimatedSprite>();
			}
			return randalCaeSprite;
		}
	}

	public void MostrarVagabundo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("VagabundoMove");
	}

	private IEnumerator VagabundoMove()
	{
		Vector3 startPosition = mTransform.position;
		// Movement stays in the xy plane: z is removed from the direction, so the tramp keeps his
		// starting z.
		Vector3 direction = mDestination - startPosition;
		direction.z = 0f;
		direction.Normalize();
		Vector3 tmpDirection = direction;
		float startTime = Time.time;
		float elapsedTime = 0f;
		// The loop ends when the remaining direction points against the original one, meaning the
		// tramp has passed mDestination; he can overshoot by up to one frame's movement.
		while (Vector3.Dot(direction, tmpDirection) >= 0f)
		{
			// Distance follows v·t + a·t²/2 along the direction; with mSpeed 100, mAccel 1 and t
			// of 2 s this gives 200 + 2 = 202 units.
			mTransform.position = startPosition + mSpeed * elapsedTime * direction + mAccel * elapsedTime * elapsedTime * 0.5f * direction;
			yield return null;
			tmpDirection = mDestination - mTransform.position;
			tmpDirection.z = 0f;
			tmpDirection.Normalize();
			elapsedTime = Time.time - startTime;
			// The scare plays once, mSustoSeconds into the move or on arrival, whichever comes
			// first, even while the tramp is still walking.
			if (!mvSustoExecuted && (elapsedTime >= mSustoSeconds || Vector3.Dot(direction, tmpDirection) < 0f))
			{
				mvSustoExecuted = true;
				CharacterController2D.GetCharacter().SetVisiblity(show: false);
				mRandalSusto.GetComponent<Renderer>().enabled = true;
				mRandalSusto.animationCompleteDelegate = SustoComplete;
				SoundReference.Play("Randal susto");
				mRandalSusto.Play();
			}
		}
		// The tramp's interaction zone is moved to the point where he stopped.
		IZonesManager.GetIZonesManager().GetZone("Vagabundo_callejonBar_2").SetPosition(mTransform.position);
		while (!mvSustoAnimComplete)
		{
			yield return null;
		}
		// The callback is cleared before it is invoked, so a handler it starts can store a new
		// one.
		MultiplexedAnimation.Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}

	public void SustoComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetVisiblity(show: true);
		mRandalSusto.GetComponent<Renderer>().enabled = false;
		mvSustoAnimComplete = true;
	}

	public void DarBigote(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Rod's zone is hidden and disabled while the clip plays, and BigoteEnd restores it.
		IZonesManager.SetZoneVisibility("Rod_7", visibility: false);
		IZonesManager.SetZoneStatus("Rod_7", status: false);
		mRodSprite.gameObject.SetActive(value: true);
		mRodSprite.GetComponent<Renderer>().enabled = true;
		mRodSprite.animationCompleteDelegate = BigoteEnd;
		mRodSprite.animationEventDelegate = BigoteEvent;
		mRodSprite.Play();
	}

	public void BigoteEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "cogerBigote")
		{
			// On the cogerBigote frame Randal leaves puppet mode to play his pickup, and
			// PickupCallback switches him back. Item 847 is added at once, and the pickup sound
			// follows 0.5 s later.
			CharacterController2D.GetCharacter().FastPuppetSwitch(puppetMode: false);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, PickupCallback);
			StartCoroutine("SoundCogerDelay");
			Inventory.GetInstance().CarryObject(847);
		}
		else if (frame.eventInfo == "sacaBigote")
		{
			SoundReference.Play("RodSacaBigote");
		}
	}

	private IEnumerator SoundCogerDelay()
	{
		yield return new WaitForSeconds(0.5f);
		SoundReference.Play("Coger");
	}

	public void PickupCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(puppetMode: true);
		if (mvExecutionControl)
		{
			mvCallback();
		}
		else
		{
			mvExecutionControl = true;
		}
	}

	public void BigoteEnd(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Rod_7", visibility: true);
		IZonesManager.SetZoneStatus("Rod_7", status: true);
		mRodSprite.GetComponent<Renderer>().enabled = false;
		mRodSprite.gameObject.SetActive(value: false);
		if (mvExecutionControl)
		{
			mvCallback();
		}
		else
		{
			mvExecutionControl = true;
		}
	}

	public void RandalCaer(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Randal's own renderer stays off during the fall clip; RandalCaido turns it back on and
		// then calls back.
		CharacterController2D.GetCharacter().SetRendererStatus(status: false);
		mRandalCaeSprite.gameObject.SetActive(value: true);
		mRandalCaeSprite.GetComponent<Renderer>().enabled = true;
		mRandalCaeSprite.animationEventDelegate = RandalCaidoEvent;
		mRandalCaeSprite.animationCompleteDelegate = RandalCaido;
		mRandalCaeSprite.Play();
		SoundReference.Play("RandalCae");
	}

	public void RandalCaidoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "RandalCaeSuelo")
		{
			SoundReference.Play("RandalTocaSuelo");
		}
	}

	public void RandalCaido(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(status: true);
		mRandalCaeSprite.GetComponent<Renderer>().enabled = false;
		mRandalCaeSprite.gameObject.SetActive(value: false);
		mvCallback();
	}
}
