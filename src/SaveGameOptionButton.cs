/*
 * One button of the Save, Load or Erase set, tied to the saved game list's selection. Startup
 * hides it and registers NotificationCallback, which shows or hides the button each time the
 * selection changes. Execute either acts directly or opens a confirmation dialog. For overwrite
 * and erase, the target name is kept in mModalPendingString until the dialog's callback uses it
 * and clears it.
 */
using UnityEngine;

public class SaveGameOptionButton : MenuButton {

    public enum Mode
    {
        Save,
        Load,
        Erase
    }

    public ConfirmationWindow mConfirmationDialog;
    public Mode mMode = Mode.Load;

    /// <summary>
    /// Static and shared by every instance, so a save made through one button lets another
    /// instance's Load skip its confirmation within 2 seconds.
    /// </summary>
    protected static float mLastSave = 0;

    private string mModalPendingString = string.Empty;
    private SavedGameButton mvLastSelectedGame;

    public void NotificationCallback(SavedGameButton sgb)
    {
        mvLastSelectedGame = sgb;
        // No selection, or Save with no game in progress, hides the button; an empty slot shows
        // only Save; a filled slot shows all modes.
        if (sgb == null || (GameData.sInstance == null && mMode == Mode.Save))
        {
            SetVisibilityStatus(false);
        }
        else if (sgb.IsEmpty())
        {
            if (mMode == Mode.Save)
                SetVisibilityStatus(true);
            else
                SetVisibilityStatus(false);
        }
        else
        {
            SetVisibilityStatus(true);
        }
    }

    public override void Startup()
    {
        base.Startup();
        SetVisibilityStatus(false);
        SavedGameButton.AddSelectionChangeCallback(NotificationCallback);
    }
	
    public override void Execute()
    {
        switch (mMode)
        {
            case Mode.Save:
                if (GameData.sInstance == null)
                    break;
                if (mvLastSelectedGame == null) break;
                // A slot with a name already holds a save, so saving there needs confirmation; an
                // empty slot is saved at once under a timestamp name.
                if (mvLastSelectedGame.mSavedGameName.Length > 0)
                {
                    mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1032), OverwriteGame);
                    mModalPendingString = mvLastSelectedGame.mSavedGameName;
                }
                else
                {
                    mLastSave = Time.time;
                    SaveGameManager.SaveGame(SaveGameManager.GetCurrentTimeStamp());
                }
                // The selection is cleared and the list refreshed right after the dialog opens,
                // before the player answers; the pending name keeps the overwrite target.
                SavedGameButton.ClearSelection();
                SavedGameButton.UpdateButtons();
                break;
            case Mode.Load:
                // For testing purposes
                if (Application.loadedLevelName == "MenuTest" || Time.time - mLastSave<2.0f)
                    EffectiveLoad(true);
                else mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1035), EffectiveLoad);
                break;
            case Mode.Erase:
                if (mvLastSelectedGame.mSavedGameName.Length > 0)
                {
                    mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1031), EraseGame);
                    mModalPendingString = mvLastSelectedGame.mSavedGameName;
                }
                break;
        }
        
    }

    public void EffectiveLoad(bool result)
    {
        if (!result) return;
        // Loads whatever SavedGameButton reports as selected, not the slot cached in
        // mvLastSelectedGame.
        SavedGameButton sgb = SavedGameButton.GetSelected();
        if (sgb!=null)
            sgb.Load();
    }

    public void OverwriteGame(bool result)
    {
        // Runs only on confirmation; in every case the pending name is cleared afterwards so an
        // answer cannot be applied twice.
        if (result && !string.IsNullOrEmpty(mModalPendingString))
        {
            SaveGameManager.SaveGame(mModalPendingString);
            mLastSave = Time.time;
            SavedGameButton.ClearSelection();
            SavedGameButton.UpdateButtons();
        }
        mModalPendingString = string.Empty;
    }

    public void EraseGame(bool result)
    {
        if (result && ! string.IsNullOrEmpty(mModalPendingString))
        {
            SavedGameButton.EraseGame(mModalPendingString);
            SavedGameButton.ClearSelection();
            SavedGameButton.UpdateButtons();
        }
        mModalPendingString = string.Empty;
    }

    protected void SetVisibilityStatus(bool visible)
    {
        // Unity's overloaded equality is true for a destroyed component, so a callback that
        // arrives after destruction stops here.
        if (this == null)
        {
            return;
        }
        // In "barCinematica" the Save button stays hidden and unclickable whatever the selection.
        if (mMode == Mode.Save && Application.loadedLevelName == "barCinematica")
        {
            GetComponent<Collider>().enabled = false;
            SetRenderersStatus(false);
        }
        else
        {
            if (GetComponent<Collider>() != null) 
                GetComponent<Collider>().enabled = visible;
            SetRenderersStatus(visible);
        }
    }

    public void SetRenderersStatus(bool status)
    {
        if (GetComponent<Renderer>() != null)
            GetComponent<Renderer>().enabled = status;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
            renderers[i].enabled = status;
    }
}
