/// <summary>
/// Sets (mSet true) or clears a game variable in GameData.
/// </summary>
public class VariableAction : IAction
{
	public string mVariable;
	public bool mSet;

	public VariableAction( string variable, bool set )
	{
		mVariable = variable;
		mSet = set;
	}

	protected override void Run()
	{
		if( mSet )
		{
			GameData.SetVariable( mVariable );
		}
		else
		{
			GameData.UnsetVariable( mVariable );
		}

		OnFinish();
	}
}
