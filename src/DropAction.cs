/// <summary>
/// Starts the drop mode of the DropModeController with that id; the action finishes when the drop
/// mode ends and calls back.
/// </summary>
public class DropAction : IAction
{
	public string mID;

	public DropAction( string id )
	{
		mID = id;
	}

	protected override void Run()
	{
		DropModeController.StartDrop( mID, OnFinish );
	}
}
