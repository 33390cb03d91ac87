/*
 * Plays a sit-on-sofa clip the first time it is triggered and the reverse clip on each later call,
 * with mFirstExecuted choosing the path. When the sitting clip completes, the sofa NPC is shown at
 * the player's position and scale. After a random delay an event runs in talk mode, and its end
 * invokes the first callback. Inverse hides the sofa NPC, moves the player back to it and plays
 * the reverse clip. Its completion enables the player renderer, runs the second callback and frees
 * the switch lock.
 */
using UnityEngine;
using System.Collections;

public class RandalSientaSofa : AnimationClass
{
	public const string kRandalSientaAnimationName= "SentarseSofa";
	
	public const string kRandalSientaVariable= "RandalSentadoSofa";

	public Renderer mRandalRenderer;
	public NPC mRandalSofa;
	public Transform mRandalSofaParent;
	public AudioSource mAudioSourceTV;
	
	public float mMinRandomTime= 2;
	public float mMaxRandomTime= 4;
	
	private tk2dAnimatedSprite mvSprite;
	private CharacterCinematicControl.Callback mvCallback;
	/// <summary>
	/// Set on the first play and only ever set to true, so every later call takes the reverse path.
	/// </summary>
	private bool mFirstExecuted;
	
	private CharacterCinematicControl.Callback mvSecondCallback;
	
	public void CinematicAnimationClassStartup()
	{
		mvSprite= GetComponent<tk2dAnimatedSprite>();
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{		
		if(mFirstExecuted)
		{
			mvSecondCallback= callback;
			StartCoroutine("Inverse");
			return;
		}
		mvCallback= callback;
		
		mFirstExecuted= true;
		mvSprite.animationCompleteDelegate= CompleteCallback;
		mvSprite.animationEventDelegate= RandalSientaAnimationEventCallback;
		mvSprite.Play(kRandalSientaAnimationName);
		CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, false);
	}

	public void RandalSientaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "EncenderTele")
		{
			// TeleEncendida is passed to SoundReference.Play and starts the "RuidoTV" sound that
			// the "ApagarTele" event stops.
			SoundReference.Play("TV - SWITCH ON", TeleEncendida);
		}
		else if(frame.eventInfo == "ApagarTele")
		{
			SoundReference.Stop("RuidoTV");
			SoundReference.Play("TV -SWITCH OFF");
		}
	}
	
	public void TeleEncendida()    
	{       
		SoundReference.Play("RuidoTV");    
	}

	public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		mRandalSofa.gameObject.SetActive(true);
		mRandalSofa.SetVisibility(true);
		// The sofa NPC's parent takes the player's position and scale, so the seated pose lines up
		// with where the clip ended.
		mRandalSofa.transform.parent.position= CharacterController2D.GetCharacter().transform.position;
		mRandalSofa.transform.parent.localScale= CharacterController2D.GetCharacter().transform.localScale;
		mvSprite.GetComponent<Renderer>().enabled= false;
		mvSprite.animationCompleteDelegate= null;
		StartCoroutine("SofaDialog");
	}

	private IEnumerator SofaDialog()
	{
		// A float range, so with the defaults 2 and 4 the delay can be any value from 2 to 4
		// seconds.
		yield return new WaitForSeconds(Random.Range(mMinRandomTime, mMaxRandomTime));
		Persistence.GetEvent(70162).ExecuteActions(IEvent.EventMode.TALK, EventCallback, null);
	}

	public void EventCallback(bool aborted)
	{
		if(mvCallback != null)
		{
			mvCallback.Invoke();
		}
	}
	
	private IEnumerator Inverse()
	{
		mRandalSofa.gameObject.SetActive(false);
		// Puts the player back at the sofa parent's position, which CompleteCallback copied from
		// the player earlier.
		CharacterController2D.GetCharacter().transform.position= mRandalSofa.transform.parent.position;
		yield return new WaitForSeconds(0.2f);
		mvSprite.GetComponent<Renderer>().enabled= true;
		mvSprite.animationCompleteDelegate= CompleteCallbackInv;
		mvSprite.Play("SentarseSofaInv");
	}
	
	public void CompleteCallbackInv(tk2dAnimatedSprite sprite, int id)
	{
		mRandalRenderer.enabled= true;
		mvSprite.GetComponent<Renderer>().enabled= false;
		if(mvSecondCallback != null)
		{
			mvSecondCallback.Invoke();
		}
		// The switch lock set in CompleteCallback is released only after the second callback has
		// run.
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
}
