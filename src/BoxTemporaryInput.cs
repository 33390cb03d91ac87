/*
 * Turns the first touch into the one-frame button flags that the rest of the game reads through
 * InputManager, as a TouchscreenInputManager variant installed by TemporaryInput for its BoxInput
 * type. Each Update clears every flag and lets the snoop-keys button claim the touch. It then
 * refreshes the zone under the finger on a timer and maps the touch phase to click, hold and
 * release flags. Unlike the base class, a tap with the inventory closed does not click at once.
 * The click waits until the finger has been held still for TIME_TO_GET_OUT, and a quick second tap
 * only acts when the inventory is open.
 */
using UnityEngine;

/// <summary>
/// Touchscreen input manager implementation.
/// </summary>
public class BoxTemporaryInput : TouchscreenInputManager
{
  #region CONSTANTS
  /// <summary>
  /// Seconds a finger must stay still after a tap before the pending click fires: a tap at t=2.0
  /// held still fires on the first stationary frame after t=2.5.
  /// </summary>
  public const float TIME_TO_GET_OUT = 0.5f;  // Hack to reenable the realtime zone detection
  #endregion

  #region MEMBERS
  #endregion

  #region CONSTRUCTORS
  /// <summary>
  /// Creates the input manager.
  /// </summary>
  public BoxTemporaryInput () : base ()
  {
  }
  #endregion
  
  #region METHODS
  /// <summary>
  /// Updates the input manager.
  /// </summary>
  public override void Update ()
  {
    // Every flag lasts a single frame, so all are cleared before this frame's touch is read.
    for (int i = 0; i < mvLeftButtonStates.Length; ++i)
    {
      mvLeftButtonStates[i] = false;
    }
    mvRightButtonState = false;
    mpIsDoubleClick = false;
    mvAIDButtonOn = false;
    
    Camera mainCamera = Camera.main;
    if ( MenuController.IsActive() )
    {
      mainCamera = MenuController.GetInstance().GetCamera();
    }
    else if ( Input.touchCount > 0 && !Inventory.IsOpen() && SnoopKeysButton.CheckInput(Input.touches[0]) ) 
    {
      // The touch belongs to the snoop-keys button, so the method returns before touch history is
      // stored and no click flags are raised this frame.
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

        if(TextUI.GetStatus() && InputManager.IsLocked((int)InteractiveLocks.DIALOG_PLAYING))
        {
          mvLeftButtonStates[0] = true; 
        }
        else if ( Time.realtimeSinceStartup - mvTapDownTime <= DOUBLE_CLICK_TIME_TOUCHSCREEN)
        {
          // A second tap within DOUBLE_CLICK_TIME_TOUCHSCREEN of the last tap-down acts only with
          // the inventory open; with it closed the tap is dropped, and mvTapDownTime is left
          // unchanged.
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
            // With the inventory closed, every first tap becomes pending. Lifting the finger
            // before TIME_TO_GET_OUT raises only the release flag, and the next tap clears the
            // pending state.
            mvPendingLeftClick = true;
            mvPendingLeftTime = Time.realtimeSinceStartup;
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
          // The zone under the finger and its timer are refreshed just before the click flag is
          // set, so the click is read against the zone under the finger at that moment.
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
} /* BoxTemporaryInput */
