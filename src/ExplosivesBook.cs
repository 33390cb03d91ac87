/*
 * Shows a full-screen book view that is created once from a resource and then reused, and lets the
 * player close it by clicking near the left or right edge. Open loads the instance on first use.
 * _Open sets up the cursor, object renderers, inventory, camera and input mode, then fades in.
 * After the fade-in, EndFadeIn either plays a one-time phrase or goes straight to PhraseDelegate,
 * which enables the component so LateUpdate can watch for exit clicks. Closing runs in order
 * through _Close, EndFadeOut and EndFadeInScene, which undo the setup and invoke the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

public class ExplosivesBook : MonoBehaviour
{
	public static string kPath = "explosives_book";
	public Transform[] mObjectTransforms;
	public float mExitBorder = 0.3f; //Fraction of screen space from each side
	/// <summary>
	/// Entry i pairs with mObjectTransforms[i]; _Open stops at the shorter of the two arrays.
	/// </summary>
	public static int[] kObjectsList = new int[]{561, 553, 543, 573, 738}; //Be carefull: Must match object transforms
	public TheaterLabel[] mLabels;
	
	/// <summary>
	/// Set by Open on first use and kept, so later opens reuse the same object and its state.
	/// </summary>
	protected static ExplosivesBook sInstance = null;
	/// <summary>
	/// Lets EndFadeOut restore the casual cursor only when it was active at open.
	/// </summary>
	protected bool mvWasCasualCursor;
	
	protected MultiplexedAnimation.Callback mvCallback;
	
	public static void Open(MultiplexedAnimation.Callback callback)
	{
		if(sInstance == null)
		{
			// If instantiation yields null, Open returns without opening anything.
			Transform instance = (Transform)Object.Instantiate(Resources.Load(kPath, typeof(Transform)));
			if(instance == null)
				return;
			sInstance = instance.GetComponent<ExplosivesBook>();
		}
		sInstance._Open(callback);
	}
	public static void Close()
	{
		if(sInstance == null)
			return;
		
		sInstance._Close();
	}
	
	private void Awake()
	{
		// Keeps LateUpdate from running until PhraseDelegate enables the component.
		enabled = false;
	}
	
	protected void _Open(MultiplexedAnimation.Callback callback)
	{
		SecondaryCamera.sInstance.SetFadeValue(1.0f);
		
		if(Cursor.IsCasualCursorActive())
		{
			mvWasCasualCursor = true;
			Cursor.SetCasualCursorActive(false);
			ActionMenu.SetCasualCursorStatus(false);
			Cursor.StartCursors();
			Cursor.SetCasualCursorActive(true);
		}
		else
			mvWasCasualCursor = false;
		
		for(int i = 0; i < mObjectTransforms.Length && i < kObjectsList.Length; ++i)
		{
			// An object is shown when its "<id>_Picked" variable is set. Nothing here disables
			// renderers, so an object shown once stays shown on later opens of this instance.
			if(GameData.IsSetVariable(kObjectsList[i] + "_Picked"))
				mObjectTransforms[i].GetComponent<Renderer>().enabled = true;
		}
		
		Inventory.SetInstanceStatus(false);
		
		mvCallback = callback;
		GetComponent<Camera>().enabled = true;
		
		// This push is popped in EndFadeInScene, so each open must run the whole close chain to
		// keep the input stack balanced.
		InputManager.Push(InputManager.InputType.MOUSE_AND_KEYBOARD);
		
		for(int i = 0; i < mLabels.Length; ++i)
			mLabels[i].UpdateText();
		SecondaryCamera.sInstance.FadeIn(1.2f, EndFadeIn);
	}
	
	public void EndFadeIn()
	{
		// On the first open the variable is unset, so the phrase plays after 0.5 s. PhraseDelegate
		// then sets the variable, so later opens enable exit clicks at once.
		if(!GameData.IsSetVariable("LibroExplosivosLeido_6"))
		{
			StartCoroutine("PhraseDelay");
		}
		else
		{
			PhraseDelegate();
		}
	}
	
	IEnumerator PhraseDelay()
	{
		yield return new WaitForSeconds(0.5f);
		DialogAction.ShowForegroundPhrase(64111146L, PhraseDelegate);
	}
	
	private void PhraseDelegate()
	{
		enabled = true;
		GameData.SetVariable("LibroExplosivosLeido_6");
	}
	
	private void LateUpdate()
	{
		// Viewport x runs from 0 to 1. With mExitBorder at 0.3, x below 0.3 or above 0.7 is an
		// exit zone. For example, x = 0.8 shows door texture 180, and a click there closes the
		// book.
		Vector2 p = GetComponent<Camera>().ScreenToViewportPoint(InputManager.GetMousePosition3());
		if(p.x < mExitBorder)
		{
			Cursor.SetDoorTexture(0);
		}
		else if(p.x > 1.0f - mExitBorder)
		{
			Cursor.SetDoorTexture(180);
		}
		
		if(InputManager.IsLeftButtonPressed(InputManager.InputType.MOUSE_AND_KEYBOARD))
		{
			if(p.x < mExitBorder || p.x > 1.0f - mExitBorder)
				_Close();
		}
	}
	
	protected void _Close()
	{
		// Disabling first stops LateUpdate, so clicks during the fade-out can't call _Close again.
		enabled = false;
		SecondaryCamera.sInstance.FadeOut(0.5f, EndFadeOut);
	}
	
	public void EndFadeOut()
	{
		if(mvWasCasualCursor)
		{
			Cursor.SetCasualCursorActive(true);
			ActionMenu.SetCasualCursorStatus(true);
			Cursor.StartCursors();
		}
		GetComponent<Camera>().enabled = false;
		SecondaryCamera.sInstance.FadeIn(0.5f, EndFadeInScene);
	}
	
	public void EndFadeInScene()
	{
		InputManager.Pop();
		Inventory.SetInstanceStatus(true);
		if (mvCallback == null)
			return;
		mvCallback();
		// Cleared after the call so the callback fires once per open.
		mvCallback = null;
	}
}
