/// <summary>
/// Blocks (true) or gives back (false) the input; chains pair one of each.
/// </summary>
public class InputAction : IAction
{
	public bool mLock;

	public InputAction( bool lockInput )
	{
		mLock = lockInput;
	}

	protected override void Run()
	{
		if( mLock )
		{
			InputManager.Push( IAction.State.INPUT_BLOCKED );
		}
		else
		{
			InputManager.Pop();
		}

		OnFinish();
	}
}
