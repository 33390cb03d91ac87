using UnityEngine;

/// <summary>
/// Touchscreen input manager implementation.
/// </summary>
public class TouchscreenInputManager : InputManager
{
  #region CONSTANTS
  /// <summary>
  /// A tap whose tap-down comes within 0.37 s of the previous tap-down counts as a double tap. The
  /// same window delays a single tap over a zone.
  /// </summary>
  public const float DOUBLE_CLICK_TIME_TOUCHSCREEN = 0.37f;
  public const float LEFT_CLICK_DELAY = 0.1f;  
  public const float RIGHT_CLICK_TIME = 1.0f;
  public const float kMaxSwipeTime = 0.17f;
  #endregion

  #region MEMBERS
  protected float mvPreviousTime; /* Can be compared to Time.time */
  protected float mvDeltaTime; /* Can be compared to Time.deltaTime */
  protected Touch[] mLastTouches;
  protected Touch[] mCurrentTouches;
  protected bool mvIsSwipe;
  protected Touch mvSwipeStartTouch;
  protected bool mvWasRightButton;
  protected bool mvRightPending;
  protected bool mvDelayedLeftClick;
  protected bool mvPendingLeftClick;
  protected float mvPendingLeftTime;
  protected float mvLoseCycles;

  protected bool mvAIDButtonOn;
  
  /// <summary>
  /// Starts as a fraction of screen height, which the constructor turns into pixels: on a
  /// 1080-pixel-high screen it becomes 54.
  /// </summary>
  protected float kSwipeLength = 0.05f;

  /// <summary>
  /// Starting far in the past keeps the first tap from falling inside the double-tap window.
  /// </summary>
  protected float mvTapDownTime = -1000.0f;
  protected float mvLastTapUp = -1000.0f;
  #endregion

  #region CONSTRUCTORS
  /// <summary>
  /// Creates the input manager.
  /// </summary>
  public TouchscreenInputManager () : base ()
  {
    mMousePosition = Vector3.zero;
    mvPreviousTime = Time.realtimeSinceStartup;
    // Every touchscreen manager, subclasses included, makes itself the active InputManager
    // instance as soon as it is constructed.
    InputManager.sInstance = this;
    kSwipeLength = Screen.height * kSwipeLength;
  }
  #endregion
  
  #region METHODS
  /// <summary>
  /// Updates the input manager.
  /// </summary>
  public override void Update ()
  {
    for (int i = 0; i < mvLeftButtonStates.Length; ++i)
    {
      mvLeftButtonStates[i] = false;
    }
    mvRightButtonState = false;
    mpIsDoubleClick = false;
    mvAIDButtonOn = false;
    
    // A single tap over a zone is held back for the double-tap window. Once 0.37 s pass with no
    // second tap, the click fires here and the rest of this frame's touch reading is skipped. For
    // example, with a tap at t=5.00 and no second tap, the first Update after t=5.37 raises the
    // click.
    if ( mvPendingLeftClick && Time.realtimeSinceStartup - mvPendingLeftTime > DOUBLE_CLICK_TIME_TOUCHSCREEN)
    {
      IZonesManager.GetIZonesManager().IsZoneUnderMouse();
      mpLastIZoneUpdate = Time.realtimeSinceStartup;
      
      mvPendingLeftClick = false;    
      mvLeftButtonStates[0] = true;
      return;
    }

    Camera mainCamera = Camera.main;
    if ( MenuController.IsActive() )
    {
      mainCamera = MenuController.GetInstance().GetCamera();
    }
    else if ( Input.touchCount > 0 && !Inventory.IsOpen() && SnoopKeysButton.CheckInput(Input.touches[0]) ) 
    {
      // The snoop-keys button owns this touch, so touch history is not updated and
      // _IsAidButtonDown reports true for this frame only.
      mvAIDButtonOn = true;
      return;
    }
    
    // The previous frame's touches are kept because IsInventorySwipe measures the swipe from
    // mLastTouches.
    mLastTouches = mCurrentTouches;
    mCurrentTouches = Input.touches;
    int touchCount = Input.touchCount;
    
    if ( touchCount > 0 )
    {
      mMousePosition = Input.touches[0].position;
    }
    
    if ( Time.realtimeSinceStartup - mpLastIZoneUpdate > IZONE_UPDATE_TIME )
    {
      IZonesManager.GetIZonesManager().IsZoneUnderMouse();
      mpLastIZoneUpdate = Time.realtimeSinceStartup;
    }
    
    if ( touchCount > 0 )
    {     
      if ( mCurrentTouches[0].phase == TouchPhase.Began )
      {
        // Clearing the pending click first means a second tap inside the window replaces the
        // held-back single click instead of adding to it.
        mvPendingLeftClick = false;
        
        mvWasRightButton = false;
        mvIsSwipe = false;

        if(TextUI.GetStatus() && InputManager.IsLocked((int)InteractiveLocks.DIALOG_PLAYING))
        {
          mvLeftButtonStates[0] = true; 
        }
        else if ( Time.realtimeSinceStartup - mvTapDownTime <= DOUBLE_CLICK_TIME_TOUCHSCREEN)
        {
          if (Inventory.IsOpen())
          {
            mvRightButtonState = true;
          }
          else
          {
            // On a double tap with the inventory closed, the result depends on the zone under the
            // finger. A Portal gives a double click plus a click, any other zone a right click,
            // and no zone nothing.
            InteractiveZone eventuallyIZ = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
            if (eventuallyIZ != null)
            {
              if (eventuallyIZ.GetType() == typeof(Portal) ||
                  eventuallyIZ.GetType() == typeof(Portal))
              {
                mpIsDoubleClick = true;
                mvLeftButtonStates[0] = true; 
              }
              else
              {
                mvRightButtonState = true;
                // With this set, later moves raise no hold flag, and the release clears it instead
                // of raising the left-release flag.
                mvWasRightButton = true;

                // Need to cancel dragging
                // Make sure nothing is down and that nothing will be down until a new tap happens
                mCurrentTouches[0] = new Touch();
              }
            }
          }
        }
        else
        {
          if (Inventory.IsOpen())
          {
            // With the inventory open, the click is deferred until the finger has been still for
            // LEFT_CLICK_DELAY.
            mvDelayedLeftClick = true;
          }
          else
          {
            // On a first tap over a zone the click waits for the double-tap window to close;
            // anywhere else it fires at once.
            InteractiveZone eventuallyIZ = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
            if (eventuallyIZ != null)
            {
              mvPendingLeftClick = true;
              mvPendingLeftTime = Time.realtimeSinceStartup;
            }
            else
            {
              mvLeftButtonStates[0] = true;
            }
          }

          // store some data
          mvSwipeStartTouch = mCurrentTouches[0];
          mvTapDownTime = Time.realtimeSinceStartup;
        }
      }
      else
      if ( mCurrentTouches[0].phase == TouchPhase.Moved )
      {
        if (!mvWasRightButton)
        {
          mvLeftButtonStates[1] = true;
          mvIsSwipe=true;
        }
      }
      else
      if ( mCurrentTouches[0].phase == TouchPhase.Canceled )
      {
        if ( mvWasRightButton )
        {
          mvWasRightButton = false;
          // A touch marked as a right click reports the right button again when it is cancelled.
          mvRightButtonState = true;
        }
        else
        {
          mvLeftButtonStates[2] = true;
        }
        
        mvDelayedLeftClick = false;
        mvIsSwipe = false;
      }
      else
      if ( mCurrentTouches[0].phase == TouchPhase.Stationary )
      {
	        // For example, with the inventory open and a tap at t=3.00, the first stationary frame
	        // after t=3.10 raises the click once, because the delayed flag is then cleared.
	        if (Inventory.IsOpen() && Time.realtimeSinceStartup - mvTapDownTime > LEFT_CLICK_DELAY && mvDelayedLeftClick)
	        {
	          mvDelayedLeftClick = false;
	          mvLeftButtonStates[0] = true;
	        }
        else
        {
          mvLeftButtonStates[1] = true; 
        }

        mvIsSwipe = false;
      }
      else
      if ( mCurrentTouches[0].phase == TouchPhase.Ended )
      {
        mvDelayedLeftClick = false;
        
        if ( mvWasRightButton )
        {
          mvWasRightButton = false;
        }
        else
        {
          mvLeftButtonStates[2] = true;
        }

        // While the inventory reports a drag in progress, the release leaves mpLastClickTime
        // unchanged.
        if (Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
        {
          mpLastClickTime = Time.realtimeSinceStartup;
        }
      }  
    }
    else
    {
      mvIsSwipe = false;
      mvWasRightButton = false;
    }
    
    mvPreviousTime = Time.realtimeSinceStartup;
  }

  /// <see cref="InputManager.IGetMousePosition"/>
  public override Vector2 IGetMousePosition ()
  {
    return new Vector2(mMousePosition.x, mMousePosition.y);
  }

  /// <see cref="InputManager.IGetMousePosition3"/>
  public override Vector3 IGetMousePosition3 ()
  {
    return mMousePosition;
  }
  
  /// <see cref="InputManager.IGetRealWorldMousePosition"/>
  protected override Vector3 IGetRealWorldMousePosition (Camera cam, Vector3 defaultPosition)
  {
    RaycastHit hit;
    Ray ray = cam.ScreenPointToRay(mMousePosition);
    Vector3 cursorPosition = defaultPosition;
    // The ray reaches 10000 units and hits only mRaycastLayer. With no hit, the caller's
    // defaultPosition is returned.
    if (Physics.Raycast(ray, out hit, 10000.0f, mRaycastLayer ))
    {
      cursorPosition = hit.point; 
    }        
    
    return cursorPosition;
  }

  /// <see cref="InputManager.IIsSkipPhrasePressed"/>
  protected override bool IIsSkipPhrasePressed (int lockNumber)
  {
    if ( _IsLocked(lockNumber) )
    {
      return false;
    }
    
    // Skipping a phrase counts as a fresh click this frame, unless the given lock is held.
    return mvLeftButtonStates[0];
  }

  /// <see cref="InputManager._GetKeyDown"/>
  protected override bool _GetKeyDown (int lockNumber, KeyCode key)
  {
    if ( _IsLocked(lockNumber) )
    {
      return false;
    }
    
    if ( key == KeyCode.I && IsInventorySwipe() )
    {
      return true;
    }
    
    return base._GetKeyDown(lockNumber, key);
  }

  protected bool IsInventorySwipe ()
  {
    // No swipe is reported while the inventory is already open or in drop mode.
    if (Inventory.IsOpen() ||
        (Inventory.GetInstance() != null && Inventory.GetInstance().IsInDropMode()) )
    {
      return false;
    }
    
    if (!mvIsSwipe || mLastTouches == null || mLastTouches.Length == 0)
    {
      return false;
    }
    
    // Screen y grows upward, so this checks that the finger rose more than kSwipeLength within
    // kMaxSwipeTime of tap-down. With a 54-pixel threshold, moving from y=200 to y=260 within 0.17
    // s counts. Clearing the arrays and the flag makes one swipe report only once.
    if ( mLastTouches[0].position.y - mvSwipeStartTouch.position.y > kSwipeLength && 
    	 Time.realtimeSinceStartup - mvTapDownTime < kMaxSwipeTime )
    {  
      mCurrentTouches = null;
      mLastTouches = null;
      mvIsSwipe = false;
      return true; 
    }
    
    return false;
  }

  protected override bool _IsAidButtonDown ()
  {
    // True only for the frame in which the snoop-keys button claimed the touch, since Update
    // clears the flag at the start of every frame.
    return mvAIDButtonOn;
  }
  #endregion
} /* TouchscreenInputManager */
