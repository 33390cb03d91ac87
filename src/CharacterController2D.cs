/*
 * Drives the player character through click-to-move pathing, switching between the walking sprite
 * and talking puppets, skin changes and cinematic playback. Setup must run before CustomUpdate: it
 * registers sInstance, builds the navigator and animation manager, and starts the cinematic
 * control, the forbidden-area manager and any saved skin. Each frame CustomUpdate either plans a
 * path from a click or steps along mPath using mPathIndex and mpPathLastDirection; the
 * forbidden-area manager may rewrite the path whenever a waypoint is passed. Skin changes run in
 * two steps: SetRandalSkin records state in mpTargetSkin and the mpWas flags, and SkinSwitch
 * applies it, either at once or when a transition clip completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterController2D : Controller2D, CharacterInterface
{
	public Transform mEyeTransform;
	
	private AStarNavigator mAStar;
	private ForbiddenAreasManager mvForbiddenAreasManager;
	private Controller2D.ReachDestinationCallback mvTalkReadyCallback;
	private Controller2D.TalkDirection mvRequestedTalkDirection;	
	public CharacterCinematicControl mCinematicControl;
	public PupilControl mPupilControl;
	public Vector2 mFeetOffset = Vector2.zero;
	public bool mDisableCinematicSprite = false;
	public bool mDisableSpriteOnSkinChange = false;
	
	/// <summary>
	/// When true, SwitchToTalk only runs its callback and changes nothing.
	/// </summary>
	private bool mLockSwitch;

	public static CharacterController2D sInstance = null;

	[System.Serializable]
	public class Skin
	{
		public string mName;
		
		// These fields are used when the sprite itself is switched.
		public string mAnimName;
		public string mAnimNameInv;
		
		// These fields are used when only the expressions are switched under the same sprite.
		public Transform mEyeTransform;
		public PupilControl mPupilControl;
		public BodyExpression mBodyExpression;
		public BodyExpression mBodyExpressionBack;
		
		public tk2dAnimatedSprite mAnimationSprite;
		
		public CharacterAnimationManager mAnimationMgr;	
	}
	
	/// <summary>
	/// These flags record which body expression was showing before a skin change, so SkinSwitch can
	/// show the same side of the new skin; mpTargetSkin carries the skin between the two calls.
	/// </summary>
	protected bool mpWasBExpressionActive = false;
	protected bool mpWasBExpressionBackActive = false;
	protected Skin mpTargetSkin;
	
	public static CharacterController2D GetCharacter()
	{
		return sInstance;
	}

	/// <summary>
	/// Returns the seconds the transition clip runs, or 0.01 when the switch is applied at once.
	/// Example: a 12-frame clip at 24 fps returns 0.5. It returns 0 with nothing changed when
	/// either body expression already matches the skin's.
	/// </summary>
	public float SetRandalSkin(Skin skin, string name = "", bool levelStart = false)
	{
		if (mBodyExpression == skin.mBodyExpression || mBodyExpressionBack == skin.mBodyExpressionBack)
		{
			return 0.0f;
		}
		
		// The target skin's sprite object is activated if it is inactive. With
		// mDisableSpriteOnSkinChange set, the current sprite is first hidden, its manager disabled
		// and its object deactivated.
		if (skin.mAnimationMgr.mAnimatedSprite != null && !skin.mAnimationMgr.mAnimatedSprite.gameObject.activeSelf)
		{
			if (mDisableSpriteOnSkinChange)
			{
				mAnimatedSprite.GetComponent<Renderer>().enabled = false;
				mAnimationMgr.mEnabled = false;
				mAnimatedSprite.gameObject.SetActive(false);
			}
			skin.mAnimationMgr.mAnimatedSprite.gameObject.SetActive(true);
		}
		
		float resultTime = 0.01f;
		
		// Input pushed here is popped only at the end of SkinSwitch. Every path below this point
		// reaches SkinSwitch, either directly or through the clip's completion delegate.
		InputManager.Push(InputManager.State.INTERNAL_TRANSITION);
		SetStatus(false);
		mpTargetSkin = skin;

		if (mAnimationMgr.mAnimatedSprite.gameObject.activeSelf)
		{
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = false;
			mAnimationMgr.mEnabled = false;
			
			if (mDisableSpriteOnSkinChange)
			{
				mAnimatedSprite.gameObject.SetActive(false);
			}
		}
		
		if (mBodyExpression.gameObject.activeSelf)
		{
			mBodyExpression.gameObject.SetActive(false);
			mpWasBExpressionActive = true;
		}
		
		if (mBodyExpressionBack.gameObject.activeSelf)
		{
			mBodyExpressionBack.gameObject.SetActive(false);
			mpWasBExpressionBackActive = true;
		}

		// A transition clip plays only outside level start and only when a name is passed or the
		// skin has mAnimName; a passed name takes priority.
		if (!levelStart && (name.Length > 0 || (skin.mAnimName != null && skin.mAnimName.Length > 0)))
		{
			if (mDisableCinematicSprite)
			{
				mCinematicControl.gameObject.SetActive(true);
			}

			mCinematicControl.GetSprite().GetComponent<Renderer>().enabled = true;
			
			// Left-facing directions need a negative x scale on the cinematic sprite, right-facing
			// ones a positive scale, so the clip faces the way the character does.
			if (mAnimationMgr.GetLookingDirection() == CharacterAnimationManager.LookDirection.BACK_LEFT ||
				mAnimationMgr.GetLookingDirection() == CharacterAnimationManager.LookDirection.FRONT_LEFT)
			{
				if (mCinematicControl.GetSprite().scale.x > 0.0f)
				{
					mCinematicControl.GetSprite().FlipX();
				}
			}
			else
			{
				if (mCinematicControl.GetSprite().scale.x < 0.0f)
				{
					mCinematicControl.GetSprite().FlipX();
				}
			}
			
			if (name.Length == 0)
			{
				mCinematicControl.GetSprite().Play(skin.mAnimName);
				tk2dSpriteAnimationClip clip = mCinematicControl.GetSprite().GetClipByName(skin.mAnimName);
				resultTime = clip.frames.Length/clip.fps;
			}
			else
			{
				mCinematicControl.GetSprite().Play(name);
				tk2dSpriteAnimationClip clip = mCinematicControl.GetSprite().GetClipByName(name);
				resultTime = clip.frames.Length/clip.fps;
			}

			// SkinSwitch replaces any earlier completion delegate and runs when the transition
			// clip ends.
			mCinematicControl.GetSprite().animationCompleteDelegate = SkinSwitch;
			
			return resultTime;
		}
		
		SkinSwitch(null, 0);
		
		return resultTime;
	}

	/// <summary>
	/// Applies mpTargetSkin, so SetRandalSkin must have set it first. It carries the current
	/// animation state and clip over to the new manager and makes that manager current.
	/// </summary>
	protected void SkinSwitch(tk2dAnimatedSprite sprite, int id)
	{
		if (mDisableCinematicSprite)
		{
			mCinematicControl.gameObject.SetActive(true);
		}

		mCinematicControl.GetSprite().GetComponent<Renderer>().enabled = false;
		mCinematicControl.GetSprite().animationCompleteDelegate = null;
		
		// Read before the flags are reset. If a puppet was showing, the new walking sprite stays
		// hidden.
		bool wasExpressionActive = mpWasBExpressionActive || mpWasBExpressionBackActive;

		mvCurrentBodyExpression = null;
		
		if (mpWasBExpressionActive)
		{
			mpTargetSkin.mBodyExpression.gameObject.SetActive(true);
		}
		
		if (mpWasBExpressionBackActive)
		{
			mpTargetSkin.mBodyExpressionBack.gameObject.SetActive(true);
		}

		mpWasBExpressionActive = false;
		mpWasBExpressionBackActive = false;
			
		mBodyExpression = mpTargetSkin.mBodyExpression;
		mBodyExpressionBack = mpTargetSkin.mBodyExpressionBack;

		mPupilControl = mpTargetSkin.mPupilControl;
		mEyeTransform = mpTargetSkin.mEyeTransform;

		// Mapped while mAnimationMgr is still the old manager; it is replaced further down.
		int target = mpTargetSkin.mAnimationMgr.GetStateEquivalent(mAnimationMgr.GetCurrentState());
		
		if (mAnimationMgr.mAnimatedSprite.CurrentClip != null)
		{
			mpTargetSkin.mAnimationMgr.mAnimatedSprite.Play(mAnimationMgr.mAnimatedSprite.CurrentClip.name);
		}
			
		mpTargetSkin.mAnimationMgr.SetStartState(target);
		mpTargetSkin.mAnimationMgr.mEnabled = true;
		mAnimationMgr = mpTargetSkin.mAnimationMgr;

		if (!wasExpressionActive)
		{
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = true;
		}

		// The result is used without a null check, so a FootstepListener is expected on this
		// object.
		FootstepListener l = GetComponent<FootstepListener>();
		l.ChangeAnimationDelegate(mAnimationMgr.mAnimatedSprite.transform);

		SetStatus(true);
		InputManager.Pop();
	}

	/// <summary>
	/// Returns a snapshot of the current expression, pupil, eye and animation references; the name,
	/// clip names and sprite are left unset.
	/// </summary>
	public Skin GetSkin()
	{
		Skin skin = new Skin()
		{
			mBodyExpression = mBodyExpression,
			mBodyExpressionBack = mBodyExpressionBack,
			mPupilControl = mPupilControl,
			mEyeTransform = mEyeTransform,
			mAnimationMgr = mAnimationMgr,
		};
		
		return skin;
	}

	/// <summary>
	/// Overwrites sInstance on every call, but original speed and base z are captured only on the
	/// first Setup, so repeated setups keep them.
	/// </summary>
	public override void Setup()
	{
		sInstance = this;

		if (!mvSpeedInitialized)
		{
			mvOriginalSpeed = mSpeed;
			mvSpeedInitialized = true;
		}

		mAStar = new AStarNavigator();
		
		mTransform = transform;
		
		mPath = new Vector3[0];

		mAnimationMgr = new CharacterAnimationManager(mAnimatedSprite, this);
		
		GameObject mainCamara = GameObject.FindGameObjectWithTag("MainCamera");
		// Bottom edge of the main camera's orthographic view: a camera at y 0 with size 5 gives
		// -5.
		mvMinY = mainCamara.transform.position.y-mainCamara.GetComponent<Camera>().orthographicSize;
		
		if (!mvBaseZInitialized)
		{
			mvBaseZ = transform.position.z;
			mvBaseZInitialized = true;
		}

		mZYRelation = GameManager.sInstance.mZYRelation;
		
		UpdateZAndScale();

		mvDestinationCallbacks = new List<ReachDestinationCallback>();
		
		// A placeholder manager is created when none exists, so later CheckPath and Startup calls
		// always have a target.
		mvForbiddenAreasManager = (ForbiddenAreasManager)GameObject.FindObjectOfType(typeof(ForbiddenAreasManager));
		
		if (mvForbiddenAreasManager == null)
		{
			GameObject manager = new GameObject("youShouldAddForbiddenAreaManagerSomewhere");
			mvForbiddenAreasManager = manager.AddComponent<ForbiddenAreasManager>();
		}
		
		// Both puppets are started and hidden, leaving the walking sprite as the default look.
		if (mBodyExpression != null)
		{
			mBodyExpression.Startup();
			mBodyExpression.gameObject.SetActive(false);
		}
		
		if (mBodyExpressionBack != null)
		{
			mBodyExpressionBack.Startup();
			mBodyExpressionBack.gameObject.SetActive(false);
		}

		mCinematicControl.Startup(this);

		if (mDisableCinematicSprite)
		{
			mCinematicControl.gameObject.SetActive(false);
		}
		
		mvForbiddenAreasManager.Startup();

		SkinSwitch switcher = GetComponent<SkinSwitch>();
		
		if (switcher != null)
		{
			switcher.Startup(this);
			
			// A saved skin is restored only when it is non-empty. Without a SkinSwitch component
			// the saved key is blanked instead.
			if (SaveGameManager.ContainsKey("ActiveSkin") && SaveGameManager.GetString("ActiveSkin") != string.Empty)
			{
				switcher.SetSkin(SaveGameManager.GetString("ActiveSkin"), true);
			}
		}
		else
		{
			if (SaveGameManager.ContainsKey("ActiveSkin"))
			{
				SaveGameManager.SetString("ActiveSkin", string.Empty);
			}
		}
	}

	public override void CustomUpdate()
	{
		if (!mEnabled)
		{
			return;
		}

		// Clicks are ignored while a forced destination is active.
		if (InputManager.IsLeftButtonPressed(InputManager.Type.BLOCK_NAVIGATION) && !mForcedDestination)
		{
			Vector3 real = Camera2D.sInstance.GetRealWorldClick(mvNotValidPoint);
			
			if (IsAcceptedDestination(real))
			{
				// The current path is ended with true before a new one is planned. A returned
				// point equal to mvNotValidPoint requests no path.
				ReachDestinationActions(true);

				if (real != mvNotValidPoint)
				{
					GetPath(real);
				}
			}

			UpdateDirectionAngle();
			mAnimationMgr.UpdateAnimation();
		}
		else if (mPathIndex < mPath.Length)
		{
			float distX = mPath[mPathIndex].x - mTransform.position.x;
			float distY = mPath[mPathIndex].y - mTransform.position.y;

			Vector3 direction = new Vector3(distX, distY, 0.0f);
			
			//KILL BUG
			Vector3 bugKilledDirection = direction;
			
			bugKilledDirection.x = (direction.x+mMovementDirection.x)*0.5f;
			bugKilledDirection.y = (direction.y+mMovementDirection.y)*0.5f;
			//END KILL BUG
			
			Vector3 rayPathDirection = mPath[mPathIndex] - this.transform.position;
			rayPathDirection.z = 0.0f;
			
			// The dot product turns negative once the character has passed the waypoint. Example:
			// with direction (1,0), a waypoint at x 10 and the character at x 10.2, the ray is
			// (-0.2,0), the dot is -0.2, and the index advances.
			if (Vector3.Dot(mpPathLastDirection, rayPathDirection) < 0.0f)
			{
				++mPathIndex;
				
				// The manager can replace mPath here, so the length is checked again before
				// indexing.
				mvForbiddenAreasManager.CheckPath(mPathIndex, ref mPath, mTransform.position);
				
				//Not the last Path!! Kill bug
				if (mPathIndex < mPath.Length)
				{
					mvPreviousDistanceSign[0] = mPath[mPathIndex].x > mTransform.position.x;
					mvPreviousDistanceSign[1] = mPath[mPathIndex].y > mTransform.position.y;
					
					bugKilledDirection = mMovementDirection;
					
					mpPathLastDirection = mPath[mPathIndex] - this.transform.position;
					mpPathLastDirection.z = 0.0f;
					mpPathLastDirection.Normalize();
				}
				
				rayPathDirection =  mpPathLastDirection;
				
			}
		
			bugKilledDirection.Normalize();
			
			bool pathsLenghtSameOrLess = mPathIndex >= mPath.Length;
			
			// Past the last waypoint, the character snaps to it and the path ends with false.
			if (pathsLenghtSameOrLess)
			{
				if (mPath.Length > 0)
				{
					Vector3 pos = mTransform.position;
					pos.x = mPath[mPath.Length-1].x;
					pos.y = mPath[mPath.Length-1].y;
					mTransform.position = pos;
				}

				ReachDestinationActions(false);
			}
			else
			{
				// Moves along the stored unit direction at mSpeed per second. For example, speed
				// 300 at 0.02 s per frame moves 6 units.
				mTransform.position += mpPathLastDirection*(Time.deltaTime*mSpeed);
			}
			
			UpdateZAndScale();
			
			// Facing changes only when the ray is non-zero, so arriving exactly on a point keeps
			// the last direction.
			if (rayPathDirection != Vector3.zero)
			{
				mMovementDirection = (rayPathDirection).normalized;
			}
			
			UpdateDirectionAngle();
			mAnimationMgr.UpdateAnimation();
		}
		else
		{
			mMovementDirection = Vector3.zero;
			UpdateDirectionAngle();
			mAnimationMgr.UpdateAnimation();
		}
	}
	
	/// <summary>
	/// When A* returns two identical points, there is no route, so the path to the previous target
	/// is used instead. The index starts at 1 because element 0 is the start position.
	/// </summary>
	private void GetPath(Vector3 destination, bool checkDistance = true)
	{
		mvLastTarget.z = 0.0f;
		destination.z = 0.0f;
		
		if (!IsAcceptedDestination(destination))
		{
			return;
		}
		
		Vector3[] path = mAStar.GetPath(mTransform.position, destination, checkDistance);
		
		if (path.Length == 2 && path[0] == path[1]) //If there is no single path to destination, go to the last calculable one.
		{
			mPath = mAStar.GetPath(mTransform.position, mvLastTarget, checkDistance);
		}
		else
		{
			mPath = path;
		}
		
		mPathIndex = 1;
		
		mvForbiddenAreasManager.CheckPath(mPathIndex, ref mPath, mTransform.position);
		
		if (mPath.Length > 1)
		{
			// A degenerate two-point path gets a zero direction, so the character does not move.
			if (mPath.Length == 2 && mPath[0] == mPath[1])
			{
				mpPathLastDirection = Vector3.zero;
			}
			else
			{
				mpPathLastDirection = (mPath[1] - this.transform.position);		
				mpPathLastDirection.z = 0.0f;
				mpPathLastDirection.Normalize();
			}
		}
		
		// The target and its time are stored to throttle the next request in
		// IsAcceptedDestination.
		mvLastTarget = destination;
		mvLastTargetTime = Time.time;
		
		
		//Kill Diagonal Bug on first selected target. So KILL BUG because second frame.
		if (mPath.Length > 1)
		{
			mvPreviousDistanceSign[0] = mPath[1].x > mTransform.position.x;
			mvPreviousDistanceSign[1] = mPath[1].y > mTransform.position.y;
		}
	}
	
	/// <summary>
	/// Rejects a destination whose squared distance from the last target is at most
	/// kMinDistanceBetweenPathCalculations times the x scale. It also rejects any request within
	/// kMinTimeBetweenPathCalculations seconds of the last one.
	/// </summary>
	private bool IsAcceptedDestination(Vector3 destination)
	{
		if (Helpers.Vector2SqrDistance(mvLastTarget, destination) <= kMinDistanceBetweenPathCalculations*mTransform.localScale.x)
		{
			return false;
		}
		
		if (Time.time-mvLastTargetTime <= kMinTimeBetweenPathCalculations)
		{
			return false;
		}
		
		return true;
	}
	
	public void SetAnimation(tk2dSpriteAnimationClip clip, bool stopMovement, CharacterAnimationManager.AnimationCompleteCallback callback = null)
	{
		if (stopMovement)
		{
			// Setting the index to the path length sends CustomUpdate to its idle branch without
			// calling ReachDestinationActions.
			mPathIndex = mPath.Length;
		}
		
		mAnimationMgr.PlayAnimation(clip, callback);
	}
	
	public void SetAnimation(string clipName, bool stopMovement, CharacterAnimationManager.AnimationCompleteCallback callback = null, bool flip = false)
	{
		if (stopMovement)
		{
			mPathIndex = mPath.Length;
		}
		
		mAnimationMgr.PlayAnimation(clipName, callback, flip);
	}

	public void FinishAnimation()
	{
		mAnimationMgr.FinishAnimation();
	}

	/// <summary>
	/// If the current path already ends within 1 unit of the destination, the callback is only
	/// queued. Otherwise the current path ends first. A character already at the destination gets
	/// callback(false) at once. With letPlayerBreak false, clicks cannot interrupt the walk.
	/// </summary>
	public void ForceDestination(Vector3 destination, bool letPlayerBreak, bool checkDistance = true, ReachDestinationCallback callback = null)
	{
		if (mPath != null && mPath.Length > 0)
		{
			if (mPath.Length > 0 && Helpers.Vector2Equal(mPath[mPath.Length-1], destination, 1.0f))
			{
				if (callback != null)
				{
					mvDestinationCallbacks.Add(callback);
				}
		
				return;
			}
		
			ReachDestinationActions(true);
		}

		if (Helpers.Vector2Equal(destination, mTransform.position, 1.0f))
		{
			if (callback != null)
			{
				callback(false);
			}

			return;
		}

		GetPath(destination, checkDistance);
		
		mForcedDestination = !letPlayerBreak;
		
		if (callback != null)
		{
			// With a callback, walking restarts from waypoint 0.
			mPathIndex = 0;
			
			// Empty, single-point-at-start or degenerate paths report false at once, and the
			// callback is not queued.
			if (mPath.Length == 0 || (mPath.Length == 1 && mPath[0] == transform.position) || (mPath.Length == 2 && mPath[0] == mPath[1]))
			{
				callback(false);
				
				return;
			}
			
			if (mvDestinationCallbacks == null)
			{
				mvDestinationCallbacks = new List<ReachDestinationCallback>();
			}
			
			mvDestinationCallbacks.Add(callback);
		}
	}

	public void AddDestinationCallback(ReachDestinationCallback callback)
	{
		if (callback == null)
		{
			return;
		}

		mvDestinationCallbacks.Add(callback);
	}
	
	public void ClearDestinationCallbacks()
	{
		if (mvDestinationCallbacks == null)
		{
			mvDestinationCallbacks = new List<ReachDestinationCallback>();
		}
		
		mvDestinationCallbacks.Clear();	
	}

	public static void SkipCancelPath()
	{
		if (sInstance == null)
		{
			return;
		}
		
		sInstance.SkipCancelPathA();
	}

	/// <summary>
	/// Teleports to the path's last point and then cancels the path.
	/// </summary>
	public void SkipCancelPathA()
	{
		if (mPath == null)
		{
			return;
		}

		if (mPath.Length > 0)
		{
			SetPosition(mPath[mPath.Length-1]);
		}

		CancelPath();
	}
	
	public static bool IsVisible()
	{
		if (sInstance == null)
		{
			return false;
		}
	
		return sInstance.IsCharacterVisible();
	}
	
	public override bool IsCharacterVisible()
	{
		// Visible when the walking sprite renders or either puppet is active, unless the
		// cinematics theater is enabled.
		return ((mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled || mBodyExpression.gameObject.activeSelf 
				|| mBodyExpressionBack.gameObject.activeSelf) && !CinematicsTheater.IsEnabled());
	}

	/// <summary>
	/// Walks to the position, then TalkReadyCallback turns to the requested direction and calls the
	/// caller with false; a cancelled walk passes true without turning.
	/// </summary>
	public void SetTalkPosition(TalkDirection direction, Vector3 position, ReachDestinationCallback talkReadyCallback)
	{
		mvTalkReadyCallback = talkReadyCallback;
		mvRequestedTalkDirection = direction;
		ForceDestination(position, true, true, TalkReadyCallback);
	}
	
	public void TalkReadyCallback(bool cancelled = false)
	{
		if (cancelled)
		{
			mvTalkReadyCallback(true);
			return;
		}

		SetTalkDirection(mvRequestedTalkDirection);
		mvTalkReadyCallback(false);
	}
	
	public void SetTalkDirection(TalkDirection direction, bool immediate = false)
	{	
		// Any direction other than the three listed falls back to front-left.
		CharacterAnimationManager.EventMode mode = CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_LEFT;
		
		switch (direction)
		{
		case TalkDirection.BACK_LEFT: mode = CharacterAnimationManager.EventMode.TALK_LOOK_BACK_LEFT; break;
		case TalkDirection.BACK_RIGHT: mode = CharacterAnimationManager.EventMode.TALK_LOOK_BACK_RIGHT; break;
		case TalkDirection.FRONT_RIGHT: mode = CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_RIGHT; break;
		}
		
		mAnimationMgr.SendEvent(mode);
		
		if (immediate)
		{
			mAnimationMgr.UpdateAnimation();
		}
	}

	public BodyExpression Speak(AudioClipInterface clip, FacialExpression.Expressions expression)
	{
		// Null outside puppet mode, when no body expression is current.
		if (mvCurrentBodyExpression == null)
		{
			return null;
		}

		mvCurrentBodyExpression.Speak(clip, expression);
		
		return mvCurrentBodyExpression;
	}
	
	public void CancelSpeak()
	{
		if (mvCurrentBodyExpression == null)
		{
			return;
		}

		mvCurrentBodyExpression.Cancel();
	}

	public void SetSwitchLock(bool status)
	{
		mLockSwitch = status;
	}

	public override void SwitchToTalk(bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null, SwitchToTalkCallback callback = null)

	{
		// Ignores a request for the mode the character is already in. For example, puppetMode true
		// while IsInTalkMode is true gives true != false and returns, but the callback still runs.
		if (mLockSwitch || puppetMode != !IsInTalkMode())
		{
			if (callback != null)
			{
				callback();
			}

			return;
		}
		
		mvSwitchToTalkCallback = callback;
		CharacterAnimationManager.LookDirection mustFace = mAnimationMgr.GetLookingDirection();
		
		if (puppetMode)
		{
			mustFace = CorrectLookDirection(mustFace, eventMode, zone);
			mAnimationMgr.SetTalkMode(mustFace);
			mAnimationMgr.mEnabled = false;

			// Back-facing directions use the back puppet; all others use the front one.
			if (mustFace == CharacterAnimationManager.LookDirection.BACK_LEFT || mustFace == CharacterAnimationManager.LookDirection.BACK_RIGHT)
			{
				mvCurrentBodyExpression = mBodyExpressionBack;
			}
			else
			{
				mvCurrentBodyExpression = mBodyExpression;
			}
			
			if (mvCurrentBodyExpression != null)
			{
				mvCurrentBodyExpression.SetDirection(mustFace);
				// The switch finishes in WaitForbodyExpressionActivate once the puppet is active.
				mvCurrentBodyExpression.SetActive(true, WaitForbodyExpressionActivate);
			}
			else
			{
				Debug.Log("Douh!");

				if (callback != null)
				{
					callback();
				}
			}

			SetStatus(false);
			CancelPath();
		}
		else
		{
			if (mvCurrentBodyExpression != null)
			{
				mvCurrentBodyExpression.SetDirection(mustFace);
				mvCurrentBodyExpression.SetActive(false, WaitForBodyExpressionDeactivate);
			}
			else
			{
				if (callback != null)
				{
					callback();
				}
			}
			
			// Leaving puppet mode drops any queued pupil target.
			mPendingPupilsFollow = null;
			mAnimationMgr.mEnabled = true;
		}
	}

	public void FastPuppetSwitch(bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null)
	{
		// Switches at once without waiting, and uses the walking renderer as the mode flag.
		// Entering proceeds only while it is enabled, and leaving only while it is disabled.
		if (puppetMode != mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled)
		{
			return;
		}
		
		CharacterAnimationManager.LookDirection mustFace = mAnimationMgr.GetLookingDirection();
		
		if (puppetMode)
		{
			mustFace = CorrectLookDirection(mustFace, eventMode, zone);
			mAnimationMgr.SetTalkMode(mustFace);
			mAnimationMgr.mEnabled = false;

			if (mustFace == CharacterAnimationManager.LookDirection.BACK_LEFT || mustFace == CharacterAnimationManager.LookDirection.BACK_RIGHT)
			{
				mvCurrentBodyExpression = mBodyExpressionBack;
			}
			else
			{
				mvCurrentBodyExpression = mBodyExpression;
			}
			
			if (mvCurrentBodyExpression != null)
			{
				mvCurrentBodyExpression.SetActive(true, null, true);
				mvCurrentBodyExpression.SetDirection(mustFace);
			}
			else
			{
				Debug.Log("Douh!");
			}
			
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = false;
			SetStatus(false);
			CancelPath();

			//Needs to be setted here because if not mvCurrentBodyExpression may not be ready. Although normally you will active this when you know
			//that is ready
			ExecutePendingPupilsFollow();
		}
		else
		{
			if (mvCurrentBodyExpression != null)
			{
				mvCurrentBodyExpression.SetActive(false, null, true);
				mvCurrentBodyExpression.SetDirection(mustFace);
			}
			else
			{
				Debug.Log("Douh!");
			}

			mAnimationMgr.mEnabled = true;
			mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = true;
			SetStatus(true);
			mPendingPupilsFollow = null;
		}
	}
	
	public void PupilsFollow(string name)
	{
		if (mPupilControl == null)
		{
			return;
		}
		
		GameObject target = GameObject.Find(name);
		
		if (target != null)
		{
			mPupilControl.NewSpeaker(target.transform);
		}
	}
	
	public void PupilsFollow(Transform target)
	{
		if (target != null)
		{
			mPupilControl.NewSpeaker(target.transform);
		}
	}
	
	/// <summary>
	/// Stores the target until ExecutePendingPupilsFollow runs; nothing is stored when there is no
	/// pupil control or the target is null.
	/// </summary>
	public override void AddPendingPupilsFollow(Transform target)
	{
		if (mPupilControl == null)
		{
			return;
		}
		
		if (target != null)
		{
			mPendingPupilsFollow = target;
		}
	}
	
	protected override void ExecutePendingPupilsFollow()
	{
		if (mPendingPupilsFollow != null)
		{
			mPupilControl.NewSpeaker(mPendingPupilsFollow);
			mPendingPupilsFollow = null;
		}
	}

	public void PlayCinematic(string name, bool switchWhenFinished, CharacterCinematicControl.Callback callback = null)
	{
		// The cinematic object may have been deactivated in Setup, so it is reactivated before
		// playing.
		if (mDisableCinematicSprite)
		{
			mCinematicControl.gameObject.SetActive(true);
		}

		mCinematicControl.Play(name, switchWhenFinished, callback);
	}

	public override void SetRendererStatus(bool status)
	{
		mAnimationMgr.mAnimatedSprite.GetComponent<Renderer>().enabled = status;
	}

	public void SetCurrentBodyExpression(bool back)
	{
		if (back)
		{
			mvCurrentBodyExpression = mBodyExpressionBack;
		}
		else
		{
			mvCurrentBodyExpression = mBodyExpression;
		}
	}

	private Controller2D.PickupCallback mvPickupCallback;
	private Controller2D.PickupCallback mvSoundPickupCallback;

	/// <summary>
	/// Each callback is kept until its Method counterpart runs it once. It is cleared before the
	/// call, so the callback can register a new one.
	/// </summary>
	public void PickUp(CharacterAnimationManager.EventMode mode, PickupCallback callback = null, PickupCallback soundCallback = null)
	{
		mAnimationMgr.SendEvent(mode);
		mvPickupCallback = callback;
		mvSoundPickupCallback = soundCallback;
	}
	
	public void PickupCallbackMethod()
	{
		if (mvPickupCallback != null)
		{
			PickupCallback tmp = mvPickupCallback;
			mvPickupCallback = null;
			tmp();
		}
	}
	
	public void SoundPickupCallbackMethod()
	{
		if (mvSoundPickupCallback != null)
		{
			PickupCallback tmp = mvSoundPickupCallback;
			mvSoundPickupCallback = null;
			tmp();
		}
	}
	
	/// <summary>
	/// Builds a chain: lock input, switch to talk, show the dialog, switch again, then unlock
	/// input. Both switches use the same mode and wait kMinTimeBetweenPathCalculations seconds. An
	/// unknown phrase does nothing.
	/// </summary>
	public void SayPhrase(long phraseID, bool canSkip = true)
	{
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(phraseID);
		
		if (phrase == null)
		{
			return;
		}
		
		InputAction input = new InputAction(true);
		input.mNextActions = new IAction[1];
		
		CharacterAction switchIn = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		switchIn.mNextActions = new IAction[1];
		switchIn.mEndWaitSeconds = kMinTimeBetweenPathCalculations;
		
		DialogAction dialog = new DialogAction(phraseID, phrase.mCode, canSkip, true);
		dialog.mNextActions = new IAction[1];
		
		CharacterAction switchOut = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		switchOut.mNextActions = new IAction[1];
		switchOut.mEndWaitSeconds = kMinTimeBetweenPathCalculations;
		
		InputAction endInput = new InputAction(false);
		
		input.mNextActions[0] = switchIn;
		switchIn.mNextActions[0] = dialog;
		dialog.mNextActions[0] = switchOut;
		switchOut.mNextActions[0] = endInput;
		
		input.Execute(IEvent.EventMode.TALK);
	}

	public Color GetTextColor()
	{
		return Color.white;
	}

	public Transform GetEyeTransform()
	{
		if (mEyeTransform == null)
		{
			return transform;
		}
		
		return mEyeTransform;
	}

	public AudioSource GetAudioSource()
	{
		// Uses the current puppet's mouth AudioSource when there is one; otherwise uses this
		// object's own AudioSource.
		if (mvCurrentBodyExpression == null || mvCurrentBodyExpression.GetMouth() == null)
		{
			return GetComponent<AudioSource>();
		}
		
		return mvCurrentBodyExpression.GetMouth().GetComponent<AudioSource>();
	}

	void OnDrawGizmosSelected()
	{
		Vector3 original = transform.position;
		// Head height scales with the camera size and the y scale: height 0.2, size 5 and scale 1
		// give 1 unit above the feet.
		original.y += mCharacterHeight*Camera.main.orthographicSize*transform.localScale.y;
		
		Gizmos.DrawWireSphere(original, 100f);
	}

	#region CharacterInterface implementation
	public string GetName ()
	{
		return "Randal";
	}

	public void SetVisiblity (bool show)
	{
		// Hiding pushes z to 2500; showing recomputes z and scale from the current position.
		if (show)
		{
			UpdateZAndScale();
		}
		else
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, 2500f);
		}
	}

	Vector3 CharacterInterface.GetTopPosition()
	{
		return GetTopPosition();
	}
	
	public bool ReadyToTalk()
	{
		return IsInTalkMode();
	}

	public void GetReadyToTalk ()
	{
		// Uses the immediate puppet switch, with no completion wait.
		FastPuppetSwitch(true);
	}
	#endregion
}
