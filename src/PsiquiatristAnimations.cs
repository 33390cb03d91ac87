/*
 * Runs the office scenes with the psychiatrist: the player taking a business card, the doctor
 * drawing a Rorschach card, putting it away, and writing notes before a card is repeated. Each
 * entry method stores a callback (mCardCallback for the card scene, mCallback otherwise) and plays
 * a clip. That clip's completion handler then passes the callback on, clearing the field first.
 * The doctor's scene zone is hidden while a card is out and shown again when it is put away or the
 * notes end. After a card is put away, RorschachTest.IsLastIndex decides whether the test ends,
 * either through an event that reaches FinishedCallback and changes level, or through another
 * event.
 */
using UnityEngine;
using System.Collections;

public class PsiquiatristAnimations : MonoBehaviour {

	public tk2dAnimatedSprite PsiquiatraAnimations;
	public RorschachTest roschachTest;
	public NPC mPsyquiatrist;
	public GameObject mRandalNPC;
	public GameObject mRandalSentado;
	public tk2dAnimatedSprite mRandalSprite;
	public GameObject mButtonSave;
	/// <summary>
	/// Level that FinishedCallback loads once the test is over.
	/// </summary>
	public string mNextLevel = "recepcionPsiquiatra_3";

	MultiplexedAnimation.Callback mCallback;
	bool mvIsWriting = false;

	/// <summary>
	/// Kept apart from mCallback, so the Rorschach scenes cannot overwrite the card scene's pending
	/// callback.
	/// </summary>
	MultiplexedAnimation.Callback mCardCallback;

	public void TakeBussinessCard(MessageInfo.MessageParameters parameters)
	{
		mCardCallback = parameters.mCallback;
		mRandalSprite.animationCompleteDelegate = TakeBussinessCardCompleted;
		mRandalSprite.animationEventDelegate = TakeBussinessCardEvent;
		mRandalSprite.GetComponent<Renderer>().enabled = true;
		mRandalSprite.Play("PsiquiatraTarjeta");
		
		// The standing and seated objects are hidden while the sprite clip shows the card being
		// taken; TakeBussinessCardCompleted re-enables both.
		mRandalNPC.SetActive(false);
		mRandalSentado.SetActive(false);
	}
	
	public void TakeBussinessCardEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The delegate is cleared on the first event, so the pickup sound plays once however many
		// event frames the clip has.
		mRandalSprite.animationEventDelegate = null;
		SoundReference.Play("Coger", null);
	}
	
	public void TakeBussinessCardCompleted(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSprite.animationCompleteDelegate = null;
		mRandalSprite.GetComponent<Renderer>().enabled = false;
		mRandalSentado.SetActive(true);
		mRandalNPC.SetActive(true);
		mCardCallback();
	}

	public void StartRorschach(MessageInfo.MessageParameters parameters)
	{
		// Pushes the TUTORIAL input layer; FinishedCallback pops it when the test ends.
		InputManager.Push(InputManager.Layers.TUTORIAL);
		// When the draw clip ends, ShowTestCallback runs and starts the RunRoscharchTest theater
		// script.
		mCallback = ShowTestCallback;
		ShowImage();
		
		// The message's callback is called at once, without waiting for the clip, so the caller's
		// script goes on while the card is drawn.
		parameters.mCallback();
	}

	public void ShowTestCallback()
	{
		CinematicsTheater.RunScript("RunRoscharchTest", null);
	}

	public void ShowImage()
	{
		IZonesManager.SetZoneVisibility("Dr Johnson_3", false);
		IZonesManager.SetZoneStatus("Dr Johnson_3", false);
		
        PsiquiatraAnimations.GetComponent<Renderer>().enabled = true;
        PsiquiatraAnimations.animationCompleteDelegate = CompleteDelegateShowImage;
		PsiquiatraAnimations.Play("PsiquiatraSacarImagen");
		
		SoundReference.Play("tarjetas", null);
	}
	
	void CompleteDelegateShowImage(tk2dAnimatedSprite sprite, int id)
	{
		// If no callback is pending, for example because an earlier completion already used it,
		// the handler returns and leaves the delegate assigned.
		if(mCallback == null)
			return;
		
		// The field is copied and nulled before the call, so the callback runs once and can store
		// a new mCallback without it being wiped.
		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback.Invoke();
		PsiquiatraAnimations.animationCompleteDelegate = null;
	}

	public void RunPsiquiatraShowsRorschach(MessageInfo.MessageParameters parameters)
	{
		mCallback = ShowTestCallback;
		ShowImage();
		
		parameters.mCallback();
	}

	public void FinishedCallback(bool cancelled)
	{
		InputManager.Pop();
		GameData.ChangeLevel(mNextLevel, true);
	}

	public void RunTakeAnotherImage(MessageInfo.MessageParameters parameters)
	{
		mvIsWriting = false;
		mCallback = parameters.mCallback;
		// Hands the camera back and fires the test's stored cinematic callback before the put-away
		// clip starts.
		roschachTest.ReturnMainCamera();

        PsiquiatraAnimations.animationCompleteDelegate = RunTakeAnotherImageCallback;
		PsiquiatraAnimations.Play("PsiquiatraSacarImagenInv");
	}
	
	public void RunTakeAnotherImageCallback(tk2dAnimatedSprite sprite, int id)
	{
		PsiquiatraAnimations.GetComponent<Renderer>().enabled = false;
		IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
		IZonesManager.SetZoneStatus("Dr Johnson_3", true);
		
		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback.Invoke();
		PsiquiatraAnimations.animationCompleteDelegate = null;

		// Checked after the card's callback has run. currentTest equals the image count only after
		// the last card; with five images it is 5 after the fifth PlayAnimationClass.
		if(roschachTest.IsLastIndex ()){
			// Which of the two events runs depends on whether the inventory holds object 367; only
			// the first path sets the finished flag and leads to FinishedCallback.
			if(Inventory.GetInstance().GotObject(367)){
				IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
				IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
				GameData.SetVariable("PisquiatraTerminadoTest_3");
				Persistence.GetEvent(701340).ExecuteActions(IEvent.EventMode.NORMAL, FinishedCallback);
			}else{
				Persistence.GetEvent (701341).ExecuteActions ();
			}
		}
	}

	public void RunDocWrites(MessageInfo.MessageParameters parameters)
	{
		mvIsWriting = true;
		mCallback = parameters.mCallback;
		roschachTest.ReturnMainCamera();
		// Moves currentTest back one, so the next PlayAnimationClass shows the same card again.
		roschachTest.RepeatTest();

		// The save button is hidden and a temporary input layer is pushed; RestartTest restores
		// both when the writing clip ends.
		mButtonSave.SetActive (false);
		InputManager.Push(InputManager.Layers.TEMP_UNBLOCK_WRITEANSWER);
		IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
		IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
		SpeakingEntityListener.SNewSpeaker((CharacterInterface)mPsyquiatrist);

		PsiquiatraAnimations.animationCompleteDelegate = RunDocWritesCallback;
		PsiquiatraAnimations.animationEventDelegate = RunDocWritesEvent;
		PsiquiatraAnimations.Play("PsiquiatraEscribir");
	}
	
	public void RunDocWritesEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "escribir")
		{
			SoundReference.Play("TOMAR NOTAS", null);
		}
	}
	
	public void RunDocWritesCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The end of the writing clip starts the teardown coroutine instead of calling back
		// directly.
		StartCoroutine("RestartTest");
	}
	
	IEnumerator RestartTest()
	{
		// Leaves drop mode, closes the inventory and action menu, and aborts running actions, so
		// no open UI or action carries over into the repeated card.
		if(Inventory.GetInstance().IsInDropMode()){
			Inventory.GetInstance().SetSceneDropObjectMode(false);
		}
		if(Inventory.IsOpen())
		{
			Inventory.CloseInventory(null);
		}
		if(ActionMenu.IsOpen())
		{
			ActionMenu.GetInstance().Close();
		}
		Cursor.GetCursor().RestoreTexture(); //Set to normal no action texture/cursor
		TextUI.sInstance.SetStatus(false, true); //Disable text UI instantly
		ActionManager.AbortRunningActions(IAction.SkipMode.CLICK);//Stops all running actions
		
		// Waits a tenth of a second before restoring input and the save button, then one more
		// frame before calling back.
		yield return new WaitForSeconds(0.10f);

		mButtonSave.SetActive (true);
		// Pops the layer pushed in RunDocWrites.
		InputManager.Pop ();
		PsiquiatraAnimations.GetComponent<Renderer>().enabled = false;
		IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
		IZonesManager.SetZoneStatus("Dr Johnson_3", true);
		
		yield return null;
		MultiplexedAnimation.Callback callback = mCallback;
		mCallback = null;
		callback.Invoke();
		PsiquiatraAnimations.animationCompleteDelegate = null;
		
	}
}
