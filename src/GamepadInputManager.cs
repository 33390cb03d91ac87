/*
 * Drives a pointer that either the mouse or the first gamepad's left stick moves, choosing the
 * mode each frame from which device shows activity. Update must run once per frame: it picks the
 * mode, moves or copies the pointer, fills the shared left and right button states, flags double
 * clicks and asks IZonesManager for the zone under the pointer at a throttled rate. The other
 * overrides read that cached state, or poll gamepad buttons before falling back to the base
 * checks. The constructor registers the instance as InputManager.sInstance.
 */
using UnityEngine;

public class GamepadInputManager : InputManager
{
    private System.DateTime mvLastTime;
    /// <summary>
    /// Real time at the end of the previous Update, used to derive a frame delta while
    /// Time.timeScale is zero.
    /// </summary>
    private float mvPreviousTime;
    private float mvDeltaTime;

    private Vector3 mvPreviousMousePosition = Vector3.zero;
    private bool mvGamepadActive = true;
    /// <summary>
    /// Pointer speed in pixels per second at a screen width of 800; Update scales it to the real
    /// width.
    /// </summary>
    public float mMouseDisplacementVelocity = 520f;
    /// <summary>
    /// Equals 1/800, so multiplying by Screen.width makes the speed proportional to the screen
    /// width.
    /// </summary>
    private float mvBaseResolution_Inv = 0.00125f;

    public GamepadInputManager()
    {
        mMousePosition = Vector3.zero;
        mvPreviousTime = Time.realtimeSinceStartup;
        InputManager.sInstance = this;
    }

    public override void Update()
    {
        float lHorizontalAxis = Input.GetAxis("L_XAxis_1");
        float lVerticalAxis = -Input.GetAxis("L_YAxis_1");
        Camera lCamera = Camera.main;

        // While the menu is active, the pointer is checked against the menu camera instead of the
        // main camera.
        if(MenuController.IsActive())
            lCamera = MenuController.GetInstance().GetCamera();

        // When the game is paused, Time.deltaTime is zero, so the real time elapsed since the last
        // Update is used instead. This keeps the gamepad pointer moving in pause menus.
        if(Time.timeScale == 0.0f)
            mvDeltaTime = Time.realtimeSinceStartup - mvPreviousTime;
        else
            mvDeltaTime = Time.deltaTime;

        // Gamepad activity switches back to gamepad mode, and any mouse movement since the last
        // frame switches to mouse mode. If the pointer left the viewport under the mouse, it is
        // recentred: on a 1920x1080 screen it moves to (960, 540).
        if(!mvGamepadActive && ThereIsGamepadActivity())
        {
            mvGamepadActive = true;

            if(lCamera != null)
            {
                Vector3 lScreenPos = lCamera.ScreenToViewportPoint(mMousePosition);

                if(lScreenPos.x > 1.0f || lScreenPos.x < 0.0f || 
                                          lScreenPos.y > 1.0f || lScreenPos.y < 0.0f)
                    mMousePosition = new Vector3(Screen.width / 2,
                                                 Screen.height / 2,
                                                 0.0f);
            }
        }
        else if(mvGamepadActive && mvPreviousMousePosition != Input.mousePosition)
        {
            mvGamepadActive = false;
        }

        // Reset each frame; it is set below only when a new press comes close enough to the
        // previous click.
        mpIsDoubleClick = false;

        if(!mvGamepadActive)
        {
            mMousePosition = Input.mousePosition;
            mvRightButtonState = Input.GetMouseButtonDown(1);

            // Index 0 holds this frame's press, index 1 the held state and index 2 the release.
            // The gamepad branch fills them from A_1 the same way.
            mvLeftButtonStates[0] = Input.GetMouseButtonDown(0);
            mvLeftButtonStates[1] = Input.GetMouseButton(0);
            mvLeftButtonStates[2] = Input.GetMouseButtonUp(0);
        }
        else
        {
            bool lBackButtonPressed = Input.GetButtonDown("Y_1");

            // Worked example: full stick deflection 1, a 0.016 s frame, speed 520 and a 1600 pixel
            // wide screen give 1 * 0.016 * 520 * (0.00125 * 1600) = 16.64 pixels per frame.
            Vector3 newMousePosition = mMousePosition + new Vector3(lHorizontalAxis,
                                                                    lVerticalAxis,
                                                                    0.0f) * 
                                       mvDeltaTime *  mMouseDisplacementVelocity * 
                                       (mvBaseResolution_Inv * Screen.width);

            if(lCamera != null)
            {
                // Each axis is accepted only if the new point stays inside the viewport. At an
                // edge the pointer therefore keeps sliding along the other axis instead of
                // stopping.
                Vector3 lViewportPosition = lCamera.ScreenToViewportPoint(newMousePosition);

                if(lViewportPosition.x >= 0.0f && lViewportPosition.x <= 1.0f)
                    mMousePosition.x = newMousePosition.x;

                if(lViewportPosition.y >= 0.0f && lViewportPosition.y <= 1.0f)
                    mMousePosition.y = newMousePosition.y;
            }
            else
            {
                mMousePosition = newMousePosition;
            }

            mvLeftButtonStates[0] = Input.GetButtonDown("A_1");
            mvLeftButtonStates[1] = Input.GetButton("A_1");
            mvLeftButtonStates[2] = Input.GetButtonUp("A_1");

            mvRightButtonState = Input.GetButtonDown("B_1");
        }

        if(mvLeftButtonStates[0])
        {
            // A press counts as a double click when it comes within DOUBLE_CLICK_TIME of the
            // recorded last click.
            if((Time.realtimeSinceStartup - mpLastClickTime) <= InputManager.DOUBLE_CLICK_TIME)
                mpIsDoubleClick = true;

            // While the inventory is dragging, the last click time is not refreshed, so the next
            // press is measured against the click before the drag.
            if(Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
                mpLastClickTime = Time.realtimeSinceStartup;
        }

        if(mvLeftButtonStates[0])
            mvLeftButtonDownInfo.SetClick(Time.realtimeSinceStartup, mMousePosition);

        // Zone hit testing runs at most once every IZONE_UPDATE_TIME seconds of real time.
        if((Time.realtimeSinceStartup - mpLastIZoneUpdate) > InputManager.IZONE_UPDATE_TIME)
        {
            IZonesManager.GetIZonesManager().IsZoneUnderMouse();
            mpLastIZoneUpdate = Time.realtimeSinceStartup;
        }

        // Stored after all checks, so the next frame can detect mouse movement that happened in
        // between.
        mvPreviousMousePosition = Input.mousePosition;
        mvPreviousTime = Time.realtimeSinceStartup;

    }

    /// <summary>
    /// Any left stick deflection, or an A or B press or hold, counts. The right stick and the other
    /// buttons do not.
    /// </summary>
    public bool ThereIsGamepadActivity()
    {
        return Input.GetAxis("L_XAxis_1") != 0.0f ||
               Input.GetAxis("L_YAxis_1") != 0.0f ||
               Input.GetButtonDown("A_1") ||
               Input.GetButton("A_1") ||
               Input.GetButtonDown("B_1") ||
               Input.GetButton("B_1");
    }

    public override Vector2 IGetMousePosition()
    {
        return new Vector2(mMousePosition.x, mMousePosition.y);
    }

    public override Vector3 IGetMousePosition3()
    {
        return mMousePosition;
    }

    protected override Vector3 IGetRealWorldMousePosition(Camera cam, Vector3 defaultPosition)
    {
        RaycastHit lRaycastHitInfo;
        // Casts from the cached pointer rather than the live mouse, so the ray also follows the
        // gamepad pointer.
        Ray ray = cam.ScreenPointToRay(mMousePosition);
        Vector3 lImpactPoint = defaultPosition;

        // Only hits within 10000 units on mRaycastLayer count; otherwise the caller's default
        // position is returned.
        if(Physics.Raycast(ray, out lRaycastHitInfo, 10000.0f, mRaycastLayer))
        {
            lImpactPoint = lRaycastHitInfo.point;
        }

        return lImpactPoint;
    }

    protected override bool IIsSkipPhrasePressed(int lockNumber)
    {
        if(_IsLocked(lockNumber))
            return false;

        // Index 0 is the current frame's left press, so a mouse click or an A press skips as well
        // as the comma key.
        return (Input.GetKeyDown(KeyCode.Comma) || mvLeftButtonStates[0]);
    }

    protected override bool _GetKeyDown(int lockNumber, KeyCode key)
    {
        if(_IsLocked(lockNumber))
            return false;

        // Y_1 counts as a press of KeyCode.I; every other key falls through to the base check.
        if(key == KeyCode.I && Input.GetButtonDown("Y_1"))
            return true;

        return base._GetKeyDown(lockNumber, key);
    }

    protected override bool _IsAidButtonDown()
    {
        if(Input.GetButton("X_1"))
            return true;

        return base._IsAidButtonDown();
    }

    protected override bool _IsPauseButtonDown()
    {
        if(Input.GetButtonDown("Start_1"))
            return true;

        return base._IsPauseButtonDown();
    }
    protected override bool _IsMenuButtonPressed()
    {
        if(Input.GetButtonDown("Back_1"))
            return true;

        return base._IsMenuButtonPressed();
    }

    /// <summary>
    /// Unlike the other overrides, this does not call the base version: only RB_1 or the Escape key
    /// count.
    /// </summary>
    protected override bool _IsEscapePressed()
    {
        if(Input.GetButtonDown("RB_1"))
            return true;

        return Input.GetKeyDown(KeyCode.Escape);
    }
}
