/*
 * A Pickable that, when taken, hides or disables its zone as set, gives the Inventory a newspaper
 * with mMonday, and plays a sound.
 */
using UnityEngine;

public class NewspaperPickable : Pickable 
{
	public int mMonday = 0;

	public override void GetPickedUp()
	{
		if( mDisappearsOnPickUp )
		{
			IZonesManager.SetZoneVisibility( mID , false);
		}
		if( mDisablesOnPickUp )
		{
			IZonesManager.SetZoneStatus( mID , false);
		}

		Inventory.GetInstance().CarryNewsPaper(mMonday);

		// An empty clip name falls back to a fixed sound name.
		if( mPickUpAudioClip.Length == 0 )
		{
			SoundReference.Play("Coger");
		}
		else
		{
			SoundReference.Play(mPickUpAudioClip);
		}
	}
}
