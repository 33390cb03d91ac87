using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps track of what the event engine has running: events in progress, the event waiting for
/// the player to reach its zone, and the lines that a click may skip. Update, ticked every frame,
/// turns a click into a skip of the current skippable lines unless a skip lock is held. Timed
/// action ends run through GameData (RegisterDelayedActionEnd / AbortDelayedActions).
/// </summary>
public class ActionManager
{
	/// <summary>
	/// Input lock number of the skip click; it stays below IAction.State.INPUT_BLOCKED so a click
	/// still skips a line while the event blocks the rest of the input.
	/// </summary>
	public const int kSkipLockNumber = 0;

	protected static ActionManager sInstance = null;

	protected List<IEvent> mvRunningEvents = new List<IEvent>();
	protected List<IAction> mvSkippableActions = new List<IAction>();
	protected IEvent mvDestinationEvent = null;
	protected HashSet<int> mvSkipLocks = new HashSet<int>();

	public static ActionManager GetActionManager()
	{
		if( sInstance == null )
		{
			sInstance = new ActionManager();
		}

		return sInstance;
	}

	/// <summary>
	/// Drops every running event and pending walk without calling back, and frees the skip locks.
	/// </summary>
	public static void Reset()
	{
		if( sInstance == null )
		{
			return;
		}

		IEvent[] events = sInstance.mvRunningEvents.ToArray();
		sInstance.mvRunningEvents.Clear();
		for( int i = 0; i < events.Length; i++ )
		{
			events[ i ].Abort();
		}

		sInstance.mvSkippableActions.Clear();
		sInstance.mvDestinationEvent = null;
		sInstance.mvSkipLocks.Clear();
	}

	public static void AbortRunningActions( IAction.SkipMode mode )
	{
		ActionManager manager = GetActionManager();
		manager.CancelDestinationActions();
		manager.AbortRegisteredRunningActions( mode );
	}

	/// <summary>
	/// While any skip lock is held (for example during a level change) clicks do not skip lines.
	/// </summary>
	public static void SetSkipLockStatus( int lockNumber, bool status )
	{
		ActionManager manager = GetActionManager();
		if( status )
		{
			manager.mvSkipLocks.Add( lockNumber );
		}
		else
		{
			manager.mvSkipLocks.Remove( lockNumber );
		}
	}

	public void Update()
	{
		if( mvSkippableActions.Count == 0 || mvSkipLocks.Count > 0 )
		{
			return;
		}

		if( InputManager.IsLeftButtonPressed( kSkipLockNumber ) )
		{
			// The click is used up by the skip so it does not reach a zone as well.
			InputManager.RemoveMouseButtonEvents( kSkipLockNumber );
			AbortRegisteredRunningActions( IAction.SkipMode.CLICK );
		}
	}

	/// <summary>
	/// Every action waiting on a timer through GameData gets OnAbort: skippable ones end now, the
	/// others carry on.
	/// </summary>
	public void AbortRegisteredRunningActions( IAction.SkipMode mode )
	{
		if( GameData.sInstance == null )
		{
			return;
		}

		GameData.sInstance.AbortDelayedActions( mode );
	}

	public void CancelDestinationActions()
	{
		if( mvDestinationEvent == null )
		{
			return;
		}

		IEvent evt = mvDestinationEvent;
		mvDestinationEvent = null;
		evt.CancelDestination();
	}

	public void SetDestinationEvent( IEvent evt )
	{
		CancelDestinationActions();
		mvDestinationEvent = evt;
	}

	/// <summary>
	/// True when evt was the event waiting for the player, which it no longer is.
	/// </summary>
	public bool ClearDestinationEvent( IEvent evt )
	{
		if( mvDestinationEvent != evt )
		{
			return false;
		}

		mvDestinationEvent = null;
		return true;
	}

	public void RegisterRunningEvent( IEvent evt )
	{
		if( !mvRunningEvents.Contains( evt ) )
		{
			mvRunningEvents.Add( evt );
		}
	}

	public void UnregisterRunningEvent( IEvent evt )
	{
		mvRunningEvents.Remove( evt );
	}

	public void RegisterSkippableAction( IAction action )
	{
		mvSkippableActions.Add( action );
	}

	public void UnregisterSkippableAction( IAction action )
	{
		mvSkippableActions.Remove( action );
	}
}
