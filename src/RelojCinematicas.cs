/*
 * Runs a repeating clock sequence. A looping coroutine plays the exit clip unless the clock is
 * locked. When that clip ends, the code waits mWaitSeconds and plays the entry clip. When the
 * entry clip ends, the hidden zones come back and the code picks which clock object to show. While
 * the exit clip runs, the interactive zones are disabled, and mvIsExecuting marks the whole run so
 * that Lock can refuse. AddBall replaces the loop with a single run after three seconds.
 */
using System.Collections;
using UnityEngine;

public class RelojCinematicas : MonoBehaviour
{
	public tk2dAnimatedSprite mAnimatedSprite;
	public string mRelojCuerda = "relojconcuerda";
	public string mRelojSinCuerda = "relojsincuerda";
	public string mRelojSalirString = "CucoSalir";
	public string mRelojEntrarString = "CucoEntrar";
	public string mStartedVariable = "relojTieneCuerda0";
	public float mWaitSeconds = 5f;
	public float mCycleWaitSeconds = 30f;
	public tk2dAnimatedSprite mAnimacionHumo;
	private MultiplexedAnimation.Callback mvCallback;
	private bool mvLocked;
	private bool mvIsFirstActivation;
	
	public InteractiveZone mManijaModificada1;
	public InteractiveZone mManijaModificada2;
	
	public InteractiveZone mRelojConCuerda;
	public InteractiveZone mRelojSinCuerdaObj;
	public string mCanyon = "canyon_2";

	private MultiplexedAnimation.Callback mvBallIsPlaced;
	private bool mvIsExecuting;

	private void Awake()
	{
		StartCoroutine("StartRelojCinematicas");
	}
	
	/// <summary>
	/// Waits for GameData, then one more frame. It stops without looping if GetMondayNumber is
	/// below 2 and mStartedVariable is unset, or once CanyonazoFinished is set. For example, on
	/// Monday 1 without the variable the loop never starts, but with the variable it does.
	/// </summary>
	private IEnumerator StartRelojCinematicas()
	{
		while (GameData.GetInstance() == null)
			yield return null;
		
		yield return null;
		
		if ((GameData.GetMondayNumber() < 2 && !GameData.IsSetVariable(mStartedVariable)) || GameData.IsSetVariable("CanyonazoFinished"))
			yield break;
		
		while (true)
		{
			yield return new WaitForSeconds(mCycleWaitSeconds);
			if (!mvLocked)
				RelojSalir(new MessageInfo.MessageParameters());
			// This wait comes on top of mCycleWaitSeconds, so with the defaults a run is attempted
			// about every 36 seconds.
			yield return new WaitForSeconds(6);
		}
	}

	private IEnumerator ExternalActivation()
	{
		yield return new WaitForSeconds(3.0f);

		RelojSalir(new MessageInfo.MessageParameters());
		if (mvBallIsPlaced != null)
		{
			mvBallIsPlaced();
			mvBallIsPlaced = null;
		}
	}

	/// <summary>
	/// Locks the clock and stops every running coroutine, including the cycle loop, then starts
	/// ExternalActivation. The given callback runs right after the exit clip starts, not when it
	/// ends.
	/// </summary>
	public void AddBall(MultiplexedAnimation.Callback ballIsPlaced)
	{
		mvLocked = true;
		mvBallIsPlaced = ballIsPlaced;
		StopAllCoroutines();
		StartCoroutine("ExternalActivation");
	}

	public void RelojSalir(MessageInfo.MessageParameters parameters)
	{
		mvIsExecuting = true;
		mvCallback = parameters.mCallback;
		mvIsFirstActivation = false;
		mAnimatedSprite.GetComponent<Renderer>().enabled = true;

		IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", false);
		if (mAnimacionHumo != null)
		{
			mAnimacionHumo.Stop();
		}

		mAnimatedSprite.Play(mRelojSalirString);
		mAnimatedSprite.animationCompleteDelegate = CompleteRelojSalir;
		mAnimatedSprite.animationEventDelegate = RelojEvents;
		
		if (mManijaModificada1 != null && mManijaModificada2 != null){
			mManijaModificada1.SetStatus(false);
			mManijaModificada1.SetVisibility(false);
			
			mManijaModificada2.SetStatus(false);
			mManijaModificada2.SetVisibility(false);
		}
		

		if (mRelojConCuerda != null && mRelojSinCuerdaObj != null)
		{
			mRelojConCuerda.SetStatus(false);
			mRelojConCuerda.SetVisibility(false);
			
			mRelojSinCuerdaObj.SetStatus(false);
			mRelojSinCuerdaObj.SetVisibility(false);
		}	
		
	
		
		// The start variable decides which zone to hide. Once it is set, the mRelojCuerda zone is
		// hidden. On the first activation the mRelojSinCuerda zone is hidden instead, and the
		// variable is set so that later runs take the first branch.
		if (GameData.IsSetVariable(mStartedVariable))
		{
			SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojCuerda).gameObject, false);
			
			if(IZonesManager.GetIZonesManager().GetZone(mCanyon) !=null)
				SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject,false);
		}
		else
		{
			mvIsFirstActivation = true;
			GameData.SetVariable(mStartedVariable);
			SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojSinCuerda).gameObject, false);
			
			if(IZonesManager.GetIZonesManager().GetZone(mCanyon) !=null)
				SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject,false);
		}
	}

	public void CompleteRelojSalir(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("Wait5Seconds");
	}

	public void RelojEvents(tk2dAnimatedSprite sprite, 
	    tk2dSpriteAnimationClip clip, 
	    tk2dSpriteAnimationFrame frame, 
	    int id)
	{
		if (frame.eventInfo == "SonidoCanyon")
		{
			SoundReference.Play("CucoDisparo");
			SoundReference.Play("SonidoCanyon");
		}
		else if(frame.eventInfo == "reactivarManija")
		{
			if (mManijaModificada2 != null)
			{
				mManijaModificada2.SetVisibility(true);
				mManijaModificada2.SetStatus(false);
			}
		}
	}

	private IEnumerator Wait5Seconds()
	{
		// The caller's callback fires as soon as the exit clip ends, before the wait, so the
		// caller resumes while the clock is still out.
		if (mvCallback != null)
		{
			MultiplexedAnimation.Callback callback = mvCallback;
			mvCallback = null;
			callback();
		}
		
		yield return new WaitForSeconds(mWaitSeconds);
		
		mAnimatedSprite.Play(mRelojEntrarString);
		mAnimatedSprite.animationCompleteDelegate = CompleteRelojEntrar;
	}

	public void CompleteRelojEntrar(tk2dAnimatedSprite sprite, int id)
	{
		SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojCuerda).gameObject, true);
		if(IZonesManager.GetIZonesManager().GetZone(mCanyon) !=null)
			SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject, true);
		
		// After a first activation or a locked run, the loop restarts from the beginning and
		// checks its start conditions again.
		if (mvIsFirstActivation || mvLocked)
		{
			mvLocked = false;
			StopAllCoroutines();
			StartCoroutine("StartRelojCinematicas");
		}
		
		if (mRelojConCuerda != null && mRelojSinCuerdaObj != null)
		{
			// On Monday 2, the mangueraInterconectada variable decides which clock object is
			// active. On any other day mRelojConCuerda is shown.
			if( GameData.IsSetVariable("mangueraInterconectada") && GameData.GetMondayNumber() == 2)
			{
				mRelojConCuerda.SetStatus(true);
				mRelojConCuerda.SetVisibility(true);
				
				mRelojSinCuerdaObj.SetStatus(false);
				mRelojSinCuerdaObj.SetVisibility(false);
			}
			else if (!GameData.IsSetVariable("mangueraInterconectada") && GameData.GetMondayNumber() == 2)
			{
				mRelojSinCuerdaObj.SetStatus(true);
				mRelojSinCuerdaObj.SetVisibility(true);
				
				mRelojConCuerda.SetStatus(false);
				mRelojConCuerda.SetVisibility(false);
			}
			else
			{
				mRelojConCuerda.SetStatus(true);
				mRelojConCuerda.SetVisibility(true);
				
				mRelojSinCuerdaObj.SetStatus(false);
				mRelojSinCuerdaObj.SetVisibility(false);
			}				
		}
		mvIsExecuting = false;


		if (GameData.IsSetVariable("HumoActivo"))
		{
			IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
			if (mAnimacionHumo != null){
				mAnimacionHumo.Play();
			}
		}
	}
	
	/// <summary>
	/// Toggles every child renderer and the collider on the object itself. The object must have a
	/// Collider component.
	/// </summary>
	public void SetStatusVisibility(GameObject go, bool status)
	{
		Renderer[] renders = go.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renders.Length; i++)
		{
			renders[i].enabled = status;
		}
		go.GetComponent<Collider>().enabled = status;
	}

	/// <summary>
	/// Returns false while a run is in progress. After a successful lock, the loop skips its timed
	/// runs until a run started some other way, such as through AddBall, completes.
	/// </summary>
	public bool Lock()
	{
		if (mvIsExecuting)
			return false;

		mvLocked = true;
		return true;
	}
	
	public void RestartClock()
	{
		StopAllCoroutines();
		StartCoroutine("StartRelojCinematicas");
	}
}
