/// <summary>
/// Lock numbers for InputManager.IsLocked; DIALOG_PLAYING is the interactive-zone layer, locked
/// while a dialog holds the input.
/// </summary>
public enum InteractiveLocks
{
	DIALOG_PLAYING = 100
}
