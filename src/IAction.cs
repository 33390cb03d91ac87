/// <summary>
/// One step of a scripted event. Execute starts it; when it is done it calls OnFinish, which
/// starts every action in mNextActions (they run side by side). When a chain ends, the action
/// tells the event that owns it, so the event knows when all of its branches are over. Actions
/// built in code (mEvent null) simply stop at the end of their chain.
/// </summary>
public abstract class IAction
{
	public enum SkipMode
	{
		CLICK
	}

	public enum State
	{
		INPUT_BLOCKED = 1
	}

	public delegate void Callback();

	public IAction[] mNextActions;
	public IEvent mEvent = null;

	protected IEvent.EventMode mpMode = IEvent.EventMode.NORMAL;
	protected int mpBranch = -1;
	protected object mpContext = null;
	protected int mpEventRun = -1;

	public void Execute( IEvent.EventMode mode )
	{
		Execute( mode, -1, null );
	}

	/// <summary>
	/// branch is the index of the event branch the action belongs to (-1 outside an event) and
	/// context the zone the event was started on, if any; both are passed down the chain.
	/// </summary>
	public virtual void Execute( IEvent.EventMode mode, int branch, object context )
	{
		mpMode = mode;
		mpBranch = branch;
		mpContext = context;
		if( mEvent != null )
		{
			mpEventRun = mEvent.GetRun();
		}
		Run();
	}

	protected abstract void Run();

	public virtual void OnFinish()
	{
		if( mNextActions == null || mNextActions.Length == 0 )
		{
			if( mEvent != null )
			{
				mEvent.BranchFinished( mpEventRun );
			}
			return;
		}

		// Each extra follower is one more chain the event has to wait for.
		if( mEvent != null && mNextActions.Length > 1 )
		{
			mEvent.AddBranches( mpEventRun, mNextActions.Length - 1 );
		}

		for( int i = 0; i < mNextActions.Length; i++ )
		{
			mNextActions[ i ].Execute( mpMode, mpBranch, mpContext );
		}
	}

	/// <summary>
	/// An abort (a click that skips) ends a waiting action early.
	/// </summary>
	public virtual void OnAbort( SkipMode mode )
	{
		OnFinish();
	}

	protected InteractiveZone GetZone()
	{
		return mpContext as InteractiveZone;
	}
}
