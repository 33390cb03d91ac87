using UnityEngine;


/// <summary>
/// Serializable so the item list can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class InventoryObject {
    
	public int mID;
	public Transform mTransform;		
	public int mSleepSpriteIndex;
	public int mDragSpriteIndex;
	/// <summary>
	/// Index of the one object this item mixes with directly; -1 means none.
	/// </summary>
	public int mCombinesWith = -1;
	/// <summary>
	/// Frame index; -1 means the object is not in the inventory.
	/// </summary>
	public int mBGFrameIndex = -1;
	public bool mTakeSpecialBGFrame;
	/// <summary>
	/// Element 0 is the mixed result placed in a frame; any further entries are carried.
	/// </summary>
	public int[] mCombinesTo;
	public int[] mEventsID;
	public int mTextID;
	public int mLookTextID = -1;
	public int mTalkTextID = -1;
	public int mDropNotAllowedText = -1;
	public int mDropNPCNotAllowedText = -1;
	public BadCombinationPhrase[] mDropInventoryNotAllowedPhrases = new BadCombinationPhrase[0];
	public ExpansionConfig mLookExpansion = new ExpansionConfig();

	/// <summary>
	/// Margin in world units kept between a frame's edge and the item when it is scaled to fit.
	/// </summary>
	public const float kSizeDifference = 40;
	
	/// <summary>
	/// -1 means the slot z has not been captured yet; a real z of exactly -1 also reads this way.
	/// </summary>
	float mOriginalZ = -1;
	
	/// <summary>
	/// Cached hover text; empty means not loaded yet.
	/// </summary>
	string mvHoverText = string.Empty;
	
	Vector2 mvPreviousPhraseData = Vector2.zero;
	Vector3 mvPreviousPosition;
	
	
	[System.Serializable]
	public class BadCombinationPhrase{
		/// <summary>
		/// Object ID compared against the dropped object's mID.
		/// </summary>
		public int mOtherObject = -1;
		public int mPhraseIndex = -1;
	}
	
	[System.Serializable]
	public class ExpansionConfig{
		public int[] mExpandedObjects = new int [0];
		public int mPhrase = -1;
	}

    #region General Behaviour
    /// <summary>
    /// Switchs the sprite of the item, changing the z-coord of the position so it doesn't
    /// disturb the meanings of the order.
    /// </summary>
    /// <param name="drag">Whether is being dragged or not.</param>
    /// <param name="zValue">The z value of the sprite, to be changed when dragged.</param>
	public void SwitchSprite( bool drag , float zValue ){

		// The slot z is captured on the first switch in either direction and restored whenever the
		// item goes back to sleep.
		tk2dSprite sprite = mTransform.GetComponent<tk2dSprite>();

		Vector3 position = mTransform.position;
		if( drag ){
			sprite.SetSprite( mDragSpriteIndex );

			if( mOriginalZ == -1 )
				mOriginalZ = mTransform.position.z;

			position.z = zValue;

		}
		else{
			sprite.SetSprite( mSleepSpriteIndex );

			if( mOriginalZ == -1 )
				mOriginalZ = mTransform.position.z;

			position.z = mOriginalZ;
		}	
			
		mTransform.position = position;
	}
	
	public void ShowUp(){
		// An object outside the inventory has no slot to show in.
		if( mBGFrameIndex == -1 )
			return;

		// On a page not shown, the item stays hidden and its frame is marked empty for display.
		if( !Inventory.GetInstance().IsBGVisible( mBGFrameIndex )){
			mTransform.GetComponent<Renderer>().enabled = false;
			Inventory.SetFrameStatus( mBGFrameIndex, false, false );
			return;
		}

		Vector3 position = Inventory.GetFrameTransform(mBGFrameIndex).position;
		position.z = mTransform.position.z;
		mTransform.position = position;
		mTransform.GetComponent<Renderer>().enabled = true;
		
		Inventory.SetFrameStatus( mBGFrameIndex, true, true );
	}
	
	public void Hide(){
		
		if( mBGFrameIndex == -1 )
			return;
		
		mTransform.GetComponent<Renderer>().enabled = false;
		Inventory.SetFrameStatus( mBGFrameIndex, false, false );
	}
	
	/// <summary>
	/// A negative index removes the item: it is hidden and dropped from the saved game data.
	/// </summary>
	public void SetBGFrame( int bgIndex , bool isOpenBook = true ){ 
        PrintDebug.Line("SetBG: bgIndex = " + bgIndex);

        // The old frame is released first so it does not keep showing this item.
        if ( Inventory.GetInstance().IsBGVisible( mBGFrameIndex ) )
			Inventory.SetFrameStatus( mBGFrameIndex, false, true );		

		if( bgIndex < 0 )
		{	
			mBGFrameIndex = -1;
			mTransform.GetComponent<Renderer>().enabled = false;
            GameData.DropObject( GetInventoryIndex() );
			return;
		}

		// With isOpenBook false, visibility and frame status are left as they are; only the
		// position and saved frame change.
		if( isOpenBook ){
			if( Inventory.GetInstance().IsBGVisible( bgIndex ) )
			{	mTransform.GetComponent<Renderer>().enabled = true;
				Inventory.SetFrameStatus( bgIndex, true, true );
			}
			else
			{	mTransform.GetComponent<Renderer>().enabled = false;
				Inventory.SetFrameStatus( bgIndex, false, false );
			}
		}
			
		mBGFrameIndex = bgIndex;
        // Saved frame changes before the move so the game data matches even when the page is
        // hidden.
        GameData.ChangeObjectBG( GetInventoryIndex(), bgIndex );
		Vector3 position = Inventory.GetFrameTransform(bgIndex).position;
		position.z = mTransform.position.z;
		mTransform.position = position;
		// Must run after mBGFrameIndex is set, since scaling reads that frame.
		AdjustScale();
	}
	
	public int GetSpriteId(){ 
		return mTransform.GetComponent<tk2dSprite>().spriteId;
	}

    public void AdjustScale()
    { 
        // Hidden pages keep their old scale; it is fixed when the item is next placed on a shown
        // page.
        if (!Inventory.GetInstance().IsBGVisible(mBGFrameIndex))
            return;

        Bounds bgBounds = Inventory.GetFrame(mBGFrameIndex).GetUntrimmedBounds();
        Bounds objBounds = mTransform.GetComponent<tk2dSprite>().GetUntrimmedBounds();

        Vector3 scale = Vector3.one;
        int resize = MustResize(bgBounds, objBounds);
        if (resize == 1)
        {   float scalar = (bgBounds.size.x - kSizeDifference) / objBounds.size.x;
            scale.x = scale.y = scalar;
        }
        else if (resize == -1)
        {
            float scalar = (bgBounds.size.y - kSizeDifference) / objBounds.size.y;
            scale.x = scale.y = scalar;
        }

        // Frame 7 gets items 1.3 times larger than the fitted size.
        if (mBGFrameIndex == 7)
            scale *= 1.3f;

        mTransform.localScale = scale;
    }



    /// <summary>
    /// Returns 1 to fit by width, -1 to fit by height, 0 when the item already fits inside the
    /// margin.
    /// </summary>
    public int MustResize(Bounds bg, Bounds obj)
    {
        float bx = bg.size.x - kSizeDifference;
        float by = bg.size.y - kSizeDifference;

        if (bx < obj.size.x || by < obj.size.y)
        {
            // Picks the axis that overflows most, e.g. frame 200x300 and item 320x200 give 160-320
            // = -160 against 260-200 = 60, so width.
            if (bx - obj.size.x < by - obj.size.y)
            { //resize in x
                return 1;
            }
            else
            { //resize in y
                return -1;
            }
        }
        else
            return 0; //dont resize
    }

    public int GetInventoryIndex()
    {
        InventoryObject[] objects = Inventory.GetInstance().mInventoryObjects;
        // Searches by reference; -1 when this object is not in the inventory's list.
        for (int i = objects.Length - 1; i >= 0; i--)
            if (objects[i] == this)
                return i;

        return -1;
    }

    /// <summary>
    /// Returns the event object mask, containing all the inventory actions -1 if not found.
    /// </summary>
    /// <returns>The inventory object event mask.</returns>
    public int GetInventoryObjectEventMask()
    {
        // NORMAL is always in the mask; LOOK and TALK only when their text is set.
        int mask = (int)IEvent.EventMode.NORMAL;

        if (mLookTextID > -1)
            mask |= (int)IEvent.EventMode.LOOK;

        if (mTalkTextID > -1)
            mask |= (int)IEvent.EventMode.TALK;


        if (mEventsID == null || mEventsID.Length == 0)
            return mask;

        for (int i = 0; i < mEventsID.Length; i++)
        {
            IEvent evt = Persistence.GetInventoryEvent(mEventsID[i]);
            if (evt != null)
                mask |= evt.GetActionsMask(-1);
        }

        return mask;
    }

    #endregion

    #region Event 
    /// <summary>
    /// Shows a phrase whenever action is wrong.
    /// </summary>
    /// <param name="phrase">The index of the phrase to be displayed.</param>
    public void ShowPhrase(int phrase){
		// Input is pushed here and popped by PhraseCallback when the phrase ends; the two must
		// stay paired.
		InputManager.Push( 3 );
		DialogAction.ShowForegroundPhrase( phrase, 
		                                  new DialogAction.PhraseDelegate( PhraseCallback ), 
		                                  false );
	}
	
	/// <summary>
	/// Returns input to the player after the phrase has finished.
	/// </summary>
	public void PhraseCallback(){ 
		InputManager.Pop();
	}
	
	/// <summary>
	/// This method handles the events when combining an object with this. If no combination
	/// is found, self event is then executed.
	/// </summary>
	/// <returns><c>true</c>, if the event started, <c>false</c> if not.</returns>
	/// <param name="mode">The Event mode.</param>
	public bool SendEventToInventoryObject( IEvent.EventMode mode ){

		// DROP means another item was dropped on this one.
		if( mode == IEvent.EventMode.DROP )
		{	// Drop object event, will try to find a matching event.
			InventoryObject other = Inventory.GetDraggedObject();
			// Dropping an item on itself does nothing.
			if( other == this ) 
				return false ;

			IEvent ievent = null;
			// The dropped index is set only while events are checked, so their conditions can read
			// it, and reset to -1 on both exits.
			IZonesManager.GetIZonesManager().SetDroppedObject( other.GetInventoryIndex() );

			// The first event whose conditions pass runs; later ones are skipped.
			for( int i = 0; mEventsID != null && i < mEventsID.Length; i++ )
            {
				ievent = Persistence.GetInventoryEvent( mEventsID[i] );
				if (ievent != null && ievent.CheckConditions( mode ) )
                {	//Found a consistent Combination.
					if( IsCombination( ievent.mSimultaneousActions) )
                    {	InputManager.Push( 3 );
						Inventory.GetInstance().SetCombinationMode( mBGFrameIndex );
						ievent.ExecuteActions( mode, FinishCombination, null );
						Inventory.sInstance.ReorganizeObjects();
					}
					else if( IsForegroundPhraseWithoutInputLock( ievent.mSimultaneousActions ) )
                    {	InputManager.Push( 3 );
						ievent.ExecuteActions( mode, FinishedForegroundSinglePhrase, null );
					}
					else
						ievent.ExecuteActions( mode );
	
					IZonesManager.GetIZonesManager().SetDroppedObject( -1 );
					return true;
				}
			}

			IZonesManager.GetIZonesManager().SetDroppedObject( -1 );
			int phrase = other.mDropNotAllowedText;
			// A per-object phrase overrides the dragged item's default refusal; if several match,
			// the last one wins.
			for( int i = 0; i < mDropInventoryNotAllowedPhrases.Length; i++ )
				if( mDropInventoryNotAllowedPhrases[i].mOtherObject == other.mID )
					phrase = mDropInventoryNotAllowedPhrases[i].mPhraseIndex;

			ShowPhrase( phrase );

			// Returns true even for a refusal, because a phrase was shown.
			return true;
		}
		else if ( mode == IEvent.EventMode.LOOK 
		         && mLookExpansion.mExpandedObjects.Length > 0
		         && !WasExpanded() )
		{	// For exploding objects
			// Expansion on look happens only once, as tracked by Expand and WasExpanded.
			Inventory.GetInstance().ExpandObject( mBGFrameIndex, mLookExpansion, this );	
			return true;
		}
		
		// Normal Events with no drops.
		if( mEventsID == null ){
			
			if( mode == IEvent.EventMode.USE ){ // Direct pickup
				SoundReference.Play( "PickInventoryObject" );
				Inventory.sInstance.PickupObject( GetInventoryIndex(),mBGFrameIndex );
				return true;
			}

			return false;
		}

		bool result = false;
		IEvent evt = null;
		for( int i = 0; i < mEventsID.Length && !result; i++ )
		{	evt = Persistence.GetInventoryEvent( mEventsID[i] );
			if( evt != null && evt.CheckConditions (mode) ){		
				result = true;
				if( IsExpansion( evt.mSimultaneousActions ) ){ // Expanding
					// An inventory character action with mBoolean false expands into the frame
					// before this one.
					if( evt.mSimultaneousActions[0].GetType() == typeof( CharacterAction ) && !((CharacterAction)evt.mSimultaneousActions[0]).mBoolean )
						Inventory.GetInstance().SetExpansionMode( mBGFrameIndex-1 );
					else
						Inventory.GetInstance().SetExpansionMode( mBGFrameIndex );
					MobileFeedback.ShowFeedback( mode );
					// Input stays locked until FinishExpansion pops it.
					InputManager.Push( 3 );
					Persistence.GetInventoryEvent( mEventsID[i] ).ExecuteActions( mode, FinishExpansion );
				}
				else{
					MobileFeedback.ShowFeedback( mode );
					Persistence.GetInventoryEvent( mEventsID[i] ).ExecuteActions( mode );
				}
			}
		}

		// The defaults below run only when no event matched this mode.
		if( result ) // if engine found a event for that modality, returns.
			return true;

		// If still on looking for the event, falls back to default events.
		if( mode == IEvent.EventMode.USE )// picks up object
		{	MobileFeedback.ShowFeedback( IEvent.EventMode.USE );
			result = true;
			Inventory.sInstance.PickupObject( GetInventoryIndex(),mBGFrameIndex );
			SoundReference.Play( "PickInventoryObject" );
		}	
		else if( mode == IEvent.EventMode.TALK && mTalkTextID > -1 ){ // shows phrase
			MobileFeedback.ShowFeedback( IEvent.EventMode.TALK );
			result = true;
			ShowPhrase( mTalkTextID );
		}
		else if( mode == IEvent.EventMode.LOOK && mLookTextID > -1 ){ // shows phrase
			MobileFeedback.ShowFeedback( IEvent.EventMode.LOOK );
			result = true;
			ShowPhrase( mLookTextID );
		}
		
		return result;
	}

	/// <summary>
	/// Ends the combination mode.
	/// </summary>
	/// <param name="cancelled">If set to <c>true</c> cancelled.</param>
	public void FinishCombination(bool cancelled){
		InputManager.Pop();
		Inventory.GetInstance().ExitCombinationIndex();
	}
	
	/// <summary>
	/// Ends the input mode for the foreground phrase.
	/// </summary>
	/// <param name="cancelled">If set to <c>true</c> cancelled.</param>
	public void FinishedForegroundSinglePhrase(bool cancelled){
		InputManager.Pop();
	}
	
	/// <summary>
	/// Ends the expansion mode.
	/// </summary>
	/// <param name="cancelled">If set to <c>true</c> cancelled.</param>
	public void FinishExpansion(bool cancelled){
		InputManager.Pop();
		Inventory.GetInstance().ExitExpansionIndex();
	}
	
	/// <summary>
	/// Determines whether this instance is combination the specified simultaneousActions event.
	/// </summary>
	/// <returns><c>true</c> if this instance is combination or not.</returns>
	/// <param name="simultaneousActions">Simultaneous actions.</param>
	public bool IsCombination( IAction[] simultaneousActions){
		bool result = false;
		if( simultaneousActions == null )
			return false;
		
		for( int i = 0; i < simultaneousActions.Length && !result ; i++ )
		{	if( simultaneousActions[i].GetType() == typeof( CharacterAction ) )
				if( ((CharacterAction)simultaneousActions[i]).mMode == CharacterAction.Mode.INVENTORY )
					if( ((CharacterAction)simultaneousActions[i]).mBoolean )
						return true;
			
			result = IsCombination( simultaneousActions[i].mNextActions );
		}
		
		return result;
	}

	/// <summary>
	/// Determines whether this instance is foreground phrase without input lock the specified simultaneousActions event.
	/// </summary>
	/// <returns><c>true</c> if this instance is foreground phrase without input lock the specified simultaneousActions event; otherwise, <c>false</c>.</returns>
	/// <param name="simultaneousActions">Simultaneous actions.</param>
	public bool IsForegroundPhraseWithoutInputLock( IAction[] simultaneousActions){
		
		if( simultaneousActions == null || simultaneousActions.Length != 1 || simultaneousActions[0].mNextActions != null )
			return false;
		
		//if next actions is an action, it should us an standard input lock.
		if( simultaneousActions[0].mNextActions != null && simultaneousActions[0].mNextActions.Length > 0) 
			return false;
		
		// Got input lock, but it's a phrase on foreground
		if( simultaneousActions[0].GetType() != typeof( DialogAction ))
			return false;
		
		DialogAction act = (DialogAction)simultaneousActions[0];
		return act.mMode == DialogAction.Mode.FOREGROUND_PHRASE;
	}
	
	/// <summary>
	/// Determines whether this instance is expansion the specified simultaneousActions event.
	/// </summary>
	/// <returns><c>true</c> if this instance is expansion the specified simultaneousActions event; otherwise, <c>false</c>.</returns>
	/// <param name="simultaneousActions">Simultaneous actions.</param>
	public bool IsExpansion( IAction[] simultaneousActions){
		bool result = false;
		if( simultaneousActions == null )
			return false;
		
		for( int i = 0; i < simultaneousActions.Length && !result ; i++ )
		{	if( simultaneousActions[i].GetType() == typeof( CharacterAction ) )
				if( ((CharacterAction)simultaneousActions[i]).mMode == CharacterAction.Mode.INVENTORY )
					if( ((CharacterAction)simultaneousActions[i]).mBoolean )
						return true;
			
			result = IsExpansion( simultaneousActions[i].mNextActions );
		}
		
		return result;
	}
	#endregion 
	
	#region Expand Logic
	/// <summary>
	/// Expand item state on save data.
	/// </summary>
	public void Expand(){ 
		// Saved per object ID, so it carries across sessions.
		SaveGameManager.SetBool( "IEX_"+mID , true );
	}
	
	/// <summary>
	/// Determines if Inventory Object was expanded before.
	/// </summary>
	/// <returns><c>true</c>, if expanded, <c>false</c> otherwise.</returns>
	public bool WasExpanded(){ 
		// A missing key counts as not expanded.
		if( !SaveGameManager.ContainsKey( "IEX_"+mID ) )
			return false;
		
		return SaveGameManager.GetBool( "IEX_"+mID );
	}
	#endregion 
	
	#region Hover and Status
	
	public void VoiceoverHandler()
    {
		TextUI.sInstance.SetStatusSingle(false, (int)mvPreviousPhraseData.x, true, true);
	}
	
	/// <summary>
	/// Gets the hover phrase.
	/// </summary>
	/// <returns>The hover phrase.</returns>
	public string GetHoverPhrase(){ 
		if( mvHoverText.Length == 0 )
        {
			// Loaded once; an empty phrase becomes "." so the lookup is not repeated on every
			// hover.
			mvHoverText = HoverTextReader.GetHoverPhrase( mTextID );
			if( mvHoverText.Length == 0 )
				mvHoverText = ".";
		}
		
		return mvHoverText;
	}

	/// <summary>
	/// Forces the hover phrase update.
	/// </summary>
	public void ForceHoverPhraseUpdate(){
		mvHoverText = HoverTextReader.GetHoverPhrase( mTextID );
		if( mvHoverText.Length == 0 )
			mvHoverText = string.Empty;
	}

	/// <summary>
	/// Determines whether this instance is in inventory.
	/// </summary>
	/// <returns><c>true</c> if this instance is in inventory; otherwise, <c>false</c>.</returns>
	public bool IsInInventory()
    {
		// Any frame index from 0 up means the item is in the inventory.
		return mBGFrameIndex > -1;
	}
	
	#endregion
	
}
