/*
 * Maps the first touch to one-frame button flags like the box variant, installed by TemporaryInput
 * for its ThiefInput type. Each Update clears the flags, lets the snoop-keys button take the touch
 * and refreshes the zone under the finger on a timer. It then reads the first touch's phase, with
 * mvTapDownTime and the pending-click fields carrying state between frames. A pending click fires
 * after only 0.15 seconds of holding still. A tap while the inventory is open, or while a dialog
 * line is locked, clicks at once.
 */
using UnityEngine;

/// <summary>
/// Touchscreen input manager implementation.
/// </summary>
public class ThiefTemporaryInput : TouchscreenInputManager
{
  #region CONSTANTS
  /// <summary>
  /// A tap at t=1.00 held still fires its click on the first stationary frame after t=1.15; lifting
  /// the finger earlier raises only the release flag.
  /// </summary>
  public const float TIME_TO_GET_OUT = 0.15f;  // Hack to reenable the realtime zone detection for running away
  #endregion

  #region MEMBERS
  #endregion

  #region CONSTRUCTORS
  /// <summary>
  /// Creates the input manager.
  /// </summary>
  public ThiefTemporaryInput () : base ()
  {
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
    // Every flag lasts a single frame, so all are cleared before this frame's touch is read.
    mvAIDButtonOn = false;
    
    Camera mainCamera = Camera.main;
    if ( MenuController.IsActive() )
    {
      mainCamera = MenuController.GetInstance().GetCamera();
    }
    else if ( Input.touchCount > 0 && !Inventory.IsOpen() && SnoopKeysButton.CheckInput(Input.touches[0]) ) 
    {
      // The snoop-keys button owns this touch, so the method returns before touch history is
      // stored and no click flag is raised.
      mvAIDButtonOn = true;
      return;
    }
    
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
        mvPendingLeftClick = false;
        mvWasRightButton = false;
        mvIsSwipe = false;
        
        // Because an open inventory is caught by this first test, every tap with it open clicks
        // immediately rather than waiting as in the box variant.
        if (Inventory.IsOpen() || ( TextUI.GetStatus() && InputManager.IsLocked((int)InteractiveLocks.DIALOG_PLAYING)))
        {
          mvLeftButtonStates[0] = true; 
        }
        else if ( Time.realtimeSinceStartup - mvTapDownTime <= DOUBLE_CLICK_TIME_TOUCHSCREEN)
        {
          if (Inventory.IsOpen())
          {
            mvRightButtonState = true;
          }
        }
        else
        {
          if (Inventory.IsOpen())
          {
            mvDelayedLeftClick = true;
          }
          else
          {
	        // With the inventory closed, every first tap becomes pending until the finger has
	        // stayed still long enough; the next tap clears it.
	        mvPendingLeftClick = true;
            mvPendingLeftTime = Time.realtimeSinceStartup;
          }

          // store some data
          mvSwipeStartTouch = mCurrentTouches[0];
          // The tap-down time drives both the double-tap window and the swipe timeout in
          // IsInventorySwipe. A double tap does not reset it.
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
        // A cancelled touch still ends the gesture. It reports a release, or a right click if the
        // touch was flagged as one, and drops any delayed click and swipe.
        if ( mvWasRightButton )
        {
          mvWasRightButton = false;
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
        if (Inventory.IsOpen() && Time.realtimeSinceStartup - mvTapDownTime > LEFT_CLICK_DELAY && mvDelayedLeftClick)
        {
          mvDelayedLeftClick = false;
          mvLeftButtonStates[0] = true;
        }
        else if ( mvPendingLeftClick && Time.realtimeSinceStartup - mvPendingLeftTime > TIME_TO_GET_OUT )
        {
          // The zone under the finger is refreshed and its timer reset just before the click flag
          // is set, so the click is read against the current zone.
          IZonesManager.GetIZonesManager().IsZoneUnderMouse();
          mpLastIZoneUpdate = Time.realtimeSinceStartup;
          mvPendingLeftClick = false;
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

  protected override bool _IsMenuButtonPressed ()
  {
    // Ignore this test for menu button pressed, as that one button can perform many actions
    return false;
  }
  #endregion
} /* ThiefTemporaryInput */
