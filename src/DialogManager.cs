using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a dialogue tree's active options as a list at the bottom of the screen and waits for
/// the player to click one (SelectOption). The chosen option is marked as chosen, its event (if
/// any) is run, and then the callback gets the option's position in the list shown;
/// GetLastAbsoluteIndex gives its absolute index in the tree. Made on demand, one per scene.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public delegate void EndDialogCallback( int selected );

	/// <summary>
	/// Input lock number of the option click; it stays below IAction.State.INPUT_BLOCKED so the
	/// options can be clicked while the dialogue blocks the rest of the input.
	/// </summary>
	public const int kOptionLockNumber = 0;
	public const float kOptionHeight = 40.0f;
	public const float kOptionsBottom = 20.0f;

	protected static DialogManager sInstance = null;
	protected static int sLastAbsoluteIndex = -1;

	protected Dictionary<int, Dialog> mvDialogs = new Dictionary<int, Dialog>();
	protected Dialog mvCurrent = null;
	protected int[] mvShown = new int[0];
	protected string[] mvTexts = new string[0];
	protected EndDialogCallback mvCallback = null;
	protected EndDialogCallback mvPendingCallback = null;
	protected int mvPendingSelected = -1;
	protected bool mvInputLocked = false;

	public static DialogManager GetInstance()
	{
		if( sInstance == null )
		{
			GameObject host = new GameObject( "DialogManager" );
			sInstance = host.AddComponent<DialogManager>();
		}

		return sInstance;
	}

	/// <summary>
	/// With lockInput the rest of the input is blocked while the options are up. A tree with no
	/// active option ends at once with -1.
	/// </summary>
	public static void ShowDialog( int id, bool lockInput, EndDialogCallback callback )
	{
		GetInstance().Show( id, lockInput, callback );
	}

	public static void SetDialogOptionActiveStatus( int dialogID, int option, bool status )
	{
		SaveGameManager.SetBool( Dialog.GetActiveKey( dialogID, option ), status );
	}

	public static int GetLastAbsoluteIndex()
	{
		return sLastAbsoluteIndex;
	}

	public Dialog GetDialog( int id )
	{
		Dialog dialog;
		if( !mvDialogs.TryGetValue( id, out dialog ) )
		{
			dialog = Dialog.Load( id );
			mvDialogs[ id ] = dialog;
		}

		return dialog;
	}

	protected void Show( int id, bool lockInput, EndDialogCallback callback )
	{
		Dialog dialog = GetDialog( id );
		int[] shown = dialog != null ? dialog.GetActiveOptions() : new int[0];
		if( shown.Length == 0 )
		{
			Debug.LogError( "Dialog " + id + " has no options to show" );
			if( callback != null )
			{
				callback( -1 );
			}
			return;
		}

		mvCurrent = dialog;
		mvShown = shown;
		mvCallback = callback;
		mvTexts = new string[ shown.Length ];
		for( int i = 0; i < shown.Length; i++ )
		{
			mvTexts[ i ] = XMLTextReader.GetPhrase( dialog.mOptions[ shown[ i ] ].mPhraseID ).mText;
		}

		// The click that opened the tree does not choose an option.
		InputManager.RemoveMouseButtonEvents( kOptionLockNumber );

		if( lockInput )
		{
			InputManager.Push( IAction.State.INPUT_BLOCKED );
			mvInputLocked = true;
		}
	}

	/// <summary>
	/// Chooses entry selected of the options on screen.
	/// </summary>
	public void SelectOption( int selected )
	{
		if( mvCurrent == null || selected < 0 || selected >= mvShown.Length )
		{
			return;
		}

		Dialog dialog = mvCurrent;
		int absolute = mvShown[ selected ];
		mvCurrent = null;
		sLastAbsoluteIndex = absolute;
		dialog.SetChosen( absolute );

		if( mvInputLocked )
		{
			mvInputLocked = false;
			InputManager.Pop();
		}

		EndDialogCallback callback = mvCallback;
		mvCallback = null;

		int eventID = dialog.mOptions[ absolute ].mEventID;
		IEvent evt = eventID != -1 ? Persistence.GetEvent( eventID ) : null;
		if( evt != null )
		{
			mvPendingCallback = callback;
			mvPendingSelected = selected;
			if( evt.ExecuteActions( IEvent.EventMode.NORMAL, OptionEventEnd ) )
			{
				return;
			}

			mvPendingCallback = null;
		}

		if( callback != null )
		{
			callback( selected );
		}
	}

	public void OptionEventEnd( bool cancelled )
	{
		EndDialogCallback callback = mvPendingCallback;
		mvPendingCallback = null;
		if( callback != null )
		{
			callback( mvPendingSelected );
		}
	}

	void Update()
	{
		if( mvCurrent == null )
		{
			return;
		}

		InputManager.UpdateInput();
		if( !InputManager.IsLeftButtonPressed( kOptionLockNumber ) )
		{
			return;
		}

		int option = GetOptionUnderMouse();
		if( option != -1 )
		{
			InputManager.RemoveMouseButtonEvents( kOptionLockNumber );
			SelectOption( option );
		}
	}

	/// <summary>
	/// The options are rows of kOptionHeight stacked up from kOptionsBottom, the first on top.
	/// </summary>
	protected int GetOptionUnderMouse()
	{
		Vector2 mouse = InputManager.GetMousePosition();
		int row = Mathf.FloorToInt( ( mouse.y - kOptionsBottom ) / kOptionHeight );
		if( mouse.y < kOptionsBottom || row >= mvTexts.Length )
		{
			return -1;
		}

		return mvTexts.Length - 1 - row;
	}

	void OnGUI()
	{
		if( mvCurrent == null )
		{
			return;
		}

		for( int i = 0; i < mvTexts.Length; i++ )
		{
			float bottom = kOptionsBottom + ( mvTexts.Length - i ) * kOptionHeight;
			GUI.Label( new Rect( kOptionsBottom, Screen.height - bottom, Screen.width - 2.0f * kOptionsBottom, kOptionHeight ), mvTexts[ i ] );
		}
	}
}
