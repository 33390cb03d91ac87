/*
 * Moves a 2D orthographic camera after the tracked character on both axes and keeps its view
 * inside level bounds. Startup fits the orthographic size to the screen, picks a starting zoom
 * from the character's height, computes clamp limits and attaches a CinematicCamera. Each
 * UpdateCamera recomputes the character's middle height. Then, per axis, it either holds still
 * inside a dead zone, springs after the character once it leaves that zone, or drifts on stored
 * inertia until that decays. The catch-up and normal methods hand control back and forth through
 * mpIsFollowing and mpIsFollowingY, and UpdateCamera clamps every position it writes to
 * mpTmpBounds and mpTmpBoundsY.
 */
using UnityEngine;

public class ScrollZoomCamera : Camera2D
{
	/// <summary>
	/// Remaining vertical gap between the character's middle height and the camera at the start of
	/// a catch-up; it decays by mOffsetCatchUp per second, and reaching zero ends the catch-up.
	/// </summary>
	protected float mpOffsetY;
	protected bool mpLastDirectionWasUp;
	protected bool mpIsFollowingY;
	/// <summary>
	/// Speed threshold in units per second: above it the stop springiness grows in proportion, so
	/// an inertia of 160 with the default 80 doubles the base value.
	/// </summary>
	public float mIntertiaReducer = 80;
	/// <summary>
	/// Deceleration for leftover inertia when the character stops; mBaseHighSpringiness is used
	/// instead when it turns around.
	/// </summary>
	public float mBaseLowSpringiness = 30;
	public float mBaseHighSpringiness = 60;
	public float mOffsetCatchUp = 50;
	/// <summary>
	/// Orthographic size that UpdateZoom eases toward.
	/// </summary>
	protected float mpTargetZoom = 0;
	/// <summary>
	/// World y halfway between the character's feet and its top, refreshed by UpdateMiddlePosition.
	/// </summary>
	protected float mpMiddleCharacterPosition = 0;
	
	/// <summary>
	/// Camera speed measured over the last catch-up, in units per second; the normal methods keep
	/// moving by it while reducing it to zero.
	/// </summary>
	protected Vector2 mpInertia = Vector2.zero;
	protected Vector2 mpStartMovementPosition = Vector2.zero;
	protected Vector2 mpStartMovementTime = Vector2.zero;
	/// <summary>
	/// Allowed range for the camera centre x: mBounds shrunk by half the view width on each side.
	/// mpTmpBoundsY does the same vertically with half the view height.
	/// </summary>
	protected Vector2 mpTmpBounds = Vector2.zero;
	protected Vector2 mpTmpBoundsY = Vector2.zero;
	/// <summary>
	/// Current orthographic size divided by mZoomLimits.y; it scales the dead zones, so a zoomed-in
	/// camera starts following sooner.
	/// </summary>
	protected float mpZoomPercent = 1;
	
	/// <summary>
	/// x is the size used when the character is above mZoomLimitPositions.y, y the size used below
	/// mZoomLimitPositions.x; between the two heights the size is interpolated.
	/// </summary>
	public Vector2 mZoomLimits = new Vector2(384,384);
	public Vector2 mZoomLimitPositions = new Vector2(0,0);
	
	/// <summary>
	/// Vertical dead zone as a fraction of the orthographic size, converted to world units in
	/// Startup.
	/// </summary>
	public float mDistanceToMoveY = 0.25f;
	public float mZoomCatchUp = 10;
	protected float mvTmpDistanceToMoveY = 0.25f;
	
	public float mStopSpringinessY = 4;
	
	public override void Startup( CharacterController2D target, bool goToCharacterPositionOnStartup )
	{
		sInstance = this;
		mpTransform = transform;
		mpCamera = GetComponent<Camera>();
		// Records the inspector size before it is overridden.
		mDesignOrtographicSize = mpCamera.orthographicSize;
		if( mBaseOrthoSize != mpCamera.orthographicSize )
		{
			mpCamera.orthographicSize = mBaseOrthoSize;
		}
		// Rescales the size so the visible width matches mBaseAspectRatio: size 384 on a 4:3
		// screen with a 16:9 base becomes 384 / 1.333 * 1.778 = 512.
		mpCamera.orthographicSize = mpCamera.orthographicSize / mpCamera.aspect * mBaseAspectRatio;
		
		// The secondary camera gets both sizes so it can cover the extra height with stripes.
		SecondaryCamera second = FindObjectOfType(typeof(SecondaryCamera)) as SecondaryCamera;
		if( second != null )
		{
			second.Startup( mBaseOrthoSize, mpCamera.orthographicSize, GetComponent<Camera>() );
		}
		
		mpOffset = 0;
		
		// Dead zones in world units at the startup size: 0.25 of a 384 orthographic size gives 96
		// units vertically.
		mvTmpDistanceToMove = mDistanceToMove * (mpCamera.orthographicSize*mpCamera.aspect);
		mvTmpDistanceToMoveY = mDistanceToMoveY * mpCamera.orthographicSize;
		
		// Bit mask containing only the "RaycastPlane" layer.
		mLayerMask = 1<<LayerMask.NameToLayer("RaycastPlane");
		
		// Zero bounds mean there is no clamp region; clearing the target turns UpdateCamera into a
		// no-op.
		if( mBounds.x == 0 && mBounds.y == 0 )
		{
			mBounds.x = mpTransform.position.x;
			mBounds.y = mpTransform.position.x;
			mTarget = null;
			mBaseOrthoSize = mpCamera.orthographicSize;
		}
		else
		{
			mBaseOrthoSize = mpCamera.orthographicSize;
			UpdateMiddlePosition();
			// Same mapping as UpdateZoom but applied at once rather than eased: with limit
			// positions (0,100) and zoom limits (300,400), a middle height of 25 gives percent
			// 0.75 and size 375.
			if( mpMiddleCharacterPosition > mZoomLimitPositions.y)
			{
				mpCamera.orthographicSize = mZoomLimits.x;
			}
			else if( mpMiddleCharacterPosition < mZoomLimitPositions.x)
			{
				mpCamera.orthographicSize = mZoomLimits.y;
			}
			else
			{
				float percent = ( mZoomLimitPositions.y -  mpMiddleCharacterPosition) / ( mZoomLimitPositions.y - mZoomLimitPositions.x);	
				float sizeToUse = mZoomLimits.x + (mZoomLimits.y - mZoomLimits.x)*percent;
				mpCamera.orthographicSize = sizeToUse;
			}
			
			mpZoomPercent = mpCamera.orthographicSize / mZoomLimits.y;					
			// Derives clamp limits for the chosen size and moves the camera inside them.
			CalculateBounds();
			
			if( target != null )
			{
				mTarget = target.transform;
			}
			else
			{
				// Without a character only the cinematic camera is set up, and everything after
				// this block, including mpLastGoal, is skipped.
				mCinematicCamera = gameObject.AddComponent<CinematicCamera>();
				mCinematicCamera.Startup( mBounds, goToCharacterPositionOnStartup );
				return;
			}
			
			if(!goToCharacterPositionOnStartup)
			{
				// Without the intro, jump straight onto the character; x is clamped to the raw
				// mBounds and y to mpTmpBoundsY.
				Vector3 calculator = mpTransform.position;
				calculator.x = mTarget.position.x - mpOffset;
				calculator.y = mpMiddleCharacterPosition - mpOffsetY;
				if( calculator.x < mBounds.x )
				{
					calculator.x = mBounds.x;
				}
				else if( calculator.x > mBounds.y )
				{
					calculator.x = mBounds.y;
				}
				if( calculator.y < mpTmpBoundsY.x )
				{
					calculator.y = mpTmpBoundsY.x;
				}
				else if( calculator.y > mpTmpBoundsY.y )
				{
					calculator.y = mpTmpBoundsY.y;
				}
				
				mpTransform.position = calculator;
			}
		}
		
		mpLastGoal = mpTransform.position.x;
		mCinematicCamera = gameObject.AddComponent<CinematicCamera>();
		mCinematicCamera.Startup( mBounds, goToCharacterPositionOnStartup );
			
		if( goToCharacterPositionOnStartup )
		{
			SwitchToCinematic();
		}
	}
	
	public override void UpdateCamera()
	{
		// A null mTarget, set when no bounds exist, makes this a no-op.
		if( mTarget == null )
		{
			return;
		}
		
		Vector3 calculator = mpTransform.position;
		
		if( mpForceGoal )
		{
			// A forced goal overrides both axes but still goes through the clamp below.
			calculator = GetForcedGoal();
		}
		else
		{
			// The middle height must be fresh before the vertical methods read it.
			UpdateMiddlePosition();
			
			if( mpIsFollowing )
			{
				calculator.x = GetCatchUpPositionX();			
			}
			else
			{
				calculator.x = GetNormalPositionX();		
			}
			
			if( mpIsFollowingY )
			{
				calculator.y = GetCatchUpPositionY();			
			}
			else
			{
				calculator.y = GetNormalPositionY();		
			}
		}
		
		if( calculator.x < mpTmpBounds.x )
		{
			calculator.x = mpTmpBounds.x;
		}
		else if( calculator.x > mpTmpBounds.y )
		{
			calculator.x = mpTmpBounds.y;
		}
		if( calculator.y < mpTmpBoundsY.x )
		{
			calculator.y = mpTmpBoundsY.x;
		}
		else if( calculator.y > mpTmpBoundsY.y )
		{
			calculator.y = mpTmpBoundsY.y;
		}
		
		mpTransform.position = calculator;
	}
	
	protected void UpdateMiddlePosition()
	{
		// Example: feet at y 10 and top at 50 give 0.5 * 40 + 10 = 30; the debug line shows this
		// height in the scene view.
		mpMiddleCharacterPosition = 0.5f * ((CharacterController2D.GetCharacter().GetTopPosition().y) - (CharacterController2D.GetCharacter().transform.position.y));
		mpMiddleCharacterPosition += CharacterController2D.GetCharacter().transform.position.y;
		Debug.DrawLine( new Vector3(-100000,mpMiddleCharacterPosition, 0),  new Vector3(100000,mpMiddleCharacterPosition, 0));
	}
	
	/// <summary>
	/// Eases the size toward the height-based target, then recomputes clamp limits for the new
	/// size. The step is exponential: with target 400, size 384, deltaTime 0.02 and mZoomCatchUp
	/// 10, the size grows by 16 * 0.2 = 3.2.
	/// </summary>
	protected void UpdateZoom()
	{
		if( mpMiddleCharacterPosition > mZoomLimitPositions.y)
		{
			mpTargetZoom = mZoomLimits.x;
		}
		else if( mpMiddleCharacterPosition < mZoomLimitPositions.x)
		{
			mpTargetZoom = mZoomLimits.y;
		}
		else
		{
			float percent = ( mZoomLimitPositions.y -  mpMiddleCharacterPosition) / ( mZoomLimitPositions.y - mZoomLimitPositions.x);	
			float sizeToUse = mZoomLimits.x + (mZoomLimits.y - mZoomLimits.x)*percent;
			mpTargetZoom = sizeToUse;
		}
		
		if( mpCamera.orthographicSize != mpTargetZoom)
		{
			mpCamera.orthographicSize += ( mpTargetZoom - mpCamera.orthographicSize)*Time.deltaTime*mZoomCatchUp;
			mpZoomPercent = mpCamera.orthographicSize / mZoomLimits.y;		
		}
		
		ReCalculateBounds();		
	}
	
	/// <summary>
	/// Springs the camera toward the character minus the shrinking offset. The catch-up ends when
	/// the offset reaches zero, the character stops, or it moves against mpLastDirectionWasLeft. At
	/// that point the average speed since the start becomes inertia, and the stop springiness is
	/// chosen, with the higher base used for a reversal.
	/// </summary>
	protected float GetCatchUpPositionX()
	{
		float direction = CharacterController2D.GetCharacter().mMovementDirection.x;
		
		
		if( mpOffset == 0 ||
			direction == 0 ||
			( direction > 0 && mpLastDirectionWasLeft ) ||
			( direction < 0 && mpLastDirectionWasLeft == false ) )
		{
			// Example: moving 6 units in 0.5 s gives an inertia of 12.
			mpInertia.x = (mpTransform.position.x - mpStartMovementPosition.x) / (Time.time - mpStartMovementTime.x);
			
			if( (direction > 0 && mpLastDirectionWasLeft ) ||
				( direction < 0 && mpLastDirectionWasLeft == false ) )
			{
				if( Mathf.Abs(mpInertia.x) > mIntertiaReducer )
				{
					// Example with the defaults: inertia 160 is twice mIntertiaReducer, so the
					// springiness becomes 60 * 2 = 120.
					mStopSpringiness = mBaseHighSpringiness * (Mathf.Abs(mpInertia.x) / mIntertiaReducer);
				}
				else
				{
					mStopSpringiness = mBaseHighSpringiness;
				}
			}
			else
			{
				if( Mathf.Abs(mpInertia.x) > mIntertiaReducer )
				{
					mStopSpringiness = mBaseLowSpringiness * (Mathf.Abs(mpInertia.x) / mIntertiaReducer);
				}
				else
				{
					mStopSpringiness = mBaseLowSpringiness;
				}
			}
			
			mpOffset = 0;
			mpIsFollowing = false;
			return mpTransform.position.x;
		}
	
		float goal = mpTransform.position.x;
		
		// Covers a deltaTime*mSpringiness fraction of the remaining gap each call.
		goal = mpTransform.position.x + ((mTarget.position.x - mpOffset)-mpTransform.position.x)*(Time.deltaTime*mSpringiness);
		
		// The offset shrinks toward zero by mOffsetCatchUp per second; when a step would cross
		// zero it is set to 0.01 instead.
		if( mpOffset > 0 )
		{
			mpOffset -= Time.deltaTime*mOffsetCatchUp;
			if( mpOffset < 0 )
			{
				mpOffset = 0.01f;
			}
		}
		else
		{
			mpOffset += Time.deltaTime*mOffsetCatchUp;
			if( mpOffset > 0 )
			{
				mpOffset = 0.01f;
			}
		}
		
		return goal;
	}
	
	/// <summary>
	/// Same scheme as GetCatchUpPositionX on the vertical axis, aimed at the middle height and
	/// using mpLastDirectionWasUp and mStopSpringinessY.
	/// </summary>
	protected float GetCatchUpPositionY()
	{
		float direction = CharacterController2D.GetCharacter().mMovementDirection.y;
		
		
		if( mpOffsetY == 0 ||
			direction == 0 ||
			( direction <0 && mpLastDirectionWasUp ) ||
			( direction > 0 && mpLastDirectionWasUp == false ) )
		{
			mpInertia.y = (mpTransform.position.y - mpStartMovementPosition.y) / (Time.time - mpStartMovementTime.y);
			
			if( (direction < 0 && mpLastDirectionWasUp ) ||
				( direction > 0 && mpLastDirectionWasUp == false ) )
			{
				if( Mathf.Abs(mpInertia.y) > mIntertiaReducer )
				{
					mStopSpringinessY = mBaseHighSpringiness * (Mathf.Abs(mpInertia.y) / mIntertiaReducer);
				}
				else
				{
					mStopSpringinessY = mBaseHighSpringiness;
				}
			}
			else
			{
				if( Mathf.Abs(mpInertia.y) > mIntertiaReducer )
				{
					mStopSpringinessY = mBaseLowSpringiness * (Mathf.Abs(mpInertia.y) / mIntertiaReducer);
				}
				else
				{
					mStopSpringinessY = mBaseLowSpringiness;
				}
			}
			
			mpOffsetY = 0;
			mpIsFollowingY = false;
			return mpTransform.position.y;
		}
	
		float goal = mpTransform.position.y;
		
		goal = mpTransform.position.y + ((mpMiddleCharacterPosition - mpOffsetY)-mpTransform.position.y)*(Time.deltaTime*mSpringiness);
		
		if( mpOffsetY > 0 )
		{
			mpOffsetY -= Time.deltaTime*mOffsetCatchUp;
			if( mpOffsetY < 0 )
			{
				mpOffsetY = 0.01f;
			}
		}
		else
		{
			mpOffsetY += Time.deltaTime*mOffsetCatchUp;
			if( mpOffsetY > 0 )
			{
				mpOffsetY = 0.01f;
			}
		}
		
		return goal;
	}
		
	
	/// <summary>
	/// Keeps the camera still while the character stays within mpZoomPercent*mvTmpDistanceToMove of
	/// its centre. Leaving that zone while moving outward starts a catch-up. The offset is set to
	/// the full gap, so the camera first aims at its own position and closes in as the offset
	/// decays. Otherwise leftover inertia moves the camera and is cut by mStopSpringiness per
	/// second until it reaches zero.
	/// </summary>
	protected float GetNormalPositionX()
	{
		float goal = mpTransform.position.x;
		
		if( mTarget.position.x > mpZoomPercent*mvTmpDistanceToMove + mpTransform.position.x &&
			CharacterController2D.GetCharacter().mMovementDirection.x > 0 )
		{
			mpLastDirectionWasLeft = false;
			mpIsFollowing = true;
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition.x = mpTransform.position.x;
			// Start position and time feed the inertia measured when the catch-up ends.
			mpStartMovementTime.x = Time.time;
			goal = GetCatchUpPositionX();
		}
		else if( mTarget.position.x < mpTransform.position.x-mpZoomPercent*mvTmpDistanceToMove &&
			CharacterController2D.GetCharacter().mMovementDirection.x < 0 )
		{
			mpLastDirectionWasLeft = true;
			mpIsFollowing = true;
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition.x = mpTransform.position.x;
			mpStartMovementTime.x = Time.time;
			goal = GetCatchUpPositionX();
		}
		else if( mpInertia.x > 0 )
		{
			// Example: inertia 12 with springiness 30 at deltaTime 0.1 moves the camera 1.2 units
			// and leaves an inertia of 9.
			goal = mpTransform.position.x + mpInertia.x * Time.deltaTime;
			mpInertia.x -=  mStopSpringiness*Time.deltaTime;
			if( mpInertia.x <= 0 )
			{
				mpInertia.x = 0;
			}

		}
		else if( mpInertia.x < 0 )
		{
			goal = mpTransform.position.x + mpInertia.x * Time.deltaTime;
			mpInertia.x += mStopSpringiness*Time.deltaTime;
			if( mpInertia.x >= 0 )
			{
				mpInertia.x = 0;
			}


			
		}
	
		return goal;
	}
	
	/// <summary>
	/// Vertical counterpart of GetNormalPositionX, tracking the middle height; at size 384 and a
	/// zoom percent of 1 the dead zone is 96 units each way.
	/// </summary>
	protected float GetNormalPositionY()
	{
		float goal = mpTransform.position.y;
		
		if( mpMiddleCharacterPosition > mpZoomPercent*mvTmpDistanceToMoveY + mpTransform.position.y &&
			CharacterController2D.GetCharacter().mMovementDirection.y > 0 )
		{
			mpLastDirectionWasUp = true;
			mpIsFollowingY = true;
			mpOffsetY = mpMiddleCharacterPosition - mpTransform.position.y;
			mpStartMovementPosition.y = mpTransform.position.y;
			mpStartMovementTime.y = Time.time;
			goal = GetCatchUpPositionY();
		}
		else if( mpMiddleCharacterPosition < mpTransform.position.y-mpZoomPercent*mvTmpDistanceToMoveY &&
			CharacterController2D.GetCharacter().mMovementDirection.y < 0 )
		{
			mpLastDirectionWasUp = false;
			mpIsFollowingY = true;
			mpOffsetY = mpMiddleCharacterPosition - mpTransform.position.y;
			mpStartMovementPosition.y = mpTransform.position.y;
			mpStartMovementTime.y = Time.time;
			goal = GetCatchUpPositionY();
		}
		else if( mpInertia.y > 0 )
		{
			goal = mpTransform.position.y + mpInertia.y * Time.deltaTime;
			mpInertia.y -=  mStopSpringinessY*Time.deltaTime;
			if( mpInertia.y <= 0 )
			{
				mpInertia.y = 0;
			}

		}
		else if( mpInertia.y < 0 )
		{
			goal = mpTransform.position.y + mpInertia.y * Time.deltaTime;
			mpInertia.y = mpInertia.y + mStopSpringinessY*Time.deltaTime;
			if( mpInertia.y >= 0 )
			{
				mpInertia.y = 0;
			}


			
		}
	
		return goal;
	}

	public override void Stabilize()
	{
		base.Stabilize();
		
		// Clears inertia so the camera does not keep drifting after the base stabilization.
		mpInertia =  Vector2.zero;
	}
	
	/// <summary>
	/// Recomputes the limits and snaps the transform inside them at once, each axis on its own.
	/// </summary>
	private void CalculateBounds()
	{
		ReCalculateBounds();
		
		Vector3 position = transform.position;
		if( position.x < mpTmpBounds.x )
		{
			position.x = mpTmpBounds.x;
			transform.position = position;
		}
		else if( position.x > mpTmpBounds.y )
		{
			position.x = mpTmpBounds.y;
			transform.position = position;
		}
		if( position.y < mpTmpBoundsY.x )
		{
			position.y = mpTmpBoundsY.x;
			transform.position = position;
		}
		else if( position.y > mpTmpBoundsY.y )
		{
			position.y = mpTmpBoundsY.y;
			transform.position = position;
		}
	}
	
	/// <summary>
	/// Shrinks mBounds by half the view width and mVerticalBounds by half the view height, so that
	/// the view edges, not just the centre, stay inside. Example: size 384 at 16:9 gives a
	/// half-width of 682.7, so bounds (0, 2000) allow centres from 682.7 to 1317.3.
	/// </summary>
	public void ReCalculateBounds()
	{
		if( mBounds == Vector2.zero )
		{
			mTarget = null;
			return;
		}
		
		float expandx = mpCamera.aspect * mpCamera.orthographicSize;
		mpTmpBounds.x = (mBounds.x + expandx);
		mpTmpBounds.y = (mBounds.y - expandx);
		
		mpTmpBoundsY.x = mVerticalBounds.x + mpCamera.orthographicSize;
		mpTmpBoundsY.y = mVerticalBounds.y - mpCamera.orthographicSize;
	}
	
	/// <summary>
	/// Editor lines: vertical ones at both mBounds x values, horizontal ones at the vertical bounds
	/// and, in blue, at both zoom limit heights. All horizontal lines are skipped when
	/// mVerticalBounds is zero.
	/// </summary>
	private void OnDrawGizmosSelected() 
	{
		if( GetComponent<Camera>() == null )
		{
			return;
		}
		
		Vector3 position = transform.position;
		Vector3 position2 = transform.position;
		position.x = mBounds.x;
		position2.x = mBounds.x;
		position.y -= GetComponent<Camera>().orthographicSize;
		position2.y += GetComponent<Camera>().orthographicSize;
	        
	    Gizmos.DrawLine(position, position2);
	    
	    position.x = mBounds.y;
		position2.x = mBounds.y;
	    Gizmos.DrawLine(position, position2);
	    
	    if( mVerticalBounds == Vector2.zero )
	    {
	    	return;
		}
	    
	    Vector3 position3 = transform.position;
		Vector3 position4 = transform.position;
		position3.x += 1000;
		position4.x -= 1000;
		position3.y = mVerticalBounds.x;
		position4.y = mVerticalBounds.x;		        
	    Gizmos.DrawLine(position3, position4);
	     position3.y = mVerticalBounds.y;
		position4.y = mVerticalBounds.y; 
	    Gizmos.DrawLine(position3, position4);
	    
		position3.z = position4.z = 0;
		position3.x = -1000;
		position4.x = 1000;
		Gizmos.color = Color.blue;
		position3.y = mZoomLimitPositions.y;
		position4.y = mZoomLimitPositions.y;
	    Gizmos.DrawLine(position3, position4);
		position3.y = mZoomLimitPositions.x;
		position4.y = mZoomLimitPositions.x;
	    Gizmos.DrawLine(position3, position4);
	}
}
