/*
 * Runs the prison-arrival cinematic steps. Each step is entered through a message handler that
 * gets MessageParameters and must in the end invoke its mCallback. RunEnterPrison and
 * PrepareRandalBed invoke it at once. RunRandalWakeUp hides the player, plays the
 * mRandalSaltaLitera clip and leaves the callback to the clip-complete handler through the shared
 * mvCallback field. SetMondayAndInventory is shared by RunEnterPrison and
 * ExecuteMondayAndInventory; it empties the inventory and then carries the one object given by
 * mMeasureTapeInventoryObjectID.
 */
using UnityEngine;

public class EnterPrison : MonoBehaviour 
{	
	public int			    mMeasureTapeInventoryObjectID = 0;
	public string		    mRandalSaltaLiteraAnimationName = string.Empty;
	public tk2dAnimatedSprite mRandalSaltaLitera = null;
	
	/// <summary>
	/// Holds the callback of the sequence in progress. Each method that stores here overwrites the
	/// previous value, so only one deferred sequence should run at a time per component.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback = null;
	
	public void 			RunEnterPrison ( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;

		GameData.SetMondayNumber(6);

		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalSaltaLitera.gameObject.SetActive(true);
		mRandalSaltaLitera.GetComponent<Renderer>().enabled = true;
		SetMondayAndInventory();
		Camera2D.sInstance.SwitchToCinematic();
		Camera2D.sInstance.ForcePosition(new Vector3(1404.3f, 0.0f, -10), 0f, 10000);
		
		CharacterController2D.GetCharacter().SetPosition(new Vector3(1478.957f,-50.02118f,0));
		
		// Invoked synchronously because nothing here waits, so the next step starts with the
		// player hidden and the bed sprite showing.
		mvCallback();
	}

	public void 			PrepareRandalBed( MessageInfo.MessageParameters parameters )
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalSaltaLitera.gameObject.SetActive(true);
		mRandalSaltaLitera.GetComponent<Renderer>().enabled = true;
		
		parameters.mCallback();
	}

	public void 			RunRandalWakeUp( MessageInfo.MessageParameters parameters )
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalSaltaLitera.gameObject.SetActive(true);
		mRandalSaltaLitera.GetComponent<Renderer>().enabled = true;
		
		Camera2D.sInstance.SwitchToCinematic();
		Camera2D.sInstance.ForcePosition(new Vector3(1404.3f, 0.0f, -10), 0f, 10000);
		CharacterController2D.GetCharacter().SetPosition(new Vector3(1478.957f,-50.02118f,0));

		// Stored so RandalSaltaLiteraAnimationEndCallback can resume the sequence once the clip
		// finishes.
		mvCallback = parameters.mCallback;

		mRandalSaltaLitera.animationEventDelegate     		= new tk2dAnimatedSprite.AnimationEventDelegate(RandalSaltaLiteraAnimationEventCallback);
		mRandalSaltaLitera.animationCompleteDelegate  		= new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalSaltaLiteraAnimationEndCallback);
		mRandalSaltaLitera.Play(mRandalSaltaLiteraAnimationName);
	}

	public void RandalSaltaLiteraAnimationEventCallback(	tk2dAnimatedSprite sprite,
															tk2dSpriteAnimationClip clip,
															tk2dSpriteAnimationFrame frame,
															int id)
	{
		if ( frame.eventInfo.Equals("saltoLitera") ) {
			SoundReference.Play("RandalSaltaLitera");
		}
		else if ( frame.eventInfo.Equals("tocaSuelo") ) {
			SoundReference.Play("RandalCaeSueloLitera");
		}
	}
	
	public void RandalSaltaLiteraAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalSaltaLitera.GetComponent<Renderer>().enabled = false;
		mRandalSaltaLitera.animationCompleteDelegate  = null;
		mRandalSaltaLitera.gameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		// This is the same position used when the sequence began, so the re-enabled player is
		// placed in the same spot.
		CharacterController2D.GetCharacter().SetPosition(new Vector3(1478.957f,-50.02118f,0));

		mvCallback();
	}

	public void	ExecuteMondayAndInventory( MessageInfo.MessageParameters parameters )
	{
		SetMondayAndInventory();
		parameters.mCallback();
	}
	
	protected void SetMondayAndInventory()
	{	Debug.Log("Monday 6");
		GameData.SetMondayNumber(6);
		Inventory lInventory = Inventory.GetInstance();
		
		// Notifications stay off while the inventory is emptied and the tape is added, then they
		// are turned back on.
		Inventory.GetInstance().SetNotificationStatus(false);
		Inventory.EmptyInventory();
		
		lInventory.CarryObject( mMeasureTapeInventoryObjectID );
		Inventory.GetInstance().SetNotificationStatus(true);
	}
}
