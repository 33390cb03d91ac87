using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Movement half of a walking character: the path it walks at mSpeed units a second, depth and
/// scale from its height on screen, the callbacks waiting for it to arrive, and the switch between
/// the walking sprite and the talking body expressions. The level's GameManager calls Setup once
/// the scene is up and CustomUpdate every frame.
/// </summary>
public class Controller2D : MonoBehaviour
{
	public enum TalkDirection
	{
		FRONT_LEFT,
		FRONT_RIGHT,
		BACK_LEFT,
		BACK_RIGHT
	}

	public delegate void PickupCallback();
	public delegate void ReachDestinationCallback(bool cancelled);
	public delegate void SwitchToTalkCallback();

	/// <summary>
	/// Squared distance, scaled by the character's x scale, under which a new destination is too
	/// close to the last one to compute a path.
	/// </summary>
	public static float kMinDistanceBetweenPathCalculations = 100.0f;
	/// <summary>
	/// Seconds after a path is computed during which a new destination is ignored.
	/// </summary>
	public static float kMinTimeBetweenPathCalculations = 0.1f;

	public tk2dAnimatedSprite mAnimatedSprite;
	public BodyExpression mBodyExpression;
	public BodyExpression mBodyExpressionBack;
	public float mSpeed = 250.0f;
	public float mCharacterHeight = 1.2f;

	[System.NonSerialized]
	public Vector3 mMovementDirection = Vector3.zero;
	/// <summary>
	/// Angle in degrees of the last movement direction, counter-clockwise from the right.
	/// </summary>
	[System.NonSerialized]
	public float mDirectionAngle = 180.0f;

	protected CharacterAnimationManager mAnimationMgr;
	protected Transform mTransform;
	protected bool mEnabled = true;
	protected bool mForcedDestination = false;
	protected Vector3[] mPath = new Vector3[0];
	protected int mPathIndex = 0;
	protected Vector3 mpPathLastDirection = Vector3.zero;
	protected Transform mPendingPupilsFollow;
	protected float mZYRelation = 0.0f;

	protected BodyExpression mvCurrentBodyExpression;
	protected List<ReachDestinationCallback> mvDestinationCallbacks = new List<ReachDestinationCallback>();
	protected SwitchToTalkCallback mvSwitchToTalkCallback;
	protected Vector3 mvLastTarget = Vector3.zero;
	protected float mvLastTargetTime = -1000.0f;
	protected float mvMinY = 0.0f;
	protected Vector3 mvNotValidPoint = new Vector3(float.MinValue, float.MinValue, float.MinValue);
	protected bool[] mvPreviousDistanceSign = new bool[2];
	protected float mvBaseZ = 0.0f;
	protected bool mvBaseZInitialized = false;
	protected float mvOriginalSpeed = 0.0f;
	protected bool mvSpeedInitialized = false;

	private ScaleSystem mvScaleSystem;

	public virtual void Setup()
	{
		mTransform = transform;
		mPath = new Vector3[0];
		mPathIndex = 0;

		if (!mvSpeedInitialized)
		{
			mvOriginalSpeed = mSpeed;
			mvSpeedInitialized = true;
		}

		if (!mvBaseZInitialized)
		{
			mvBaseZ = transform.position.z;
			mvBaseZInitialized = true;
		}

		if (GameManager.sInstance != null)
		{
			mZYRelation = GameManager.sInstance.mZYRelation;
		}

		UpdateZAndScale();
	}

	public virtual void CustomUpdate()
	{
	}

	/// <summary>
	/// Enables or disables the player's control of the character. While disabled the character
	/// stands still and ignores clicks; a path it was walking is resumed when enabled again.
	/// </summary>
	public void SetStatus(bool status)
	{
		mEnabled = status;

		if (!status)
		{
			mMovementDirection = Vector3.zero;
			if (mAnimationMgr != null)
			{
				mAnimationMgr.UpdateAnimation();
			}
		}
	}

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
		UpdateZAndScale();
	}

	/// <summary>
	/// Stops walking; the callbacks waiting for the destination are called as cancelled.
	/// </summary>
	public void CancelPath()
	{
		mPath = new Vector3[0];
		mPathIndex = 0;
		mMovementDirection = Vector3.zero;

		ReachDestinationActions(true);

		if (mAnimationMgr != null)
		{
			mAnimationMgr.UpdateAnimation();
		}
	}

	/// <summary>
	/// Ends the current destination: the forced flag is dropped, a path walked to its end is
	/// cleared (so a new destination where the character stands is reached at once), and every
	/// waiting callback is called once, in order, with cancelled. Callbacks added while they run
	/// wait for the next destination.
	/// </summary>
	protected void ReachDestinationActions(bool cancelled)
	{
		mForcedDestination = false;

		if (!cancelled)
		{
			mPath = new Vector3[0];
		}

		if (mvDestinationCallbacks == null || mvDestinationCallbacks.Count == 0)
		{
			return;
		}

		List<ReachDestinationCallback> callbacks = new List<ReachDestinationCallback>(mvDestinationCallbacks);
		mvDestinationCallbacks.Clear();

		for (int i = 0; i < callbacks.Count; i++)
		{
			callbacks[i](cancelled);
		}
	}

	/// <summary>
	/// Depth grows with the height above the bottom of the view, on top of the depth the character
	/// started at; the scene's ScaleSystem, when there is one, gives the scale, and the speed
	/// shrinks with it.
	/// </summary>
	public void UpdateZAndScale()
	{
		Vector3 position = transform.position;
		position.z = mvBaseZ + Mathf.Abs(position.y - mvMinY) * mZYRelation;
		transform.position = position;

		if (mvScaleSystem == null)
		{
			mvScaleSystem = (ScaleSystem)Object.FindObjectOfType(typeof(ScaleSystem));
		}

		if (mvScaleSystem != null)
		{
			float scale = mvScaleSystem.GetScaleAt(position);
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);

			if (mvSpeedInitialized)
			{
				mSpeed = mvOriginalSpeed * scale;
			}
		}
	}

	protected void UpdateDirectionAngle()
	{
		if (mMovementDirection.x == 0.0f && mMovementDirection.y == 0.0f)
		{
			return;
		}

		mDirectionAngle = Mathf.Atan2(mMovementDirection.y, mMovementDirection.x) * Mathf.Rad2Deg;
		if (mDirectionAngle < 0.0f)
		{
			mDirectionAngle += 360.0f;
		}
	}

	/// <summary>
	/// The point above the character's head: its height is in units of the view's half height.
	/// </summary>
	public Vector3 GetTopPosition()
	{
		Vector3 top = transform.position;
		top.y += mCharacterHeight * Camera.main.orthographicSize * transform.localScale.y;
		return top;
	}

	public bool IsInTalkMode()
	{
		return (mBodyExpression != null && mBodyExpression.gameObject.activeSelf) ||
			(mBodyExpressionBack != null && mBodyExpressionBack.gameObject.activeSelf);
	}

	/// <summary>
	/// Turns the look direction towards the zone when the zone asks for it for this kind of action
	/// (talk, look, use; a click without a verb acts as use, as its walk does); front or back is kept.
	/// </summary>
	protected CharacterAnimationManager.LookDirection CorrectLookDirection(CharacterAnimationManager.LookDirection direction, IEvent.EventMode eventMode, InteractiveZone zone)
	{
		if (zone == null)
		{
			return direction;
		}

		bool turn = false;
		if (eventMode == IEvent.EventMode.TALK)
		{
			turn = zone.mOverrideTalkDirection;
		}
		else if (eventMode == IEvent.EventMode.LOOK)
		{
			turn = zone.mOverrideLookDirection;
		}
		else if (eventMode == IEvent.EventMode.USE || eventMode == IEvent.EventMode.NORMAL)
		{
			turn = zone.mOverridePickDirection;
		}

		if (!turn)
		{
			return direction;
		}

		Vector3 centre = zone.mOverrideObjectCenter ? zone.mObjectCenter : zone.transform.position;
		bool left = centre.x < transform.position.x;
		bool back = direction == CharacterAnimationManager.LookDirection.BACK_LEFT || direction == CharacterAnimationManager.LookDirection.BACK_RIGHT;

		if (back)
		{
			return left ? CharacterAnimationManager.LookDirection.BACK_LEFT : CharacterAnimationManager.LookDirection.BACK_RIGHT;
		}

		return left ? CharacterAnimationManager.LookDirection.FRONT_LEFT : CharacterAnimationManager.LookDirection.FRONT_RIGHT;
	}

	/// <summary>
	/// The talk expression is up: the walking sprite is hidden, pending pupil targets are applied
	/// and the switch callback runs.
	/// </summary>
	protected void WaitForbodyExpressionActivate()
	{
		if (mAnimationMgr != null && mAnimationMgr.mAnimatedSprite != null)
		{
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = false;
		}

		ExecutePendingPupilsFollow();
		CallSwitchToTalkCallback();
	}

	/// <summary>
	/// The talk expression is down: the walking sprite shows again, control returns and the switch
	/// callback runs.
	/// </summary>
	protected void WaitForBodyExpressionDeactivate()
	{
		if (mAnimationMgr != null && mAnimationMgr.mAnimatedSprite != null)
		{
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = true;
		}

		SetStatus(true);
		CallSwitchToTalkCallback();
	}

	private void CallSwitchToTalkCallback()
	{
		SwitchToTalkCallback callback = mvSwitchToTalkCallback;
		mvSwitchToTalkCallback = null;

		if (callback != null)
		{
			callback();
		}
	}

	public virtual void SwitchToTalk(bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null, SwitchToTalkCallback callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Toggles between walking and talking: into talk mode when walking, back out when talking.
	/// </summary>
	public void SwitchToTalk(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null, SwitchToTalkCallback callback = null)
	{
		SwitchToTalk(!IsInTalkMode(), eventMode, zone, callback);
	}

	public virtual void AddPendingPupilsFollow(Transform target)
	{
		mPendingPupilsFollow = target;
	}

	protected virtual void ExecutePendingPupilsFollow()
	{
		mPendingPupilsFollow = null;
	}

	public virtual bool IsCharacterVisible()
	{
		return mAnimatedSprite != null && mAnimatedSprite.GetComponent<Renderer>().enabled;
	}

	public virtual void SetRendererStatus(bool status)
	{
		mAnimatedSprite.GetComponent<Renderer>().enabled = status;
	}
}
