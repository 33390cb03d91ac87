using UnityEngine;

public class ControlsRadioButton : MenuButton
{
    public enum ButtonMode {Controller, Classic, Modern, Custom}

    public ButtonMode           mButtonMode;
    public ControlsRadioButton  mController;

    public override void Startup()
    {
        // Solo deber√≠a ocurrir una sola vez
        bool    isCaseOne = GameConfiguration.GetBool(Cursor.kCasualCursorString);
        // At startup, the button whose mode matches the stored cursor setting moves the selector
        // onto itself.
        if ((isCaseOne && mButtonMode == ButtonMode.Modern) || 
            (!isCaseOne && mButtonMode == ButtonMode.Classic))
        {
            mController.SetMode(this);
            Cursor.SetCurrentCursor(!isCaseOne);
        }
    }
     
    public override void Execute()
    {
        if (mButtonMode == ButtonMode.Controller)
            return;
        mController.SetMode(this);
    }

    /// <summary>
    /// Stores the chosen mode under the key the cursor and Startup read (modern is the casual
    /// cursor) and sets the classic cursor for the classic button.
    /// </summary>
    public void SetMode(ControlsRadioButton button)
    {       
        transform.position = button.transform.position;
        Cursor.SetCasualCursorActive(button.mButtonMode == ButtonMode.Modern);
        Cursor.SetCurrentCursor(button.mButtonMode == ButtonMode.Classic);
    }
}
