using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton-style registry of every InteractiveZone in the scene; it routes clicks and inventory
/// drops and drives the aid markers.
/// </summary>
public class IZonesManager
{
	public static string kAIDString = "AIDEnabled";

	public static IZonesManager sInstance;

	public List<InteractiveZone> mInteractiveZones;

	private LayerMask mLayerMask;
	public bool mEnabled = true;
	public bool mIsAidActive = false;

	protected InteractiveZone mpLastInteractiveZoneUnderMouse = null;
	protected int mpLastDroppedObject = -1;
	protected bool mpIsAidAvailable = false;

	private InteractiveZone mvDelayedIzone;
	private InventoryObject mvDelayedInventoryObject;
	private int mvDelayedObjectIndex = -1;
	
	public static IZonesManager GetIZonesManager()
	{
		if(sInstance == null)
		{
			sInstance = new IZonesManager();
		}

		return sInstance;
	}

	public IZonesManager()
	{
		sInstance = this;

		// Raycasts use only the "IZone" layer, so a zone whose collider sits on another layer can
		// never be hit by a click or a drop.
		mLayerMask = 1 << LayerMask.NameToLayer( "IZone" );

		// First we try to find all the IZones on the scene and store them into an array
		mInteractiveZones = new List<InteractiveZone>();
		// Each zone found here gets Startup, but a zone added later through RegisterZone does not,
		// so that caller has to start it up.
		InteractiveZone[] allZones = UnityEngine.Object.FindSceneObjectsOfType( typeof( InteractiveZone ) ) as InteractiveZone[];
		for( int i = 0; i < allZones.Length; i++ )
		{
			mInteractiveZones.Add( allZones[ i ] );
			allZones[ i ].Startup();
		}

		// The aid button has no effect until something switches availability on.
		mpIsAidAvailable = GameConfiguration.GetBool( kAIDString );
	}

	public static void CleanHoverPhrases()
	{
		if(sInstance == null)
		{
			return;
		}

		for( int i = 0; i < sInstance.mInteractiveZones.Count; i++ )
		{
			sInstance.mInteractiveZones[ i ].ClearHover();
		}		
	}

	public void RegisterZone(InteractiveZone zone)
	{
		mInteractiveZones.Add( zone );
	}

	public void Update()
	{
		// The aid markers stay shown only while the aid option is on, the button is held and neither
		// the inventory nor the action menu is open; releasing the button or opening either menu
		// hides them.
		if( mpIsAidAvailable && InputManager.IsAidButtonDown() && !Inventory.IsOpen() && !ActionMenu.IsOpen() )
		{
			if( !mIsAidActive )
			{
				SetAidHelpers( true );
			}
		}
		else if( mIsAidActive )
		{
			SetAidHelpers( false );
		}

		if( mEnabled && InputManager.IsLeftButtonPressed( 100 ) )
		{
			InteractiveZone zone = IsZoneUnderMouse();
			if( zone != null )
			{
				// The cursor listener gets the click first. The zone acts on it or the verb menu
				// opens only when no listener took it, and if both decline, the click is left in
				// the input queue.
				if( !Cursor.GetCursor().SendEventToListener( zone ) && !ActionMenu.GetInstance().ClickZone( zone ) )
				{
					return;
				}
				else if( !InputManager.RemoveMouseButtonEvents( 100 ) )
				{
					// This is to avoid mouse events to fire again when
					// the zone changes the game state on LeftClickDown
					return;
				}
			}
		}
	}

	public void SetAidAvailability( bool status )
	{
		mpIsAidAvailable = status;
		if( !status && mIsAidActive )
		{
			SetAidHelpers( false );
		}
	}

	public void SetAidHelpers( bool status )
	{
		mIsAidActive = status;

		for( int i = 0; i < mInteractiveZones.Count; i++ )
		{
			mInteractiveZones[ i ].SetAidVisibility( status );
		}
	}

	public InteractiveZone IsZoneUnderMouse()
	{
		if( Camera.main == null )
		{
			return null;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay( InputManager.GetMousePosition3() );
		// The 100000 range just needs to reach past anything the camera sees; the first IZone
		// collider hit wins.
		if( Physics.Raycast( ray, out hit,100000, mLayerMask ) )
		{
			// This may be null when the hit object has the IZone layer but no InteractiveZone
			// component.
			mpLastInteractiveZoneUnderMouse = hit.transform.GetComponent<InteractiveZone>();
			return mpLastInteractiveZoneUnderMouse;
		}
		else
		{
			mpLastInteractiveZoneUnderMouse = null;
			return null;
		}
	}

	public static InteractiveZone GetLastInteractiveZoneUnderMouse()
	{
		if(sInstance == null)
		{
			return null;
		}

		return sInstance.mpLastInteractiveZoneUnderMouse;
	}

	public bool DropInventoryObject( InventoryObject inventoryObject, int objectIndex )
	{
		if( Camera.main == null )
		{
			return false;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay( InputManager.GetMousePosition3() );
		// The last dropped object is recorded before the raycast, so it changes even when the drop
		// misses every zone.
		mpLastDroppedObject = inventoryObject.GetInventoryIndex();
		if( Physics.Raycast( ray, out hit, 100000, mLayerMask ) )
		{
			InteractiveZone zone = hit.transform.GetComponent<InteractiveZone>();

			// This assumes every collider on the IZone layer carries an InteractiveZone; a null
			// zone here throws.
			if(!zone.mReactsToDroppedObject) 
			{
				return false;
			}

			// One shot button - dont need to show the inventory object over the zone.
			if( !Inventory.IsOpen() )
			{
				mvDelayedIzone = zone;
				mvDelayedInventoryObject = inventoryObject;
				mvDelayedObjectIndex = objectIndex;
		
				InputManager.Push( 1 );
				Inventory.GetInstance().HideInventorySmallIcon( HideInventoryIconCallback );
			}
			else
			{
				// Portals and PortalHelpers never get DropInventoryObject called, even when no
				// listener took the drop.
				if( !Cursor.GetCursor().SendDropEventToListener( zone, inventoryObject ) && 
				    zone.GetType() != typeof( Portal ) &&
				    zone.GetType() != typeof( PortalHelper ) )
				{
					zone.DropInventoryObject( inventoryObject, objectIndex );
				}
			}
			// True means a reactive zone was hit, not that the drop did anything.
			return true;
		}

		return false;
	}

	public void HideInventoryIconCallback()
	{
		// This Pop balances the Push in DropInventoryObject and must run exactly once per deferred
		// drop.
		InputManager.Pop();

		if( !Cursor.GetCursor().SendDropEventToListener( mvDelayedIzone, mvDelayedInventoryObject ) &&
		    mvDelayedIzone.GetType() != typeof( Portal ) &&
		    mvDelayedIzone.GetType() != typeof( PortalHelper ) )
		{
			mvDelayedIzone.DropInventoryObject( mvDelayedInventoryObject, mvDelayedObjectIndex );
		}

		// The deferred drop is cleared so a stray second callback has nothing stale to act on.
		mvDelayedIzone = null;
		mvDelayedInventoryObject = null;
		mvDelayedObjectIndex = -1;
	}

	public void SetDroppedObject( int index )
	{
		mpLastDroppedObject = index;
	}

	/// <summary>
	/// Matching ignores case. An exact ID match is preferred, and a substring match counts only for
	/// the NPC that DialogAction accepts. The list is walked from the end so RemoveAt does not
	/// shift entries still to be visited.
	/// </summary>
	public InteractiveZone GetZone( string id )
	{
		bool currentIsVisible = false;
		InteractiveZone foundZone = null;

		id = id.ToLower();
		for(int i = mInteractiveZones.Count - 1; i >= 0; --i) 
		{
			if( mInteractiveZones[ i ].mID.ToLower() == id ) {
				foundZone = BestActiveCandidate( foundZone , currentIsVisible, mInteractiveZones[ i ], id );
				if( foundZone != null )
				{
					currentIsVisible = BaseCamera.IsVisible( foundZone.transform.position );
				}
				else
				{
					// Remove null entries as we go
					mInteractiveZones.RemoveAt( i );
				}
			}
			else if( mInteractiveZones[ i ].mID.ToLower().Contains( id ) && DialogAction.IsCorrectNPC( mInteractiveZones[ i ] ) )
			{
				foundZone = BestActiveCandidate( foundZone , currentIsVisible, mInteractiveZones[ i ], id );
				// BestActiveCandidate always returns a non-null zone here because the candidate is
				// non-null.
				currentIsVisible = BaseCamera.IsVisible( foundZone.transform.position );
			}
		}

		return foundZone;
	}

	/// <summary>
	/// An active zone always beats an inactive one. Among two active zones, an exact-ID candidate
	/// wins; otherwise the current one stays if it is on screen. For example, with "door" searched,
	/// active "door_b" visible and active "door_a" not, "door_b" is kept.
	/// </summary>
	private static InteractiveZone BestActiveCandidate( InteractiveZone currentBest, bool currentIsVisible, InteractiveZone candidate, string searchString )
	{	
		if( currentBest == null || !currentBest.gameObject.activeInHierarchy )
		{
			// Candidate is the first active zone, return it
			return candidate;
		}
		else if( candidate == null || !candidate.gameObject.activeInHierarchy )
		{
			// Candidate is not active, return the currentBest as it is active
			return currentBest;
		}

		// Both current and candiate are active

		// Check if candidate has the same name. In that case
		// it's the best choice.
		if( candidate.mID.ToLower() == searchString )
		{
			return candidate;
		}

		// The previous was active and it's not the best fit, but it's visible,
		// so it has priority in this case to get disabled
		if( currentIsVisible )
		{
			return currentBest;
		}

		// current is not visible, hence the candidate is better
		return candidate;
	}

	public static void SetZoneVisibility( string id, bool visibility )
	{
		// sInstance must already exist, or this throws. When no zone matches, only the saved value
		// is written, so the change applies when a zone with that ID next loads.
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZoneVisibility( id, visibility );
			return;
		}

		zone.SetVisibility( visibility );
	}

	public static void SetZonePosition( string id, Vector3 position )
	{
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZonePosition( id, position );
			return;
		}

		zone.SetPosition( position );
	}

	public static void SetZoneSprite( string id, int spriteID )
	{
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZoneSprite( id, spriteID );
			return;
		}

		zone.SetSprite( spriteID );
	}

	public static void SetZoneAnimation( string id, int clipID )
	{
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZoneAnimation( id, clipID );
			return;
		}

		zone.SetAnimation( clipID );
	}
	
	public static void SetZoneAnimation( string id, string clipName )
	{
		// Clip names cannot be stored, so a missing zone leaves the save untouched.
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			return;
		}
		
		zone.SetAnimation( clipName );
	}

	public static void SetZoneStatus( string id, bool status )
	{
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZoneStatus( id, status );
			return;
		}
		
		zone.SetStatus( status );
	}

	public static void SetZoneExtraParameter( string id, string extraParameter )
	{
		InteractiveZone zone = sInstance.GetZone( id );
		if( zone == null )
		{
			InteractiveZone.SetZoneExtraParameter( id, extraParameter );
			return;
		}
		
		zone.SetExtraParameter( extraParameter );
	}

	public static int GetLastDroppedObject()
	{
		if(sInstance == null)
		{
			return -1;
		}

		return sInstance.mpLastDroppedObject;
	}
}
