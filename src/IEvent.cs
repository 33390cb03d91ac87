using UnityEngine;

/// <summary>
/// A scripted event, loaded by Persistence: the verbs it answers, its conditions on game
/// variables (and, for DROP, the inventory object dropped) and its simultaneous action chains.
/// ExecuteActions checks the conditions, walks the player to the zone when the zone asks for it,
/// runs every branch and calls back once all of them have ended.
/// </summary>
public class IEvent
{
	/// <summary>
	/// The values are mask bits, so a set of verbs is an int of ORed modes.
	/// </summary>
	public enum EventMode
	{
		NORMAL = 1,
		LOOK = 2,
		TALK = 4,
		USE = 8,
		DROP = 16
	}

	public delegate void ActionBranchFinishCallback( bool result );

	public int mID;
	public int mModes = (int)EventMode.NORMAL;
	public int mDropObject = -1;
	public string[] mSetVariables = new string[0];
	public string[] mUnsetVariables = new string[0];
	public IAction[] mSimultaneousActions;
	public ActionBranchFinishCallback mSecondaryCallback;

	protected ActionBranchFinishCallback mpCallback;
	protected EventMode mpMode = EventMode.NORMAL;
	protected InteractiveZone mpZone;
	protected int mpRunningBranches = 0;
	protected int mpRun = 0;
	protected bool mpRunning = false;
	protected bool mpInputLocked = false;

	public IEvent( int id )
	{
		mID = id;
	}

	public bool CheckConditions( EventMode mode )
	{
		if( ( mModes & (int)mode ) == 0 )
		{
			return false;
		}

		if( mode == EventMode.DROP && mDropObject != -1 && mDropObject != IZonesManager.GetLastDroppedObject() )
		{
			return false;
		}

		return CheckVariables();
	}

	protected bool CheckVariables()
	{
		for( int i = 0; i < mSetVariables.Length; i++ )
		{
			if( !GameData.IsSetVariable( mSetVariables[ i ] ) )
			{
				return false;
			}
		}

		for( int i = 0; i < mUnsetVariables.Length; i++ )
		{
			if( GameData.IsSetVariable( mUnsetVariables[ i ] ) )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The verbs this event answers now. DROP is included only for a dropped object (index other
	/// than -1) that the event takes.
	/// </summary>
	public int GetActionsMask( int droppedObject )
	{
		if( !CheckVariables() )
		{
			return 0;
		}

		int mask = mModes & ~(int)EventMode.DROP;
		if( ( mModes & (int)EventMode.DROP ) != 0 && droppedObject != -1 && ( mDropObject == -1 || mDropObject == droppedObject ) )
		{
			mask |= (int)EventMode.DROP;
		}

		return mask;
	}

	public bool ExecuteActions()
	{
		return ExecuteActions( EventMode.NORMAL, null, null );
	}

	public bool ExecuteActions( EventMode mode )
	{
		return ExecuteActions( mode, null, null );
	}

	public bool ExecuteActions( EventMode mode, ActionBranchFinishCallback callback )
	{
		return ExecuteActions( mode, callback, null );
	}

	public bool ExecuteActions( EventMode mode, InteractiveZone zone )
	{
		return ExecuteActions( mode, null, zone );
	}

	/// <summary>
	/// Returns false, running nothing, when the conditions fail for this mode.
	/// </summary>
	public bool ExecuteActions( EventMode mode, ActionBranchFinishCallback callback, InteractiveZone zone )
	{
		if( !CheckConditions( mode ) )
		{
			return false;
		}

		Start( mode, callback, zone, false );
		return true;
	}

	/// <summary>
	/// For events not started from a zone; with lockInput the input stays blocked until the event
	/// ends.
	/// </summary>
	public bool ExecuteActions( EventMode mode, ActionBranchFinishCallback callback, bool lockInput )
	{
		if( !CheckConditions( mode ) )
		{
			return false;
		}

		Start( mode, callback, null, lockInput );
		return true;
	}

	protected void Start( EventMode mode, ActionBranchFinishCallback callback, InteractiveZone zone, bool lockInput )
	{
		mpRun++;
		mpMode = mode;
		mpCallback = callback;
		mpZone = zone;
		mpRunningBranches = 0;
		mpRunning = true;
		ActionManager.GetActionManager().RegisterRunningEvent( this );

		if( lockInput )
		{
			InputManager.Push( IAction.State.INPUT_BLOCKED );
			mpInputLocked = true;
		}

		Vector3 destination;
		if( GetDestination( mode, zone, out destination ) )
		{
			// The actions start once the player reaches the zone; a cancelled walk ends the event.
			ActionManager.GetActionManager().SetDestinationEvent( this );
			CharacterController2D.sInstance.ForceDestination( destination, true, true, DestinationReached );
			return;
		}

		RunBranches();
	}

	/// <summary>
	/// The zone's go-to point for the verb; a zero point means the player stays where he is.
	/// </summary>
	protected bool GetDestination( EventMode mode, InteractiveZone zone, out Vector3 destination )
	{
		destination = Vector3.zero;
		if( zone == null || CharacterController2D.sInstance == null )
		{
			return false;
		}

		bool goTo = false;
		Vector3 point = Vector3.zero;
		switch( mode )
		{
		case EventMode.LOOK:
			goTo = zone.mGoToLook;
			point = zone.mGoToLookPosition;
			break;
		case EventMode.TALK:
			goTo = zone.mGoToTalk;
			point = zone.mTalkPosition;
			break;
		case EventMode.DROP:
			goTo = zone.mGoToDrop;
			point = zone.mGoToPickPosition;
			break;
		default:
			goTo = zone.mGoToPick;
			point = zone.mGoToPickPosition;
			break;
		}

		if( !goTo || ( point.x == 0.0f && point.y == 0.0f ) )
		{
			return false;
		}

		// The z of a go-to point is its radius, not a depth.
		destination = new Vector3( point.x, point.y, CharacterController2D.sInstance.transform.position.z );
		return true;
	}

	public void DestinationReached( bool cancelled )
	{
		if( !ActionManager.GetActionManager().ClearDestinationEvent( this ) )
		{
			return;
		}

		if( cancelled )
		{
			End( true );
			return;
		}

		RunBranches();
	}

	/// <summary>
	/// Called by ActionManager when the walk to the zone is called off.
	/// </summary>
	public void CancelDestination()
	{
		End( true );
	}

	protected void RunBranches()
	{
		if( mSimultaneousActions == null || mSimultaneousActions.Length == 0 )
		{
			End( false );
			return;
		}

		int run = mpRun;
		mpRunningBranches = mSimultaneousActions.Length;
		for( int i = 0; i < mSimultaneousActions.Length && run == mpRun && mpRunning; i++ )
		{
			mSimultaneousActions[ i ].Execute( mpMode, i, mpZone );
		}
	}

	public int GetRun()
	{
		return mpRun;
	}

	public void AddBranches( int run, int count )
	{
		if( run != mpRun || !mpRunning )
		{
			return;
		}

		mpRunningBranches += count;
	}

	public void BranchFinished( int run )
	{
		if( run != mpRun || !mpRunning )
		{
			return;
		}

		mpRunningBranches--;
		if( mpRunningBranches <= 0 )
		{
			End( false );
		}
	}

	/// <summary>
	/// Ends the run: input blocked by the event comes back, then the callback and the secondary
	/// callback (both used once) are called.
	/// </summary>
	protected void End( bool cancelled )
	{
		if( !mpRunning )
		{
			return;
		}

		mpRunning = false;
		mpRunningBranches = 0;
		ActionManager.GetActionManager().UnregisterRunningEvent( this );

		if( mpInputLocked )
		{
			mpInputLocked = false;
			InputManager.Pop();
		}

		ActionBranchFinishCallback callback = mpCallback;
		ActionBranchFinishCallback secondary = mSecondaryCallback;
		mpCallback = null;
		mSecondaryCallback = null;

		if( callback != null )
		{
			callback( cancelled );
		}

		if( secondary != null )
		{
			secondary( cancelled );
		}
	}

	/// <summary>
	/// Drops the run without calling back (ActionManager.Reset on level change or game load).
	/// </summary>
	public void Abort()
	{
		mpRun++;
		mpRunning = false;
		mpRunningBranches = 0;
		mpInputLocked = false;
		mpCallback = null;
		mSecondaryCallback = null;
	}
}
