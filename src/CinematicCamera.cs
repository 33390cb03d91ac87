/*
 * Drives a scripted orthographic camera for cut-scenes. Callers enable it first, then request
 * zooms, moves, a shake or a follow target. Each request runs as a Unity coroutine started by
 * name, and zooms and moves invoke an optional callback when they finish. Startup records the
 * bounds and the starting orthographic size, and it publishes the instance through sInstance so
 * IsEnabled can be queried statically. Every public request except Shake and StopFollow is ignored
 * until SetEnabled is called. SwitchToCamera2D stops all coroutines and disables the camera again.
 */
using UnityEngine;
using System.Collections;

public class CinematicCamera : BaseCamera {

	public static CinematicCamera sInstance = null;

	public delegate void EndActionCallback();

	/// <summary>
	/// Arguments for TimedMove and TimedMoveWithEasing. mBounds is read only by the eased move,
	/// where the zero vector means no vertical limit.
	/// </summary>
	public struct MoveParameters {
		public float mTime;
		public Vector3 mTargetPosition;
	    public Vector2 mBounds;
		public float easeIn;
		public float easeOut;
		public EndActionCallback mCallback;
	}
	
	public struct ZoomParameters {
		public float mTime;
		public float mValue;
		public float mEasingTimeIn;
		public float mEasingTimeOut;
		public EndActionCallback mCallback;
	}
	

	public Transform mTarget;
    public Vector2 mTargetOffset = Vector2.zero;
    public float mTargetFollowTime = -1;

	protected bool mEnabled;
	
	/// <summary>
	/// Passes null to the other Startup overload and then overwrites mBounds with the given value.
	/// mBaseOrthoSize is captured here and is the size RestoreZoom and RestoreZoomEasing return to,
	/// so Startup must run before any zoom changes the camera.
	/// </summary>
	public void Startup(Vector2 bounds, bool goToCharacterPositionOnStartup) {
		Startup(null, goToCharacterPositionOnStartup);
		mBounds = bounds;
		sInstance = this;
		this.mBaseOrthoSize = GetComponent<Camera>().orthographicSize;
	}
	

	
	public override void UpdateCamera() {
        if (mTarget == null || !mEnabled)
            return;
	}

	/// <summary>
	/// Stops every running zoom, move and shake, so their callbacks never fire. Later requests do
	/// nothing until SetEnabled is called.
	/// </summary>
	public void SwitchToCamera2D() {
		StopAllCoroutines();
		mEnabled = false;
	}
	
	public void SetEnabled() {
		mEnabled = true;
	}
	
	public static bool IsEnabled() {
		if (sInstance == null)
			return false;
		return sInstance.mEnabled;
	}
	
	public void Zoom(float targetValue, float time, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;
 
		ZoomParameters zoomParameters = new ZoomParameters();
		zoomParameters.mTime = time;
		zoomParameters.mValue = targetValue;
		zoomParameters.mCallback = callback;

		StopAllCoroutines();
		StartCoroutine("TimedZoom", zoomParameters);
	}
	
	public void RestoreZoom(float time, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;

		ZoomParameters zoomParameters = new ZoomParameters();
		zoomParameters.mTime = time;
		zoomParameters.mValue = mBaseOrthoSize;
		zoomParameters.mCallback = callback;
		
		StopAllCoroutines();
		StartCoroutine("TimedZoom", zoomParameters);
	}
	
	/// <summary>
	/// The zoom is linear in time: going from size 5 to 3 over 2 s gives a speed of -1 per second,
	/// so after 0.5 s the size is 4.5. A time of zero or less skips the loop. The final assignment
	/// snaps the size exactly to the target.
	/// </summary>
	private IEnumerator TimedZoom(ZoomParameters parameters) {
		if (parameters.mTime > 0) {
			float startTime = Time.time;
			float speed = (parameters.mValue - mpCamera.orthographicSize) / parameters.mTime;
			float previousZoom = mpCamera.orthographicSize;
			while (Time.time - startTime < parameters.mTime) {
				mpCamera.orthographicSize = previousZoom + speed * (Time.time - startTime);
				yield return null;
			}
		}
		mpCamera.orthographicSize = parameters.mValue;
		if (parameters.mCallback != null)
			parameters.mCallback.Invoke();
	}
	
	/// <summary>
	/// With both easing times at zero this falls back to Zoom. Otherwise it starts TimedZoomEasing
	/// without stopping other coroutines.
	/// </summary>
	public void ZoomEasing(float targetValue, float time, float easeIn, float easeOut, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;
		
		if (easeIn == 0.0f && easeOut == 0.0f) {
			Zoom(targetValue, time, callback);
			return;
		}
		
		ZoomParameters zoomParameters = new ZoomParameters();
		zoomParameters.mTime = time;
		zoomParameters.mValue = targetValue;
		zoomParameters.mCallback = callback;
		zoomParameters.mEasingTimeIn = easeIn;
		zoomParameters.mEasingTimeOut = easeOut;

		StartCoroutine("TimedZoomEasing", zoomParameters);
	}
	
	public void RestoreZoomEasing(float time, float easeIn, float easeOut, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;
		
		if (easeIn == 0.0f && easeOut == 0.0f) {
			RestoreZoom(time, callback);
			return;
		}

		ZoomParameters zoomParameters = new ZoomParameters();
		zoomParameters.mTime = time;
		zoomParameters.mValue = mBaseOrthoSize;
		zoomParameters.mCallback = callback;
		zoomParameters.mEasingTimeIn = easeIn;
		zoomParameters.mEasingTimeOut = easeOut;

		StartCoroutine("TimedZoomEasing", zoomParameters);
	}
	
	/// <summary>
	/// Runs for easeIn + time + easeOut seconds, e.g. 0.5 + 2 + 0.5 = 3 s, sampling
	/// Camera2D.Interpolate between the starting size and the target. It then snaps to the target
	/// before calling the callback.
	/// </summary>
	private IEnumerator TimedZoomEasing(ZoomParameters parameters) {
		float startTime = Time.time;
		float previousZoom = mpCamera.orthographicSize;
		float totalTime = parameters.mEasingTimeIn + parameters.mTime + parameters.mEasingTimeOut;
		while (Time.time - startTime < totalTime) {
			mpCamera.orthographicSize = Camera2D.Interpolate(parameters.mEasingTimeIn, parameters.mTime, parameters.mEasingTimeOut, previousZoom, parameters.mValue, Time.time - startTime);
			yield return null;
		}
		mpCamera.orthographicSize = parameters.mValue;
		if (parameters.mCallback != null)
			parameters.mCallback.Invoke();
	}
	
	public void SetPosition(Vector3 position) {
		if (mEnabled == false)
			return;
		
		StopAllCoroutines();
		mpTransform.position = position;
	}
	
	/// <summary>
	/// Stops only the two move coroutines, so a running zoom or shake continues. The target keeps
	/// the camera's current z, so the move stays in its plane.
	/// </summary>
	public void Move(Vector3 end, float time, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;
		
		StopCoroutine("TimedMove");
		StopCoroutine("TimedMoveWithEasing");
		MoveParameters moveParameters = new MoveParameters();
		moveParameters.mTargetPosition = end;
		moveParameters.mTargetPosition.z = mpTransform.position.z;
		moveParameters.mTime = time;
		moveParameters.mCallback = callback;
		StartCoroutine("TimedMove", moveParameters);
	}
	
	/// <summary>
	/// Moves in a straight line at constant speed: a 10-unit move over 2 s gives 5 units per
	/// second. A time of zero or less jumps straight to the target.
	/// </summary>
	private IEnumerator TimedMove(MoveParameters parameters) {
		if (parameters.mTime > 0) {
			float startTime = Time.time;
			Vector3 startPosition = mpTransform.position;
			Vector3 direction = (parameters.mTargetPosition - startPosition).normalized;
			float speed = Vector3.Distance(parameters.mTargetPosition, startPosition) / parameters.mTime;
			while (Time.time - startTime < parameters.mTime) {
				mpTransform.position = startPosition + speed * direction * (Time.time - startTime);
				yield return null;
			}
		}
		mpTransform.position = parameters.mTargetPosition;
		if (parameters.mCallback != null)
			parameters.mCallback.Invoke();
	}
	
	/// <summary>
	/// Both move coroutines are stopped before the zero-easing check, so the Move fallback also
	/// starts with none running. yBounds.x is the lower and yBounds.y the upper vertical limit.
	/// </summary>
	public void MoveWithEasing(Vector3 end, float time, Vector2 yBounds, float easeIn, float easeOut, EndActionCallback callback = null) {
		if (mEnabled == false)
			return;
		
		StopCoroutine("TimedMove");
		StopCoroutine("TimedMoveWithEasing");
		
		if (easeIn == 0 && easeOut == 0) {
			Move(end, time, callback);
			return;
		}
		MoveParameters moveParameters = new MoveParameters();
		moveParameters.mTargetPosition = end;
		moveParameters.mTargetPosition.z = mpTransform.position.z;
		moveParameters.mTime = time;
        moveParameters.mBounds = yBounds;
		moveParameters.mCallback = callback;
		moveParameters.easeIn = easeIn;
		moveParameters.easeOut = easeOut;
		StartCoroutine("TimedMoveWithEasing", moveParameters);
	}
	
	/// <summary>
	/// x and y are interpolated independently over easeIn + time + easeOut seconds, while z stays
	/// at the camera's current value. A time of zero or less skips the motion and only fires the
	/// callback.
	/// </summary>
	private IEnumerator TimedMoveWithEasing(MoveParameters parameters) {
		if (parameters.mTime > 0) {
			float startTime = Time.time;
			Vector3 startPosition = mpTransform.position;
			Vector3 direction = (parameters.mTargetPosition - startPosition).normalized;
			Vector3 position = mpTransform.position;
			float totalTime = parameters.mTime + parameters.easeIn + parameters.easeOut;
			while (Time.time - startTime < totalTime) {
				position = new Vector3(Camera2D.Interpolate(parameters.easeIn, parameters.mTime, parameters.easeOut, startPosition.x, parameters.mTargetPosition.x, Time.time - startTime),
                                       Camera2D.Interpolate(parameters.easeIn, parameters.mTime, parameters.easeOut, startPosition.y, parameters.mTargetPosition.y, Time.time - startTime), 
				                       mpTransform.position.z);

                // A non-zero mBounds ends the move early when heading up past mBounds.y or down
                // past mBounds.x. The break skips writing that out-of-range position, and the
                // callback still runs.
                if (parameters.mBounds != default(Vector2) &&
                    ((direction.y > 0 && position.y > parameters.mBounds.y) || (direction.y < 0 && position.y < parameters.mBounds.x)))
                    break;

				mpTransform.position = position;
				yield return null;
			}
		}
		if (parameters.mCallback != null)
			parameters.mCallback.Invoke();
	}

    /// <summary>
    /// Only stores the values. The offset's z is dropped when it is assigned to the Vector2 field.
    /// </summary>
    public void Follow(Transform target, float time = -1, Vector3 offset = default(Vector3)) {
        if (mEnabled == false)
            return;

        this.mTarget = target;
        this.mTargetOffset = offset;
        this.mTargetFollowTime = time;
    }

    public void Shake(float vibrationLength, float w, float A) {
        StartCoroutine("ShakeCoroutine", new Vector3(vibrationLength, w, A));
    }

    /// <summary>
    /// The arguments are packed as x for duration in seconds, y for angular frequency and z for
    /// amplitude, giving y = baseY + sin(w*t)*A. Only y changes. Shake does not check the enabled
    /// flag.
    /// </summary>
    private IEnumerator ShakeCoroutine(Vector3 parameters) {
        Vector3 position = mpTransform.position;
        float baseY = position.y;
        float startTime = Time.time;
        float elapsedTime = 0.0f;
        while (elapsedTime < parameters.x) {
            position.y = baseY + Mathf.Sin(parameters.y * elapsedTime) * parameters.z;
            mpTransform.position = position;
            yield return null;
            elapsedTime = Time.time - startTime;
        }
    }

    public void StopFollow() {
        mTarget = null;
    }
}
