/*
 * Implements the menu's buttons and helpers. Checkbox buttons toggle their renderer and get a
 * CheckBoxAction from CheckBoxActionFactory, which stores the new value in GameConfiguration under
 * the key from the action's GetString and applies it. CursorMenu raycasts each frame and executes
 * the clicked MenuButton only when its mAffectedPosition matches the current position, which other
 * buttons change through SendMessage("SetCurrentPosition"). ConfirmationWindow shows a modal
 * message and, on Select, hides itself and calls the stored ModalCallback with true only for
 * "Confirm". LeftRight buttons cycle through option lists, one subclass through audio languages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies a checkbox's new state; the factory picks the subclass from the button's ObjectTypes.
/// </summary>
public abstract class CheckBoxAction
{
	public abstract void Execute(bool status);
}

public class CheckBoxActionFactory
{
	/// <summary>
	/// ClassicCursor and ModernCursor get no action from GetAction and fall through to the empty
	/// default in GetActionString.
	/// </summary>
	public enum ObjectTypes
	{
		FullScreen = 0,
		ScrollMenu = 1,
		IZonesAid = 2,
		Subtitles = 3,
		ClassicCursor = 4,
		ModernCursor = 5,
	}
	
	/// <summary>
	/// Returns a new action object on every call, or null for the cursor types and for any value
	/// outside the enum, so callers must check.
	/// </summary>
	public static CheckBoxAction GetAction(ObjectTypes type)
	{
		CheckBoxAction lResult = null;
		switch (type)
		{
			case ObjectTypes.FullScreen:
				lResult = new FullscreenCBAction();
				break;
			case ObjectTypes.ScrollMenu:
				lResult = new ScrollInventoryCBAction();
				break;
			case ObjectTypes.IZonesAid:
				lResult = new IZonesAidCBAction();
				break;
			case ObjectTypes.Subtitles:
				lResult = new SubtitlesCBAction();
				break;
			case ObjectTypes.ClassicCursor:
				break;
			case ObjectTypes.ModernCursor:
				break;		
		}
		
		return lResult;
	}
	
	/// <summary>
	/// Gives the configuration key the matching action writes to, so a checkbox can read its saved
	/// state at Startup; types without a case get String.Empty.
	/// </summary>
	public static string GetActionString(ObjectTypes type)
	{
		string lResult = System.String.Empty;
		switch (type)
		{
			case ObjectTypes.FullScreen:
				lResult = FullscreenCBAction.GetString();
				break;
			case ObjectTypes.ScrollMenu:
				lResult = ScrollInventoryCBAction.GetString();
				break;
			case ObjectTypes.IZonesAid:
				lResult = IZonesAidCBAction.GetString();
				break;
			case ObjectTypes.Subtitles:
				lResult = SubtitlesCBAction.GetString();
				break;
		}
		
		return lResult;
	}
}

public class ClassicCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return System.String.Empty;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(ClassicCBAction.GetString(), status);
	}
}

public class FullscreenCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return "Fullscreen";
	}
	
	/// <summary>
	/// Unlike the other actions, this one writes the configuration out immediately, and only then
	/// switches the screen mode.
	/// </summary>
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(FullscreenCBAction.GetString(), status);
		GameConfiguration.WriteConfig();
		Screen.fullScreen = status;
	}
}

public class IZonesAidCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return IZonesManager.kAIDString;
	}
	
	public override void Execute(bool status)
	{	
		IZonesManager lManager = IZonesManager.GetIZonesManager();
		// The setting is stored before the null check, so it is kept even when no manager is
		// present.
		GameConfiguration.SetBool(IZonesAidCBAction.GetString(), status);
		
		if (lManager == null)
		{
			return;
		}
		
		lManager.SetAidAvailability(status);
		
	}
}

public class ModernCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return Cursor.kCasualCursorString;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(ModernCBAction.GetString(), status);		
	}
}

public class ScrollInventoryCBAction : CheckBoxAction
{		
	public static string GetString()
	{
		return "ScrollInventory";
	}
	
	public override void Execute(bool status)
	{
		// Stored before the null check, so the setting is kept even when no Inventory instance
		// exists.
		GameConfiguration.SetBool(ScrollInventoryCBAction.GetString(), status);
		
		if (Inventory.GetInstance() == null)
		{
			return;
		}
	
		Inventory.GetInstance().UseScrollWheel = status;
	}
}

public class SubtitlesCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return TextUI.kSubtitlesConfigDeactivate;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(SubtitlesCBAction.GetString(), status);	
	}
}

/// <summary>
/// Collects every MenuButton in the scene, calls Startup on each once, and finds the button under
/// the mouse through the menu camera.
/// </summary>
public class ButtonManager
{
	//Mouse Layer	
	LayerMask mLayerMask;	

	//List
	List<MenuButton> mInteractiveButtons;
	
	//Camera
	Camera mvMenuCamera;
	
	public ButtonManager()
	{
		//Mouse
		mLayerMask = 1 << LayerMask.NameToLayer("MenuButton");	
		
		// Requires an object tagged MenuCamera with a Camera, since GetComponent is called on the
		// lookup result directly.
		mvMenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
		

		//Lists
		mInteractiveButtons = new List<MenuButton>();
		MenuButton[] lMenuButtons = UnityEngine.Object.FindSceneObjectsOfType(typeof(MenuButton)) as MenuButton[];

		for (int i = 0; i < lMenuButtons.Length; i++)
		{
			mInteractiveButtons.Add(lMenuButtons[i]);
			lMenuButtons[i].Startup();
		}
	}
	
	public MenuButton ButtonUnderMouse()
	{
		if (mvMenuCamera == null)
		{
			return null;
		}
				
		// Raycast, Search up for an Interactive Zone
		RaycastHit lHit;
		Ray lMouseRay = mvMenuCamera.ScreenPointToRay( InputManager.GetMousePosition3() );
		// Only colliders on the MenuButton layer are hit, up to 100000 units away; the hit
		// transform must carry the MenuButton itself, or null is returned.
		if ( Physics.Raycast(lMouseRay, out lHit, 100000.0f, mLayerMask) ) 
		{
			return lHit.transform.GetComponent<MenuButton> ();
		}
		
		return null;
	}
}

public class CheckboxButton : MenuButton
{
	public CheckBoxActionFactory.ObjectTypes mMode;
	public Renderer mOverridenRenderer = null;
	
	bool mvStatus = false;

	/// <summary>
	/// The checked state is read back from the saved configuration, and the renderer's visibility
	/// serves as the check mark.
	/// </summary>
	public override void Startup()
	{
		mvStatus = GameConfiguration.GetBool(CheckBoxActionFactory.GetActionString(mMode));
		
		if (mOverridenRenderer != null)
		{
		
			
			mOverridenRenderer.enabled = mvStatus;
		}
	
		else
		{
			
		
			GetComponent<Renderer>().enabled = mvStatus;
		}
	}
	
	/// <summary>
	/// Toggles the state and its visual first, then applies the action; modes without an action
	/// only change the visual.
	/// </summary>
	public override void Execute()
	{
		mvStatus = !mvStatus;
		
		if (mOverridenRenderer != null)
		{
			
			
			mOverridenRenderer.enabled = mvStatus;
		}
	
		else
			
			GetComponent<Renderer>().enabled = mvStatus;

		CheckBoxAction lAction = CheckBoxActionFactory.GetAction(mMode);
		if (lAction != null)
		{
			lAction.Execute(mvStatus);
		}
	}
}

public class ComplexConfirmationButton : MenuButton
{
	public Transform mTargetTransform;
	public string mMessageString = System.String.Empty;
	public string mMessageData = System.String.Empty;
	
	public override void Execute()
	{
		// Calls the method named mMessageString on the target's components, passing this button's
		// transform and mMessageData; ConfirmationWindow.Select reads mData to tell confirm from
		// cancel.
		mTargetTransform.SendMessage(mMessageString, new RegularButton.MessageData(transform, mMessageData));	
	}
	
	/// <summary>
	/// Reached from ConfirmationWindow through SendMessage; shows or hides all child renderers and
	/// this object's collider, if it has one.
	/// </summary>
	public void SetVisible(bool state)
	{	
		Renderer[] lRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < lRenderers.Length; ++i)
		{
			lRenderers[i].enabled = state;
		}
		if(GetComponent<Collider>()!=null)
			GetComponent<Collider>().enabled = state;
	}
}

/// <summary>
/// Modal dialog: SetActive or ShowWarning shows it and stores the callback, and a button's Select
/// hides it and reports the choice.
/// </summary>
public class ConfirmationWindow : MonoBehaviour
{
	public delegate void ModalCallback(bool result);
	public string mPositionName = System.String.Empty;
	public tk2dTextMesh mText;
	public Transform[] buttons;
	public bool mIsMenu = true;
	
	private string mvPreviousPositionName = System.String.Empty;
	private ModalCallback mvCallback = null;
	private bool mvIsWarning = false;
			
	/// <summary>
	/// Starts hidden, so nothing is visible or clickable until SetActive or ShowWarning is called.
	/// </summary>
	void Awake()
	{
		Hide();
	}

	
	public void SetActive(string phrase, ModalCallback callback)
	{
		mvCallback = callback;

		if (mIsMenu)
		{
			// Saves the current menu position so Select can restore it, then switches to this
			// window's position.
			mvPreviousPositionName = MenuController.GetPosition();
			MenuController.SetInstancePosition(mPositionName);
		}
		
		//If this message window was set for a menu scale it
		float lScale = 1.0f;
		if (mIsMenu && MenuController.GetInstance() != null)
		{	
			lScale = MenuController.GetInstance().GetAspectRelation();
			this.transform.localScale = new Vector3(lScale, lScale, 1.0f);
		}
		
		//Set the message
		if (mText != null)
		{
			mText.text = phrase;	
			mText.Commit();
		}
		
		//Turn it on
		for (int i = 0; i < buttons.Length; i++)
		{
			// SendMessage calls SetVisible on each component of the button that defines it.
			buttons[i].SendMessage("SetVisible", true);
		}
		
		//All renderer on
		Renderer[] lRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < lRenderers.Length; ++i)
		{
			lRenderers[i].enabled = true;
		}
		
		if (this.GetComponent<Renderer>() != null)
			this.GetComponent<Renderer>().enabled = true;
		
		// Colliders are re-enabled because Hide turned them off.
		Collider[] lColliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < lColliders.Length; ++i)
		{
			lColliders[i].enabled = true;
		}
		
		
		
	}
	
	/// <summary>
	/// Like SetActive, but only the last entry in buttons is shown; the rest are hidden and also
	/// get SetRenderers(false). buttons must have at least one entry, or the index Length-1 is out
	/// of range.
	/// </summary>
	public void ShowWarning(string phrase, ModalCallback callback)
	{
		mvCallback = callback;

		
		if (mIsMenu)
		{
			mvPreviousPositionName = MenuController.GetPosition();
			MenuController.SetInstancePosition(mPositionName);
		}
		
		//If this message window was set for a menu scale it
		float lScale = 1.0f;
		if (mIsMenu && MenuController.GetInstance() != null)
		{	
			lScale = MenuController.GetInstance().GetAspectRelation();
			this.transform.localScale = new Vector3(lScale, lScale, 1.0f);
		}
		
		//Set the message
		if (mText != null)
		{
			mText.text = phrase;	
			mText.Commit();
		}
		
		//All renderer on
		Renderer[] lRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < lRenderers.Length; ++i)
		{
			lRenderers[i].enabled = true;
		}
		
		if (this.GetComponent<Renderer>() != null)
			this.GetComponent<Renderer>().enabled = true;
		
		
		
		// Example: with three buttons, entries 0 and 1 are hidden and entry 2 is shown.
		for (int i = 0; i < buttons.Length-1; i++)
		{
			buttons[i].SendMessage("SetVisible", false);
			buttons[i].SendMessage("SetRenderers", false);
		}
		buttons[buttons.Length-1].SendMessage("SetVisible", true);
	}
	
	/// <summary>
	/// Hides the buttons through SetVisible, then disables every renderer and collider under the
	/// window so it can be neither seen nor clicked.
	/// </summary>
	public void Hide()
	{	
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SendMessage("SetVisible", false);
		}
		
		
		
		Renderer[] lRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < lRenderers.Length; ++i)
		{
			lRenderers[i].enabled = false;
		}
		
		if (this.GetComponent<Renderer>() != null)
			this.GetComponent<Renderer>().enabled = false;
		
		Collider[] lColliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < lColliders.Length; ++i)
		{
			lColliders[i].enabled = false;
		}
		
		
	}
	
	/// <summary>
	/// Any mData other than "Confirm" counts as a cancel. The window is hidden and the position
	/// restored before the callback runs, so changes the callback makes are not undone by this
	/// cleanup.
	/// </summary>
	public void Select(RegularButton.MessageData data)
	{
		Hide();
		if (mIsMenu)
		{
			MenuController.SetInstancePosition(mvPreviousPositionName);
		}
		
		if (mvCallback == null)
		{
			return;
		}
		
		if (data.mData == "Confirm")
		{
			mvCallback(true);
		}
		else
		{
			mvCallback(false);	
		}
	}
}

public class ControlsButton : MenuButton
{
	public Transform mControlsScreens;
	public Transform mControlScreen1;
	public Transform mRightArrow;
	public Transform mCloseButton;
	public Transform mKeyBoardLabels;
	public Transform mControlGuideLabels;
	public Transform mControlInstructionLabel;
	public string mPosition = System.String.Empty;
	
	/// <summary>
	/// The controls screens start hidden and unclickable.
	/// </summary>
	void Awake()
	{
		Renderer[] lRenderers = mControlsScreens.GetComponentsInChildren<Renderer>();
		Collider[] lColliders = mControlsScreens.GetComponentsInChildren<Collider>();
		
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = false;
		}
		
		for(int i=lColliders.Length-1;i>=0;i--)
		{
			lColliders[i].enabled = false;
		}
	}
	
	public override void Startup()
	{
		
	}
	
	/// <summary>
	/// Does nothing in a scene without a MenuController.
	/// </summary>
	public override void Execute()
	{
		if (MenuController.GetInstance() == null)
		{
			return;
		}
				
		
		EnableKeyBoardControlScreen();
		MenuController.SetInstancePosition(mPosition);
	}
	
	/// <summary>
	/// Shows the first control screen with its labels, right arrow and close button, and enables
	/// only the arrow and close button colliders; the rest of mControlsScreens stays as Awake left
	/// it.
	/// </summary>
	public void EnableKeyBoardControlScreen()
	{	
		Renderer[] lRenderers = mControlScreen1.GetComponentsInChildren<Renderer>();
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = true;
		}
		
		lRenderers = mRightArrow.GetComponentsInChildren<Renderer>();
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = true;
		}
		
		lRenderers = mCloseButton.GetComponentsInChildren<Renderer>();
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = true;
		}
		
		lRenderers = mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = true;
		}
			
		mControlGuideLabels.GetComponent<Renderer>().enabled = true;
		mControlInstructionLabel.GetComponent<Renderer>().enabled = true;
		
		mRightArrow.GetComponent<Collider>().enabled = true;	
		mCloseButton.GetComponent<Collider>().enabled = true;
	}
}

public class CreditsButton : MenuButton
{
	public override void Startup()
	{
		// With mTextID at -1 the label is left untouched.
		if (mTextID == -1)
		{
			return;
		}

		UpdateLabel();
	
	}
	
	public override void Execute()
	{
		// Spawns the CreditsCameraNoRiders prefab from Resources at x = -1000 and shows it; if the
		// prefab is missing, nothing happens.
		UnityEngine.Object lCreditsCameraTemplate = Resources.Load("CreditsCameraNoRiders");
		
		if (lCreditsCameraTemplate == null)
		{
			return;
		}
		
		GameObject lCameraNoRiders = (GameObject)GameObject.Instantiate(lCreditsCameraTemplate,new Vector3(-1000.0f,0,0), Quaternion.identity);
		CreditsCameraNoRiders lCameraScript = lCameraNoRiders.GetComponentInChildren<CreditsCameraNoRiders>();
		lCameraScript.Show();
	}
}

/// <summary>
/// Drives the menu each frame: updates input and the custom cursor, raycasts from this object's
/// camera, and executes the clicked button when it belongs to mCurrentPosition.
/// </summary>
public class CursorMenu : MonoBehaviour
{
	public Texture2D mBaseCursor;
	public Texture2D mHoverCursor;
	
	public SpecialCursor mSpecialCursor;

	//Mouse Layer	
	LayerMask mLayerMask;	

	//List
	List<MenuButton> mInteractiveButtons;
	
	//Camera
	Camera mvMenuCamera;
	
	/// <summary>
	/// Only buttons whose mAffectedPosition equals this value react; other buttons change it
	/// through SendMessage("SetCurrentPosition").
	/// </summary>
	string mCurrentPosition = "base";
	
	void Awake()
	{
		//Mouse
		mLayerMask = 1 << LayerMask.NameToLayer("MenuButton");	
		
		mvMenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
		

		//Lists
		mInteractiveButtons = new List<MenuButton>();
		MenuButton[] lMenuButtons = UnityEngine.Object.FindSceneObjectsOfType(typeof(MenuButton)) as MenuButton[];
		for (int i = 0; i < lMenuButtons.Length; i++)
		{
			mInteractiveButtons.Add(lMenuButtons[i]);
			lMenuButtons[i].Startup();
		}
		
		InputManager.GetInstance();	
	}
	
	public void SetCurrentPosition(string position)
	{
		mCurrentPosition = position;
	}
	
	void Update()
	{
		InputManager.UpdateInput();

		mSpecialCursor.CustomUpdate();
		
		// Raycast, Search up for an Interactive Zone
		RaycastHit lHit;
		Ray lMouseRay = GetComponent<Camera>().ScreenPointToRay( InputManager.GetMousePosition3() );
		
		// Casts against all layers, so the nearest collider of any kind decides which button, if
		// any, is under the mouse.
		if ( Physics.Raycast(lMouseRay, out lHit, 100000.0f) ) 
		{
			MenuButton lButton = lHit.transform.GetComponent<MenuButton> ();
			// A hit on a non-button, or on a button of another position, leaves the hover state as
			// it was.
			if (lButton != null && lButton.mAffectedPosition == mCurrentPosition)
			{
				if (InputManager.IsLeftButtonPressed(0))
				{
					lButton.Execute();
					mSpecialCursor.SetHover(false);
				}
				else
				{
					mSpecialCursor.SetHover(true);
				}
				
			}
		}
		else
		{
			mSpecialCursor.SetHover(false);
		}

	}
}

/// <summary>
/// Classic and Modern buttons forward clicks to the Controller button, which moves to the chosen
/// option, updates the label and asks for confirmation.
/// </summary>
public class CursorMenuRadioButton : MenuButton
{
	public enum ButtonMode
	{
		Controller,
		Classic,
		Modern
	}
	
	public ButtonMode mButtonMode;
	public CursorMenuRadioButton mController;
	public ConfirmationWindow mConfirmationWindow;
	public Transform mPositionController;
	
	public Vector3 mOverridedPosition = Vector3.zero;
	public string mWindowPosition = "confirmation_window";
	public float mOverridedRotation = 0.0f;
	public MenuLabel mSelectionLabel = null;
	public int mOldSchoolInt;
	public int mNewSchoolInt;
	
	private Vector3 mvUnselectedPosition = Vector3.zero;
	private bool mvCasual;
	
	public override void Startup()
	{
		// Where the controller marker returns when the choice is cancelled.
		mvUnselectedPosition = transform.position;
	}

	public virtual Vector3 GetPosition()
	{
		return mOverridedPosition;
	}

	//Execute this buttons method
	public override void Execute()
	{
		if (mButtonMode == ButtonMode.Controller)
		{
			return;
		}

		mController.SetMode(this);
	}
	
	/// <summary>
	/// Runs on the Controller: moves and rotates this marker to the clicked button's overridden
	/// position and rotation, records classic or casual, and switches the position controller to
	/// mWindowPosition until Callback.
	/// </summary>
	public void SetMode(CursorMenuRadioButton button)
	{
		transform.position = button.GetPosition();
		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, button.mOverridedRotation);
		
		switch(button.mButtonMode)
		{
			case ButtonMode.Classic:
			{
				mvCasual = false;
				
				mSelectionLabel.mTextID = mOldSchoolInt;
				mSelectionLabel.UpdateLabel();
				
				
				mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);
				mConfirmationWindow.SetActive(System.String.Empty, Callback);
				break;
			}
			
			case ButtonMode.Modern:
			{
				mvCasual = true;
				
				mSelectionLabel.mTextID = mNewSchoolInt;
				mSelectionLabel.UpdateLabel();
				
				mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);
				mConfirmationWindow.SetActive(System.String.Empty, Callback);
				break;
			}			
		}
	}
	
	/// <summary>
	/// On confirm, saves the casual flag, writes the configuration and loads the next scene by
	/// build index; on cancel, returns the position controller to this button's position and puts
	/// the marker back.
	/// </summary>
	public void Callback(bool result)
	{	
		if (result)
		{
			GameConfiguration.SetBool(Cursor.kCasualCursorString, mvCasual);
			GameConfiguration.WriteConfig();
			
			Application.LoadLevel(Application.loadedLevel+1);
		}
		else
		{
			mPositionController.SendMessage("SetCurrentPosition", mAffectedPosition);
			transform.position = mvUnselectedPosition;
		}
	}
	
	void OnDrawGizmosSelected()
	{
		if (mButtonMode == ButtonMode.Controller)
		{
			return;
		}
		
		// Draws, in the editor only, where the marker moves when this option is chosen.
		Gizmos.DrawWireSphere((Vector3)mOverridedPosition, 50.0f);
	}
}

public class ExitButton : MenuButton
{
	public ConfirmationWindow mWindow;
	
	public override void Startup()
	{
		
	}
	public override void Execute()
	{
		// Without a MenuController, ExitCallback(false) returns at once, so the button does
		// nothing.
		if (MenuController.GetInstance() == null)
		{
			ExitCallback(false);
			return;
		}
		
		mWindow.SetActive(MenuInternationalization.GetPhrase(1036), ExitCallback);
	}
	
	public void ExitCallback(bool modal)
	{
		if (!modal)
		{
			return;	
		}
		
		// Uses GameData.Quit when a GameData instance exists, and quits the application directly
		// otherwise.
		if (GameData.GetInstance() != null)
		{
			GameData.Quit();
		}
		else
		{
			Application.Quit();
		}
	}
}

public class ExitControlsButton : MenuButton
{
	public Transform mControlsScreens;
	
	public string mPosition = System.String.Empty;

	public override void Startup()
	{
		
	}
	
	public override void Execute()
	{
		if (MenuController.GetInstance() == null)
		{
			return;
		}
				
		CloseControlsScreen();
		MenuController.SetInstancePosition(mPosition);
	}
	
	/// <summary>
	/// Undoes EnableKeyBoardControlScreen by hiding and disabling every renderer and collider under
	/// mControlsScreens.
	/// </summary>
	public void CloseControlsScreen()
	{	
		Renderer[] lRenderers = mControlsScreens.GetComponentsInChildren<Renderer>();
		Collider[] lColliders = mControlsScreens.GetComponentsInChildren<Collider>();
		
		for(int i=lRenderers.Length-1;i>=0;i--)
		{
			lRenderers[i].enabled = false;
		}
		
		for(int i=lColliders.Length-1;i>=0;i--)
		{
			lColliders[i].enabled = false;
		}
	}
}

public class InfoButton : MenuButton
{
	public ConfirmationWindow mConfirmationWindow;
	public Transform mPositionController;
	public string mWindowPosition = System.String.Empty;
	
	/// <summary>
	/// Opens the window with empty text; whatever the choice, WindowCallback returns the position
	/// controller to this button's position.
	/// </summary>
	public override void Execute()
	{
		mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);
		mConfirmationWindow.SetActive(System.String.Empty, WindowCallback);			
	}
	
	public void WindowCallback(bool result)
	{
		mPositionController.SendMessage("SetCurrentPosition", mAffectedPosition);
	}
	
	/// <summary>
	/// Only toggles the collider; the renderers stay as they are.
	/// </summary>
	public void SetVisible(bool state)
	{
		if (GetComponent<Collider>() != null)
		{
			GetComponent<Collider>().enabled = state;
		}
	}
}

/// <summary>
/// The Controller instance shows the selected option; Left and Right instances call Move on it.
/// </summary>
public class LeftRightButton : MenuButton
{
	public enum ButtonMode
	{
		Controller,
		Left,
		Right
	}
	
	public ButtonMode mButtonMode;
	public LeftRightButton mController;
	public string[] mOptionsList;
	
	protected int mvCurrentIndex = 0;
	protected tk2dTextMesh mvTextMesh;

	public override void Startup()
	{
		mvTextMesh = GetComponent<tk2dTextMesh>();
	}
	
	public override void Execute()
	{
		if (mButtonMode == ButtonMode.Left)
		{
			mController.Move(true);
		}
		else if (mButtonMode == ButtonMode.Right)
		{
			mController.Move(false);
		}
	}
	
	/// <summary>
	/// The index wraps both ways: with three options, left from 0 goes to 2 and right from 2 goes
	/// to 0.
	/// </summary>
	public virtual void Move(bool left)
	{
		if (mOptionsList.Length == 0)
		{
			return;
		}
		
		if (left)
		{
			mvCurrentIndex = mvCurrentIndex - 1 < 0 ? mOptionsList.Length - 1 : mvCurrentIndex - 1;
		}
		else
		{
			mvCurrentIndex = (mvCurrentIndex + 1) % mOptionsList.Length;
		}		

		mvTextMesh.text = mOptionsList[mvCurrentIndex];
		mvTextMesh.Commit();
	}
	
	/// <summary>
	/// Compares the lowercased input with the options exactly, so options containing upper case
	/// never match; no match leaves index and text unchanged. Searching from the end picks the last
	/// of duplicate entries.
	/// </summary>
	public virtual void SetValue(string v)
	{
		string lString = v.ToLower();
		for (int i = mOptionsList.Length - 1; i >= 0; i--)
		{
			if (lString == mOptionsList[i])
			{
				mvCurrentIndex = i;
				
				mvTextMesh.text = mOptionsList[i];
				mvTextMesh.Commit();
				
				return;
			}
		}
	}
}

/// <summary>
/// Cycles through LanguageManager's available audio languages: keys are the IDs saved in
/// configuration and passed to LanguageManager, values are the names shown.
/// </summary>
public class LeftRightButtonAudioLanguage : LeftRightButton
{
	
	protected Dictionary<string, string> availableAudioLanguages;
	protected string[] mpKeys;
	protected string[] mpValues;
	
	protected string mpCurrentAudioLanguageID = System.String.Empty;
	
	public override void Startup()
	{
		base.Startup();
		// With no languages the arrays stay null and no text is set; Move then returns early.
		if (LanguageManager.SGetAvailableAudioLanguages().Keys.Count == 0)
		{
			return;
		}

		availableAudioLanguages = LanguageManager.SGetAvailableAudioLanguages();
		
		// A Dictionary enumerates Keys and Values in matching order, so index i of the two arrays
		// pairs a key with its value.
		mpKeys = new string[availableAudioLanguages.Keys.Count];
		mpValues = new string[availableAudioLanguages.Values.Count];
	
		availableAudioLanguages.Keys.CopyTo(mpKeys, 0);
		availableAudioLanguages.Values.CopyTo(mpValues, 0);

		mpCurrentAudioLanguageID = GameConfiguration.GetString("audioLanguage");

		// With no stored choice, or one that is no longer available, the first key is used.
		if (string.IsNullOrEmpty(mpCurrentAudioLanguageID) || !availableAudioLanguages.ContainsKey(mpCurrentAudioLanguageID))
		{
			mpCurrentAudioLanguageID = mpKeys[0];
		}
		
		LanguageManager.SSetAudioLanguageString(mpCurrentAudioLanguageID);
		// Lets Move continue from the loaded choice.
		mvCurrentIndex = System.Array.IndexOf(mpKeys, mpCurrentAudioLanguageID);
		
		// The ID is always one of the dictionary keys at this point.
		mvTextMesh.text = LanguageManager.SGetAvailableAudioLanguages()[mpCurrentAudioLanguageID];
		mvTextMesh.Commit();
	}
	
	public override void Move(bool left)
	{
		if (mpKeys == null || mpKeys.Length == 0)
		{
			return;
		}
		
		if (left)
		{
			mvCurrentIndex = mvCurrentIndex - 1 < 0 ? mpKeys.Length - 1 : mvCurrentIndex - 1;
		}
		else
		{
			mvCurrentIndex = (mvCurrentIndex + 1) % mpKeys.Length;
		}		


		mpCurrentAudioLanguageID = mpKeys[mvCurrentIndex];
		LanguageManager.SSetAudioLanguageString(mpCurrentAudioLanguageID);
		// Each step is saved at once, so the choice persists without a separate confirm.
		GameConfiguration.SetString("audioLanguage", mpCurrentAudioLanguageID);		
		
		mvTextMesh.text = mpValues[mvCurrentIndex];
		mvTextMesh.Commit();
	}
}
