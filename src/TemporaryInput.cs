/*
 * Swaps the active InputManager for a touch variant and later puts the previous one back, sharing
 * one instance through sInstance. Switching again first restores the saved manager, so Restore
 * returns to the manager that was in place before the first switch.
 */
using UnityEngine;

#region + 1 NAMESPACE.REGION
public class TemporaryInput
{
  #region ACCESSORS
	public InputManager mvCurrentImplement;
	public InputManager mvPreviousManager;
	#endregion

	public TemporaryInput (TmpInputTypes type)
	{
		sInstance = this;
		_SetTemporaryInput(type);
	}

	public static TemporaryInput sInstance = null;

	public static void SetTemporaryInput(TmpInputTypes type)
	{
		if (sInstance != null)
		{
			sInstance._SetTemporaryInput(type);
		}
		else
		{
			sInstance = new TemporaryInput(type);
		}
	}

	public static void RestoreInput()
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.Restore();
	}

	public void _SetTemporaryInput(TmpInputTypes type)
	{
		if (mvPreviousManager != null)
		{
			InputManager.SetInstance(mvPreviousManager);
		}
		// Captured before the new manager is built, because its base constructor makes itself
		// InputManager.sInstance.
		mvPreviousManager = InputManager.sInstance;

		if (mvCurrentImplement != null)
		{
			mvCurrentImplement = null;
		}

		switch (type)
		{
			case TmpInputTypes.BoxInput:
			{
				mvCurrentImplement = new BoxTemporaryInput();
				break;
			}
			case TmpInputTypes.ThiefInput:
			{
				mvCurrentImplement = new ThiefTemporaryInput();
				break;
			}
			default:
			{
				Debug.LogError("No input manager set");
				break;
			}
		}
		
		InputManager.SetInstance(mvCurrentImplement);
	}

	public void Restore()
	{
		if (mvPreviousManager == null)
		{
			return;
		}

		InputManager.SetInstance(mvPreviousManager);
		// Clearing the saved manager makes a second Restore do nothing.
		mvPreviousManager = null;
		mvCurrentImplement = null;
	}

	public enum TmpInputTypes {BoxInput, ThiefInput};
}

public class TemporaryInputImplement
{
  #region CONSTRUCTORS
	public TemporaryInputImplement ()
	{
	
	}
  #endregion
  
	public virtual void Update (bool[] mvLeftButtonStates, ref bool mvRightButtonState, ref bool isSwipe, ref bool isDoubleClick)
	{
	}

}
#endregion
