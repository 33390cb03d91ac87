/*
 * Runs a scene where the player clicks configured objects one at a time; each click hides the
 * object and plays its event, and the level changes once every object has been chosen. Start wires
 * up input, cameras, saved state and text, then leaves the component disabled while a coroutine
 * fades in and runs an intro event, pumping input and actions itself. Once that event calls back,
 * Update takes over, raycasting under the mouse for hover text and clicks.
 */
using UnityEngine;

using System.Collections;

public class BoxController : MonoBehaviour {

	[System.Serializable]
	public class BoxConfig {
		public int mObjectNameID;
		public Transform mTransform;
		public int mEventID;
	}
	public BoxConfig[] mConfigs;
	public Transform mTextPrefab;

	private Cursor mvCursor;
	private InputManager mvInputManager;
	private LayerMask mLayerMask;
	private int mvChoosenOptions;
	private ActionManager mvActionManager;
	private bool mActionBusy;
	private Camera mvMainCamera;

	private bool mWasCasualCursor;
	private bool click;

	public float mCursorRelativeSize = 0.1f;
	public float mFadeInTime = 0.3f;
	public float mInterObjectDelay = 1.0f;
	public int mLevelNumber = 57;

	// Use this for initialization
	void Start () {
		this.enabled = false;

		// Sets only the IZone layer's bit; if IZone were layer 8, the mask would be 1 << 8 = 256.
		mLayerMask = 1 << LayerMask.NameToLayer("IZone");
				
		SaveGameManager.GetInstance();

		if(InputManager.IsDebugInstance())
		{
			if(InputManager.IsDebugReaderInstance())
			{
				mvInputManager = new InputMgrPlayer(null);
			}else
			{
				mvInputManager = new InputMgrLogger(true);
			}
		}
		else
		{
			mvInputManager = InputManager.GetInstance();
		}

		Camera2D lvCamera = GameObject.FindObjectOfType(typeof(Camera2D)) as Camera2D; 
		lvCamera.Startup(null, true);
		mvMainCamera = lvCamera.GetComponent< Camera >();

		SecondaryCamera.sInstance.GetComponent< TextUI >().Startup();

	    Persistence p = Persistence.GetInstance(Application.loadedLevelName, false);
	    p.ReadAll();
	    p.ReadInventoryEvents();

		mvActionManager = ActionManager.GetActionManager();

		new IZonesManager();

		HoverTextReader.Startup(mLevelNumber);

		StartCoroutine("StartupCoroutine");
		
	}

	private IEnumerator StartupCoroutine()
	{
		SecondaryCamera.sInstance.FadeIn(mFadeInTime, null);

		// The casual cursor state is remembered here so FinishEventCallback can restore it after
		// the last object.
		if(Cursor.IsCasualCursorActive())
		{
			mWasCasualCursor = true;
			Cursor.SetCasualCursorActive(false);
			ActionMenu.SetCasualCursorStatus(false);
		}else
		{
			mWasCasualCursor = false;
		}

		Cursor.StartCursors();

		yield return new WaitForSeconds(mFadeInTime);

		Persistence.GetEvent(70693).ExecuteActions(IEvent.EventMode.NORMAL, FirstActionCallback, null);

		while(true)
		{
			InputManager.UpdateInput();
			mvActionManager.Update();
			
			yield return null;
		}
	}

	public void FirstActionCallback(bool cancelled) 
	{
		// Ends StartupCoroutine's manual loop before Update is enabled, so input and actions are
		// not updated twice per frame.
		StopAllCoroutines();
		this.enabled = true;
	}

	// Update is called once per frame
	void Update () {

		InputManager.UpdateInput();

		Cursor.GetCursor().CustomUpdate();

		mvActionManager.Update();

		// While set, neither hover text nor clicks are processed, though input, cursor and actions
		// keep updating.
		if(mActionBusy) return;

		Vector3 calculatedMouse = InputManager.GetRealWorldMousePosition(mvMainCamera, new Vector3(0,0,0));
		calculatedMouse.z = 0;

		RaycastHit lClickInfo;
		// Casts along +z from the mouse point at z 0, up to 1000 units, hitting only colliders on
		// the IZone layer.
		bool castHit = Physics.Raycast(calculatedMouse, new Vector3(0.0f, 0.0f, 1.0f), out lClickInfo, 1000.0f, mLayerMask);

		if(castHit){

				if(InputManager.IsLeftButtonPressed(0)){
					click = true;
					Cursor.ImmediateSetText(string.Empty);
					ChoseObject(lClickInfo.transform);
				}else{
					ShowHoverPhrase(lClickInfo.transform);
					Cursor.SetHoverTexture(true);
				}
		}else{
			Cursor.SetHoverTexture(false);
			Cursor.SetText(string.Empty);
		}

	}

	protected void ShowHoverPhrase(Transform t)
	{
		int lID = -1;
		for(int i = 0;i<mConfigs.Length;++i)
		{
			if(t == mConfigs[i].mTransform)
			{
				lID = mConfigs[i].mObjectNameID;
				break;
			}
		}
		
		// -1 means the transform has no config, so the cursor text is left as it was.
		if(lID == -1) return;

		Cursor.SetText(HoverTextReader.GetHoverPhrase(lID));
	}

	protected void ChoseObject(Transform t)
	{
		for(int i = 0;i<mConfigs.Length;++i)
		{
			if(mConfigs[i].mTransform == t)
			{
				mvChoosenOptions++;
				mConfigs[i].mTransform.gameObject.SetActive(false);
				Cursor.SetInstanceLockedStatus(false, true);
				// Drops queued left-button events from this click before the chosen event starts.
				InputManager.RemoveMouseButtonEvents(0);
				StartCoroutine("SkipCicle", mConfigs[i].mEventID);
				mActionBusy = true;
				break;
			}
		}
	}

	/// <summary>
	/// Waits one frame before running the chosen event.
	/// </summary>
	private IEnumerator SkipCicle(int id)
	{
			yield return null;
		Persistence.GetEvent(id).ExecuteActions(IEvent.EventMode.NORMAL, FinishEventCallback, null);
	}

	public void FinishEventCallback(bool cancelled) 
	{
		Cursor.SetInstanceLockedStatus(true, false);

		// Counts choices rather than checking objects; with 3 configs, the third finished event
		// restores the casual cursor if it was on and requests the level change.
		if(mvChoosenOptions >= mConfigs.Length)
		{
			if(mWasCasualCursor)
			{
				Cursor.SetCasualCursorActive(true);
				ActionMenu.SetCasualCursorStatus(true);
			}
			GameData.ChangeLevel("casaEmpenyos", false, null, 0f);
		}

		// Runs even after a level change is requested; choices unlock mInterObjectDelay seconds
		// later.
		StartCoroutine("DelayedControlRecovery");
	}

	private IEnumerator DelayedControlRecovery()
	{
		yield return new WaitForSeconds(mInterObjectDelay);
		mActionBusy = false;
	}

}
