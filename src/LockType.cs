/// <summary>
/// Lock numbers for InputManager.Lock; ALL_EXCEPT_LOAD_TOOL lets only menu-layer (0) input through
/// while a level loads.
/// </summary>
public enum LockType
{
	ALL_EXCEPT_LOAD_TOOL = 0
}
