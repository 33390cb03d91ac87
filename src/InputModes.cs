/// <summary>
/// Input contexts pushed on InputManager's stack; MENUS lets only menu-layer (0) input through.
/// </summary>
public enum InputModes
{
	MENUS = 0
}
