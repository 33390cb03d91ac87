/// <summary>
/// Opens a dialogue tree and goes on once the player has chosen an option (and the option's own
/// event, if any, has ended).
/// </summary>
public class DialogTreeAction : IAction
{
	public int mDialogID;

	public DialogTreeAction( int dialogID )
	{
		mDialogID = dialogID;
	}

	protected override void Run()
	{
		DialogManager.ShowDialog( mDialogID, true, OptionChosen );
	}

	public void OptionChosen( int selected )
	{
		OnFinish();
	}
}
