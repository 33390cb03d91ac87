/*
 * Plays the one-time landing intro. Once GameData exists and the executed flag is unset, it sets
 * the flag, pushes input, hides the rubble and swaps the character for an animated sprite. The
 * sprite, ladder, bar and pot animate together while two coroutines slide the ladder and the pot
 * to fixed targets. Animation events play sounds scaled by the FX volume. When the sprite
 * finishes, the character reappears and a stored event runs; its callback releases the camera lock
 * and pops the input pushed at the start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Triggers the first part of the introduction
/// </summary>
public class Salto : MonoBehaviour
{
	/// <summary>
	/// GameData variable that marks the intro as played, so any later reception returns early.
	/// </summary>
	public const string kExecutedVariable = "SaltoExecuted";
	
	public CharacterController2D mRandal;
	public tk2dAnimatedSprite mRandalTk2D;
	public tk2dAnimatedSprite mEscalera;
	public tk2dAnimatedSprite mBarra;
	public tk2dAnimatedSprite mMaceta;
	
	public AudioClip mRandalGroundSound; 
	public AudioClip mAudioclip;
	
	public InteractiveZone 	  mEscombros;
		
	// Position to land
	public static Vector3 kRandalPosition = new Vector3(-25.6f, 65.8f, 0);
	
	public Vector2 mEscaleraTarget = new Vector2(2.2f, 17.12f);
	public float mEscaleraWaitTime = 1.667f;
	public float mEscaleraMovementTime = 0.25f;
	
	public Vector2 mMacetaTarget = new Vector2(2.181f, 16.5145f);
	public float mMacetaWaitTime = 1.667f;
	public float mMacetaMovementTime = 0.4167f;
	
	
	public int mAutoEventID = 70170;
	
	public Vector3 mRandalAnimPosition = Vector3.zero;
	
	// Position to start camera descent
	public Vector3 mRandalHighPosition = new Vector3(139.0f, 320.0f, -13.0f);
	
	public PupilControl 	mVagabondPupils;
	public Transform		mRandalEyes;
	
	private float mvRandalStartVolume;
	private float mvStartVolume;
	
	public void SaltoMessageReception()
	{
		StartCoroutine("TimedExecution");
	}
	
		
	// Timed execution of the event
	private IEnumerator TimedExecution()
	{
		while(GameData.sInstance == null)
		{
			yield return null;
		}
		
		// Returning here also skips InputManager.Push, so no matching Pop is owed.
		if(GameData.IsSetVariable(kExecutedVariable))
			yield break;
		
		InputManager.Push(1);
		
		Renderer[] renderers = mEscombros.GetComponentsInChildren<Renderer>();
		
		// Escombros
		
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;			
		}
		
		GameData.SetVariable(kExecutedVariable);
		// Base volumes are captured once, so each sound plays at base times the current FX volume
		// (0.8 * 0.5 = 0.4) and never compounds.
		mvRandalStartVolume = mRandalTk2D.GetComponent<AudioSource>().volume;
		mvStartVolume = GetComponent<AudioSource>().volume;
		
		// Set Randal and escalera position
		mRandal.SetRendererStatus(false);	
		// The character is hidden at the animation's position, so it appears in place when
		// RandalEndCallback shows it again.
		mRandal.SetPosition(mRandalAnimPosition);
		
		mRandalTk2D.GetComponent<Renderer>().enabled = true;
		mEscalera.GetComponent<Renderer>().enabled = true;
		mBarra.GetComponent<Renderer>().enabled = true;
		mMaceta.GetComponent<Renderer>().enabled = true;
				
		
		// Display initial black screen
		SecondaryCamera.sInstance.FadeIn(0.1f, null);
		// The lock is held until Callback releases it after the descent event.
		SecondaryCamera.SetLock(true);		
		
		
				
		yield return new WaitForSeconds(0.42f);
		
		
		// Randal animation along with the rest of the stuff
		// Display the rest of the background
		mRandalTk2D.animationCompleteDelegate = RandalEndCallback;
		// Delegates are assigned before Play so that events and completion from this run are
		// caught.
		mRandalTk2D.animationEventDelegate    = RandalEventCallback;
		
		mRandalTk2D.Play();
		mEscalera.Play();
		mBarra.Play();
		mMaceta.Play();
		
		// Pupils
		mVagabondPupils.NewSpeaker(mRandalEyes);

		StartCoroutine("MoveEscalera");
		StartCoroutine("MoveMaceta");
	}
	
	// Animation event
	public void RandalEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		
		// Frames tagged "sustoSonido" play only the scare sound; every other event frame plays the
		// landing clip.
		if(frame.eventInfo == "sustoSonido") {			
			//play susto sound
			SoundReference.Play ("susto");
			return;
		}				
		
		// Play Randal sound
		mRandalTk2D.GetComponent<AudioSource>().volume = mvRandalStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		mRandalTk2D.GetComponent<AudioSource>().PlayOneShot(mRandalGroundSound);		
	}
	
	// End of the Randal animation
	public void RandalEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalTk2D.GetComponent<Renderer>().enabled = false;
		// The character takes over display before event mAutoEventID runs; the event's completion
		// callback undoes the camera lock and input push.
		mRandal.SetRendererStatus(true);	
		
		
		// Activate the event that starts the descent
		
		Persistence.GetEvent(mAutoEventID).ExecuteActions(IEvent.EventMode.NORMAL, Callback, null);
		
	}
	
	public void Callback(bool aborted)
	{
		// Runs whether or not the event was aborted, undoing the SetLock and Push made in
		// TimedExecution.
		SecondaryCamera.SetLock(false);
		InputManager.Pop();
	}
	
		
	// Movement Of the Escalera
	IEnumerator MoveEscalera()
	{
		// Movement
		Vector2 escaleraSpeed;
		
		// Movement
		escaleraSpeed.x = (mEscaleraTarget.x - mEscalera.transform.position.x) / mEscaleraMovementTime;
		// Per-axis speed is measured from the position when the coroutine starts; moving x from 0
		// to 2.2 in 0.25 s is 8.8 units/s.
		escaleraSpeed.y = (mEscaleraTarget.y - mEscalera.transform.position.y) / mEscaleraMovementTime;
		
		Vector3 escaleraPosition = mEscalera.transform.position;
		
		Vector3 escaleraStartPosition = mEscalera.transform.position;
		
		float startTime = 0;
		
		// The wait is split so the sound plays halfway through; the total delay still equals
		// mEscaleraWaitTime.
		yield return new WaitForSeconds(mEscaleraWaitTime*0.5f);
		
		
		GetComponent<AudioSource>().volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		GetComponent<AudioSource>().PlayOneShot(mAudioclip);
		
		yield return new WaitForSeconds(mEscaleraWaitTime*0.5f);
		
		startTime = Time.time;
		
		// Position comes from elapsed time rather than per-frame steps, and is snapped to the
		// target afterwards because the last frame stops short.
		while(  (Time.time - startTime) < mEscaleraMovementTime)
		{
			escaleraPosition.x = escaleraStartPosition.x + escaleraSpeed.x * (Time.time - startTime);
			escaleraPosition.y = escaleraStartPosition.y + escaleraSpeed.y * (Time.time - startTime);			
			
			mEscalera.transform.position = escaleraPosition;
			
			yield return null;
		}
		
		escaleraPosition.x = mEscaleraTarget.x;
		escaleraPosition.y = mEscaleraTarget.y;		
			
		mEscalera.transform.position = escaleraPosition;
		
	}
	
	// Movement Of the Maceta
	IEnumerator MoveMaceta()
	{
		// Movement
		Vector2 macetaSped;
		
		// Movement
		macetaSped.x = (mMacetaTarget.x - mMaceta.transform.position.x) / mMacetaMovementTime;
		macetaSped.y = (mMacetaTarget.y - mMaceta.transform.position.y) / mMacetaMovementTime;
		
		Vector3 macetaPosition = mMaceta.transform.position;
		
		Vector3 macetaStartPosition = mMaceta.transform.position;
		
		float startTime = 0;
		
		// Uses mEscaleraWaitTime, not mMacetaWaitTime, so the pot starts moving together with the
		// ladder.
		yield return new WaitForSeconds(mEscaleraWaitTime);		
		
		startTime = Time.time;
		while(  (Time.time - startTime) < mMacetaMovementTime)
		{
			macetaPosition.x = macetaStartPosition.x + macetaSped.x * (Time.time - startTime);
			macetaPosition.y = macetaStartPosition.y + macetaSped.y * (Time.time - startTime);			
						
			mMaceta.transform.position = macetaPosition;
			
			yield return null;
		}

		// Snapping after the loop lands exactly on mMacetaTarget, while z keeps its start value.
		macetaPosition.x = mMacetaTarget.x;
		macetaPosition.y = mMacetaTarget.y;		
			
		mMaceta.transform.position = macetaPosition;
		
	}
}
