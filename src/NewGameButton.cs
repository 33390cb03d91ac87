/*
 * Starts a new game. When game data already exists, the player is first asked to confirm (phrase
 * 1037); otherwise the game starts at once.
 */
using UnityEngine;

public class NewGameButton : MenuButton {

    public ConfirmationWindow   mWindow;

    public NewGameButton()
        : base()
    {
    }

    public override void Startup()
    {
    }

    public override void Execute()
    {
        if (GameData.GetInstance()!=null)
            mWindow.SetActive(MenuInternationalization.GetPhrase(1037), EffectiveExecute);
        else EffectiveExecute(true);
    }

    public void EffectiveExecute(bool modal)
    {
        // A declined confirmation (false) leaves everything untouched.
        if (!modal)
            return;
        // Actions and game states are reset and the data instance is removed before the menu
        // closes and the new game starts.
        ActionManager.Reset();
        GameData.StatesClean(true, true);
        GameData.RemoveInstance();
        MenuController.DisableMenu();
        MenuController.StartGame();
    }

}
