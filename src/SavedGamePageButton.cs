/// <summary>
/// Turns the page of the save slots: mStep -1 for the previous page, +1 for the next one.
/// </summary>
public class SavedGamePageButton : MenuButton
{
	public int mStep = 1;

	protected static int sPage = 0;

	public static void ResetPage()
	{
		sPage = 0;
	}

	public override void Execute()
	{
		int lPage = sPage + mStep;
		if (lPage < 0 || lPage >= SavedGameButton.GetPageCount())
		{
			return;
		}
		sPage = lPage;
		SavedGameButton.ClearSelection();
		SavedGameButton.UpdateButtons(sPage);
	}
}
