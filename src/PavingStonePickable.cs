using UnityEngine;

/// <summary>
/// Paving stone that hides a wok, pan or pot; looking reports what it holds, and using it picks the
/// item up unless a game flag forbids it.
/// </summary>
public class PavingStonePickable : Pickable
{
	public int mStoneNumber = 0;
	public PavingStoneZone mStone = null;

	public const int mWokLookEvent = 38;
	public const int mPanLookEvent = 37;
	public const int mPotLookEvent = 39;
	public const int mTalkEvent = 40;
	public const int mCannotPickupEvent = 41;

	public override void Startup()
	{
		base.Startup ();
		//if the hole is finished, we don't need to be in the scene
		if( GameData.IsSetVariable("AgujeroCompletado_6"))
		{
			IZonesManager.SetZoneStatus( mStone.mID, false );
			IZonesManager.SetZoneVisibility( mStone.mID , false);
			IZonesManager.SetZoneStatus( mID, false );
			IZonesManager.SetZoneVisibility( mID , false);
		}
	}

	//get the list of the interactions that can be applied onto this zone
	public override int GetPossibleActions( int droppedObject )
	{
		int aPossible = 0;
		
		//this zone has a talk action (put the hands out to catch the item)
		aPossible |= (int)IZoneBase.Actions.TALK;
		//this zone can "look" into the recipient
		aPossible |= (int)IZoneBase.Actions.LOOK;
		
		//and to grab the item
		aPossible |= (int)IZoneBase.Actions.USE;
		//no dragging : it mustn't be moved around
		return( aPossible );
	}
	
	public override bool LeftClickDown( IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		MobileFeedback.ShowFeedback(eventMode,GetHoverPhrase());
		if( eventMode == IEvent.EventMode.USE )
		{
			// After this flag is set the item can no longer be taken and the refusal event runs
			// instead.
			if( GameData.IsSetVariable("EscupitajosTestGanado_6") )
			{
				// FinishedEvent is set as the event's secondary callback before it runs so it is
				// called when the event ends.
				Persistence.GetEvent(mCannotPickupEvent).mSecondaryCallback = FinishedEvent;
				Persistence.GetEvent(mCannotPickupEvent).ExecuteActions(IEvent.EventMode.USE,this);
			}
			else
			{
				GeneratePickupActions();
			}
			return true;
		}
		if(  eventMode == IEvent.EventMode.TALK )
		{
			Persistence.GetEvent(mTalkEvent).mSecondaryCallback = FinishedEvent;
			Persistence.GetEvent(mTalkEvent).ExecuteActions(IEvent.EventMode.TALK,this);
			
		}
		else if( eventMode == IEvent.EventMode.LOOK )
		{
			// Look events differ by content; an empty stone has no case and nothing runs.
			switch( mStone.mContainsObject )
			{
			case PavingStoneZone.ContainedObjects.Pan:
				Persistence.GetEvent(mPanLookEvent).mSecondaryCallback = FinishedEvent;
				Persistence.GetEvent(mPanLookEvent).ExecuteActions(IEvent.EventMode.LOOK,this);
				break;
			case PavingStoneZone.ContainedObjects.Pot:
				Persistence.GetEvent(mPotLookEvent).mSecondaryCallback = FinishedEvent;
				Persistence.GetEvent(mPotLookEvent).ExecuteActions(IEvent.EventMode.LOOK,this);
				break;
			case PavingStoneZone.ContainedObjects.Wok:
				Persistence.GetEvent(mWokLookEvent).mSecondaryCallback = FinishedEvent;
				Persistence.GetEvent(mWokLookEvent).ExecuteActions(IEvent.EventMode.LOOK,this);
				break;
			}
		}
		return true;
	}

	public override void GetPickedUp()
	{
		base.GetPickedUp();

		// Saving 0 marks this stone as empty so the item does not return on reload.
		SaveGameManager.SetInt("PavingStone_"+mStoneNumber,0);
		mStone.mContainsObject = PavingStoneZone.ContainedObjects.Nothing;
	}
	
	//if a recipient is dropped on the hole in the floor, the hover should be remove (it has no clear meaning)
	public void DropRecipient( PavingStoneZone.ContainedObjects co )
	{
		ClearHover();
	}

}
