using UnityEngine;
using System;

/// <summary>
/// Handles user's input for the inventory objects.
/// </summary>
public class InventoryContents {
	
	/// <summary>
	/// Owning inventory; every index kept here points into its mInventoryObjects and mBGFrames
	/// arrays.
	/// </summary>
	public Inventory mInventory;
	/// <summary>
	/// Frame the dragged object was picked from, kept so a combination can place the result in the
	/// lower of the two frames.
	/// </summary>
	private int mCurrentBGIndex = -1;
	/// <summary>
	/// Index into mInventory.mInventoryObjects of the dragged object; -1 when none is picked.
	/// </summary>
	private int mCurrentObjectIndex = -1;

	// Dragging
	private bool mvIsDragging;
	private InventoryObject mDraggedObject;
	private Vector3 mDraggedOriginalPosition = Vector3.zero;
	/// <summary>
	/// Scene copy that follows the pointer in drop mode; non-null exactly while drop mode is
	/// active, see IsInDropMode.
	/// </summary>
	private Transform mDraggedObjectCopy;
	private Vector3 mLastDragPosition = Vector3.zero;
	/// <summary>
	/// Z given to an item's sprite while dragged, so it draws in front of the other items.
	/// </summary>
	private float mZValue;
	private bool mvJustFlippedPage;
	
	// Cursor Hover Text
	private bool mvCursorModified;
	/// <summary>
	/// Passed to Cursor.SetVisibility when a drag starts; true keeps the cursor shown under the
	/// dragged item.
	/// </summary>
	private bool mvShowCursorOnDrop = true;

    public InventoryContents(Inventory inventory)
    {
		mInventory = inventory;
		mZValue = -0.5f;
	}
	
	/// <summary>
	/// Manages the click down event.
	/// </summary>
	/// <returns><c>true</c>, if a drag ocurred or a page change, <c>false</c> otherwise.</returns>
	public virtual bool Update(){ 
		// A drag in progress counts as handled even if nothing else happens this frame.
		bool result = mvIsDragging;

		if( InputManager.IsLeftButtonPressed( 6 ) ){
			TextUI.sInstance.HideHoverText();

			// A press while dragging is ignored so a second pick cannot replace the held object.
			if( !mvIsDragging )	
				result = ManageClickDown();
		}
		else if ( mvIsDragging ){
			if( InputManager.IsLeftButtonReleased( 6 ) )
			{ 	result = mvIsDragging = false;
				// The item always goes back to its slot first; a combination or drop event moves
				// it afterwards if needed.
				mDraggedObject.mTransform.position = mDraggedOriginalPosition;
				mDraggedObject.SwitchSprite(false, mZValue);

				// The page may have turned during the drag, so the item must not stay drawn over a
				// page that is not shown.
				if( !mInventory.IsBGVisible( mDraggedObject.mBGFrameIndex ) )
					mDraggedObject.Hide();

			 	// Must run before mDraggedObject is cleared, which ManageReleaseObject does at its
			 	// end.
			 	ManageReleaseObject();
			}
			else
			{
				UpdateCursor();

				// The last drag position is handed in and stored so the drag has a position to
				// fall back on between frames.
				Vector3 position = InputManager.GetRealWorldMousePosition( mInventory.mCamera, mLastDragPosition );
				mLastDragPosition = position;
				// Keeps the drag z set by SwitchSprite so the item stays in front.
				position.z = mDraggedObject.mTransform.position.z;
				mDraggedObject.mTransform.position = position;

				int result2 = mInventory.IsPositionOverPageChangeButton( InputManager.GetMousePosition3() );
				if( result2 != 0 )
				{	if( !mvJustFlippedPage ) 
					{	if( result2 == -1 )
							mInventory.MovePageLeft();
						else
							mInventory.MovePageRight();
						// Turning the page may hide items on it; the held one must stay drawn.
						mDraggedObject.mTransform.GetComponent<Renderer>().enabled = true;
						mvJustFlippedPage = true;
						return true;
					}
				}
				else 
				{	mvJustFlippedPage = false;
					if( mInventory.IsPositionOutOfBookBounds( InputManager.GetMousePosition3() ) || 
						InputManager.GetScrollAxis( 1 ) < 0.0f ||
						InputManager.GetKeyDown( 1, KeyCode.I ) ) 
					{
						// This runs on every frame the condition holds.
						StartSceneDropMode( mDraggedObject.mTransform, 
											mDraggedObject.mTransform.position, 
											mDraggedObject.mTransform.lossyScale );
					}
				}
			}
		}
		else
			UpdateCursor();
		
		return result;
	}

    /// <summary>
    /// Sets the mouse in drop mode from an action that forces to drop an inventory object in the scene, with no actions assigned (useful for tutorial).
    /// </summary>
    /// <param name="obj">Inventory Object.</param>
    public void SetActionDropMode(InventoryObject obj)
    {
        // Tutorial actions can pass a missing object; it is logged and ignored instead of entering
        // drop mode.
        if (obj == null)
        {
            Debug.Log("Inventory object is null!");
            return;
        }

        mCurrentObjectIndex = obj.GetInventoryIndex();
        mDraggedObject = obj;

		// Drop mode also needs mCurrentObjectIndex, which DropModeUpdate passes to the zone
		// manager.
		StartSceneDropMode (mDraggedObject.mTransform, mDraggedObject.mTransform.position, mDraggedObject.mTransform.lossyScale);         
		mDraggedObjectCopy.GetComponent<Renderer>().enabled = true;
		Cursor.SetVisibility(false, true);
    }

	/// <summary>
	/// Initializes variables for the handling of an inventory object dropped from the inventory.
	/// </summary>
	/// <param name="objectTransform">Object transform.</param>
	/// <param name="position">Position.</param>
	/// <param name="scale">Scale.</param>
	public void StartSceneDropMode(Transform objectTransform, Vector3 position, Vector3 scale){
		// No copy is made while a page turn is running, so drop mode does not start and
		// IsInDropMode stays false.
		if( mInventory.IsPageTurnOn() )
			return;	
		
		// The copy carries the same sprite into the scene; the original stays in the inventory
		// until the drop succeeds.
		mDraggedObjectCopy = (Transform) GameObject.Instantiate( objectTransform );
		mDraggedObjectCopy.position = position;
		mDraggedObjectCopy.localScale = scale;
		mInventory.SetSceneDropObjectMode( true );
	}

	/// <summary>
	/// Updates the cursor in the hud.
	/// </summary>
	private void UpdateCursor(){ 
		// With the action menu open, its own cursor text is kept.
		if (ActionMenu.IsOpen())
			return;

		RaycastHit hitInfo;
		if( RayCastCheck( out hitInfo ) ){	
			int bgIndex = GetBGIndex( hitInfo.transform );
			if( bgIndex == -1 ){	
				TryRestoreCursor();
				return;
			}
			
			int objIndex = GetObjectAt( bgIndex );
			if( objIndex == -1 )
			{	TryRestoreCursor();
				return;
			}

			// Set before the dragged-object check so TryRestoreCursor later also clears the empty
			// text set below.
			mvCursorModified = true;
            InventoryObject inventoryObject = mInventory.mInventoryObjects[objIndex];
			// Hovering the held item over its own slot shows no phrase.
			if( inventoryObject == GetDraggedObject() )
			{	Cursor.SetText( string.Empty );
				return;
			}

			Cursor.SetText( inventoryObject.GetHoverPhrase() );
			Cursor.GetCursor().FixHover();
		}
		else{
			TryRestoreCursor();
        }
	}

	/// <summary>
	/// Restores the cursor texture and sets text to empty string.
	/// </summary>
	private void TryRestoreCursor(){

		MobileFeedback.HideText();

		// The cursor is only reset after this class changed it, so other hover code keeps its
		// text.
		if( mvCursorModified ){
			Cursor.GetCursor().RestoreTexture();
			Cursor.SetText( string.Empty);
			mvCursorModified = false;
		}
	}

	/// <summary>
	/// Drops the mode lose focus.
	/// </summary>
	/// <returns><c>true</c>, if mode lose focus was Droped, <c>false</c> otherwise.</returns>
	public virtual bool DropModeUpdate(){
        // Drop mode moves the scene copy, not the inventory item.
        Vector3 position = InputManager.GetRealWorldMousePosition( mInventory.mCamera, mLastDragPosition );
		mLastDragPosition = position;
		// Uses the z the item had in its slot before it was picked, not the drag z.
		position.z = mDraggedOriginalPosition.z;
		mDraggedObjectCopy.position = position;

        if (ActionMenu.GetLastInteractiveZone() == null)
            MobileFeedback.HideText();
        else
            MobileFeedback.ShowTextUnderFinger(ActionMenu.GetLastInteractiveZone().GetHoverPhrase());

        if ( InputManager.IsLeftButtonReleased( 6 ) )
		{	
            MobileFeedback.HideText();

            // The zone manager decides if the scene accepts the item; on success the item leaves
            // the saved inventory only when no frame holds it any more.
            if (IZonesManager.GetIZonesManager().DropInventoryObject(mDraggedObject, mCurrentObjectIndex) )
			{   
                PrintDebug.Line("Dropping object " + mDraggedObject.GetHoverPhrase() + " Will be removed from gamedata? -> " + (mDraggedObject.mBGFrameIndex == -1 ));
				if( mDraggedObject.mBGFrameIndex == -1 )
					GameData.DropObject( mCurrentObjectIndex );

				EndDropMode();
			}
			else 
			{	
				// A refused drop ends drop mode like a cancel and shows the cursor again.
				Cursor.SetVisibility( true, true );
				Inventory.GetInstance().HideInventorySmallIcon( null );
				EndDropMode();
			}
			
			// False tells the caller drop mode ended this frame; true keeps it running.
			return false;
		}
		else if( InputManager.IsRightButtonPressed( 6 ) )
		{ 	
			Cursor.SetVisibility( true, true );
			EndDropMode();
			return false;
		}
		else 			
			return true;
	}
		
	/// <summary>
	/// Callback for putting the original sprite in its position, when the inventory object
	/// is still being dropped. Used when the inventory is put this mode anymore.
	/// </summary>
	public void IsOpenedInventoryCallback(){ 
		// The original sprite may have been hidden while the copy was in the scene.
		mDraggedObject.mTransform.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// Gets the index of the inventory object under the mouse.
	/// </summary>
	/// <returns>The inventory object index, -1 if none is focused.</returns>
	public int GetInventoryObjectUnderMouse(){ 
		RaycastHit hitInfo;
		if( RayCastCheck( out hitInfo ) )
		{	int bgIndex = GetBGIndex( hitInfo.transform );
			if( bgIndex == -1 )
				return -1;
			
			return GetObjectAt( bgIndex );
		}

		return -1;
	}
	
	/// <summary>
	/// Determines whether this instance is dragging an Inventory Object;
	/// </summary>
	/// <returns><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</returns>
	public bool IsDragging(){ 
		return mvIsDragging;
	}
	
	/// <summary>
	/// Gets the object being dragged.
	/// </summary>
	/// <returns>The object being dragged.</returns>
	public InventoryObject GetDraggedObject(){ 
		return mDraggedObject;
	}

	/// <summary>
	/// Ends the drop inventory object mode.
	/// </summary>
	public void EndDropMode(){ 
		MobileFeedback.HideText();
		// Destroyed immediately so IsInDropMode turns false in this frame.
		GameObject.DestroyImmediate( mDraggedObjectCopy.gameObject );
		// Puts the item's sleep sprite and slot z back.
		mDraggedObject.SwitchSprite( false, mZValue );
		mDraggedObjectCopy = null;
		mInventory.SetSceneDropObjectMode( false );
		mvIsDragging = false;
		mDraggedObject = null;
	}
	
	/// <summary>
	/// Determines whether this instance is in drop mode;
	/// </summary>
	/// <returns><c>true</c> if this instance is in drop mode; otherwise, <c>false</c>.</returns>
	public bool IsInDropMode(){
		return mDraggedObjectCopy != null;
	}
	
	/// <summary>
	/// Manages the mouse button press down. Starts the drag action if it is an object.
	/// </summary>
	/// <returns><c>true</c>, if click down was maned, <c>false</c> otherwise.</returns>
	public virtual bool ManageClickDown(){

		RaycastHit hitInfo;
		if( RayCastCheck( out hitInfo ) )
		{	
			// Page buttons are checked before items, so a click on a button never picks anything.
			if( CheckPageChange( hitInfo.transform ) )
				return true;
			
			int bgIndex = GetBGIndex( hitInfo.transform );
			if( bgIndex == -1 )
				return false;

			mCurrentObjectIndex = GetObjectAt( bgIndex );
			if( mCurrentObjectIndex == -1 )
				return false;

			mDraggedObject = mInventory.mInventoryObjects[mCurrentObjectIndex];
			// An item whose NORMAL event runs consumes the click and is not dragged.
			if( mDraggedObject.SendEventToInventoryObject( IEvent.EventMode.NORMAL ) ){
				mDraggedObject = null;
				mCurrentObjectIndex = -1;
				return true;
			}

			SoundReference.Play( "PickInventoryObject" );
			// Remembered so a release anywhere can send the item back to its slot.
			mDraggedOriginalPosition = mDraggedObject.mTransform.position;
			mDraggedObject.SwitchSprite( true, mZValue );
			mvIsDragging = true;
			mCurrentBGIndex = bgIndex;
			Cursor.SetVisibility( mvShowCursorOnDrop, true );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Picks up the object.
	/// </summary>
	/// <param name="objectIndex">Object index.</param>
	/// <param name="bgIndex">Background index.</param>
	public void PickupObject(int objectIndex, int bgIndex)
	{
		// Starts a drag from code with the same state a click sets, but with no sound or cursor
		// change.
		mCurrentObjectIndex = objectIndex;
		mDraggedObject = mInventory.mInventoryObjects[mCurrentObjectIndex];
		mDraggedOriginalPosition = mDraggedObject.mTransform.position;
		mDraggedObject.SwitchSprite( true, mZValue );
		mvIsDragging = true;
		mCurrentBGIndex = bgIndex;
	}
	
	// Is releasing mouse over inventory
	private void ManageReleaseObject(){

		// Releasing outside the HUD layer or over a non-frame target does nothing but clear the
		// dragged object.
		RaycastHit hitInfo;
		if( RayCastCheck( out hitInfo ) )
		{
			int bgIndex = GetBGIndex( hitInfo.transform );
			if( bgIndex == -1 )
				return;

			int objIndex = GetObjectAt( bgIndex );
			if( objIndex == -1 )
			{	Cursor.SetVisibility( true, true );
			}
			else {
				SoundReference.Play( "PickInventoryObject" );
			
				InventoryObject otherObject = mInventory.mInventoryObjects[ objIndex ];
				// Only the one partner index in mCombinesWith mixes directly; anything else goes
				// through the target's DROP events.
				if( objIndex == mDraggedObject.mCombinesWith )
					ManageMix( mCurrentObjectIndex, mDraggedObject, objIndex, otherObject, mCurrentBGIndex, bgIndex );
				else {
					// When the target has no matching DROP event, the dragged item is redrawn in
					// its slot.
					if( !mInventory.SendEventToInventoryObject( objIndex, IEvent.EventMode.DROP ) )
						mDraggedObject.ShowUp();
				}
			
				// Released on its own slot: the item's verb menu opens.
				if( bgIndex == GetDraggedObject().mBGFrameIndex )
				{	Cursor.SetVisibility( true, true );
					ActionMenu.GetInstance().ClickInventoryObject( objIndex );
				}
			}
		}
		
		// Cleared on every path so the next frame does not see a stale drag.
		mDraggedObject = null;
	}

	
	/// <summary>
	/// Only colliders on the HUD layer count as hits.
	/// </summary>
	private bool RayCastCheck( out RaycastHit info ){

		int layerMask = 1 << LayerMask.NameToLayer("HUD");

		Ray ray = mInventory.mCamera.ScreenPointToRay( InputManager.GetMousePosition3() );
		// The ray starts 100 units behind the camera point so items near the camera plane are
		// still hit; the 1000 range covers the rest.
		ray.origin -= new Vector3( 0,0,100 );
		
		return Physics.Raycast( ray, out info, 1000.0f, layerMask );
	}

	// Gets background frame index from transform of the object hit.
	private int GetBGIndex( Transform t ){
		// Linear search over frames; returns -1 for any transform that is not a frame, such as a
		// page button.
		for( int i = 0; i < mInventory.mBGFrames.Length; i++ )
			if( mInventory.mBGFrames[i].transform == t )
				return i;
		
		return -1;
	}
	
	// Changes the page if the transform hit is one of the page buttons.
	private bool CheckPageChange( Transform t ){
		bool result = false;
		if( mInventory.mLeftButton == t )
		{	mInventory.MovePageLeft();
			result = true;
		}
		else if( mInventory.mRightButton == t )
		{	mInventory.MovePageRight();
			result = true;
		}
		
		return result;
	}
	
	// Gets the object index of a given background frame.
	private int GetObjectAt( int index ){
		// First object placed in that frame wins; -1 for an empty frame.
		for( int i = 0; i < mInventory.mInventoryObjects.Length; i++ )
			if( mInventory.mInventoryObjects[i].mBGFrameIndex == index )
				return i;
		
		return -1;
	}


	#region Mix Logic 
	// Manages the mixing of two inventory objects.
	private void ManageMix( int draggedIndex, InventoryObject draggedObject, int otherIndex, InventoryObject otherObject, int originalBG, int targetBG){
		
		if( SoundReference.GetSound( draggedObject.mID + "_" + otherObject.mID ) != null )
			SoundReference.Play( draggedObject.mID + "_" + otherObject.mID );
		else if( SoundReference.GetSound( otherObject.mID + "_" + draggedObject.mID ) != null )
			SoundReference.Play( otherObject.mID + "_" + draggedObject.mID );

		int bgFrameIndex = targetBG;
	
		// mCombinesTo must hold at least one entry; element 0 is the result that takes a frame.
		int objectIndex = mInventory.mInventoryObjects[draggedIndex].mCombinesTo[0];
		InventoryObject combinedObject = mInventory.mInventoryObjects[ objectIndex ];

		// Both sources leave their frames before the result is placed, so the result can reuse one
		// of them.
		draggedObject.SetBGFrame( -1, true );
		otherObject.SetBGFrame( -1, true );

		if( combinedObject.mTakeSpecialBGFrame )
			bgFrameIndex = 0;
		else 
			bgFrameIndex = Mathf.Min( originalBG, targetBG );

		combinedObject.SetBGFrame( bgFrameIndex );
		// Runs before the extra results are carried, so they are added after the new layout.
		Inventory.sInstance.ReorganizeObjects();

		// Entries from index 1 on are only carried; they get no frame here.
		for( int i = 1; i < mInventory.mInventoryObjects[draggedIndex].mCombinesTo.Length; i++){
			objectIndex = mInventory.mInventoryObjects[draggedIndex].mCombinesTo[i];
			Inventory.sInstance.CarryObject( mInventory.mInventoryObjects[ objectIndex ].mID );
		}
		
		Cursor.SetVisibility( true, true );
	}
	#endregion
}
