/*
 * Sways its object's z rotation at random until Restore eases it back to upright. RandomMovement
 * and Restore each stop every coroutine on this component first, so starting one cancels the
 * other, and a cancelled Restore never calls its callback.
 */
using System.Collections;
using UnityEngine;

public class RandalVomitCallejon : MonoBehaviour
{
	public delegate void RestoreCallback();

	public struct CoroutineParameters
	{
		public RestoreCallback mCallback;

		public float mRestoreTime;

		public float mAcceleration;
	}

	public float mMinRotation;

	public float mMaxRotation = 14f;

	public float mMaxSpeed = 2f;

	public float mMinSpeed = 1f;

	public float mStopAccel = 2f;

	public float mRestoreTime = 1f;

	public float mRestoreAccelTime = 0.5f;

	public float mMinApproximation = 0.05f;

	private Transform mTransform;

	private void Start()
	{
		mTransform = base.transform;
		RandomMovement();
	}

	public void RandomMovement()
	{
		StopAllCoroutines();
		StartCoroutine("MoveCoroutine");
	}

	private IEnumerator MoveCoroutine()
	{
		// After a 2 s pause, a speed and a target tilt are drawn at random; with mMinRotation 0
		// and mMaxRotation 14 the first target lies between 2.8 and 14 degrees.
		yield return new WaitForSeconds(2f);
		bool movingDown = true;
		Vector3 tmpEuler = mTransform.rotation.eulerAngles;
		float currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
		float targetRotation = Random.Range((mMaxRotation - mMinRotation) * 0.2f, mMaxRotation);
		float tmpSpeed = 0f;
		if (targetRotation > tmpEuler.z)
		{
			movingDown = true;
		}
		while (true)
		{
			if (movingDown)
			{
				// Past the target, speed falls by mStopAccel per second and each step uses the
				// average of the old and new speed; from 1.5 at an accel of 2 it drops below 0.1
				// in about 0.7 s. A new lower target between mMinRotation and the 20% mark is then
				// drawn, and the direction reverses.
				if (tmpEuler.z > targetRotation)
				{
					tmpSpeed = currentSpeed;
					currentSpeed -= mStopAccel * Time.deltaTime;
					tmpEuler.z += (currentSpeed + tmpSpeed) * 0.5f * Time.deltaTime;
					if (currentSpeed < 0.1f)
					{
						targetRotation = Random.Range(mMinRotation, (mMaxRotation - mMinRotation) * 0.2f);
						currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
						movingDown = false;
					}
				}
				else
				{
					tmpEuler.z += currentSpeed * Time.deltaTime;
				}
			}
			else if (tmpEuler.z < targetRotation)
			{
				tmpSpeed = currentSpeed;
				currentSpeed -= mStopAccel * Time.deltaTime;
				tmpEuler.z -= (currentSpeed + tmpSpeed) * 0.5f * Time.deltaTime;
				if (currentSpeed < 0.1f)
				{
					targetRotation = Random.Range((mMaxRotation - mMinRotation) * 0.2f, mMaxRotation);
					currentSpeed = Random.Range(mMinSpeed, mMaxSpeed);
					movingDown = true;
				}
			}
			else
			{
				tmpEuler.z -= currentSpeed * Time.deltaTime;
			}
			mTransform.rotation = Quaternion.Euler(tmpEuler);
			yield return null;
		}
	}

	/// <summary>
	/// A value of -1 selects the inspector defaults, so Restore(cb) eases over mRestoreTime 1 with
	/// mRestoreAccelTime 0.5.
	/// </summary>
	public void Restore(RestoreCallback callback, float restoreTime = -1f, float accel = -1f)
	{
		StopAllCoroutines();
		CoroutineParameters parameters = default(CoroutineParameters);
		parameters.mCallback = callback;
		parameters.mRestoreTime = restoreTime;
		parameters.mAcceleration = accel;
		StartCoroutine("RestoreCoroutine", parameters);
	}

	private IEnumerator RestoreCoroutine(CoroutineParameters parameters)
	{
		float startTime = Time.time;
		Vector3 tmpEuler = mTransform.rotation.eulerAngles;
		float startPosition = Mathf.DeltaAngle(0f, tmpEuler.z);
		float accelTime = ((parameters.mAcceleration == -1f) ? mRestoreAccelTime : parameters.mAcceleration);
		float restoreTime = ((parameters.mRestoreTime == -1f) ? mRestoreTime : parameters.mRestoreTime);
		// Euler z is read back in the 0 to 360 range, so the start is mapped to -180 to 180
		// and a tilt such as 350 degrees is interpolated the short way round.
		while (Mathf.Abs(tmpEuler.z) > mMinApproximation)
		{
			// Camera2D.Interpolate receives accelTime on both sides of restoreTime, the start
			// angle, a target of 0 and the elapsed time. The loop stops once the result is within
			// mMinApproximation of zero, and the angle is then snapped to exactly 0.
			tmpEuler.z = Camera2D.Interpolate(accelTime, restoreTime, accelTime, startPosition, 0f, Time.time - startTime);
			mTransform.rotation = Quaternion.Euler(tmpEuler);
			yield return null;
		}
		tmpEuler.z = 0f;
		mTransform.rotation = Quaternion.Euler(tmpEuler);
		if (parameters.mCallback != null)
		{
			parameters.mCallback();
		}
	}
}
