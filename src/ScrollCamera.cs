/*
 * Keeps a horizontal camera on its target using a dead zone. When the target leaves the zone in
 * the direction the character is moving, the camera enters a catch-up phase. When the character
 * stops or turns, the camera coasts on the speed it built up and slows by mStopSpringiness per
 * second. UpdateCamera picks a forced goal, the catch-up position or the normal position, then
 * clamps x between mBounds.x and mBounds.y.
 */
using UnityEngine;

public class ScrollCamera : Camera2D {
	
	public float mIntertiaReducer = 80.0f;
	public float mBaseLowSpringiness = 30.0f;
	public float mBaseHighSpringiness = 60.0f;
	public float mOffsetCatchUp = 50.0f;
	
	protected float mpInertia = 0.0f;
	
	protected float mpStartMovementPosition;
	protected float mpStartMovementTime;
	
	public override void UpdateCamera() {
        if (mTarget == null)
            return;
          
		Vector3 cameraGoal = mpTransform.position;
		if (mpForceGoal) {
			cameraGoal = GetForcedGoal();
		} else if (mpIsFollowing) {
			cameraGoal = GetCatchUpPosition();
		} else {
			cameraGoal = GetNormalPosition();
		}

		if (cameraGoal.x < mBounds.x)
			cameraGoal.x = mBounds.x;
		else if (cameraGoal.x > mBounds.y)
			cameraGoal.x = mBounds.y;
		
		mpTransform.position = cameraGoal;
	}
	
	protected Vector3 GetCatchUpPosition() {
		float direction = CharacterController2D.GetCharacter().mMovementDirection.x;
		if ((mpOffset == 0) || (direction == 0) || (direction > 0 && mpLastDirectionWasLeft) || (direction < 0 && !mpLastDirectionWasLeft) ) {
			// Inertia is the average speed since following began. Above mIntertiaReducer the stop
			// deceleration grows in proportion: inertia 160 with reducer 80 and low springiness 30
			// gives 60. Turning around uses the higher base value instead of the lower one.
			mpInertia = (mpTransform.position.x - mpStartMovementPosition)/(Time.time - mpStartMovementTime);
			if ((direction > 0 && mpLastDirectionWasLeft) || (direction < 0 && !mpLastDirectionWasLeft)) {
				if (Mathf.Abs(mpInertia) > mIntertiaReducer) {
					mStopSpringiness = mBaseHighSpringiness * (Mathf.Abs(mpInertia)/mIntertiaReducer);
				} else {
					mStopSpringiness = mBaseHighSpringiness;
				}
			} else {
				if (Mathf.Abs(mpInertia) > mIntertiaReducer) {
					mStopSpringiness = mBaseLowSpringiness * (Mathf.Abs(mpInertia)/mIntertiaReducer);
				} else {
					mStopSpringiness = mBaseLowSpringiness;
				}
			}
			mpOffset = 0.0f;
			mpIsFollowing = false;
			return mpTransform.position;
		}
		
		Vector3 result = mpTransform.position;
		// Moves a fraction deltaTime*mSpringiness of the way toward the target minus the remaining
		// offset. That offset shrinks toward zero by mOffsetCatchUp per second.
		result.x = mpTransform.position.x + (mTarget.position.x - mpOffset - mpTransform.position.x) * (Time.deltaTime * mSpringiness);
		
		if (mpOffset > 0) {			
			mpOffset -= Time.deltaTime * mOffsetCatchUp;
			// Crossing zero pins the offset at 0.01 instead of 0. The zero-offset exit is then not
			// taken, so following lasts until the character stops or turns.
			if (mpOffset < 0) {
				mpOffset = 0.01f;
			}
		} else {			
			mpOffset += Time.deltaTime * mOffsetCatchUp;
			if (mpOffset > 0) {
				mpOffset = 0.01f;
			}
		}
		return result;
		
	}
	
	protected Vector3 GetNormalPosition() {
		Vector3 result = mpTransform.position;
		// Starting a follow records the offset, start position and start time, which
		// GetCatchUpPosition uses for lag and inertia.
		if ((mTarget.position.x > mvTmpDistanceToMove + mpTransform.position.x) && CharacterController2D.GetCharacter().mMovementDirection.x > 0) {
			mpLastDirectionWasLeft = false;
			mpIsFollowing = true;
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition = mpTransform.position.x;
			mpStartMovementTime = Time.time;
			result = GetCatchUpPosition();
		}
		else if ((mTarget.position.x < mpTransform.position.x - mvTmpDistanceToMove) && CharacterController2D.GetCharacter().mMovementDirection.x < 0) {
			mpLastDirectionWasLeft = true;
			mpIsFollowing = true;
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition = mpTransform.position.x;
			mpStartMovementTime = Time.time;
			result = GetCatchUpPosition();
		}
		else {
			// Outside a follow, the camera coasts on its inertia, which shrinks toward zero
			// without changing sign.
			if (mpInertia > 0.0f) {
				result.x = mpTransform.position.x + mpInertia * Time.deltaTime;
				mpInertia = mpInertia - mStopSpringiness * Time.deltaTime;
				if (mpInertia <= 0) {
					mpInertia = 0;
				}
			} else if (mpInertia < 0.0f) {
				result.x = mpTransform.position.x + mpInertia * Time.deltaTime;
				mpInertia = mpInertia + mStopSpringiness * Time.deltaTime;
				if (mpInertia >= 0) {
					mpInertia = 0;
				}
			}
		}
		
		return result;
	}

    public override void Stabilize() {
        base.Stabilize();
        mpIsFollowing = false;
        mpInertia = 0.0f;
    }
			
}
