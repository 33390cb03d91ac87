/*
 * Changes the shared 2D camera's orthographic zoom, and optionally its x and y, when a
 * CharacterController2D crosses or occupies this trigger. LEFT, RIGHT, UP and DOWN compare the
 * side saved in OnTriggerEnter with the side at OnTriggerExit: crossing in the named direction
 * zooms in, and crossing back resets the zoom if it was changed. INSIDE zooms on entry and resets
 * on exit, but only after CustomAwake has run and only for a SphereCollider. CustomAwake also
 * records the camera position that INSIDE restores on exit.
 */
using UnityEngine;

/// <summary>
/// THis class applys a specified Zoom when its entering and other when exits. It also enables
/// the possibility to move the camera when entering and exiting. only works if Camera 2 d  camera is a on mode.
/// The trigger affects when the player enters to the box collider that contains this component.
/// In addition you can specify the side of the player entrance to fire only the zoom of that side. The correction
/// just affects when playe is the char controler 2D
/// </summary>
public class CameraZoomTrigger : MonoBehaviour
{
    public enum SidesMode { LEFT, RIGHT, UP, DOWN, INSIDE }

    public float mGoal = 100.0f;
    public float mSpeed = 3.0f;
    public float mAcceleration = 1.0f;
    public bool mCorrectX;
    public float mTargetPositionX = 0;
    public bool mCorrectY;
    public float mTargetPositionY = 0;

    public SidesMode mMode;
    private bool mvEntranceSideWasLeft;
    private bool mvBottomEntrance;
    private bool mvInitialized = false;
    private Vector3 mOriginalPosition = Vector3.zero;


    /// <summary>
    /// Must be called before INSIDE mode reacts to the trigger, because it sets mvInitialized and
    /// captures the camera position that exiting restores; if the character already stands inside
    /// the bounds, it applies the zoom and position at once, with no transition.
    /// </summary>
    public void CustomAwake()
    {
        mvInitialized = true;
        mOriginalPosition = Camera2D.sInstance.transform.position;

        if (mMode == SidesMode.INSIDE)
        {
            if (GetComponent<Collider>().bounds.Contains(CharacterController2D.GetCharacter().transform.position) == true)
            {
                Camera2D.sInstance.SetZoom(mGoal);
                if (mCorrectX == true || mCorrectY == true)
                {
                    Camera2D.sInstance.transform.position = CalculateTarget();
                }
            }
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        CharacterController2D characterController = c.GetComponent<CharacterController2D>();

        if (characterController == null)
        {
            return;
        }

        // INSIDE reacts only when the collider's exact runtime type is SphereCollider; other
        // collider types on the same character fall through to the side bookkeeping below.
        if (mMode == SidesMode.INSIDE && mvInitialized == true && c.GetType() == typeof(SphereCollider))
        {
            // The goal is scaled by the camera's base size over its design size, for example mGoal
            // = 100, base 6 and design 5 give 120.
            Camera2D.sInstance.ForceZoom(mGoal * (Camera2D.sInstance.mBaseOrthoSize / Camera2D.sInstance.mDesignOrtographicSize), mSpeed, mAcceleration);
            // When only y is corrected, ForcePositionY moves just that axis; any other enabled
            // combination moves the full position from CalculateTarget.
            if (mCorrectY == true && mCorrectX == false)
            {
                Camera2D.sInstance.ForcePositionY(CalculateTarget().y, mSpeed, mAcceleration);
            }
            else if (mCorrectX == true || mCorrectY == true)
            {
                Camera2D.sInstance.ForcePosition(CalculateTarget(), mSpeed, mAcceleration);
            }
            return;
        }

        //Save the side
        mvEntranceSideWasLeft = c.transform.position.x < transform.position.x;
        // Both sides are saved for every mode, so OnTriggerExit can compare horizontal and
        // vertical crossings.
        mvBottomEntrance = c.transform.position.y < transform.position.y;
    }

    private void OnTriggerExit(Collider c)
    {
        CharacterController2D characterController = c.GetComponent<CharacterController2D>();

        if (characterController == null)
        {
            return;
        }

        bool wasLeft = c.transform.position.x < transform.position.x;
        bool wasBottom = c.transform.position.y < transform.position.y;

        // RIGHT zooms when the character crosses from left to right, and resets when it crosses
        // back right to left while a zoom is still applied.
        if (mMode == SidesMode.RIGHT)
        {
            if (mvEntranceSideWasLeft && !wasLeft)
            {
                Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
                return;
            }
            else if (!mvEntranceSideWasLeft && wasLeft && ZoomWasDone())
            {
                Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
            }
        }
        else if (mMode == SidesMode.LEFT)
        {
            // LEFT mirrors RIGHT: a right-to-left crossing zooms and a left-to-right crossing
            // resets.
            if (!mvEntranceSideWasLeft && wasLeft)
            {
                Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
            }
            else if (mvEntranceSideWasLeft && !wasLeft && ZoomWasDone())
            {
                Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
            }
        }
        else if (mMode == SidesMode.DOWN)
        {
            // DOWN zooms when the character enters above the trigger's center and leaves below it;
            // the opposite crossing resets.
            if (!mvBottomEntrance && wasBottom)
            {
                Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
            }
            else if (mvBottomEntrance && !wasBottom && ZoomWasDone())
            {
                Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
            }
        }
        else if (mMode == SidesMode.UP)
        {
            // UP zooms on a bottom-to-top crossing and resets on top-to-bottom.
            if (mvBottomEntrance && !wasBottom)
            {
                Camera2D.sInstance.ForceZoom(mGoal, mSpeed, mAcceleration);
            }
            else if (!mvBottomEntrance && wasBottom && ZoomWasDone())
            {
                Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
            }
        }
        else if (mMode == SidesMode.INSIDE && mvInitialized == true && c.GetType() == typeof(SphereCollider))
        {
            Camera2D.sInstance.ResetZoom(mSpeed, mAcceleration);
            if (mCorrectY == true && mCorrectX == false)
            {
                Camera2D.sInstance.ForcePositionY(CalculateOriginalposition().y, mSpeed, mAcceleration);
            }
            else if (mCorrectX == true || mCorrectY == true)
            {
                Camera2D.sInstance.ForcePosition(CalculateOriginalposition(), mSpeed, mAcceleration);
            }

        }
    }

    /// <summary>
    /// Counts any orthographic size that is not exactly equal to mBaseOrthoSize as a zoom still
    /// being applied; this comparison uses exact float equality.
    /// </summary>
    private bool ZoomWasDone()
    {
        return !(Camera2D.sInstance.GetComponent<Camera>().orthographicSize == Camera2D.sInstance.mBaseOrthoSize);
    }

    /// <summary>
    /// Keeps the camera's current position on the axes that are not corrected, for example camera
    /// (10, 5, -10) with only mCorrectX and mTargetPositionX = 0 gives (0, 5, -10).
    /// </summary>
    private Vector3 CalculateTarget()
    {
        Vector3 targetPosition;
        targetPosition = Camera2D.sInstance.transform.position;
        if (mCorrectX == true)
        {
            targetPosition.x = mTargetPositionX;
        }
        if (mCorrectY == true)
        {
            targetPosition.y = mTargetPositionY;
        }
        return targetPosition;
    }

    /// <summary>
    /// Same idea as CalculateTarget, but the corrected axes take the values saved by CustomAwake
    /// instead of the configured targets.
    /// </summary>
    private Vector3 CalculateOriginalposition()
    {
        Vector3 targetPosition;
        targetPosition = Camera2D.sInstance.transform.position;
        if (mCorrectX == true)
        {
            targetPosition.x = mOriginalPosition.x;
        }
        if (mCorrectY == true)
        {
            targetPosition.y = mOriginalPosition.y;
        }
        return targetPosition;
    }
}
