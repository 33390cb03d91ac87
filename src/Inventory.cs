/*
 * Runs the book-shaped inventory: it sizes the book to the camera, plays the open and close
 * animations frame by frame, slides a small book icon on and off screen through coroutines, and
 * handles pages of kBGPerPage slots. Carried objects live in slots: each InventoryObject's
 * mBGFrameIndex is its slot, -1 meaning not carried, and carrying, dropping, expanding and
 * combining all shift these indices. Startup must run before anything else, since it sets
 * sInstance, the camera, the rects and mvInventoryContents. CustomUpdate is driven from outside
 * once per frame, and the static wrappers all act on sInstance. Pickup notifications, scene drop
 * mode and a string-owned custom lock can each pause or redirect that update.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity never calls CustomUpdate or Startup by itself; the owner of this component drives both,
/// and the static helpers reach the instance through sInstance.
/// </summary>
public class Inventory : MonoBehaviour {

	public const string kOpenBookAnimName = "OpenBook";
	public const string kScrollInventory = "ScrollInventory";
	/// <summary>
	/// Together with kBGPerPage it gives the value GetFirstEmptyFrame returns when every slot is
	/// taken: 2 * 16 = 32.
	/// </summary>
	public const int kMaxPages = 2;
	/// <summary>
	/// A slot's page is its index divided by this, so slot 17 is on page 1 and slot 15 on page 0.
	/// </summary>
	public const int kBGPerPage = 16;
	/// <summary>
	/// Scale units per second in the pickup pop-in, so an object of scale 1 takes 0.4 s to reach
	/// full size.
	/// </summary>
	public const float mObjectAnimationSpeed = 2.5f;
	/// <summary>
	/// CarryObject sends this id to CarryNewsPaper instead of the normal slot placement.
	/// </summary>
	public int mNewsPaperIndex;
	
	/// <summary>
	/// One entry per animation frame; the last entry's width sets the book's scale, and the count
	/// sets how many frames closing and drop mode play.
	/// </summary>
	public Vector2[] mFrameSizes;
	public Vector3[] mObjectPositions;
	public tk2dSprite mSprite;
	
	private Vector3 mvFirstPosition;
	private bool mvAnimationPlaying = false;
	private float mvAnimationStartTime;
	private Transform mvTransform;
	[NonSerialized]public Camera mCamera;
	/// <summary>
	/// Despite its name, Startup multiplies it by the view width (orthographicSize * aspect * 2),
	/// so the last frame spans this share of the screen width.
	/// </summary>
	public float mScreenHeightPercentage = 0.94f;
	private float mvFirstFrameScale = 1f;
	public bool mIsOpen;
	
	public tk2dSprite[] mBGFrames;
	public InventoryObject[] mInventoryObjects;
	public Vector3[] mFramePositions;
	/// <summary>
	/// Sprite per animation frame; reaching the last index hides the sprite and shows the separate
	/// inventory background instead.
	/// </summary>
	public string[] mFrameNames;
	public float[] mFrameHeights;
	public float mFPS = 24f;
	/// <summary>
	/// Copies of mFramePositions with x and y scaled for the current aspect; the book is placed at
	/// these during every animation.
	/// </summary>
	public Vector3[] mFinalFramePositions;
	
	public AudioClip mOpenSound;
	public AudioClip mCloseSound;

	public ItemNotification mNotificationItem;
	public float mNotificationTime = 2f;

	public Transform mLeftButton;
	public Transform mRightButton;

	public Transform mHintsButton;
	public Transform mMenuButton;	

	/// <summary>
	/// Where the small icon is: HIDE and IN_SCREEN are resting states, SHOWING and HIDING last
	/// while a slide coroutine runs, IN_SCREEN_WAITING while KeepInventoryIcon counts down.
	/// </summary>
	private mInventoryIconStatus mvIconStatus;	
	public Vector3 mHidedIconPosition;
	public Vector3 mInScreenIconPosition;
	public float mShowHideVelocity;
	public float mShowHideAcceleration;

	public float mIconInScreenWaitTime;

	public SoundReference.SoundConfigs[] mSoundConfigs;
	/// <summary>
	/// Height of the hover strip, as a percent of the screen height.
	/// </summary>
	public float mInventoryShowAreaSizeInPercentage = 5f;
	
	public string mChangePageAnimationName = string.Empty;
	public tk2dAnimatedSprite mChangePageAnimatedSprite;

	public HintsSystem mHintSystem;
	public Transform mMaxCornerReference, mMinCornerReference;

	public Transform mInventoryContents;

	private Rect mvInventoryShowArea;
	/// <summary>
	/// Screen-pixel rects: mvMinRect is where a click opens the closed book, mvMaxRect the area
	/// outside of which a click closes the open one.
	/// </summary>
	private Rect mvMinRect, mvMaxRect;

	private InventoryContents mvInventoryContents;
	
	/// <summary>
	/// Drop mode first plays the book backward (not ready), then hands input to the contents
	/// (ready).
	/// </summary>
	private bool mSceneDropMode, mSceneDropReady;
	public static Inventory sInstance = null;
	private bool mvEnabled = true;
	private bool mvIsNotificationOn = false;

	/// <summary>
	/// The page is 0 or 1. The combination and expansion indices are -1 when off; otherwise they
	/// hold the next slot CarryObject will fill.
	/// </summary>
	private int mvCurrentPage = 0, mvIsCombinationIndex = -1, mvIsExpansionIndex = -1;
	private bool mvLocked = false;
	/// <summary>
	/// Name of the current holder; while it is non-null SetStatus does nothing, and only the same
	/// name can free it.
	/// </summary>
	private string mvCustomLock = null;

	private bool mvUseScrollWheel;
	private bool mvOpenedWithMouseWheel = false;
	private float mvZPosition;
	/// <summary>
	/// Held true by ShowNotification until the notification's move ends and UnsetLock clears it.
	/// </summary>
	private bool mvLock = false;
	
	/// <summary>
	/// Sets sInstance first, then works in a fixed order: camera and scale, aspect corrections,
	/// final frame positions, rects, then the contents object and restored slots. The book must be
	/// a child of a Camera, which is read from the parent. On a missing sprite or frame sizes it
	/// returns early, leaving the rects and contents unset.
	/// </summary>
	public void Startup(){

		sInstance = this;
		mvUseScrollWheel = GameConfiguration.GetBool(kScrollInventory);

		mSprite = GetComponent<tk2dSprite>();
		if(mSprite == null){
			Debug.Log("Error! No sprite assigned.");
			return;
		}
		
		if(mFrameSizes==null){
			Debug.Log("Please set the frame sizes!");
			return;
		}
		
		mvTransform = transform;
		mCamera = mvTransform.parent.GetComponent<Camera>();
		
		// Example: orthographicSize 5 and aspect 16/9 give a view 17.78 wide; times 0.94 is 16.71;
		// with a last frame 8 wide the scale is about 2.09.
		mvFirstFrameScale = (mCamera.orthographicSize * mCamera.aspect * 2f * mScreenHeightPercentage)/mFrameSizes[(mFrameSizes.Length-1)].x;
		transform.localScale = new Vector3(mvFirstFrameScale,mvFirstFrameScale,1); 
		
		mvFirstPosition = mvTransform.position;
		// Values were laid out for 16:9; other aspects scale x positions by aspect / (16/9), for
		// example 4:3 gives 0.75. They scale in place, so only the first Startup does it: loading
		// a saved game starts the level's managers again.
		if (mvInventoryContents == null && Mathf.Abs(mCamera.aspect - 1.7777778f) > 0.01f)
		{
			SetNon_16_9_AspectAdjustments();
		}
		// SetRects reads mFinalFramePositions, so these must exist first.
		SetFinalFramePositions();
		SetRects();

		// Made only after SetRects, which uses a null mvInventoryContents to know this is the
		// first Startup. The saved slot array is matched to mInventoryObjects by position.
		mvInventoryContents = new InventoryContents(this);
		RestoreInventoryPickedObjectsStatus(GameData.GetCarriedObjects());
		// GameData made before this level (a new game) holds no slots yet; it takes this level's.
		GameData.sInstance.InitCarriedObjects();
		
		// The icon starts hidden; the recorded z is forced onto both icon targets so slides never
		// change draw depth.
		mvIconStatus = mInventoryIconStatus.HIDE;
		mvZPosition = transform.position.z;
	}
	
	/// <summary>
	/// Scales the book's resting x and both icon positions by aspect / (16/9), keeping each z.
	/// Example at 4:3 (factor 0.75): an icon target of (8, -4, z) becomes (6, -3, z). Only x of the
	/// first position is scaled, while the icon targets are scaled in x and y.
	/// </summary>
	private void SetNon_16_9_AspectAdjustments()
	{
		mvFirstPosition.x *= mCamera.aspect/1.7777778f;
		transform.position = mvFirstPosition;
		float VectorZValue = mInScreenIconPosition.z;
		mInScreenIconPosition *= mCamera.aspect/1.7777778f;
		mInScreenIconPosition.z = VectorZValue;
		VectorZValue = mHidedIconPosition.z;
		mHidedIconPosition *= mCamera.aspect/1.7777778f;
		mHidedIconPosition.z = VectorZValue;
	}
	
	private void SetFinalFramePositions()
	{
		mFinalFramePositions = new Vector3[mFrameSizes.Length];
		for (int i = 0; i < mFrameSizes.Length; i++) {
			// Example at 4:3: (4, 2, 1) times 0.75 gives (3, 1.5, 0.75), then z goes back to 1.
			mFinalFramePositions[i] = mFramePositions[i] * mCamera.aspect / 1.7777778f;
			// The z value is kept, as in SetNon_16_9_AspectAdjustments, so the draw depth stays.
			mFinalFramePositions[i].z = mFramePositions[i].z;
		}
	}

	/// <summary>
	/// Builds the screen-pixel rects that input tests use. The rects first built from the first and
	/// last frame sizes are later reassigned from the two corner reference transforms, so both
	/// mvMinRect and mvMaxRect end up as the same corner-to-corner box. It also scales the contents
	/// once and sizes the hover strip.
	/// </summary>
	public void SetRects(){
		float lFirstFrameScale = (mCamera.orthographicSize * mCamera.aspect * 2f * mScreenHeightPercentage)/mFrameSizes[(mFrameSizes.Length-1)].x;
		
		Vector3 lMinPos = Vector3.zero, lMaxPos = Vector3.zero;
		Vector2 lActualFrameSize = mFrameSizes[0] * lFirstFrameScale;
		lMinPos.x = mFinalFramePositions[0].x - (lActualFrameSize.x * .5f); 
		lMinPos.y = mFinalFramePositions[0].y - (lActualFrameSize.y * .5f); 
		lMaxPos.x = mFinalFramePositions[0].x + (lActualFrameSize.x * .5f); 
		lMaxPos.y = mFinalFramePositions[0].y + (lActualFrameSize.y * .5f);
		
		lMinPos = mCamera.WorldToScreenPoint(lMinPos);
		lMaxPos = mCamera.WorldToScreenPoint(lMaxPos);
		mvMinRect = new Rect(lMinPos.x, lMinPos.y, Mathf.Abs(lMaxPos.x - lMinPos.x), Mathf.Abs(lMaxPos.y - lMinPos.y));
		
		lActualFrameSize = mFrameSizes[(mFrameSizes.Length-1)] * lFirstFrameScale;
		// The last frame's half-size is reduced by 65 world units in x and 35 in y before the
		// corners are taken.
		float lActualFrameSizeX = lActualFrameSize.x * 0.5f - (65f);
		float lActualFrameSizeY = lActualFrameSize.y * 0.5f - (35f);
		lMinPos.x = mFinalFramePositions[(mFrameSizes.Length-1)].x - lActualFrameSizeX; 
		lMinPos.y = mFinalFramePositions[(mFrameSizes.Length-1)].y - lActualFrameSizeY; 
		lMaxPos.x = mFinalFramePositions[(mFrameSizes.Length-1)].x + lActualFrameSizeX; 
		lMaxPos.y = mFinalFramePositions[(mFrameSizes.Length-1)].y + lActualFrameSizeY; 
		lMinPos = mCamera.WorldToScreenPoint(lMinPos);
		lMaxPos = mCamera.WorldToScreenPoint(lMaxPos);
		mvMaxRect = new Rect(lMinPos.x, lMinPos.y, Mathf.Abs(lMaxPos.x - lMinPos.x), Mathf.Abs(lMaxPos.y - lMinPos.y));

		float lScreenWidth = Screen.width;
		float lScreenHeight = Screen.height;
		float lAspectRatio = 1.7777778f;
		float lScale		= 1.0f;
		// Example at 1024x768: 1024 / 1.7778 = 576, and 576 / 768 = 0.75, so the contents shrink
		// to three quarters.
		if(Mathf.Abs(lScreenWidth / lScreenHeight - lAspectRatio) > 0.01f)
		{
			float lAdjustedScreenWidth = (lScreenWidth / lAspectRatio);
			lScale = lAdjustedScreenWidth/lScreenHeight;
		}

		// Scaled in place, so only at the first Startup, before the contents are made.
		if (mvInventoryContents == null)
			mInventoryContents.localScale *= lScale;
		
		lMaxPos = mCamera.WorldToScreenPoint(mMaxCornerReference.transform.position);
		lMinPos = mCamera.WorldToScreenPoint(mMinCornerReference.transform.position);
		mvMinRect = new Rect(lMinPos.x, lMinPos.y, Mathf.Abs(lMaxPos.x - lMinPos.x), Mathf.Abs(lMaxPos.y - lMinPos.y));
		mvMaxRect = new Rect(lMinPos.x, lMinPos.y, Mathf.Abs(lMaxPos.x - lMinPos.x), Mathf.Abs(lMaxPos.y - lMinPos.y));
		
		// Hover strip along the bottom-left of the screen, as high as the percentage field says of
		// the screen height.
		mvInventoryShowArea = new Rect(0, 0,
									   Screen.width * 0.5f, mInventoryShowAreaSizeInPercentage * 0.01f * Screen.height);
		// 0.5625 is 9/16. At 1024x768 the 16:9 height would be 576; half of the 192-pixel
		// difference, 96 px, is added to the strip, so a 5% strip of 38.4 px becomes 134.4 px.
		if (Mathf.Abs(mCamera.aspect - 1.7777778f) > 0.01f)
		{
			float lVDiff = Mathf.Abs(0.5625f * Screen.width - Screen.height) * 0.5f;
			mvInventoryShowArea.yMax = mvInventoryShowArea.yMax + lVDiff;
		}
	}

	/// <summary>
	/// Ignored while either lock is held. Enabling an open book shows its background, while
	/// enabling a closed one turns its sprite renderer on. Disabling hides both and stops
	/// CustomUpdate through mvEnabled.
	/// </summary>
	public void SetStatus(bool status) {
		if (mvLocked || mvCustomLock != null) {
			return;
		}
		if (status) {
			if (IsOpen()) {
				GetComponent<AndroidInventoryAnimations>().ShowInventoryBackground();
			} else {
				SetRendererStatus(true);
			}
		} else {
			GetComponent<AndroidInventoryAnimations>().HideInventoryBackground();
			SetRendererStatus(false);
		}
		mvEnabled = status;
	}

	/// <summary>
	/// Falls back to a scene search when Startup has not yet set the instance.
	/// </summary>
	public static Inventory GetInstance() {
		if (sInstance == null) {
			sInstance = FindObjectOfType(typeof(Inventory)) as Inventory;
		}
		return sInstance;
	}

	public static void SetInstanceStatus(bool status) {
		if (sInstance == null) return;
		sInstance.SetStatus(status);
	}

	/// <summary>
	/// Clears the plain lock so this SetStatus takes effect, then sets the lock as asked; a held
	/// custom lock still blocks the change.
	/// </summary>
	public static void SetInstanceLockedStatus(bool status, bool lockIt) {
		if (sInstance == null) return;
		sInstance.mvLocked = false;
		sInstance.SetStatus(status);
		sInstance.mvLocked = lockIt;
	}

	public static void SetInstanceInteractivity(bool interactivity) {
		if (sInstance == null) return;
		sInstance.SetInteractivity(interactivity);
	}
	
	private bool mvInteractive = true;
	public void SetInteractivity(bool interactivity)
	{	
		mvInteractive = interactivity;
	}

	/// <summary>
	/// Shows the frame and makes it clickable independently, so a frame can be visible but not take
	/// clicks.
	/// </summary>
	public static void SetFrameStatus(int index, bool visibility, bool status) {
		sInstance.mBGFrames[index].GetComponent<Renderer>().enabled = visibility;
		sInstance.mBGFrames[index].GetComponent<Collider>().enabled = status;
	}

	public static Transform GetFrameTransform(int index) {
		return sInstance.mBGFrames[index].transform;
	}

	public static InventoryObject GetDraggedObject() {
		if (sInstance == null) {
			return null;
		}
		return sInstance.mvInventoryContents.GetDraggedObject();
	}

	public static tk2dSprite GetFrame(int index) {
		return sInstance.mBGFrames[index];
	}

	private bool mvInputLock = false;
	public void CustomUpdate(){
		
		if (!mvEnabled){
			return;
		}

	    if (mvAnimationPlaying){
			AnimateBook();
	    } else if (mIsOpen) {
			if ((mHintSystem != null) && mHintSystem.CustomUpdate()) {
				return;
			}

			// Both button checks need a hint system and are skipped in drop mode.
			if (IsInDropMode() == false && mHintSystem != null && InputManager.IsLeftButtonPressed(6) &&
				IsPositionOverHintsButton(InputManager.GetMousePosition3())) {	
				ShowHints();
				return;
			}
			if (IsInDropMode() == false && mHintSystem != null && InputManager.IsLeftButtonPressed(6) &&
				IsPositionOverMenuButton(InputManager.GetMousePosition3())) {
				_CloseInventory(ClosedOpenMenuCallback);
				return;
			}

			// Until mSceneDropReady is set, the book keeps animating backward instead of taking
			// drop input.
			if(mSceneDropMode){
				if(mSceneDropReady){
					mvInventoryContents.DropModeUpdate();
				}else{
					DropModeAnimation();
				}
			}else if (!mvInventoryContents.Update()) {
				if (InputManager.IsLeftButtonPressed(6)){
					if(!mvMaxRect.Contains( InputManager.GetMousePosition3() ) ){
						_CloseInventory();
					}
				}else if (mvUseScrollWheel && InputManager.GetScrollAxis(1) < 0 || InputManager.GetKeyDown(1, KeyCode.I)){
					_CloseInventory( null, mvClosedWithMouseWheel );
				}
			}
			// Mouse events of this kind are cleared every open frame so a click used here is not
			// seen again elsewhere.
			InputManager.RemoveMouseButtonEvents(6);
		} else {//inventory is closed

			// A click on the small book opens it only when the icon is shown or waiting and no
			// wheel-opening is already in progress.
			if(!mvInputLock &&
				InputManager.IsLeftButtonPressed(8) && mvMinRect.Contains(InputManager.GetMousePosition3()) && 
					mvInteractive == true &&
						mvOpenedWithMouseWheel == false &&
							(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING || mvIconStatus == mInventoryIconStatus.IN_SCREEN) ){
			 	InputManager.RemoveMouseButtonEvents(8);
		        mvAnimationStartTime = Time.time;
		        mvAnimationPlaying = true;
				OnOpenStart();
			} else if(!mvInputLock &&
						 (InputManager.GetScrollAxis(8) >  0 && mvUseScrollWheel || InputManager.GetKeyDown(8, KeyCode.I)) && 
						 mvInteractive == true &&
						 (mvIconStatus == mInventoryIconStatus.HIDE) ){
				InputManager.RemoveMouseButtonEvents(8);
				CharacterController2D lCharacter;
				lCharacter = CharacterController2D.GetCharacter();
				lCharacter.CancelPath();
				mvOpenedWithMouseWheel = true;
				InputManager.Push(InputManager.Context.INVENTORY_OPENING);
				SetRendererStatus(true);
				StopAllCoroutines();
				StartCoroutine ( "ShowInventoryIcon");
			} else if(!mvInputLock &&
						 (InputManager.GetScrollAxis(8) >  0 && mvUseScrollWheel || InputManager.GetKeyDown(8, KeyCode.I)) && 
						 mvInteractive == true &&
						 (mvIconStatus == mInventoryIconStatus.IN_SCREEN || mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING) ){
				StopAllCoroutines();
				mvIconStatus = mInventoryIconStatus.IN_SCREEN;
				InputManager.RemoveMouseButtonEvents(8);
				mvAnimationStartTime = Time.time;
		        mvAnimationPlaying = true;
				OnOpenStart();
			}
		}

	}

	/// <summary>
	/// Used as the close callback of the menu button, so the menu opens only after the book has
	/// finished closing.
	/// </summary>
	void ClosedOpenMenuCallback() {
		MenuDaemon.ShowMenuAt(2);
	}

	
	#region inventoryIcons
	/// <summary>
	/// Hover logic for the icon: hovering the strip shows a hidden icon or cancels a waiting one's
	/// countdown; hovering the small book also cancels the countdown; leaving both while the icon
	/// rests on screen starts KeepInventoryIcon.
	/// </summary>
	private void CheckInventoryIconStatus()
	{
		if(mvInventoryShowArea.Contains(InputManager.GetMousePosition3()) && !InputManager.IsLocked(8))
		{	
			if(mvIconStatus == mInventoryIconStatus.HIDE)
			{
				StartCoroutine("ShowInventoryIcon");
			}
			else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN)
			{

			}
			else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING)
			{
				mvIconStatus = mInventoryIconStatus.IN_SCREEN;
				StopCoroutine("KeepInventoryIcon");
			}
			else if(mvIconStatus == mInventoryIconStatus.HIDING)
			{
				
			} else if (mvIconStatus == mInventoryIconStatus.SHOWING)
			{
				
			}
		}
		else if(mvMinRect.Contains(InputManager.GetMousePosition3()) && (mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING))
		{
			mvIconStatus = mInventoryIconStatus.IN_SCREEN;
			StopCoroutine("KeepInventoryIcon");
		}else if(mvMinRect.Contains(InputManager.GetMousePosition3()) && (mvIconStatus == mInventoryIconStatus.IN_SCREEN || mvIconStatus == mInventoryIconStatus.SHOWING))
		{
			
		}
		else if(mvIconStatus == mInventoryIconStatus.HIDE)
		{
			
		}
		else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN)
		{
			StartCoroutine("KeepInventoryIcon");
		}
		else if(mvIconStatus == mInventoryIconStatus.IN_SCREEN_WAITING)
		{
		}
		else if(mvIconStatus == mInventoryIconStatus.HIDING)
		{
		}else if (mvIconStatus == mInventoryIconStatus.SHOWING)
		{
			
		}
	}
	
	/// <summary>
	/// Marks the icon as waiting and hides it after mIconInScreenWaitTime unless the book opened
	/// meanwhile; it is started by name so StopCoroutine("KeepInventoryIcon") can cancel the wait.
	/// </summary>
	IEnumerator KeepInventoryIcon()
	{
		if(IsOpen() == false)
		{
			mvIconStatus = mInventoryIconStatus.IN_SCREEN_WAITING;
			yield return new WaitForSeconds( mIconInScreenWaitTime );
			if(IsOpen() == false)
			{
				StartCoroutine("HideInventoryIcon");
			}
		}
	}
	
	IEnumerator ShowInventoryIcon()
	{
		SetRendererStatus(true);
		mvIconStatus  = mInventoryIconStatus.SHOWING;
		mInScreenIconPosition.z = mvZPosition;
		ObjectMovement lOM = new ObjectMovement(transform, mInScreenIconPosition, mShowHideVelocity, mShowHideAcceleration, false);
		while(lOM.Update()){
			yield return null;
		}
		
		mvIconStatus = mInventoryIconStatus.IN_SCREEN;
		
		if(mvOpenedWithMouseWheel == true){
			mvAnimationStartTime = Time.time;
	        mvAnimationPlaying = true;
			mSprite.SetSprite(mFrameNames[0]);//show book closed
			mSprite.GetComponent<Renderer>().enabled = true;
			mvOpenedWithMouseWheel = false;
			InputManager.Pop();
			OnOpenStart();
		}
	}
	
	/// <summary>
	/// Slides the icon off screen, then runs the hide action from HideInventorySmallIcon once and
	/// clears it. The renderer is left on at the end.
	/// </summary>
	IEnumerator HideInventoryIcon(){
		mvIconStatus = mInventoryIconStatus.HIDING;
		mHidedIconPosition.z = mvZPosition;
		ObjectMovement lOM = new ObjectMovement(transform, mHidedIconPosition, mShowHideVelocity, mShowHideAcceleration, false);
		while(lOM.Update()){
			yield return null;
		}
		mvIconStatus = mInventoryIconStatus.HIDE;
		
		SetRendererStatus(true);

		if (mvHideIconAction != null) {
			mvHideIconAction();
			mvHideIconAction = null;
		}
	}
	
	public enum mInventoryIconStatus{
		HIDE,
		SHOWING,
		HIDING,
		IN_SCREEN,
		IN_SCREEN_WAITING
	}
	#endregion

	private bool mvClosedWithMouseWheel = false;
	/// <summary>
	/// Closes any open action menu even when a page turn then blocks the close. The callback is
	/// stored and run by OnCloseEnd when the backward animation reaches frame 0.
	/// </summary>
	private void _CloseInventory( DropModeCallback callback = null, bool closedWithScroll = false ){

        if (ActionMenu.IsOpen()) {
            ActionMenu.GetInstance().Close();
        }
		if (mvPageTurnAnimationOn) {
			return;
		}
		mvClosedWithMouseWheel = closedWithScroll;
		mvEndCloseInventoryCallback = callback;
		mvAnimationStartTime = Time.time;
        mvAnimationPlaying = true;
		OnCloseStart();
	}

	DropModeCallback mvEndCloseInventoryCallback, mvEndOpenInventoryCallback;
	
	/// <summary>
	/// The callback is stored and run by OnOpenEnd once the forward animation reaches the last
	/// frame.
	/// </summary>
	private void _OpenInventory( DropModeCallback callback = null){
		InputManager.RemoveMouseButtonEvents(6);
		mvEndOpenInventoryCallback = callback;
        mvAnimationStartTime = Time.time;
        mvAnimationPlaying = true;
		OnOpenStart();
	}

	/// <summary>
	/// Marks every object as not carried and passes false as SetBGFrame's second argument.
	/// </summary>
	protected void _EmptyInventory() {
		foreach (InventoryObject inventoryObject in mInventoryObjects) {
			inventoryObject.SetBGFrame( -1, false );
		}
	}
	
	public bool IsDragging(){
		if(mvInventoryContents == null){
			return false;
		}
		return mvInventoryContents.IsDragging();
	}
	
	public bool IsPositionOutOfBookBounds( Vector3 position ){
		return !mvMaxRect.Contains(position);
	}

	public bool IsPositionOverSmallBook( Vector3 position ){
		return mvMinRect.Contains(position);
	}
	
	private Rect mvButtonLeftRect, mvButtonRightRect, mvHintsRect, mvMenuRect;

	/// <summary>
	/// Determines whether is position over page change button.
	/// </summary>
	/// <returns>
	/// 0 if is no change pages, -1 is position over left page button, 1 if is position over right page button
	/// </returns>
	/// <param name='position'>
	/// Mouse position.
	/// </param>
	public int IsPositionOverPageChangeButton( Vector3 position ){
		if(mvButtonLeftRect.Contains(position)){
			return -1;
		}else if(mvButtonRightRect.Contains(position)){
			return 1;
		}
		return 0;
	}

	public bool IsPositionOverHintsButton(Vector3 position) {
		return mvHintsRect.Contains(position);
	}

	public bool IsPositionOverMenuButton(Vector3 position) {
		return mvMenuRect.Contains(position);
	}

	public int GetInventoryObjectUnderMouse(){
		return mvInventoryContents.GetInventoryObjectUnderMouse();
	}
	
	public int GetInventoryObjectEventMask( int objIndex ){
		return mInventoryObjects[objIndex].GetInventoryObjectEventMask();
	}
	
	public bool SendEventToInventoryObject(int objectIndex, IEvent.EventMode mode){
		bool lEventResult = mInventoryObjects[objectIndex].SendEventToInventoryObject(mode);
		return lEventResult;
	}
	
	public delegate void DropModeCallback();
	/// <summary>
	/// Called when drop mode starts and ends; they stay set until replaced.
	/// </summary>
	private DropModeCallback mStartDropCallback, mEndDropCallback;

	public void SetDropCallbacks(DropModeCallback start, DropModeCallback end) {
		mStartDropCallback = start;
		mEndDropCallback = end;
	}
	
	/// <summary>
	/// True enters drop mode: the start callback runs, the animation clock restarts for
	/// DropModeAnimation, the top input context is popped and objects are hidden. False leaves it:
	/// cursor restored, book marked closed, contents drop mode ended, then the end callback runs.
	/// Both are refused during a page turn.
	/// </summary>
	public void SetSceneDropObjectMode(bool state){
		if (mvPageTurnAnimationOn) {
			return;
		}
		if(state == true){
			if(mStartDropCallback != null) {
				mStartDropCallback();
			}
			mSceneDropMode = true;
			
			mvAnimationStartTime = Time.time;
			mSceneDropReady = false;

			InputManager.Pop();

			HideObjects();
		}else{		
			Cursor.GetCursor().RestoreTexture();

			mSceneDropMode = false;
			mIsOpen = false;

			if(mvInventoryContents.IsInDropMode()){
				mvInventoryContents.EndDropMode();
			}
			
			if(mEndDropCallback != null){
				DropModeCallback EndDropModeCallback = mEndDropCallback;
				EndDropModeCallback();
			}
		}
	}
	
	public bool IsInDropMode(){
		return mSceneDropMode;
	}

	/// <summary>
	/// Enters drop mode already ready, skipping the backward animation, with the given object as
	/// the one being dropped.
	/// </summary>
	public void SetSceneToSceneDropMode(int objectId) {
		mvInventoryContents.SetActionDropMode(GetObject(objectId));

		mvEnabled = true;
		mIsOpen = true;
		mSceneDropMode = true;
		mvAnimationPlaying = false;

		mSceneDropReady = true;
		
		if(mStartDropCallback != null){
			mStartDropCallback();
		}

	}

	public bool GotObject(int id) {
		InventoryObject lInvObject = GetObject(id);
		if (lInvObject == null) {
			return false;
		}
		return lInvObject.mBGFrameIndex > -1;
	}

	/// <summary>
	/// Scans from the end, so with duplicate ids the last match wins; returns null when none
	/// matches.
	/// </summary>
	public InventoryObject GetObject(int id) {
		for (int i = mInventoryObjects.Length - 1; i >= 0; i--) {
			if (mInventoryObjects[i].mID == id) {
				return mInventoryObjects[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// With no instance the lock is reported as taken, so callers go on.
	/// </summary>
	public static bool SetCustomLock(string customLock) {
		if (sInstance == null) {
			return true;
		}
		return sInstance._SetCustomLock(customLock);
	}

	public static bool FreeCustomLock(string customLock) {
		if (sInstance == null) {
			return true;
		}
		return sInstance._FreeCustomLock(customLock);
	}

	/// <summary>
	/// The same holder may take the lock again; a different name fails while one is held.
	/// </summary>
	public bool _SetCustomLock(string customLock) {
		if (mvCustomLock != null && mvCustomLock != customLock) {
			return false;
		}
		mvCustomLock = customLock;
		return true;
	}

	/// <summary>
	/// Freeing succeeds when nobody holds the lock or the same name holds it.
	/// </summary>
	public bool _FreeCustomLock(string customLock) {
		if (mvCustomLock != null && mvCustomLock != customLock) {
			return false;
		}
		mvCustomLock = null;
		return true;
	}

	public bool UseScrollWheel {
		get {
			return mvUseScrollWheel;
		}
		set {
			mvUseScrollWheel = value;
		}
	}

	/// <summary>
	/// Drop mode counts as closed even while mIsOpen is true.
	/// </summary>
	public static bool IsOpen() {
		if (sInstance == null) {
			return false;
		}
		return sInstance.mIsOpen == true && sInstance.mSceneDropMode == false;
	}

	/// <summary>
	/// With no instance the callback runs at once, so callers waiting on it still continue.
	/// </summary>
	public static void CloseInventory(DropModeCallback callback = null) {
		if (sInstance == null) {
			if(callback != null){
				callback();
			}
			return;
		}

		sInstance._CloseInventory( callback );
	}
	
	public static void OpenInventory(DropModeCallback callback = null) {
		if (sInstance == null) {
			if(callback != null){
				callback();
			}
			return;
		}
		sInstance._OpenInventory( callback );
	}

	public static void EmptyInventory() {
		if (sInstance == null) {
			return;
		}
		sInstance._EmptyInventory();
	}

	public static void LanguageUpdate() {
		if (sInstance == null) {
			return;
		}
		for (int i = 0; i < sInstance.mInventoryObjects.Length; i++) {
			if (sInstance.mInventoryObjects[i] != null) {
				sInstance.mInventoryObjects[i].ForceHoverPhraseUpdate();
			}
		}
	}

	/// <summary>
	/// Slot index of each object, in mInventoryObjects order; RestoreInventoryPickedObjectsStatus
	/// reads this order back.
	/// </summary>
	public int[] GetInventoryObjectsPickedStatus() {
		int[] status = new int[mInventoryObjects.Length];
		for (int i = 0; i < status.Length; i++) {
			status[i] = mInventoryObjects[i].mBGFrameIndex;
		}
		return status;
	}
	
	/// <summary>
	/// The status array must not be longer than mInventoryObjects, as each entry is written to the
	/// object at the same position.
	/// </summary>
	public void RestoreInventoryPickedObjectsStatus(int[] status) {
		PrintDebug.Line("Restore inventory");
		for (int i = 0; i < status.Length; i++) {
			PrintDebug.Line("Object " + i + " " + mInventoryObjects[i].GetHoverPhrase() + " " + status[i]);
			mInventoryObjects[i].mBGFrameIndex = status[i];
		}
	}

	private bool mvPendingCarryPageTurn = false;
	private bool mvPageTurnAnimationOn = false;
	
	public bool IsPageTurnOn() {
		return mvPageTurnAnimationOn;
	}

	/// <summary>
	/// Refused on page 1 or on the last page in use, unless CarryObjectAnimation has set
	/// mvPendingCarryPageTurn to reach a new page. The page index changes at once; the flip
	/// animation's callback later restores button depth, frames and the turn flag.
	/// </summary>
	public void MovePageRight() {
		
		if (mvCurrentPage >= 1 || mvCurrentPage >= PagesInUse() - 1) {
			if (!mvPendingCarryPageTurn) {
				return;
			}
		}
		
		mvCurrentPage++;
		
		mHintSystem.AdjustButtonsDepth(true);

		mvPageTurnAnimationOn = true;

		GetComponent<AndroidInventoryAnimations>().InventoryPageFlipRight(AndroidChangePageCallback);
		
		HideObjects( false );
		
		SoundReference.Play( "PasarPagina" );
	}

	/// <summary>
	/// At page 0 the move is refused only while the book is open.
	/// </summary>
	public void MovePageLeft() {
		if (mvCurrentPage < 1) {
			if (IsOpen()) {
				return;
			}
		}
		
		mvCurrentPage--;
		mHintSystem.AdjustButtonsDepth(true);

		mvPageTurnAnimationOn = true;

		GetComponent<AndroidInventoryAnimations>().InventoryPageFlipLeft(AndroidChangePageCallback);
		HideObjects( false );
		SoundReference.Play( "PasarPagina" );
	}

	public void ChangePageAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, 
		tk2dSpriteAnimationFrame frame, int id) {
		if(frame.eventInfo.Equals("paginaDerechaActiva")){

    	}
    	else if(frame.eventInfo.Equals("paginaIzquierdaActiva")){
    	
    	}			
	}

	/// <summary>
	/// Page flip finished: button depth restored, colliders and objects refreshed for the new page,
	/// and a dragged object made visible again, since HideObjects hid it at the start of the flip.
	/// </summary>
	public void AndroidChangePageCallback() {
		mHintSystem.AdjustButtonsDepth(false);
		UpdateFramesVisiblity();
		
		if (mvInventoryContents.IsDragging()) {
			InventoryObject draggedObject = mvInventoryContents.GetDraggedObject();
			draggedObject.mTransform.GetComponent<Renderer>().enabled = true;
		}
		mvPageTurnAnimationOn = false;
	}

	public void ChangePageAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mHintSystem.AdjustButtonsDepth(false);
		UpdateFramesVisiblity();

		if (mvInventoryContents.IsDragging())
		{
			InventoryObject draggedObject = mvInventoryContents.GetDraggedObject();
			draggedObject.mTransform.GetComponent<Renderer>().enabled = true;
		}
		mvPageTurnAnimationOn = false;
	}
	
	/// <summary>
	/// Places a picked-up object. The callback runs once placement ends or at once when nothing is
	/// placed. Combination and expansion modes send it to a fixed slot, pushing later objects back;
	/// normal mode uses slot 0 for objects with mTakeSpecialBGFrame and otherwise the first free
	/// slot from 1 up. Example: in combination mode set to 0, a normal object bumps the index to 1,
	/// is placed in slot 1, and the next one goes to slot 2.
	/// </summary>
	public void CarryObject(int index, IAction.Callback callback = null)
	{
		PrintDebug.Line("CarryObject: index =" + index);
		mvCallback = callback;

		if( index == mNewsPaperIndex ){
			DoCallback();
			CarryNewsPaper(-1);
			return;
		}
		
		InventoryObject lInvObject = GetObject( index );

		if(mvIsCombinationIndex > -1)
		{
			if(lInvObject.mTakeSpecialBGFrame)
			{
				if(mvIsCombinationIndex == 0)
				{
					mvIsCombinationIndex ++;
				}
			}
			else
			{
				if(mvIsCombinationIndex == 0)
				{
					mvIsCombinationIndex ++ ;
				}
				
				CarryObject(index, mvIsCombinationIndex );
				mvIsCombinationIndex ++;
				return;
			}
		}else if(mvIsExpansionIndex > -1){
			mvIsExpansionIndex ++;
			CarryObject(index, mvIsExpansionIndex );
			return;	
		}
		int lBGIndex = 0;

		// Unknown ids and objects already carried are not placed again, but the callback still
		// runs.
		if(lInvObject == null || lInvObject.mBGFrameIndex > -1)
		{
			DoCallback();
			return;
		}
		
		if(!lInvObject.mTakeSpecialBGFrame)
		{
			lBGIndex = GetEmptyBackground();
		}

		CarryObjectAnimation(lInvObject, lBGIndex);

		// Notifications only play with the book closed; a running one is cut short so the new one
		// starts clean.
		if(mNotificationItem.GetStatus() && !IsOpen() )
		{
			if( mvIsNotificationOn )
			{
				StopShowNotificationCoroutine();
				mNotificationItem.FastHide();
				mvIsNotificationOn = false;
			}
			StartCoroutine("ShowNotification", lInvObject.GetSpriteId());
		}
		
	}
    IAction.Callback mvCallback;
    /// <summary>
    /// The field is cleared before the call, so each callback runs once and a callback that starts
    /// another carry can store a new one.
    /// </summary>
    void DoCallback() {
        if (mvCallback == null) {
            return;
        }
        IAction.Callback callback = mvCallback;
        mvCallback = null;
        callback();
    }
	
	/// <summary>
	/// Example: slot 20 is on page 1; with the book open on page 0 the page turns right first,
	/// using the pending flag to pass MovePageRight's guard.
	/// </summary>
	private void CarryObjectAnimation(InventoryObject invObject, int targetFrame){
		int lPageNumberToTurn = targetFrame / Inventory.kBGPerPage;
		bool lNeedsPageTurn = lPageNumberToTurn > mvCurrentPage;
		
		if( lNeedsPageTurn && IsOpen()) {
			mvPendingCarryPageTurn = true;
			MovePageRight();
			mvPendingCarryPageTurn = false;
		}
		
		CarryAnimationParameters lCap = new CarryAnimationParameters();
		lCap.mInvObject = invObject;
		lCap.mTargetBG = targetFrame;
		StartCoroutine("GetObjectWaitAnimations", lCap);
	}
	
	public class CarryAnimationParameters	{
		public int mTargetBG;
		public InventoryObject mInvObject;
	}
	
	/// <summary>
	/// When open, input is held in INVENTORY_READING, any page turn is waited out plus 0.2 s, then
	/// the object is placed and grows from scale 0 to its own scale. When closed it is placed at
	/// once. Either way the buttons are refreshed and the callback runs.
	/// </summary>
	private IEnumerator GetObjectWaitAnimations(CarryAnimationParameters rCap){
		if (IsOpen()) {
			InputManager.Push (InputManager.Context.INVENTORY_READING);
			
			if (mvPageTurnAnimationOn) {	
				while (mvPageTurnAnimationOn) {
					yield return null;
				}
				yield return new WaitForSeconds(0.2f);
			}
			
			rCap.mInvObject.SetBGFrame(rCap.mTargetBG, mIsOpen);
			
			Transform t = rCap.mInvObject.mTransform;
			float lTargetScale = t.localScale.x;
			float lTmpScale = 0;
			float lStartTime = Time.time;
			
			t.localScale = new Vector3(lTmpScale, lTmpScale, 1f);
			
			SoundReference.Play("CarryObject");
			
			while (lTmpScale < lTargetScale) {
				yield return null;
				lTmpScale = (Time.time - lStartTime) * mObjectAnimationSpeed;
				t.localScale = new Vector3 (lTmpScale, lTmpScale, 1f);
			}
			t.localScale = new Vector3(lTargetScale, lTargetScale, 1f);
			yield return new WaitForSeconds (0.1f);
			InputManager.Pop ();
		} else {
			rCap.mInvObject.SetBGFrame(rCap.mTargetBG, mIsOpen);
		}
		
		
		UpdateButtonsVisibility();
		DoCallback();
	}
	
	/// <summary>
	/// MakeRoom(targetFrame - 1, 2) shifts every object in targetFrame or beyond back by one, so
	/// the target slot is free for this object.
	/// </summary>
	public void CarryObject(int index, int targetFrame)
	{
		InventoryObject lInvObject = GetObject( index );
		
		MakeRoom(targetFrame-1,2);
		
		
		CarryObjectAnimation(lInvObject, targetFrame);
		
	}
	
	public void SetCombinationMode(int index)
	{
		mvIsCombinationIndex = index;		
	}
	
	/// <summary>
	/// Leaving combination mode moves back a page when the current page is no longer in use.
	/// </summary>
	public void ExitCombinationIndex()
	{
		mvIsCombinationIndex = -1;
		int lBGs = sInstance.PagesInUse();
		if(lBGs < mvCurrentPage +1)
		{
			sInstance.MovePageLeft();
		}
	}
	
	public void SetExpansionMode(int index)
	{
		mvIsExpansionIndex = index;		
	}
	
	public void ExitExpansionIndex()
	{
		mvIsExpansionIndex = -1;
	}
	
	public void SetNotificationStatus ( bool visible)
	{
		mNotificationItem.SetStatus(visible);
	}

	/// <summary>
	/// Returns the lowest slot from 1 up with no object in it. Example: objects in 1, 2 and 4 give
	/// 3. When every slot is full it returns 0.
	/// </summary>
	private int GetEmptyBackground(){
		int lEmptyFramePos = 0;
		bool lEmptyFrameFound= false;
		bool lObjectInFrame = false;
		
		for(int i = 1; i < mBGFrames.Length && lEmptyFrameFound == false; i++){
			lEmptyFrameFound = true;
			
			for(int j=(mInventoryObjects.Length-1); j >= 0 && lObjectInFrame == false; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					lObjectInFrame = true;
					lEmptyFrameFound = false;
				}
			}	
			
			if(lEmptyFrameFound){
				lEmptyFramePos = i;
			}
			lObjectInFrame = false;			
		}
		return lEmptyFramePos;
	}

	/// <summary>
	/// A monday value of zero or less uses GameData's current number. A negative newspaper count
	/// places the generic newspaper object; otherwise the newspaper numbered by the count is placed
	/// and the one numbered one less is dropped, so count 3 places newspaper 3 and drops 2. An
	/// object already carried is left where it is.
	/// </summary>
	public void CarryNewsPaper( int monday = -1 ){

		if( monday <= 0 ){
			NewspaperSpawn.AddNewspaper( GameData.GetMondayNumber() );			
		}else{
			NewspaperSpawn.AddNewspaper( monday );
		}
			
		int lNewsPapersQ = NewspaperSpawn.GetNewspapersQuantity();
		InventoryObject lInvObject = null;
	
		if( lNewsPapersQ < 0 ){
			lInvObject = GetObject(mNewsPaperIndex);
		}else{
			lInvObject = GetNewspaper( lNewsPapersQ );
			if( lInvObject != null ){
				InventoryObject lOldObject = GetNewspaper( lNewsPapersQ - 1 );
				if( lOldObject != null ){
					DropObject( lOldObject.mID);
				}
			}
		}

		int lBGIndex = 0;
		if(lInvObject == null || lInvObject.mBGFrameIndex > -1)	{
			return;
		}
		lBGIndex = GetEmptyBackground();
		lInvObject.SetBGFrame(lBGIndex, mIsOpen);
		
		if(mNotificationItem.GetStatus())
		{
			UpdateButtonsVisibility();
			if(mvIsNotificationOn == true)
			{
				StopShowNotificationCoroutine();
				mNotificationItem.FastHide();
				mvIsNotificationOn = false;
			}
			StartCoroutine("ShowNotification", lInvObject.GetSpriteId());
		}
	}

	/// <summary>
	/// Matches objects whose name contains the word and reads the part after the first nine
	/// characters. Index 1 matches a part that starts with a letter; other indexes need that part
	/// to parse to the same number, so a name ending in 3 matches index 3.
	/// </summary>
	private InventoryObject GetNewspaper( int index ){
		InventoryObject lIO = null;
		int lID = 0;
		string lONew;

		for( int i = mInventoryObjects.Length - 1; i >= 0; i-- ){
			if( mInventoryObjects[i].mTransform.name.ToLower().Contains("periodico") ){
				lONew = mInventoryObjects[i].mTransform.name.Substring(9);

				if( lONew.Length > 0 ){
					if( ( index == 1 && char.IsLetter(lONew[0]) ) || 
						( int.TryParse( lONew, out lID) && lID == index ) ){
						lIO = mInventoryObjects[i];
						break;
					}
				}
			}
		}

		return lIO;
	}
	
	/// <summary>
	/// Input and updates are held off while the notification shows for mNotificationTime, then it
	/// moves away while the icon slides in and a sound plays. mvEnabled is forced false each frame
	/// until the move's UnsetLock callback. Afterwards the notification hides, 0.5 s pass, the icon
	/// slides out, and input and updates come back.
	/// </summary>
	IEnumerator ShowNotification(int id)
	{
		mvInputLock = true;
		mvIsNotificationOn = true;
		mNotificationItem.ShowPickUpNotification(id);
		yield return new WaitForSeconds(mNotificationTime);
		mvLock = true;
		mNotificationItem.MoveToEndPosition(UnsetLock);

		mvEnabled = false;
		yield return StartCoroutine( "ShowInventoryIcon");
		
		SoundReference.Play("PickUpNotification");
		
		while(mvLock)
		{
			mvEnabled = false;
			yield return null;
		}
		
		mNotificationItem.HidePickUpNotification();
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine( "HideInventoryIcon");
		mvIsNotificationOn = false;
		mvInputLock = false;
		mvEnabled = true;
	}
	
	/// <summary>
	/// Resets the same flags the coroutine resets at its end, since stopping it skips those lines.
	/// </summary>
	protected void StopShowNotificationCoroutine()
	{
		StopCoroutine("ShowNotification");
		mvIsNotificationOn = false;
		mvInputLock = false;
		mvEnabled = true;
	}
	
	private void UnsetLock()
	{
		mvLock = false;
	}
	
	/// <summary>
	/// Frees the object's slot and pulls every later object one slot earlier, so no gap remains.
	/// </summary>
	public void DropObject(int index){
		InventoryObject invObject = GetObject(index);
		if(invObject==null){
			return;
		}
		int lBGFrame = invObject.mBGFrameIndex;
		invObject.SetBGFrame(-1, true);
		ReorganizeObjects(lBGFrame);
	}
	
	/// <summary>
	/// The expanded object's slot goes to its first piece. Example: an object in slot 5 expanding
	/// into 3 pieces shifts objects from 6 up by 2 and fills slots 5, 6 and 7. An empty expansion
	/// list changes nothing.
	/// </summary>
	public void ExpandObject( int objectFrame, InventoryObject.ExpansionConfig expansionConfig, InventoryObject expandedObject){
		
		if( expansionConfig.mExpandedObjects.Length == 0 ){
			return;
		}
		
		MakeRoom(objectFrame, expansionConfig.mExpandedObjects.Length);
		
		expandedObject.SetBGFrame( -1, IsOpen() );
		expandedObject.Expand();
		
		int lObjectExpansionsFrame = objectFrame;

		for(int i=0; i < expansionConfig.mExpandedObjects.Length; i++){
			GetObject( expansionConfig.mExpandedObjects[i] ).SetBGFrame( lObjectExpansionsFrame++, IsOpen() );
		}
	}
	
	/// <summary>
	/// Shifts each object above startFrame back by reservedSlots - 1, going from the highest slot
	/// down so a moved object never lands on one not yet moved. Each slot moves at most one object,
	/// and objects that land on a page not shown are hidden.
	/// </summary>
	protected void MakeRoom(int startFrame, int reservedSlots){
		if(reservedSlots == 1){ // all reserverd frames were assigned to the object
			return;
		}
		
		PrintDebug.Line("MakeRoom " + startFrame + " " + reservedSlots);
		for(int i = mBGFrames.Length-1; i > startFrame; i--){
			for(int j=(mInventoryObjects.Length-1); j >= 0; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					int lNewFrame = mInventoryObjects[j].mBGFrameIndex + (reservedSlots - 1);					
					mInventoryObjects[j].SetBGFrame( lNewFrame , true);
					if(!IsBGVisible(lNewFrame)){
						mInventoryObjects[j].Hide();
					}
					break;
				}
			}	
		}

	}
	
	/// <summary>
	/// Pulls each object from emptiedFrame + 1 upward one slot earlier. Example: after slot 3
	/// empties, objects in 4 and 5 move to 3 and 4. Slot 0 is never closed up; -1 starts from the
	/// first free slot.
	/// </summary>
	public void ReorganizeObjects(int emptiedFrame = -1){

		if(emptiedFrame == 0){
			return;
		}
		
		PrintDebug.Line("ReorganizeObjects: emptiedFrame =" + emptiedFrame);
		int lBGFrame = emptiedFrame+1;
		if(emptiedFrame == -1){
			lBGFrame = GetFirstEmptyFrame();
		}
		
		for(int i = lBGFrame; i < mBGFrames.Length; i++){
			for(int j=(mInventoryObjects.Length-1); j >= 0; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					PrintDebug.Line("ReorganizeObjects - moving " + mInventoryObjects[j].GetHoverPhrase() + " to " + (mInventoryObjects[j].mBGFrameIndex - 1));
					mInventoryObjects[j].SetBGFrame( mInventoryObjects[j].mBGFrameIndex-1, true );
					if(!IsOpen()){
						mInventoryObjects[j].Hide();
					}
					break;
				}
			}	
		}

		UpdateButtonsVisibility();
	}
	
	/// <summary>
	/// The flag is set when a slot holds an object, so this returns the first slot from 1 up that
	/// holds none, or 32 when all are full.
	/// </summary>
	public int GetFirstEmptyFrame(){
		for(int i = 1; i < mBGFrames.Length; i++){
			bool lFrameEmpty= false;
			for(int j=(mInventoryObjects.Length-1); j >= 0 && lFrameEmpty == false; j--){
				if(mInventoryObjects[j].mBGFrameIndex == i){
					lFrameEmpty = true;
				}
			}	
			
			if(!lFrameEmpty){
				return i;
			}
		}
		return kMaxPages * kBGPerPage;
	}
	
	/// <summary>
	/// Plays the book frames backward from the last one. Example: with 6 frames at 24 fps, after
	/// 0.25 s the index is 5 - 6 = -1, so drop mode becomes ready and the icon slides away.
	/// </summary>
	private void DropModeAnimation(){
		float lElapsedAnimationTime = Time.time - mvAnimationStartTime;
		int lCurrentFrame = (int)(lElapsedAnimationTime * mFPS);
		
		lCurrentFrame = mFrameSizes.Length - 1 - lCurrentFrame;
		
		if(lCurrentFrame < 0){
			lCurrentFrame = 0;
			mSceneDropReady = true;
			StartCoroutine("HideInventoryIcon");
			return;
		}
		
		SetSprite(lCurrentFrame);
		
		mvTransform.position = mFinalFramePositions[lCurrentFrame];
	}
	
	public void SetSprite(int currentFrame)
	{
		if(currentFrame >= mFrameNames.Length-1)//hide sprite when last frame is reached
		{
			mSprite.GetComponent<Renderer>().enabled = false;
			GetComponent<AndroidInventoryAnimations>().ShowInventoryBackground();
		}
		else
		{
			mSprite.GetComponent<Renderer>().enabled = true;
			mSprite.SetSprite(mFrameNames[currentFrame]);
			GetComponent<AndroidInventoryAnimations>().HideInventoryBackground();
		}
	}
	
	/// <summary>
	/// mIsOpen tells the direction: an open book plays backward to frame 0 and ends in OnCloseEnd,
	/// a closed one plays forward to its last frame and ends in OnOpenEnd. The forward run indexes
	/// mFinalFramePositions up to mFrameNames.Length - 1, so mFrameNames must not be longer than
	/// mFrameSizes. Example: 8 frames at 24 fps finish in about 0.33 s.
	/// </summary>
	private void AnimateBook() {
		float lElapsedAnimationTime = Time.time - mvAnimationStartTime;
		int lCurrentFrame = (int)(lElapsedAnimationTime * mFPS);
		
		if(mIsOpen){
			lCurrentFrame = mFrameSizes.Length - 1 - lCurrentFrame;
			
			if(lCurrentFrame < 0){
				lCurrentFrame = 0;
				mvAnimationPlaying = false;
		
				SetSprite(lCurrentFrame);
				mvTransform.position = mFinalFramePositions[lCurrentFrame];
				OnCloseEnd();
				if (mvClosedWithMouseWheel) {
					mvClosedWithMouseWheel = false;
					
				}
				return;
			}
			
		}else if(lCurrentFrame >= mFrameNames.Length){
			lCurrentFrame = mFrameNames.Length-1;
	 		mvAnimationPlaying = false;
			OnOpenEnd();
		}
		
		SetSprite(lCurrentFrame);
		mvTransform.position = mFinalFramePositions[lCurrentFrame];
	}
	
	/// <summary>
	/// Plays the open sound, locks one input kind, stops the character walking and cuts a running
	/// notification short.
	/// </summary>
	private void OnOpenStart(){
		GetComponent<AudioSource>().PlayOneShot(mOpenSound);
		InputManager.Lock (6);
		CharacterController2D lCharacter;
		lCharacter = CharacterController2D.GetCharacter();
		lCharacter.CancelPath();
		
		mHintSystem.AdaptOrthographicSize();
		
		if(mvIsNotificationOn == true)
		{
			StopShowNotificationCoroutine();
			mNotificationItem.FastHide();
			mvIsNotificationOn = false;
		}
	}
	
	/// <summary>
	/// Disables every frame collider, refreshes all objects, then enables only the current page's
	/// slots, for example 16 to 31 on page 1; mBGFrames must hold that many.
	/// </summary>
	private void UpdateFramesVisiblity(){
		for(int i=0; i < mBGFrames.Length; i++){
			mBGFrames[i].GetComponent<Collider>().enabled = false;
		}
		for(int i=(mInventoryObjects.Length-1); i >= 0; i--){
			mInventoryObjects[i].AdjustScale();
			mInventoryObjects[i].ShowUp();
		}
		
		int lFirstBGFrameIndex = mvCurrentPage * Inventory.kBGPerPage;
		for(int i=lFirstBGFrameIndex; i < lFirstBGFrameIndex + Inventory.kBGPerPage; i++){
			mBGFrames[i].GetComponent<Collider>().enabled = true;
		}
		
		UpdateButtonsVisibility();
	}
	
	private void DisableFrames(){
		for(int i=0; i < mBGFrames.Length; i++){
			mBGFrames[i].GetComponent<Collider>().enabled = false;
		}
	}
	
	/// <summary>
	/// The left button shows on page 1 and the right on page 0, only while open, and the right one
	/// never shows with fewer than two pages in use.
	/// </summary>
	protected void UpdateButtonsVisibility(){
		mLeftButton.GetComponent<Renderer>().enabled = false;
		mRightButton.GetComponent<Renderer>().enabled = false;
		
		if(IsOpen()){
			if(mvCurrentPage > 0){
				mLeftButton.GetComponent<Renderer>().enabled = true;
			}
			if(mvCurrentPage < 1){
				mRightButton.GetComponent<Renderer>().enabled = true;
			}
		}
		
		if(PagesInUse() < 2){
			mRightButton.GetComponent<Renderer>().enabled = false; 
		}
	}

	/// <summary>
	/// Opens on page 1 when two pages hold objects. Each button's collider bounds become a screen
	/// rect through the secondary camera, taking the top-left and bottom-right world corners, so
	/// the rect's y and height follow screen coordinates. The top input context is then swapped for
	/// INVENTORY before the stored open callback runs once.
	/// </summary>
	private void OnOpenEnd(){
		mIsOpen = true;
		mvCurrentPage = 0;
		if(PagesInUse() > 1){
			mvCurrentPage = 1;
		}
		UpdateFramesVisiblity();
		
		Vector3 lMinPos, lMaxPos;
		lMinPos = new Vector3(mLeftButton.GetComponent<Collider>().bounds.min.x, mLeftButton.GetComponent<Collider>().bounds.max.y, 0 );
		lMinPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMinPos);
		lMaxPos = new Vector3(mLeftButton.GetComponent<Collider>().bounds.max.x, mLeftButton.GetComponent<Collider>().bounds.min.y, 0 );
		lMaxPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMaxPos);
		mvButtonLeftRect = new Rect(lMinPos.x, lMaxPos.y, lMaxPos.x - lMinPos.x, lMinPos.y - lMaxPos.y);
		
		lMinPos = new Vector3(mRightButton.GetComponent<Collider>().bounds.min.x, mRightButton.GetComponent<Collider>().bounds.max.y, 0 );
		lMinPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMinPos);
		lMaxPos = new Vector3(mRightButton.GetComponent<Collider>().bounds.max.x, mRightButton.GetComponent<Collider>().bounds.min.y, 0 );
		lMaxPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMaxPos);
		mvButtonRightRect = new Rect(lMinPos.x, lMaxPos.y, lMaxPos.x - lMinPos.x, lMinPos.y - lMaxPos.y);

		lMinPos = new Vector3(mHintsButton.GetComponent<Collider>().bounds.min.x, mHintsButton.GetComponent<Collider>().bounds.max.y, 0 );
		lMinPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMinPos);
		lMaxPos = new Vector3(mHintsButton.GetComponent<Collider>().bounds.max.x, mHintsButton.GetComponent<Collider>().bounds.min.y, 0 );
		lMaxPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMaxPos);
		mvHintsRect = new Rect(lMinPos.x, lMaxPos.y, lMaxPos.x - lMinPos.x, lMinPos.y - lMaxPos.y);

		lMinPos = new Vector3(mMenuButton.GetComponent<Collider>().bounds.min.x, mMenuButton.GetComponent<Collider>().bounds.max.y, 0 );
		lMinPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMinPos);
		lMaxPos = new Vector3(mMenuButton.GetComponent<Collider>().bounds.max.x, mMenuButton.GetComponent<Collider>().bounds.min.y, 0 );
		lMaxPos = SecondaryCamera.sInstance.GetComponent<Camera>().WorldToScreenPoint(lMaxPos);
		mvMenuRect = new Rect(lMinPos.x, lMaxPos.y, lMaxPos.x - lMinPos.x, lMinPos.y - lMaxPos.y);
		
		mHintsButton.GetComponent<Renderer>().enabled = true;
		mMenuButton.GetComponent<Renderer>().enabled = true;

		InputManager.Pop();
		InputManager.Push( InputManager.Context.INVENTORY );
		if (mvEndOpenInventoryCallback != null) {
			DropModeCallback lEndOpenInventoryCallback = mvEndOpenInventoryCallback;
			mvEndOpenInventoryCallback = null;
			lEndOpenInventoryCallback();
		}
	}


	private void OnCloseStart(){
		GetComponent<AudioSource>().PlayOneShot(mCloseSound);
		HideObjects();
	}

	/// <summary>
	/// Frees the input lock; with the mouse still in the hover strip the icon waits on screen,
	/// otherwise it slides away. The stored close callback then runs once.
	/// </summary>
	private void OnCloseEnd(){
		mIsOpen = false;
		InputManager.FreeLock();		
		if(mvInventoryShowArea.Contains(InputManager.GetMousePosition3()))
		{
			mvIconStatus = mInventoryIconStatus.IN_SCREEN_WAITING;
		}
		else
		{
			StartCoroutine("HideInventoryIcon");		
		}
		
		if (mvEndCloseInventoryCallback != null) {
			DropModeCallback lEndCloseInventoryCallback = mvEndCloseInventoryCallback;
			mvEndCloseInventoryCallback = null;
			lEndCloseInventoryCallback();
		}
	}

	private DropModeCallback mvHideIconAction;
	/// <summary>
	/// The callback runs after the icon finishes sliding off screen.
	/// </summary>
	public void HideInventorySmallIcon(DropModeCallback callback) {
		mvHideIconAction = callback;
		StartCoroutine("HideInventoryIcon");
	}
	
	/// <summary>
	/// The page buttons are always hidden; the hints and menu buttons only when asked, which page
	/// turns skip so they stay visible.
	/// </summary>
	private void HideObjects( bool affectHintsMenu = true ){
		mLeftButton.GetComponent<Renderer>().enabled = false;
		mRightButton.GetComponent<Renderer>().enabled = false;
		if (affectHintsMenu) {
			mHintsButton.GetComponent<Renderer>().enabled = false;
			mMenuButton.GetComponent<Renderer>().enabled = false;
		}
		for(int i = mInventoryObjects.Length - 1; i >= 0; i--)
		{
			mInventoryObjects[i].Hide();
		}
	}
	
	/// <summary>
	/// True only for a slot on the current page; negative slots are never visible.
	/// </summary>
	public bool IsBGVisible(int index){
		if(index < 0){
			return false;
		}
		int lPage = index / Inventory.kBGPerPage;
		return mvCurrentPage == lPage;
	}
	
	/// <summary>
	/// Based on the highest slot in use: 17 gives 17 / 16 + 1 = 2, and no carried objects give 1.
	/// </summary>
	public int PagesInUse(){
		int lIndex = 0;
		for(int i= mInventoryObjects.Length - 1; i >= 0; i--){
			if(mInventoryObjects[i].mBGFrameIndex > lIndex){
				lIndex = mInventoryObjects[i].mBGFrameIndex;
			}
		}
		
		return lIndex / Inventory.kBGPerPage  + 1;
	}

	/// <summary>
	/// Frames and objects are hidden so the hints cover the page, while the hints and menu buttons
	/// stay shown for leaving.
	/// </summary>
	public void ShowHints() {
		DisableFrames();
		HideObjects( true );
		mHintSystem.Show();
		mHintsButton.GetComponent<Renderer>().enabled = true;
		mMenuButton.GetComponent<Renderer>().enabled = true;
	}

	public void SetRendererStatus(bool status) {
		GetComponent<Renderer>().enabled = status;
	}

	/// <summary>
	/// Grows the array by one per call, copying the old entries, so the new object is always last.
	/// </summary>
	public void AddObject(InventoryObject inventoryObject) {
		if (mInventoryObjects == null) {
			mInventoryObjects = new InventoryObject[1];
		} else {
			InventoryObject[] lTmpInvObjects = new InventoryObject[mInventoryObjects.Length + 1];
			for (int i = mInventoryObjects.Length - 1; i >= 0; i--) {
				lTmpInvObjects[i] = mInventoryObjects[i];
			}
			mInventoryObjects = lTmpInvObjects;
		}

		mInventoryObjects[mInventoryObjects.Length - 1] = inventoryObject;
	}

	public void AddBG(tk2dSprite bg) {
		if (mBGFrames == null) {
			mBGFrames = new tk2dSprite[1];
		} else {
			tk2dSprite[] lTmpBGS = new tk2dSprite[mBGFrames.Length + 1];

			for (int i = mBGFrames.Length - 1; i >= 0; i--) {
				lTmpBGS[i] = mBGFrames[i];
			}
			mBGFrames = lTmpBGS;
		}

		mBGFrames[mBGFrames.Length - 1] = bg;
	}

	/// <summary>
	/// Parses space-separated slot numbers onto objects by position and returns an array padded
	/// with -1 up to the longer of the two counts. Example: "3 -1 5" with 5 objects sets the first
	/// three and returns [3, -1, 5, -1, -1], leaving objects 3 and 4 as they were. An empty string
	/// changes nothing, and a non-numeric token makes int.Parse throw.
	/// </summary>
	public int[] ProcessLoadedInventory(string inventoryValues) {
		if (inventoryValues.Length == 0) {
			return new int[0];
		}
		string[] lValues = inventoryValues.Split(' ');
		int[] lInventory = GetMinusOneArray( Mathf.Max(lValues.Length, mInventoryObjects.Length) );
		for (int i = 0; i < lValues.Length && i < mInventoryObjects.Length; i++) {
			lInventory[i] = int.Parse(lValues[i]);
			mInventoryObjects[i].mBGFrameIndex = lInventory[i];
		}
		return lInventory;
	}

	private int[] GetMinusOneArray(int size) {
		int[] toRet = new int[size];
		for (int i = 0; i < toRet.Length; i++) {
			toRet[i] = -1;
		}
		return toRet;
	}


	public void PickupObject( int index, int bgIndex) {
		mvInventoryContents.PickupObject(index, bgIndex);
	}
}
