/*
 * Moves its GameObject in a straight line toward mDestination at constant speed, using a
 * coroutine, and calls a one-shot callback on arrival. Move also returns an estimate of the travel
 * time.
 */
using System.Collections;
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    public delegate void EndCallback();

    private EndCallback mvCallback;
    public Vector3 mDestination = Vector3.zero;
    public float mSpeed = 3.0f;
    public float mMaxDistanceToTarget = 10.0f;

    // it returns the time that is supposed to
    // take to arrive to the destination
    public float Move(EndCallback callback)
    {
        mvCallback = callback;
        // Destination depth is forced to the object's own z, so movement and the returned estimate
        // stay in the plane.
        mDestination.z = transform.position.z;
        StartCoroutine("MoveCoroutine");
        // Example: 30 units at speed 3 gives 10 seconds. The stop threshold is ignored, so the
        // real time is slightly shorter.
        return Vector3.Distance(mDestination, transform.position) / mSpeed;
    }

    private IEnumerator MoveCoroutine()
    {
        Vector3 direction = mDestination - transform.position;
        direction.Normalize();

        // The threshold is compared with squared distance, so the default of 10 stops within about
        // 3.16 units.
        while (Vector3.SqrMagnitude(transform.position - mDestination) > mMaxDistanceToTarget)
        {
            transform.position += direction * mSpeed * Time.deltaTime;
            yield return null;
        }

        if (mvCallback != null)
        {
            mvCallback();
            // Cleared after the call so the callback fires only once per Move.
            mvCallback = null;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, mDestination);
        Gizmos.DrawWireCube(mDestination, new Vector3(50, 50, 50));
    }
}
