/*
 * Moves the shared 2D camera toward a horizontal goal when a character with a
 * CharacterController2D passes all the way through this trigger along x. OnTriggerEnter stores
 * which side of the trigger's center the character came from, and OnTriggerExit compares that with
 * the exit side. Only a real crossing in a direction allowed by mMode calls Camera2D.ForceGoal,
 * with mGoal used either as an absolute x or as an offset from the camera's current x. Entering
 * and leaving on the same side changes nothing.
 */
using UnityEngine;

/// <summary>
/// Camra goal trigger is a box collider that traces a target (goal) when the player enters it
/// </summary>
public class CameraGoalTrigger : MonoBehaviour
{
    public enum GoalMode { RELATIVE, ABSOLUTE }
    public enum SidesMode { LEFT, RIGHT, BOTH }
    public GoalMode mGoalMode;
    public float mGoal = 300.0f;
    public float mSpeed = 3.0f;

    public SidesMode mMode;
    /// <summary>
    /// Entry side saved by OnTriggerEnter and read by the next OnTriggerExit; true means the
    /// character's x was less than the trigger's x.
    /// </summary>
    private bool mvEntranceSideWasLeft;

    private void OnTriggerEnter(Collider c)
    {
        CharacterController2D characterController = c.GetComponent<CharacterController2D>();

        if (characterController == null)
        {
            return;
        }
        //Save the side
        mvEntranceSideWasLeft = c.transform.position.x < transform.position.x;
    }

    private void OnTriggerExit(Collider c)
    {
        CharacterController2D characterController = c.GetComponent<CharacterController2D>();

        if (characterController == null)
        {
            return;
        }
        bool wasLeft = c.transform.position.x < transform.position.x;

        if (mvEntranceSideWasLeft && !wasLeft)
        {
            if (mMode == SidesMode.BOTH || mMode == SidesMode.RIGHT)
            {
                if (mGoalMode == GoalMode.ABSOLUTE)
                {
                    Camera2D.sInstance.ForceGoal(mGoal, mSpeed);
                }
                else if (mGoalMode == GoalMode.RELATIVE)
                {
                    // Relative goal going right adds the offset, for example camera at x = 100
                    // with mGoal = 300 gives a goal of 400.
                    Camera2D.sInstance.ForceGoal(Camera2D.sInstance.transform.position.x + mGoal, mSpeed);
                }
            }
        }
        else if (!mvEntranceSideWasLeft && wasLeft)
        {
            if (mMode == SidesMode.BOTH || mMode == SidesMode.LEFT)
            {
                if (mGoalMode == GoalMode.ABSOLUTE)
                {
                    Camera2D.sInstance.ForceGoal(mGoal, mSpeed);
                }
                else if (mGoalMode == GoalMode.RELATIVE)
                {
                    // Relative goal going left subtracts instead, so camera x = 100 and mGoal =
                    // 300 gives -200.
                    Camera2D.sInstance.ForceGoal(Camera2D.sInstance.transform.position.x - mGoal, mSpeed);
                }
            }
        }
    }
}
