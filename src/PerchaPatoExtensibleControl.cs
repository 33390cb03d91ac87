/*
 * Interactive zone that plays a multi-part character animation when the inventory object at index
 * 1 is dropped on it, then runs a persisted event. DropInventoryObject stops cat sounds, sets game
 * variables, super-locks input and hides the character. Each animation's completion delegate then
 * starts the next, alternating between the full-body sprite and the torso and legs sprites, and a
 * frame event in the fourth animation triggers the ladder fall and a hook sound. FifthCallback
 * records kExecutedString so Startup disables the zone on later loads, restores the character and
 * hands input to event 70369. Clicks only run a dialog.
 */
using UnityEngine;
using System.Xml.Serialization;

public class PerchaPatoExtensibleControl : InteractiveZone 
{	

	/// <summary>
	/// Game variable set by FifthCallback; when it is present at Startup, the ladder is put in its
	/// executed state and the zone is disabled.
	/// </summary>
	public const string kExecutedString = "PerchaPatoExtensibleControl";
	
	public tk2dAnimatedSprite mRandalFull;
	public tk2dAnimatedSprite mRandalPerchaPatoTorso;
	public tk2dAnimatedSprite mRandalPerchaPatoPiernas;
	public LadderFreeFall mLadderFreeFall;
	
	public GoToStreetControl mGoToStreetControl;
	public CharacterController2D mCharacterController2D;
	
	/// <summary>
	/// Played in order: mFirstAnim, mThirdAnim and mFifthAnim on mRandalFull; mSecondAnim and
	/// mFourthAnim on mRandalPerchaPatoTorso.
	/// </summary>
	public string mFirstAnim = "PrePerchaPato"; 
	public string mSecondAnim = "PerchaPato";
	public string mThirdAnim = "PerchaPatoPlay";
	public string mFourthAnim = "PerchaPatoInv";
	public string mFifthAnim = "PerchaPatoAEstatico";
	
	/// <summary>
	/// Dialog code and phrase for each click mode; the plain pair is used for modes other than USE
	/// and TALK.
	/// </summary>
	public int mCode;
	public int mTalkCode;
	public int mUseCode;
	
	public string mPhraseID = string.Empty;
	public string mTalkPhraseID = string.Empty;
	public string mUsePhraseID = string.Empty;
	
	public AudioClip mAudioHook;
	private float mvStartVolume;
		
	void Awake()
	{
		mRandalFull.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = false;
		// Base volume from the AudioSource, later scaled by the FX volume when the hook sound
		// plays.
		mvStartVolume = GetComponent<AudioSource>().volume;
	}

	public override void Startup()
	{
		base.Startup();
		
		if (GameData.IsSetVariable(kExecutedString))
		{
			mLadderFreeFall.SetExecuted();
			SetStatus(false);
			return;
		}		
	}
	
	public override bool LeftClickDown(IEvent.EventMode eventMode)
	{
		if (!mStatus)
		{
			return false;
		}
		int code = mCode;
		string phraseID = mPhraseID;
		if (eventMode == IEvent.EventMode.USE)
		{
			code = mUseCode;
			phraseID = mUsePhraseID;
		}
		else if (eventMode == IEvent.EventMode.TALK)
		{
			code = mTalkCode;
			phraseID = mTalkPhraseID;
		}
		MobileFeedback.ShowFeedback(eventMode, GetHoverPhrase(), 2.0f);	
		// Builds a chain that switches the character to talk, runs the dialog alongside the gancho
		// character action, switches to talk again and ends with an InputAction built with false,
		// matching the opening one built with true.
		InputAction mInputAction = new InputAction(true);
		CharacterAction mCharacterAction = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		DialogAction mDialogAction = new DialogAction(code, phraseID, true, true);
		CharacterAction mRandalVarAction = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		InputAction mInputActionFail = new InputAction(false);	
		mInputAction.mNextActions = new IAction[]{mCharacterAction};
		mCharacterAction.mNextActions = new IAction[]{mDialogAction, new CharacterAction("gancho")};
		mDialogAction.mNextActions = new IAction[] {mRandalVarAction};
		mRandalVarAction.mNextActions = new IAction[]{mInputActionFail};
		mInputAction.Execute(eventMode);
		return true;		
	}
	
	public override bool DropInventoryObject(InventoryObject inventoryObject, int objectIndex)
	{
		// Only the object at index 1 starts the sequence; any other index gets the base behaviour.
		if(objectIndex != 1)
		{
			return base.DropInventoryObject(inventoryObject, objectIndex);
		}
		else
		{	
			// detenemos todos los posibles sonidos del gato.
			SoundReference.Stop("GatoAmbiente1");
			SoundReference.Stop("GatoAmbiente2");
			SoundReference.Stop("GATO 2");
			SoundReference.Stop("GATO 3");
			SoundReference.Stop("GATO SALTA");
			SoundReference.Stop("GATO 1");
			SoundReference.Stop("GATO 4");
			SoundReference.Stop("GATO 5");
			SoundReference.Stop("Golpe gato");
			SoundReference.Stop("ronroneo");
			SoundReference.Stop("Gato3Normal");
			SoundReference.Stop("Golpe gato Maullar");
			SoundReference.Stop("Gato cae");
			
			// Setear variable para pista asociada
			GameData.SetVariable("HINT_1_1");
			GameData.SetVariable("KilledCat_1");
			
			// Held until FifthCallback frees it, covering all five animations.
			InputManager.SuperLock("PerchaPato");
			mCharacterController2D.SetRendererStatus(false);
			mRandalFull.GetComponent<Renderer>().enabled = true;			
			mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = false;
			mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = false;					
			// Each completion delegate swaps which sprites render and plays the next clip, so the
			// full-body and split sprites are never shown together.
			mRandalFull.animationCompleteDelegate = FirstCallback;
			mRandalFull.Play(mFirstAnim);						
			return true;
		}
	}
	
	/// <summary>
	/// Has no eventInfo check, so every event frame of mFourthAnim plays the ladder fall and the
	/// hook sound.
	/// </summary>
	public void FireEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
		mLadderFreeFall.Play();
    	// Example: a start volume of 0.8 and an FX volume of 0.5 give 0.4.
    	GetComponent<AudioSource>().volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		GetComponent<AudioSource>().PlayOneShot(mAudioHook);
    }
    
    public void FirstCallback(tk2dAnimatedSprite sprite, int id)
    {
		mRandalFull.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoTorso.animationCompleteDelegate = SecondCallback;
		mRandalPerchaPatoTorso.Play(mSecondAnim);	
    }
    
    public void SecondCallback(tk2dAnimatedSprite sprite, int id)
    {
		mRandalFull.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = false;
		mRandalFull.animationCompleteDelegate = ThirdCallback;
		mRandalFull.Play(mThirdAnim);
    }
    
    public void ThirdCallback(tk2dAnimatedSprite sprite, int id)
    {
		mRandalFull.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoTorso.animationCompleteDelegate = FourthCallback;
		// Only this clip gets an event delegate, so the fall happens during the fourth step.
		mRandalPerchaPatoTorso.animationEventDelegate = FireEventCallback;
		mRandalPerchaPatoTorso.Play(mFourthAnim);
    }
    
    public void FourthCallback(tk2dAnimatedSprite sprite, int id)
    {
		mRandalFull.GetComponent<Renderer>().enabled = true;
		mRandalPerchaPatoTorso.GetComponent<Renderer>().enabled = false;
		mRandalPerchaPatoPiernas.GetComponent<Renderer>().enabled = false;
		mRandalFull.animationCompleteDelegate = FifthCallback;
		mRandalFull.Play(mFifthAnim);
    }
    
    public void FifthCallback(tk2dAnimatedSprite sprite, int id)
    {		
		GameData.SetVariable(kExecutedString);
		mCharacterController2D.SetRendererStatus(true);
		mRandalFull.GetComponent<Renderer>().enabled = false;
		mGoToStreetControl.SetStatus(true);
		SetStatus(false);
		SetVisibility(false);
		// The named super-lock is traded for Lock(1), which EventCallback releases when event
		// 70369 finishes or aborts.
		InputManager.FreeSuperLock("PerchaPato");
		InputManager.Lock(1);
		Persistence.GetEvent(70369).ExecuteActions(IEvent.EventMode.NORMAL, EventCallback);
    }
	public void EventCallback(bool aborted)
	{
		InputManager.FreeLock();
		// Keeps the zone disabled after the event, whatever the aborted flag.
		mStatus = false;
	}
	
	public override int GetPossibleActions(int droppedObject)
	{
		// Returns 7 whatever object is offered.
		return 7;
	}
}
