/*
 * Drives one clickable scene zone: it finds its sprite, renderer and collider, restores saved
 * state, places an aid marker, and runs the zone's events when clicked or when an inventory item
 * is dropped on it. IZonesManager's constructor calls Startup on each zone it finds in the scene.
 * Most setters change the live object and also write a key named after mID with a suffix ("_sta",
 * "_vis", "_pos", "_spr", "_ani", "_ext") into SaveGameManager, and the static getters read those
 * keys back. Startup has to run first, because the setters rely on the component references it
 * fills in.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class InteractiveZone : MonoBehaviour
{
	public delegate void AnimationEndCallback();
	public delegate void MoveEndCallback();

	public static string kBaseAidGizmo = "BasicZoneGizmo";
	public static string kDoorAidGizmo = "DoorGizmo";

	public bool mStatus = true;
	public bool mVisibility = true;
	public string mID = "Dummy";
	public bool mReactsToDroppedObject = true;
	public string mExtraParameter = string.Empty;
	public int[] mEventsID;
	public int mHoverPhrase = 0;
	public bool mRaiseSpeakerEvent = false;

	public Vector3 mObjectCenter = Vector3.zero;
	public bool mOverrideObjectCenter = false;

	public bool mGoToLook = true;
	public Vector3 mGoToLookPosition = Vector3.zero;
	public bool mOverrideLookDirection = false;
	public bool mGoToPick = true;
	public Vector3 mGoToPickPosition = Vector3.zero;
	public bool mOverridePickDirection = false;

	public bool mPlaySpriteAnimation = false;

	public bool mGoToTalk = false;
	public bool mOverrideTalkDirection = true;
	public Vector3 mTalkPosition = Vector3.zero;

	public bool mGoToDrop = false;
	public bool mShowAid = true;
	public Vector3 mAidOffset = Vector3.zero;
	public bool mUseColliderForAid = true;

	public bool mNoSprite = false;
	public string mDisabledGameObjectString;
	public GameObject mDisabledGameObject = null;
	protected Transform mpAidTransform;

	/// <summary>
	/// The first read with no object yet and a non-empty mDisabledGameObjectString instantiates the
	/// object through RamResourcesLoader and parents it under this zone. Later reads return the
	/// stored object.
	/// </summary>
	public GameObject DisabledGameObject
	{
		get
		{
			if (mDisabledGameObject == null && !string.IsNullOrEmpty(mDisabledGameObjectString))
			{
				mDisabledGameObject = RamResourcesLoader.Instantiate(mDisabledGameObjectString);
				mDisabledGameObject.transform.parent = transform;
			}

			return mDisabledGameObject;
		}
	}

	/// <summary>
	/// SetRenderers reads this only when no single renderer was found. It then switches
	/// DisabledGameObject on or off around the loop over all child mesh renderers, so
	/// DisabledGameObject must exist whenever this is true.
	/// </summary>
	public bool mMultipleDisabled = false;

	protected tk2dAnimatedSprite mSprite;
	protected Renderer mvRenderer;
	protected AnimationEndCallback mvAnimationEndCallback;
	protected Collider mvCollider;

	private string mvHoverString = string.Empty;

	/// <summary>
	/// Bundles MoveTo's arguments, because the coroutine is started by name with a single argument.
	/// </summary>
	public struct MoveParameters
	{
		public Vector3 end;
		public float time;
		public MoveEndCallback callback;
	}


	/// <summary>
	/// The sprite is searched on this object, then on the parent, then on the children. The
	/// renderer comes from DisabledGameObject when there is one, and otherwise from this object or
	/// its parent. When mNoSprite is set, neither the sprite nor the renderer is looked up.
	/// </summary>
	public virtual void Startup()
	{
		if( !mNoSprite )
		{
			mSprite = GetComponent< tk2dAnimatedSprite >();
			if( mSprite == null && transform.parent != null )
			{
				mSprite = transform.parent.GetComponent< tk2dAnimatedSprite >();
			}

			if( mSprite == null )
			{
				mSprite = GetComponentInChildren< tk2dAnimatedSprite >();
			}

			// Reading DisabledGameObject here may create it. It is switched on only long enough to
			// fetch its Renderer and is left inactive.
			if( DisabledGameObject != null )
			{
				DisabledGameObject.SetActive(true);
				mvRenderer = DisabledGameObject.GetComponent<Renderer>();
				DisabledGameObject.SetActive(false);
			}
			else
			{
				mvRenderer = GetComponent< Renderer >();
				if( mvRenderer == null && transform.parent != null )
				{
					mvRenderer = transform.parent.GetComponent< Renderer >();
				}

				// A child MeshRenderer is taken only when there are zero or one of them. With
				// several, mvRenderer stays null and SetRenderers switches them all instead.
				if( mvRenderer == null && GetComponentsInChildren< MeshRenderer >().Length <= 1 )
				{
					mvRenderer = gameObject.GetComponentInChildren< MeshRenderer >();
				}
			}
		}

		mvCollider = GetComponent< Collider >();
		if( mvCollider == null && transform.parent != null )
		{
			mvCollider = transform.parent.GetComponent< Collider >();
		}
		if( mvCollider == null )
		{
			mvCollider = GetComponentInChildren< Collider >();
		}

		// Saved state is restored before SetVisibility, so SetVisibility applies the restored
		// flag. AidPositioning calls inside ReadPersistenceString return early because the aid
		// does not exist yet. LoadAid, which runs next, places the aid at the restored position.
		ReadPersistenceString();
		SetVisibility( mVisibility );

		if( mShowAid )
		{
			LoadAid();
		}
	}

	/// <summary>
	/// A Portal gets the door gizmo, rotated about z by its mCursorRotation, and every other zone
	/// gets the basic gizmo. The gizmo's renderer starts disabled, so the aid stays hidden until
	/// SetAidVisibility(true).
	/// </summary>
	public virtual void LoadAid()
	{
		if( GetType() == typeof( Portal ) )
		{
			mpAidTransform = (Transform)Instantiate( Resources.Load( kDoorAidGizmo, typeof( Transform ) ) );
			mpAidTransform.rotation = Quaternion.Euler( 0, 0, ((Portal)this).mCursorRotation );
		}
		else
		{
			mpAidTransform = (Transform)Instantiate( Resources.Load( kBaseAidGizmo, typeof( Transform ) ) );
		}
		mpAidTransform.name = mpAidTransform.name + "_" + name + "_" + mID;

		mpAidTransform.GetComponent< Renderer >().enabled = false;
		AidPositioning();
	}
					
	public virtual void AidPositioning()
	{			
		if( mpAidTransform == null )
		{
			return;
		}

		// For example, with a collider whose center is (100,50,0) and an offset of (0,20,0), the
		// aid lands at (100,70,15). Only a collider on this object counts here; a collider found
		// on the parent or a child does not.
		Vector3 aidPos = transform.position + mAidOffset;

		if( GetComponent< Collider >() != null && mUseColliderForAid )
		{
			aidPos = GetComponent< Collider >().bounds.center + mAidOffset;
		}

		aidPos.z = 15;
		mpAidTransform.position = aidPos;
	}

	/// <summary>
	/// A disabled collider is no longer hit by Physics.Raycast, so IZonesManager's click and drop
	/// raycasts pass through the zone. Disabling also hides the aid, but enabling does not show it
	/// again.
	/// </summary>
	public virtual void SetStatus( bool enable ) 
	{
		mStatus = enable;
		SetZoneStatus( mID, enable );
		if( mvCollider != null )
		{
			mvCollider.enabled = enable;
		}

		if( !enable )
		{
			SetAidVisibility( false );
		}
	}

	public virtual bool GetStatus()
	{
		return mStatus;
	}

	public virtual bool GetVisibility()
	{
		return mVisibility;
	}

	public virtual void SetVisibility( bool visible )
	{
		mVisibility = visible;
		SetZoneVisibility( mID, visible );
		SetRenderers( visible );
	}

	/// <summary>
	/// DisabledGameObject is activated before its renderer is enabled and deactivated after the
	/// renderer is disabled. Without mvRenderer, all child MeshRenderers are switched, or those
	/// under the parent when the zone has none of its own.
	/// </summary>
	public virtual void SetRenderers( bool visible )
	{
		if (mvRenderer != null) 
		{
			if (visible && DisabledGameObject != null)
			{
				DisabledGameObject.SetActive(visible);
			}
			
			mvRenderer.enabled = visible;
			
			if (!visible && DisabledGameObject != null)
			{
				DisabledGameObject.SetActive(visible);
			}
		} 
		else if( !mNoSprite ) 
		{
			if( visible && mMultipleDisabled )
			{
				DisabledGameObject.SetActive( visible );
			}

			MeshRenderer[] renderers = GetComponentsInChildren< MeshRenderer >();
			if(renderers.Length == 0 && transform.parent != null)
			{
				renderers = transform.parent.GetComponentsInChildren<MeshRenderer>();
			}

			for( int i = 0; i < renderers.Length; i++ )
			{
				renderers[ i ].enabled = visible;
			}

			if( !visible && mMultipleDisabled )
			{
				DisabledGameObject.SetActive( visible );
			}
		}

		if( !visible )
		{
			SetAidVisibility( false );
		}
	}

	public virtual void SetSprite( int spriteID )
	{
		if( mSprite == null )
		{
			return;
		}

		mSprite.SetSprite( spriteID );
		SetZoneSprite( mID, spriteID );
	}

	public virtual void SetAnimation( string clipName, AnimationEndCallback callback = null, string childAnimationTarget = null )
	{
		SetAnimation( mSprite.GetClipIdByName( clipName ), callback, childAnimationTarget );
	}

	/// <summary>
	/// When childAnimationTarget names a direct child that has a sprite, the clip plays there and
	/// is not saved. A named child without a sprite falls back to mSprite. Clip ids of -1 or less
	/// do nothing. With no callback, the stored callback is cleared, but a delegate already hooked
	/// on the sprite stays in place and then invokes nothing.
	/// </summary>
	public virtual void SetAnimation( int clipID, AnimationEndCallback callback = null, string childAnimationTarget = null )
	{
		bool local = false;
		tk2dAnimatedSprite sprite = mSprite;
		if (childAnimationTarget != null)
		{
			foreach (Transform child in transform)
			{
				if (child.name == childAnimationTarget)
				{
					if (child.GetComponent<tk2dAnimatedSprite>())
					{
						local = true;
						sprite = child.GetComponent<tk2dAnimatedSprite>();
					}
					break;
				}
			}
		}

		if( sprite == null || clipID <= -1 )
		{
			return;
		}

		sprite.Play( clipID );
		if (!local)
		{
			SetZoneAnimation( mID, clipID );
		}
		
		if (callback != null)
		{
			mvAnimationEndCallback = callback;
			sprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate( AnimationCompleteDelegate );
		}
		else
		{
			mvAnimationEndCallback = null;
		}
	}
	
	public void AnimationCompleteDelegate( tk2dAnimatedSprite sprite, int id )
	{
		if (mvAnimationEndCallback != null)
		{
			mvAnimationEndCallback.Invoke();
		}
	}
	
	public virtual void SetPosition( Vector3 position )
	{
		transform.position = position;
		AidPositioning();
		SetZonePosition( mID, position );
	}

	public virtual void SetExtraParameter( string extra )
	{
		mExtraParameter = extra;
	}

	/// <summary>
	/// The end position is saved before the move starts, so a save taken mid-move already holds the
	/// destination. The aid is positioned from the current transform, and MoveTimed does not move
	/// it again.
	/// </summary>
	public virtual void MoveTo( Vector3 end, float time, MoveEndCallback callback = null )
	{
		MoveParameters parameters =  new MoveParameters();
		parameters.end = end;
		parameters.time = time;
		parameters.callback = callback;
		
		SetZonePosition( mID, end );
		AidPositioning();
		
		StartCoroutine( "MoveTimed", parameters );
	}

	/// <summary>
	/// The zone moves at constant speed: for a distance of 200 over 2 seconds, speed is 100 per
	/// second, so after 0.5 seconds it is 50 units along. Once the elapsed time passes the
	/// duration, the zone snaps exactly to the end point and then the callback runs.
	/// </summary>
	IEnumerator MoveTimed( MoveParameters parameters )
	{
		Vector3 initialPosition = transform.position;

		float speed = Vector3.Distance( initialPosition, parameters.end ) / parameters.time;
		float startTime = Time.time;

		Vector3 direction = ( parameters.end - initialPosition ).normalized;
		while( Time.time - startTime <= parameters.time )
		{
			transform.position = initialPosition + direction * speed * (Time.time - startTime);
			yield return null;
		}

		transform.position = parameters.end;
		
		if( parameters.callback != null )
		{
			parameters.callback.Invoke();
		}
	}

	public virtual bool CheckExtraParameter( string extra )
	{
		return false;
	}

	/// <summary>
	/// A disabled zone ignores clicks. Events are tried in mEventsID order until one reports that
	/// it ran; missing events are skipped silently. The speaker event fires only in LOOK mode, and
	/// feedback uses the hover phrase only when an event handled the click.
	/// </summary>
	public virtual bool LeftClickDown( IEvent.EventMode eventMode = IEvent.EventMode.NORMAL )
	{
		if( !mStatus )
		{
			return false;
		}
		
		bool ret = false;
		{
			for (int i = 0; i < mEventsID.Length && ret == false; i++)
			{
				IEvent e = Persistence.GetEvent( mEventsID[ i ] );
				if ( e == null ) 
				{
					continue;
				}

				ret = e.ExecuteActions( eventMode, this );
				if( ret && mRaiseSpeakerEvent && eventMode == IEvent.EventMode.LOOK )
				{
					SpeakingEntityListener.SNewSpeaker( transform );
				}
			}
		}

		if( ret )
		{
			MobileFeedback.ShowFeedback( eventMode, GetHoverPhrase() );
		}

		return ret;
	}
	
	public virtual bool RightClickDown()
	{
		return false;
	}

	/// <summary>
	/// Events run in DROP mode, and missing ones are logged. If none handles the drop, a refusal
	/// line is spoken. The NPC text is chosen only when the runtime type is exactly NPC. A text id
	/// above -1 also counts as handled.
	/// </summary>
	public virtual bool DropInventoryObject( InventoryObject inventoryObject, int objectIndex )
	{
		if( !mStatus )
		{
			return false;
		}

		bool ret = false;
		IEvent e = null;
		for( int i = 0; i < mEventsID.Length && !ret; i++ )
		{
			e = Persistence.GetEvent( mEventsID[ i ] );
			if( e == null )
			{
				Debug.LogError( "Event " + mEventsID[ i ] + " not found.");
				continue;
			}
			ret = e.ExecuteActions( IEvent.EventMode.DROP, this );
		}

		if( !ret )
		{
			long textID = -1;
			if(GetType() == typeof(NPC))
			{
				// objectIndex indexes Inventory's mInventoryObjects list, not the event list.
				textID = Inventory.GetInstance().mInventoryObjects[ objectIndex ].mDropNPCNotAllowedText;
			}
			else
			{
				textID = Inventory.GetInstance().mInventoryObjects[ objectIndex ].mDropNotAllowedText;
			}

			if( textID > -1 )
			{
				CharacterController2D.sInstance.SayPhrase( textID );
				ret = true;
			}
		}

		return ret;
	}

	/// <summary>
	/// mask starts with all bits set, so the AND below leaves actionsMask unchanged. An event whose
	/// mask has bit 16 ends the scan and adds none of its own bits. Example: masks 3, 4, 17, 8 give
	/// 3, then 7, then a stop, so the result is 7.
	/// </summary>
	public virtual int GetPossibleActions( int droppedObject = -1 )
	{
		int eventActions = 0;

		int mask = 0;
		mask = ~mask;

		foreach (int i in mEventsID) {
			IEvent e = Persistence.GetEvent (i);
			if (e == null)
				continue;

			int actionsMask = e.GetActionsMask (droppedObject);
			if ((actionsMask & 16) != 0) 
			{
				mask |= actionsMask;
				break;
			}

			actionsMask &= mask;
			eventActions |= actionsMask;
		}
			
		return eventActions;
	}

	/// <summary>
	/// An empty string counts as not cached, so the lookup is repeated on every call until it
	/// returns text. IZonesManager.CleanHoverPhrases calls ClearHover on each registered zone to
	/// force a reload.
	/// </summary>
	public virtual string GetHoverPhrase()
	{
		if( mvHoverString.Length == 0 )
		{
			mvHoverString = HoverTextReader.GetHoverPhrase( mHoverPhrase );
			if( mvHoverString.Length == 0 )
			{
				mvHoverString = string.Empty;
			}
		}

		return mvHoverString;
	}

	public void ClearHover()
	{
		mvHoverString = string.Empty;
	}
		
	public virtual void SetAidVisibility( bool status )
	{
		if( !mShowAid || mpAidTransform == null )
		{
			return;
		}

		// This parses as (status && (disabled || hidden)) || inactive. Showing needs an enabled,
		// visible zone, and no change at all happens while the GameObject itself is inactive.
		if(  status && ( !GetStatus() || !mVisibility ) || !gameObject.activeSelf )
		{
			return;
		}
	
		mpAidTransform.GetComponent< Renderer >().enabled = status;
	}

	public virtual void SetAidPosition( Vector3 position )
	{
		if( mpAidTransform == null )
		{
			return;
		}

		mpAidTransform.transform.position = position;
	}

	/// <summary>
	/// For each key: if it is missing, the current value is written as the saved default; if it
	/// exists, the setter applies it, which rewrites the same key.
	/// </summary>
	public virtual void ReadPersistenceString()
	{
		// Update status from global list
		if (!SaveGameManager.ContainsKey( mID + "_sta" ))
		{
			SetZoneStatus( mID, mStatus );
		}
		else
		{
			SetStatus( GetZoneStatus( mID ));
		}
		
		// Update visibility from global list
		if (!SaveGameManager.ContainsKey( mID + "_vis" ))
		{
			SetZoneVisibility( mID, mVisibility );
		}
		else
		{
			SetVisibility( GetZoneVisibility( mID ) );
		}
		
		// Update position from global list
		if (!SaveGameManager.ContainsKey( mID + "_pos" ))
		{
			SetZonePosition( mID, transform.position );
			AidPositioning();
		}
		else
		{
			SetPosition( GetZonePosition( mID ));
		}

		// Update extra parameter from global list
		if (!SaveGameManager.ContainsKey( mID + "_ext" ))
		{
			SetZoneExtraParameter( mID, mExtraParameter );
		}
		else
		{
			SetExtraParameter( GetZoneExtraParameter( mID ) );
		}
		
		if( mSprite != null )
		{
			// Update sprite from global list
			if (mSprite.CurrentSprite != null && !SaveGameManager.ContainsKey( mID + "_spr" ))
			{
				// With no current sprite or an existing saved key, SetSprite receives the saved
				// id, or -1 when there is none.
				SetZoneSprite( mID, mSprite.GetSpriteIdByName( mSprite.CurrentSprite.name ) );
			}
			else
			{
				SetSprite( GetZoneSprite( mID ));
			}
			
			// Update animation from global list
			if ( mSprite.clipId > -1  && !SaveGameManager.ContainsKey( mID + "_ani" ) )
			{
				// A saved clip is replayed only when mPlaySpriteAnimation is set; a -1 clip is
				// ignored by SetAnimation.
				SetZoneAnimation( mID, mSprite.clipId );
			}
			else if( mPlaySpriteAnimation )
			{
				SetAnimation( GetZoneAnimation( mID ) );
			}
		}
	}
	
	public static void SetZoneVisibility( string id, bool visibility )
	{
		SaveGameManager.SetBool( id + "_vis", visibility );
	}

	public static void SetZonePosition( string id, Vector3 position )
	{
		SaveGameManager.SetVector3( id + "_pos", position );
	}

	public static void SetZoneSprite( string id, int spriteID )
	{
		SaveGameManager.SetInt( id + "_spr", spriteID );
	}

	public static void SetZoneAnimation( string id, int clipId )
	{
		SaveGameManager.SetInt( id + "_ani", clipId );
	}

	public static void SetZoneStatus( string id, bool status )
	{
		SaveGameManager.SetBool( id + "_sta", status );
	}

	public static void SetZoneExtraParameter( string id, string parameter )
	{
		SaveGameManager.SetString( id + "_ext", parameter );
	}

	public static bool GetZoneVisibility( string id )
	{
		return SaveGameManager.GetBool( id + "_vis" );
	}

	public static Vector3 GetZonePosition( string id )
	{
		return SaveGameManager.GetVector3( id + "_pos" );
	}

	/// <summary>
	/// -1 is returned when nothing is saved, and SetSprite and SetAnimation treat it as no sprite
	/// or clip.
	/// </summary>
	public static int GetZoneSprite( string id )
	{
		return SaveGameManager.GetInt( id + "_spr", -1 );
	}

	public static int GetZoneAnimation( string id )
	{
		return SaveGameManager.GetInt( id + "_ani", -1 );
	}

	public static bool GetZoneStatus( string id )
	{
		return SaveGameManager.GetBool( id + "_sta" );
	}

	public static string GetZoneExtraParameter( string id )
	{
		return SaveGameManager.GetString( id + "_ext" );
	}

	void OnDrawGizmosSelected()
	{
		// Display the go to look sphere.
		Vector3 spherePos = mGoToLookPosition;
		spherePos.z = transform.position.z;
		// In the editor view, the z of each position is used as the sphere radius, with 20 when z
		// is zero or less. The sphere is drawn at the zone's own depth.
		if( mGoToLookPosition.z > 0 )
		{
			Gizmos.DrawWireSphere( spherePos, mGoToLookPosition.z );
		}
		else
		{
			Gizmos.DrawWireSphere( spherePos, 20.0f );
		}

		// Display the go to pick sphere.
		Gizmos.color = Color.yellow;
		spherePos = mGoToPickPosition;
		spherePos.z = transform.position.z;
		if( mGoToPickPosition.z > 0 )
		{
			Gizmos.DrawWireSphere( spherePos, mGoToPickPosition.z );
		}
		else
		{
			Gizmos.DrawWireSphere( spherePos, 20.0f );
		}

		// Display the object center box.
		Gizmos.color = Color.blue;
		spherePos = mObjectCenter;
		spherePos.z = transform.position.z;
		Gizmos.DrawWireCube( mObjectCenter, new Vector3( 30.0f, 30.0f, 30.0f ) );

		// Display the talk sphere.
		Gizmos.color = Color.green;
		spherePos = mTalkPosition;
		spherePos.z = transform.position.z;
		if( mTalkPosition.z > 0 )
		{
			Gizmos.DrawWireSphere( spherePos, mTalkPosition.z);
		}
		else
		{
			Gizmos.DrawWireSphere( spherePos, 20.0f );
		}

		Gizmos.DrawIcon( transform.position + mAidOffset, "LEGO.png", true );
	}
}
