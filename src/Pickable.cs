using UnityEngine;

/// <summary>
/// Zone of an object the player can pick up. Using it walks the player to the pick position
/// (when mGoToPick), plays the pick-up, and then GetPickedUp takes the object: the zone hides
/// and/or disables itself, the object goes to the inventory and the pick-up sound plays (the
/// named sound, "Coger" when none is named). Other verbs run the zone's events.
/// </summary>
public class Pickable : InteractiveZone
{
	public int mObjectID = -1;
	public bool mDisappearsOnPickUp = true;
	public bool mDisablesOnPickUp = true;
	public string mPickUpAudioClip = string.Empty;
	public CharacterAnimationManager.EventMode mPickUpAnimation = CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP;

	private bool mvPickingUp = false;

	public override bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		if (!mStatus)
		{
			return false;
		}

		if (eventMode == IEvent.EventMode.USE)
		{
			GeneratePickupActions();
			return true;
		}

		return base.LeftClickDown(eventMode);
	}

	/// <summary>
	/// Using the object always picks it up, whatever its events answer.
	/// </summary>
	public override int GetPossibleActions(int droppedObject = -1)
	{
		return base.GetPossibleActions(droppedObject) | (int)IZoneBase.Actions.USE;
	}

	protected void GeneratePickupActions()
	{
		mvPickingUp = true;

		if (mGoToPick)
		{
			CharacterController2D.GetCharacter().ForceDestination(mGoToPickPosition, false, true, PickPositionReached);
		}
		else
		{
			PickPositionReached(false);
		}
	}

	private void PickPositionReached(bool cancelled)
	{
		if (cancelled)
		{
			FinishedEvent(false);
			return;
		}

		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().PickUp(mPickUpAnimation, PickedUp);
	}

	private void PickedUp()
	{
		GetPickedUp();
		FinishedEvent(true);
	}

	public virtual void GetPickedUp()
	{
		if (mDisappearsOnPickUp)
		{
			IZonesManager.SetZoneVisibility(mID, false);
		}

		if (mDisablesOnPickUp)
		{
			IZonesManager.SetZoneStatus(mID, false);
		}

		if (mObjectID >= 0)
		{
			Inventory.GetInstance().CarryObject(mObjectID);
		}

		if (mPickUpAudioClip.Length == 0)
		{
			SoundReference.Play("Coger");
		}
		else
		{
			SoundReference.Play(mPickUpAudioClip);
		}
	}

	/// <summary>
	/// End of a pick-up or of an event run for this zone: the player gets control back if the
	/// pick-up took it.
	/// </summary>
	public void FinishedEvent(bool result)
	{
		if (!mvPickingUp)
		{
			return;
		}

		mvPickingUp = false;
		CharacterController2D.GetCharacter().SetStatus(true);
	}
}
