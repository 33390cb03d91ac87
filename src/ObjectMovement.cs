/*
 * Moves a transform in a straight line toward a destination, with speed growing linearly over
 * time. The caller calls Update or UpdateWithZ once per frame until it returns false.
 */
using UnityEngine;

public class ObjectMovement
{
	public Vector3 mDestination = Vector3.zero;
	public float mStartSpeed;
 	private float mvAcceleration;
	public Vector3 mDirection;
	public Transform mTransform;
	
	private Vector3 mvStartDirection = Vector3.zero;
 	private float mvSpeed;
	private Vector3 mvStartPosition = Vector3.zero;
	private float mvStartTime;

	public ObjectMovement(Transform t, Vector3 destination, float speed, float acceleration, bool includeZAxis = false)
	{		
		mTransform = t;
		mvStartPosition = t.position;
		mDestination = destination;
		
		mStartSpeed = mvSpeed = speed;
		mvAcceleration = acceleration;
		// Without includeZAxis the direction is flattened, so the object keeps its starting z.
		mvStartDirection = destination - t.position;
		if (!includeZAxis)
			mvStartDirection.z = 0;
		mvStartDirection.Normalize();
		mDirection = mvStartDirection;
		mvStartTime = Time.time;
	}	
	
	public bool Update()// Uses Speed only  - and always magically works right!!
	{
		if (mTransform.position == mDestination)
		{
 			return false;
		}
		float time = Time.time - mvStartTime;
		
		mvSpeed = mStartSpeed + time * mvAcceleration;
		// Position is recomputed from the start each frame as start + t·(speed + a·t)·dir: a speed
		// of 2 and acceleration of 1 give 3 units after 1 second.
		mTransform.position = mvStartPosition + time * mvSpeed * mvStartDirection; 
		mDirection = mDestination - mTransform.position;
		mDirection.z = 0;
		mDirection.Normalize();
		
		// If the remaining direction points back against the start direction, the object has
		// passed the destination, so it snaps there and stops.
		if (Vector3.Dot(mvStartDirection, mDirection) < 0)
		{
 			mTransform.position = mDestination;
			return false;
		}
		return true;
	}

	public bool UpdateWithZ()// Uses Speed only  - and always magically works right!!
	{
		if (mTransform.position == mDestination)
		{
 			return false;
		}
		float time = Time.time - mvStartTime;
		
		mvSpeed = mStartSpeed + time * mvAcceleration;
		mTransform.position = mvStartPosition + time * mvSpeed * mvStartDirection; 
		mDirection = mDestination - mTransform.position;
		// Unlike Update, this keeps z in the remaining direction.
		mDirection.Normalize();
		
		if (Vector3.Dot(mvStartDirection, mDirection) < 0)
		{
 			mTransform.position = mDestination;
			return false;
		}
		return true;
	}

}
