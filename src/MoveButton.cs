/*
 * Sends the menu to the position named in mPosition. For any position other than "Games", it also
 * clears the saved game selection when the inherited mAffectedPosition is "Games", and writes the
 * configuration if mSaveGameConfiguration is set.
 */
using UnityEngine;
using System.Collections;

public class MoveButton : MenuButton {

    public bool     mSaveGameConfiguration;
    public string   mPosition;

    public MoveButton()
        : base()
    {
        mPosition = string.Empty;
    }

    public override void Startup()
    {
    }

    public override void Execute()
    {
        if (mPosition == "Games")
        {
            MenuController.MoveTo(mPosition);
        }
        else
        {
            MenuController.MoveTo(mPosition);
            if (mAffectedPosition == "Games")
            {
                SavedGameButton.ClearSelection();
            }
            if (mSaveGameConfiguration)
            {
                GameConfiguration.WriteConfig();
            }
        }
    }

    /// <summary>
    /// Refreshes the saved game list, resets the buttons and page, then waits half a second before
    /// moving the menu.
    /// </summary>
    System.Collections.IEnumerator DelayedOpenSaveGames()
    {
        MenuController.UpdateSavedGames();
        SavedGameButton.UpdateButtons(0);
        SavedGamePageButton.ResetPage();
        yield return new WaitForSeconds(0.5f);
        MenuController.MoveTo(mPosition);
    }
}
