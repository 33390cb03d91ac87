/*
 * Five message handlers each clear one configured game variable if it is set and then call the
 * sender's callback at once. Which variable each clears comes from the inspector strings, so they
 * differ only in their data.
 */
using UnityEngine;

#pragma warning disable 168,218
public class SearchingSleazy : MonoBehaviour
{
    #region Attributes
    MultiplexedAnimation.Callback mvCallback;
    public string mVariableNecesarioHablarCarl = string.Empty;
    public string mVariableNecesarioHablarMurray = string.Empty;
    public string mVariableNecesarioHablarReclusosGradas = string.Empty;
    public string mVariableNecesarioHablarBrooks = string.Empty;
    public string mVariableNecesarioHablarSleazy = string.Empty;
    #endregion
    #region Methods
	/// <summary>
	/// Runs synchronously: the callback is invoked before this method returns, whether or not the
	/// variable was set.
	/// </summary>
	public void RunHabladoCarl(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable(mVariableNecesarioHablarCarl))
		{
			GameData.UnsetVariable(mVariableNecesarioHablarCarl);
		}

		mvCallback();
	}

	public void RunHabladoMurray(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable(mVariableNecesarioHablarMurray))
		{
			GameData.UnsetVariable(mVariableNecesarioHablarMurray);
		}

		mvCallback();
	}

	public void RunHabladoReclusosGradas(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable(mVariableNecesarioHablarReclusosGradas))
		{
			GameData.UnsetVariable(mVariableNecesarioHablarReclusosGradas);
		}

		mvCallback();
	}

	public void RunHabladoBrooks(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable(mVariableNecesarioHablarBrooks))
		{
			GameData.UnsetVariable(mVariableNecesarioHablarBrooks);
		}

		mvCallback();
	}

	public void RunHabladoSleazy(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if (GameData.IsSetVariable(mVariableNecesarioHablarSleazy))
		{
			GameData.UnsetVariable(mVariableNecesarioHablarSleazy);
		}

		mvCallback();
	}
    #endregion
}
