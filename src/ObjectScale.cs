/*
 * Animates a uniform x/y scale toward a target while z is held at 1; Update is called each frame
 * until it returns false.
 */
using UnityEngine;

public class ObjectScale
{
	public float mDestination =1;
	public float mStartSpeed;
 	private float mvAcceleration;
	public bool mDirection;
	public Transform mTransform;
	
	private bool mvStartDirection = true;
 	private float mvSpeed;
	private float mvStartPosition = 1;
	private float mvStartTime;

	public ObjectScale(Transform t, float scale, float speed, float acceleration)
	{		
		mTransform = t;
		mvStartPosition = t.localScale.x;
		mDestination = scale;
		
		// Speed and acceleration are negated when shrinking, so one formula covers both
		// directions.
		mvStartDirection = scale - t.localScale.x >= 0;
		mvSpeed = mvStartDirection ? speed : -speed;		
		mStartSpeed = mvSpeed;
		mvAcceleration = mvStartDirection ? acceleration : -acceleration;
		mDirection = mvStartDirection;
		mvStartTime = Time.time;
	}	
	
	public bool Update()
	{
		if (mTransform.localScale.x == mDestination)
		{
 			return false;
		}
		float time = Time.time - mvStartTime;
		
		mvSpeed = mStartSpeed + time * mvAcceleration;
		float scale  = mvStartPosition + time * mvSpeed; 
		mTransform.localScale = new Vector3(scale, scale, 1);
		
		mDirection = mDestination - scale >= 0;
		// If the sign of target minus scale has flipped, the scale has overshot, so it snaps to
		// the target.
		if (mvStartDirection != mDirection)
		{
			mTransform.localScale = new Vector3(mDestination, mDestination, 1);
			return false;
		}
		return true;
	}
}
