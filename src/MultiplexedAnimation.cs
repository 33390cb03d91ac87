using UnityEngine;

/// <summary>
/// The action that runs a scene script: it sends the named message to the named scene object with
/// MessageParameters holding its string parameters and its own continuation, and finishes when the
/// handler calls that continuation.
/// </summary>
public class MultiplexedAnimation : IAction
{
	public delegate void Callback();

	public string mObjectName;
	public string mMethodName;
	public string[] mParameters;

	public MultiplexedAnimation( string objectName, string methodName, string[] parameters )
	{
		mObjectName = objectName;
		mMethodName = methodName;
		mParameters = parameters;
	}

	protected override void Run()
	{
		GameObject target = GameObject.Find( mObjectName );
		if( target == null )
		{
			// A missing scene object ends the step at once so the rest of the event still runs.
			Debug.LogError( "MultiplexedAnimation: object " + mObjectName + " not found for " + mMethodName );
			OnFinish();
			return;
		}

		// A handler may call back more than once (two clips that each end the scene); the action goes
		// on at the first call of each run.
		bool called = false;
		target.SendMessage( mMethodName, new MessageInfo.MessageParameters( mParameters, delegate
		{
			if( called )
			{
				return;
			}

			called = true;
			OnFinish();
		} ) );
	}
}
