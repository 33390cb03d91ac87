/*
 * Runs the night alley scene. The thief sprite loops a crowbar clip, one coroutine has him voice a
 * random threat after each random pause, and a second coroutine lets a left click make Randal
 * answer with a fixed phrase. Finish stops both loops, runs persistent event 701401, plays the
 * "Golpe" video and loads "episode4shop". KoalaAtaca chains three Randal clips around a phrase,
 * then runs event 701724. Each entry point keeps the event system's parameters in mvParameters or
 * mvParameters2 and invokes their mCallback when its sequence ends.
 */
using UnityEngine;
using System.Collections;

public class CallejonNocheController : SpeakingEntityListener
{
	public tk2dAnimatedSprite mLadronSprite;
	public string mLadronAnimationString = "LadronPalancaGolpes";

	/// <summary>
	/// Lower and upper bound, in seconds, of the random pause before each threat; with the defaults
	/// every pause falls between 3.5 and 6.5.
	/// </summary>
	public Vector2 mRandomRange = new Vector2(3.5f,6.5f);

	public tk2dAnimatedSprite mRandalSprite;
	public int mRandalKoalaPhrase = 3357226;

	/// <summary>
	/// Parameters of the pending Ladron intro or Finish call; LadronAnimationComplete invokes their
	/// callback first and then replaces them with an empty instance.
	/// </summary>
	private MessageInfo.MessageParameters mvParameters;
	/// <summary>
	/// Parameters of the koala attack, held apart from mvParameters; LastActionFinish invokes their
	/// callback and then clears them.
	/// </summary>
	private MessageInfo.MessageParameters mvParameters2;

	//Frases de secuencia, amenaza de Ladron
	private int[] mPhrasesID =
		{
			3354401,
			3354402,
			3354403,
			3354404
		};
	private bool mvIsRunning = false;
	private bool mvRandalTalks = false;
	private bool mvLadronTalks = false;

	private int mLastPhrase = -1;

	/// <summary>
	/// Set while Randal's click reply is showing, so further clicks are ignored until
	/// FinishRandalPhrase clears it.
	/// </summary>
	private bool mvRandalNegationPhraseLocked = false;

		public void StartTmpInput()
		{
				TemporaryInput.SetTemporaryInput(TemporaryInput.TmpInputTypes.ThiefInput);
		}

	/*
	 * StartLadronAnimation
	 * Launched by Anim action, sets final values and starts LadronAninmation sequence
	 * */
	public void StartLadronAnimation(MessageInfo.MessageParameters parameters)
	{
		// Only the first completion is hooked: LadronAnimationComplete clears this delegate, so
		// the looping clip it starts never calls back.
		mLadronSprite.animationCompleteDelegate = LadronAnimationComplete;
		mLadronSprite.animationEventDelegate = LadronEvents;
		mLadronSprite.Play ();
		mvParameters = parameters;
	}
	
	/*
	 * LadronAnimationComplete()
	 * Plays until loop variant and calls callback to continue event system
	 * */
	public void LadronAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		mLadronSprite.animationCompleteDelegate = null;
		mLadronSprite.animationEventDelegate = LadronEvents;
		mLadronSprite.Play(mLadronAnimationString);
		// Hands control back to the event system once the intro clip has ended and the loop clip
		// is running.
		mvParameters.mCallback();
		mvParameters = new MessageInfo.MessageParameters(null, null);
	}
	
	public void LadronEvents( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if( frame.eventInfo.Equals ("golpePalancaMano") )
		{
			SoundReference.Play ("GolpePalancaMano");
		}
	}
	
	/*
	 * RunCallejonNoche()
	 * Launched by Variable action, sets desired state and runs thief threatening animation
	 * */
	public void RunCallejonNoche(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push (101);
		CharacterController2D.GetCharacter ().SetStatus(false);
		CharacterController2D.GetCharacter ().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		
		mvParameters = parameters;
		// Both loops are started by name here, and StopAllCoroutines in Finish ends them together;
		// the Push(101) above is undone by the Pop in Finish.
		StartCoroutine ("CicloAmenaza");
		TemporaryInput.SetTemporaryInput(TemporaryInput.TmpInputTypes.ThiefInput);
		StartCoroutine ("ClickCheck");
		mvIsRunning = true;
	}

	/*
	 * ClickCheck()
	 * Enables click to show Randal negation phrase
	 * */
	private IEnumerator ClickCheck()
	{
		AudioSource audioSource = null;
			
		while(true)
		{
			// A click counts only while Randal is not already speaking and no reply is pending.
			// The Push(1) here is undone by FinishRandalPhrase, which is passed to ShowPhrase.
			if(InputManager.IsLeftButtonPressed(100) && !mvRandalTalks && !mvRandalNegationPhraseLocked)
			{
				mvRandalNegationPhraseLocked = true;
				InputManager.Push(1);

				Vector2 phraseData = DialogAction.ShowPhrase (3354399, true, true, ref audioSource, FinishRandalPhrase, true, true, true, false, 0.1f);
			}
			yield return null;
		}
	}
	
	/*
	 * FinishRandalPhrase()
	 * Restore input and clean bool
	 * */
	public void FinishRandalPhrase()
	{
		InputManager.Pop();
		mvRandalNegationPhraseLocked = false;
	}
	
	private IEnumerator CicloAmenaza()
	{
		Vector2 phraseData = new Vector2(-1.0f,-1.0f);
		
		yield return new WaitForSeconds(Random.Range(mRandomRange.x, mRandomRange.y));
		while(true)
		{
			// A threat is skipped, not queued, while input layer 100 is locked; the loop still
			// waits another random pause before trying again.
			if(!InputManager.IsLocked(100))
			{
				AudioSource aSource = null;
				
				// A repeat of the last taunt steps on to the next one.
				int randomPhrase = Random.Range (0, mPhrasesID.Length);
				if(randomPhrase == mLastPhrase)
				randomPhrase = ((randomPhrase+1) % mPhrasesID.Length);
				mLastPhrase = randomPhrase;
				
				// ShowPhrase returns a pair: the coroutine waits y seconds, then passes x, cast to
				// int, to TextUI.SetStatusSingle with a false status.
				phraseData = DialogAction.ShowPhrase (mPhrasesID[mLastPhrase], true, true, ref aSource, null, false, false, false, true);
				yield return new WaitForSeconds(phraseData.y);
				TextUI.sInstance.SetStatusSingle(false,(int)phraseData.x,true,true);				
			}
			yield return new WaitForSeconds(Random.Range(mRandomRange.x, mRandomRange.y));
		}
	}
	
	/*
	 * Finish
	 * Finish thief animations and restore controls
	 * If time is needed for Randal attack it must be achorded here
	 * */
	public void Finish(MessageInfo.MessageParameters parameters)
	{
		// Ends CicloAmenaza and ClickCheck before the input pop and puppet release, then continues
		// through event 701401 to FinishCallback.
		StopAllCoroutines();
		mvParameters = parameters;
		InputManager.Pop ();
		CharacterController2D.GetCharacter ().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);

		Persistence.GetEvent(701401).ExecuteActions(IEvent.EventMode.NORMAL, FinishCallback);
	}
	
	public void FinishCallback(bool cancelled)
	{
		VideoPlayer.PlayVideo ("Golpe", FinishVideo);
		SecondaryCamera.sInstance.FadeOut ();
		
		mLadronSprite.transform.parent.gameObject.SetActive(false);
	}
	
	public void FinishVideo()
	{
		SecondaryCamera.sInstance.FadeOut ();
		
		GameData.IncreaseMondayNumber ();
		LevelAction.SaveInventory();
		GameData.ChangeLevel ("episode4shop", false, null);
	}
	
	/*
	 * KoalaAtaca
	 * Executes Randal animation part. Messengage is called when finished
	 * */
	public void KoalaAtaca(MessageInfo.MessageParameters parameters)
	{
		mvParameters2 = parameters;	
		CharacterController2D.GetCharacter ().SetVisiblity (false);
		mRandalSprite.GetComponent<Renderer>().enabled = true;
		mRandalSprite.animationEventDelegate = AttackEvents;
		// Attack1 runs when KoalaAtaca1 ends and clears this delegate. KoalaAtaca2 therefore has
		// no completion handler, and the sequence resumes only when the koala phrase ends, in
		// KoalaPhraseEnd.
		mRandalSprite.animationCompleteDelegate = Attack1;
		mRandalSprite.Play ("KoalaAtaca1");
	}

	public void Attack1(tk2dAnimatedSprite sprite, int id)
	{
		AudioSource a = null;
		DialogAction.ShowPhrase (mRandalKoalaPhrase, true, true, ref a, KoalaPhraseEnd, false, true, true, false);
		mRandalSprite.Play("KoalaAtaca2");
		mRandalSprite.animationCompleteDelegate = null;
	}

	public void KoalaPhraseEnd()
	{
		mRandalSprite.animationEventDelegate = AttackEvents;
		mRandalSprite.animationCompleteDelegate = AttackCompleted;
		mRandalSprite.Play ("KoalaAtaca3");
	}
	
	public void AttackEvents( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if( frame.eventInfo.Equals ("saleKoala") )
		{
			SoundReference.Stop ("AtaqueKoala");
			SoundReference.Play ("SaleKoala");
		}
		else if( frame.eventInfo.Equals ("koalaEntra") )
		{
			SoundReference.Play ("KoalaEntra");
			SoundReference.Play ("AtaqueKoala");
		}
	}

	/*
	 * AttackCompleted
	 * Plays transition from koala attack to idle animation and finish koala sequence
	 * */
	public void AttackCompleted(tk2dAnimatedSprite sprite, int id)
	{
		// Shows the player again, who was hidden by KoalaAtaca, and leaves puppet mode before
		// event 701724 runs.
		CharacterController2D.GetCharacter ().SetVisiblity (true);
		mRandalSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);

		Persistence.GetEvent(701724).ExecuteActions(IEvent.EventMode.NORMAL, LastActionFinish);
	}

	public void LastActionFinish(bool cancelled)
	{
		// Stops the looping thief clip and its crowbar sound, then releases the event system that
		// has been waiting since KoalaAtaca.
		mLadronSprite.Stop ();
		SoundReference.Stop ("GolpePalancaMano");
		mvParameters2.mCallback();
		mvParameters2 = new MessageInfo.MessageParameters(null, null);
	}
	
	public override void NewSpeaker(CharacterInterface ci)
	{
		if(ci.GetName() == "Randal")
			mvRandalTalks = true;
		else if(ci.GetName() == "Ladron")
			mvLadronTalks = true;
	}
	
	public override void StopSpeak( CharacterInterface ci )
	{
		// A null speaker is ignored; names other than Randal and Ladron leave both flags
		// unchanged.
		if(ci == null)
			return;
		if(ci.GetName() == "Randal")
			mvRandalTalks = false;
		else if(ci.GetName() == "Ladron")
			mvLadronTalks = false;
	}
}
