/*
 * Keeps game-wide state in a single persistent instance and runs the timed sequences that change
 * levels and load saved games. ChangeLevelTiming and LoadGameTimedB load the "emptyLevel" scene,
 * where memory is freed, before the target level. OnLevelWasLoaded ignores that scene; for other
 * levels it either releases a waiting load or runs the action queued by ChangeLevel. Saved games
 * go through LoadGame, LoadGameTimed, LoadGameTimedB and LoadGameTimedC, which restore inventory
 * slots, variables and state values. Coroutines are started and stopped by method name, so delayed
 * callbacks are cancelled by marking their integer ids instead of stopping single coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Data for one AddSkipPhraseCoroutine run: the phrase index passed to TextUI, the longest wait
	/// in seconds, an optional source to stop, the input lock number for the skip click, and an
	/// optional callback.
	/// </summary>
	public class SkipPhraseParameters
	{
		public int mPhrase;
		public float mTime;
		public AudioSource mAudioSource;
		public int mLockNr;
		public DelayedCallback mCallback;

		public SkipPhraseParameters( int phrase, float time, AudioSource audioSource, int lockNr, DelayedCallback callback )
		{
			mPhrase = phrase;
			mTime = time;
			mAudioSource = audioSource;
			mLockNr = lockNr;
			mCallback = callback;
		}
	}

	/// <summary>
	/// Carries a callback, its delay and its id into DelayedCallbackExecution. The id stays -1 for
	/// non-skippable callbacks, which get no id.
	/// </summary>
	public class DelayedCallbackParams
	{
		public DelayedCallback mCallback = null;
		public float mDelayTime = 0.0f;
		public int mCallbackID = -1;
	}

	public delegate void DelayedCallback();

	/// <summary>
	/// Pairs a pending action with the seconds DelayActions waits before calling its OnFinish.
	/// </summary>
	public class DelayParams
	{
		public IAction mAction;
		public float mSeconds;

		public DelayParams( IAction action, float seconds )
		{
			mAction = action;
			mSeconds = seconds;
		}
	}

	public struct ChangeLevelParams
	{
		public string mLevelName;
		public bool mPlayDoorSounds;
	};

	public static GameData sInstance = null;
	public const float kLoadGameFadeTime = 0.5f;
	public const float EMPTY_LEVEL_WAIT = 0.4f;
	public string mLastLevel = string.Empty;
	/// <summary>
	/// One entry per inventory slot, holding that object's background frame index, or -1 once the
	/// object is dropped.
	/// </summary>
	public int[] mCarriedObjects;
	protected float mpTimeForActionAfterLevelLoad = 0.0f;
	protected IAction mpActionAfterLevelLoad = null;
	/// <summary>
	/// Actions registered by RegisterDelayedActionEnd that have not finished or been aborted,
	/// oldest first.
	/// </summary>
	private List<IAction> mPendingActions = new List<IAction>();
	private bool mIsAborting = false;
	/// <summary>
	/// Counts actions registered while AbortDelayedActions is running, so its loop leaves them in
	/// the list.
	/// </summary>
	private int mDuringAbortNewPendingActions = 0;
	private bool mvIsLoadingGame = false;
	/// <summary>
	/// Set by LoadGameTimedB and cleared by OnLevelWasLoaded when a level other than "emptyLevel"
	/// finishes loading. LoadGameTimedC waits on it.
	/// </summary>
	private bool mvWaitingForLoadGame = false;
	private bool mvIsUpdatingCursor = false;
	private bool mvIsReady = true;
	public bool IsReady { get { return mvIsReady; } }

	/// <summary>
	/// Next delayed-callback id. It starts at 0 and goes back to 0 in RestartCallbacks.
	/// </summary>
	protected int mvCurrentFreeDelayedCallbackSlot = 0;
	protected HashSet<int> mvActiveDelayedCallbacks = new HashSet<int>();
	protected HashSet<int> mvCancelledDelayedCallbacks = new HashSet<int>();
	protected HashSet<string> mvGameVariables = new HashSet<string>();
	private SaveGameData mvSGD;

	/// <summary>
	/// x is the fade-out time and y the fade-in time for the next level change. -1 means the
	/// camera's default fade. An x of 0 skips the fade out.
	/// </summary>
	protected Vector2 mpActionOverridedFade = new Vector2(-1.0f, -1.0f);

	public void Startup()
	{

		// A second GameData removes its own component; the previous instance stays.
		if(sInstance != null)
		{
			DestroyImmediate( this );
			return;
		}
		sInstance = this;
	
		// Startup also sets the "Monday" value to 0 and keeps the object alive across scene loads,
		// so later levels reuse this instance.
		InitCarriedObjects();

		gameObject.AddComponent<SaveGameUI>();
		SaveGameManager.SetInt("Monday", 0);


		DontDestroyOnLoad(gameObject);
	}

	public static GameData GetInstance()
	{
		return sInstance;
	}

	public static void DestroyInstance()
	{
		if(sInstance == null)
			return;

		DestroyImmediate(sInstance.gameObject);
	}

	public static void RemoveInstance()
	{
		sInstance = null;	
	}

	/// <summary>
	/// The static variable accessors read sInstance without a null check, so they need Startup to
	/// have run first.
	/// </summary>
	public static void SetVariable( string variable )
	{
		sInstance.mvGameVariables.Add( variable );
	}
	
	public static void UnsetVariable( string variable )
	{
		if(sInstance.mvGameVariables.Contains( variable ))
			sInstance.mvGameVariables.Remove( variable );
	}
	
	public static bool IsSetVariable( string variable )
	{
		return sInstance.mvGameVariables.Contains( variable );
	}
	
	/// <summary>
	/// Joins the variables with single spaces, e.g. {a, b} gives "a b". ReadVariableString reverses
	/// this. The order follows the HashSet's enumeration.
	/// </summary>
	public static string GetVariablesString()
	{
		if(sInstance == null)
			return string.Empty;

		string data = string.Empty;
		bool first = true;
		foreach(string s in sInstance.mvGameVariables)
		{
			if(first)
			{
				data = s;
				first = false;
			}
			else
				data = data + " " + s;
		}

		return data;
	}

	public void LoadLevel(string levelName, bool playDoorSound = false)
	{
		mLastLevel = Application.loadedLevelName;
		
		ChangeLevelParams clp = new ChangeLevelParams();
		clp.mLevelName = levelName;
		clp.mPlayDoorSounds = playDoorSound;

		// Going to "MenuTest" tears down menu, persistence and save states and clears the static
		// reference, so a later Startup can register a new instance. The coroutine below still
		// runs on this component.
		if (levelName == "MenuTest") 
		{
			MenuController.DestroyInstance();
			Persistence.ClearInstance();
			SaveGameManager.CleanStates();
			sInstance = null;
		}
		StartCoroutine("ChangeLevelTiming", clp);
	}
	
	/* 
	 * Frees unused memory and assets
	 * 
	 * Method is called just after a level has been loaded!
	 */
	public void EmptyLevelCommands()
	{		
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	
	public void ListResources()
	{
		ListLoadedTextures();

		Object[] objectList;
		objectList = Resources.FindObjectsOfTypeAll(typeof(Texture2D));

		// Unloads every texture referenced by each tk2dSpriteCollectionData, logging the list of
		// loaded textures before and after.
		Object[] spriteData = Resources.FindObjectsOfTypeAll(typeof(tk2dSpriteCollectionData));
		for(int i = 0; i < spriteData.Length; i++)
		{
			Texture[] texs = (spriteData[i] as tk2dSpriteCollectionData).textures;
			for(int j = 0; j < texs.Length; j++)
				Resources.UnloadAsset(texs[j]);
		}
		
		ListLoadedTextures();
	}
	
	/// <summary>
	/// Order matters. The fade and door sound start first, then the scene is swapped for
	/// "emptyLevel" so GC and UnloadUnusedAssets run with the old level gone, then the target
	/// loads. The skip lock taken here is released only at the end.
	/// </summary>
	private IEnumerator ChangeLevelTiming(ChangeLevelParams clp)
	{
		InputManager.Lock(LockType.ALL_EXCEPT_LOAD_TOOL);
		ActionManager.SetSkipLockStatus(0, true);
		GameManager.SetGMStatus(true);

		if(mpActionOverridedFade.x != -1.0f)
		{
			if(mpActionOverridedFade.x != 0.0f)
				SecondaryCamera.sInstance.FadeOut(mpActionOverridedFade.x, null);
		}
		else
			SecondaryCamera.sInstance.FadeOut(null);

		SoundSystem.sInstance.LevelChangeStart( clp.mLevelName );
		AudioClip lastPortalCloseSound = null;
		if(Portal.sLastUsedPortal != null)
		{
			lastPortalCloseSound = Portal.sLastUsedPortal.mCloseSound;
			if(clp.mPlayDoorSounds && Portal.sLastUsedPortal.mOpenSound != null)
			{
				GameObject soundPlayer = (GameObject)GameObject.Instantiate(Resources.Load("DoorSoundPlayer"), CharacterController2D.sInstance.transform.position, Quaternion.identity);

				soundPlayer.GetComponent<AudioSource>().volume = soundPlayer.GetComponent<AudioSource>().volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
				soundPlayer.GetComponent<AudioSource>().PlayOneShot(Portal.sLastUsedPortal.mOpenSound);
			}
		}

		LevelChangeListener.StartLevelChange();

		// A zero override gives a one-frame pause. Any other value, including the default (-1,-1),
		// waits 0.35 s for the fade.
		if(mpActionOverridedFade == Vector2.zero)
			yield return null;
		else
			yield return new WaitForSeconds(0.35f);

		// On level change:
		StopCoroutine("NonSkippableCallbackExecution");
		DeleteOnLevelChange.Run();
		
		Application.LoadLevel("emptyLevel");
		while(Application.isLoadingLevel)
			yield return null;
			
		EmptyLevelCommands();

		yield return null;
		yield return new WaitForSeconds(0.2f);

		Debug.Log( Time.time + " -*************************** START LEVEL LOAD - " + clp.mLevelName );
		Application.LoadLevel(clp.mLevelName);
		while(Application.isLoadingLevel)
			yield return null;

		// The close sound was saved before the load because sLastUsedPortal is cleared right
		// after.
		if(clp.mPlayDoorSounds && lastPortalCloseSound != null)
		{
			GameObject soundPlayer = (GameObject)GameObject.Instantiate(Resources.Load("DoorSoundPlayer"), CharacterController2D.sInstance.transform.position, Quaternion.identity);

			soundPlayer.GetComponent<AudioSource>().volume = soundPlayer.GetComponent<AudioSource>().volume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			soundPlayer.GetComponent<AudioSource>().PlayOneShot(lastPortalCloseSound);
		}

		Portal.sLastUsedPortal = null;
		SoundSystem.sInstance.LevelChanged();

		// Callback ids restart from 0 for every level, so the callbacks still pending from before
		// the change are stopped with their ids.
		StopCoroutine("DelayedCallbackExecution");
		RestartCallbacks();

		ActionManager.SetSkipLockStatus(0, false);
	}
	
	private void ListLoadedTextures()
	{
		Object[] objectList;
		
		objectList = Resources.FindObjectsOfTypeAll(typeof(Texture));
		string objectString = string.Empty;
		for (int i = 0; i < objectList.Length; i++)
		{
			if(objectList[i].name == string.Empty)
				continue;

			objectString += i.ToString() + ". " + objectList[i].name + "\n";
			// Flushes the log once the index reaches 500, so very long lists are split over two
			// messages.
			if(i == 500)
			{
				Debug.Log(objectString);
				objectString = string.Empty;
			}
		}
		Debug.Log(objectString);
	}
	
	private void DeleteLoadedTextures()
	{
		Object[] objectList;
		
		objectList = Resources.FindObjectsOfTypeAll(typeof(Texture));
		
		Debug.Log("Removing " + objectList.Length + " textures");
		for (int i = 0; i < objectList.Length; i++)
			Resources.UnloadAsset(objectList[i]);
	}

	/// <summary>
	/// Recreates the sets if they are null. Otherwise it clears them and resets the id counter, so
	/// old ids must not be used again after this call.
	/// </summary>
	protected void RestartCallbacks()
	{
		if(mvActiveDelayedCallbacks == null)
		{
			mvActiveDelayedCallbacks = new HashSet<int>();
			mvCancelledDelayedCallbacks = new HashSet<int>();
		}
		else
		{
			mvActiveDelayedCallbacks.Clear();
			mvCancelledDelayedCallbacks.Clear();
		}
		mvCurrentFreeDelayedCallbackSlot = 0;
	}

	/// <summary>
	/// Returns the fade-in duration. After using the y override it restores both overrides to
	/// (-1,-1), so the next change uses defaults unless ChangeLevel sets them again.
	/// </summary>
	public float NewLevelFade()
	{
		float fadeTime = 0.0f;

		if(mpActionOverridedFade.y != -1.0f)
		{
			fadeTime = mpActionOverridedFade.y;
			SecondaryCamera.sInstance.FadeIn(mpActionOverridedFade.y, null);
			mpActionOverridedFade = new Vector2(-1.0f, -1.0f);
		}
		else
			fadeTime = SecondaryCamera.sInstance.FadeIn(null);

		return fadeTime;
	}

	public void AddCursor()
	{
		Cursor.StartCursors();
	}

	/// <summary>
	/// Uses an existing object tagged "Cursor", or else instantiates "CursorPrefab" from Resources.
	/// It returns null only when that instantiation gives nothing.
	/// </summary>
	public static Cursor GetCursor()
	{
		GameObject cursor = GameObject.FindGameObjectWithTag("Cursor");
		if(cursor == null)
		{
			Transform cursorT = (Transform)Instantiate(Resources.Load("CursorPrefab", typeof(Transform)));

			if(cursorT == null)
			{
				Debug.Log("Cursor not found");
				return null;
			}

			cursor = cursorT.gameObject;	
		}

		return cursor.GetComponent<Cursor>();
	}

	public void StartUpdatingCursor()
	{
		if(!mvIsUpdatingCursor)
			StartCoroutine("UpdateCursor");
	}
	
	private IEnumerator UpdateCursor()
	{
		mvIsUpdatingCursor = true;

		Cursor.GetCursor().CustomUpdate();

		yield return null;
	}
		
	private void OnLevelWasLoaded(int level)
	{
		// The intermediate scene loaded during every transition must not end the level change or
		// run the queued action.
		if(Application.loadedLevelName == "emptyLevel")
			return;

		Debug.Log( Time.time + "-*************************** LEVEL LOADED - " + level);

		LevelChangeListener.EndLevelChange();

		// During a save load the restoring is done by LoadGameTimedC, so the queued after-load
		// action is skipped.
		if (mvWaitingForLoadGame)
		{
			mvWaitingForLoadGame = false;
			return;
		}

		if (mpActionAfterLevelLoad == null)
			return;

		// A positive delay runs the action through LevelLoadTimedAction, which also clears it
		// afterwards.
		if(mpTimeForActionAfterLevelLoad > 0.0f)
		{
			StartCoroutine("LevelLoadTimedAction");
			return;
		}
		mpActionAfterLevelLoad.Execute(IEvent.EventMode.NORMAL, -1, null);
	}

	private IEnumerator LevelLoadTimedAction()
	{
		yield return new WaitForSeconds(mpTimeForActionAfterLevelLoad);

		mpActionAfterLevelLoad.Execute(IEvent.EventMode.NORMAL, -1, null);
		mpActionAfterLevelLoad = null;
		mpTimeForActionAfterLevelLoad = 0.0f;
	}

	public bool LoadAutoSave()
	{
		return LoadGame("autosave");
	}

	/// <summary>
	/// Returns false without side effects if the save cannot be read. Otherwise StopAllCoroutines
	/// cancels any running transition or callback, and the cursor flag is reset because its
	/// coroutine stopped too. fromMenu skips the fade and the StatesClean step of LoadGameTimed.
	/// </summary>
	public bool LoadGame(string name, bool fromMenu = false)
	{
		SaveGameData sgd = SaveGameManager.LoadGame(name);
		if(sgd == null)
			return false;

		mLastLevel = string.Empty;

		StopAllCoroutines();
		mvIsUpdatingCursor = false;
		mvIsLoadingGame = true;
		if (fromMenu)
		{
			StartCoroutine("LoadGameTimedB", sgd);
		}
		else
		{
			StartCoroutine("LoadGameTimed", sgd);
		}
		return true;
	}

	public bool LoadGameFromString(string data, bool fromMenu = false)
	{
		SaveGameData sgd = SaveGameManager.LoadGameFromString(data);
		if(sgd == null)
			return false;
		
		mLastLevel = string.Empty;

		StopAllCoroutines();
		mvIsUpdatingCursor = false;
		mvIsLoadingGame = true;
		if (fromMenu)
		{
			StartCoroutine("LoadGameTimedB", sgd);
		}
		else
		{
			StartCoroutine("LoadGameTimed", sgd);
		}
		return true;
	}
	
	/// <summary>
	/// Full reset used before loading a save: input locks, text, skippable and non-skippable
	/// callbacks, delayed actions, listeners, variables and saved state values. Music and camera
	/// are reset only when asked.
	/// </summary>
	public static void StatesClean(bool affectMusic = false, bool affectCamera = false)
	{
		if(sInstance == null)
			return;
		
		InputManager.CleanInputLocks();
		TextUI.Reset();
		StopCallbackCoroutines();
		StopNonSkippableCallbacks();
		sInstance.RemoveDelayedActions();
		
		SpeakingEntityListener.RemoveListeners();
		ActionManager.Reset();
		sInstance.RestartCallbacks();
		
		// Variables
		sInstance.mvGameVariables.Clear();
		SaveGameManager.Clear();
		
		if(affectMusic && SoundSystem.sInstance != null)
			SoundSystem.sInstance.StopMusic(false);

		StopAudioSources();
		
		if(affectCamera && Camera2D.sInstance != null)
			Camera2D.sInstance.Reset();

		AnimationMuxCallback.RemoveAll();
	}

	/// <summary>
	/// Same reset as StatesClean except non-skippable callbacks, variables, saved state values,
	/// music and camera are left alone. It needs sInstance to be set.
	/// </summary>
	public static void KillEventsGuarro()
	{
		InputManager.CleanInputLocks();
		TextUI.Reset();
		StopCallbackCoroutines();
		sInstance.RemoveDelayedActions();
		SpeakingEntityListener.RemoveListeners();
		ActionManager.Reset();
		sInstance.RestartCallbacks();
		StopAudioSources();
		AnimationMuxCallback.RemoveAll();
	}

	public static void StopAudioSources()
	{
		AudioSource[] objects = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		for(int i = objects.Length-1; i >= 0; i--)
		{
			// The audio source on SoundSystem.sInstance keeps playing; every other source is
			// stopped.
			if(objects[i] != SoundSystem.sInstance.GetComponent<AudioSource>())
				objects[i].Stop();
		}
	}

	private IEnumerator LoadGameTimed(SaveGameData sgdP)
	{
		SaveGameData sgd = sgdP;

		// Fade out camera
		if(SecondaryCamera.sInstance != null)
		{
			SecondaryCamera.sInstance.FadeOut(kLoadGameFadeTime, null);
			// Waits the fade time plus 0.01 s, i.e. 0.51 s, so the fade finishes before the state
			// is wiped.
			yield return new WaitForSeconds(kLoadGameFadeTime+0.01f);
		}

		if(GameManager.sInstance != null)
			GameManager.sInstance.enabled = false;

		// Actions and events
		StatesClean(true, false);
		StartCoroutine("LoadGameTimedB", sgd);

	}

	private IEnumerator LoadGameTimedB(SaveGameData sgd)
	{
		mvWaitingForLoadGame = true;
		mpActionAfterLevelLoad = null;

		// Saves past Monday 2 (3 and up) go to the "generalShop" level first; LevelBoughtCallback
		// later resumes at LoadGameTimedC.
		if(LevelNeedsStoreCheck( sgd.mMonday ) )
		{
			StartCoroutine( "ProcessLevelToStore", sgd );
			yield break;
		}
	
		Application.LoadLevel("emptyLevel");
		while(Application.isLoadingLevel)
			yield return null;
		EmptyLevelCommands();

		yield return new WaitForSeconds(0.1f);
		StartCoroutine("LoadGameTimedC", sgd);
	}

	private IEnumerator LoadGameTimedC(SaveGameData sgd)
	{
		Application.LoadLevel(sgd.mLevel);
		// OnLevelWasLoaded clears mvWaitingForLoadGame once the saved level is in, and GetInstance
		// must be non-null before state is restored into it.
		while (mvWaitingForLoadGame || GetInstance() == null)
			yield return null;

		// Starting monday
		SetMondayNumber(sgd.mMonday);

		// Inventory
		while(Inventory.GetInstance() == null)
			yield return null;
		mCarriedObjects = Inventory.GetInstance().ProcessLoadedInventory(sgd.mInventory);
		
		// Variables
		ReadVariableString(sgd.mVariables);

		// State variables
		SaveGameManager.GetInstance().ProcessLoadedDictionary(sgd.mStateValues);

		// The load lock is released before GameManager.Startup, so code that checks IsLoadGameLock
		// during startup sees the load as finished.
		mvIsLoadingGame = false;
		GameManager.sInstance.Startup();
		
		// Player and camera position
		yield return null;
		CharacterController2D cc2d = GameObject.FindObjectOfType(typeof(CharacterController2D)) as CharacterController2D;
		if(cc2d != null)
			cc2d.SetPosition(sgd.mCharacterPosition);
		
		Vector3 cameraPosition = Camera2D.sInstance.transform.position;
		cameraPosition.x = sgd.mCamPosition.x;
		cameraPosition.y = sgd.mCamPosition.y;
		Camera2D.sInstance.ForcePosition(cameraPosition, 0, 100);
		
		SoundSystem ss = SoundSystem.GetInstance();
		ss.Unlock();
		// An empty track name means no music was saved, so the sound system moves on to its next
		// track.
		if(sgd.mTrackInfo.Length > 0)
		{
			AudioClip clip = (AudioClip)Resources.Load("OST/MASTER DEFINITIVO/" + sgd.mTrackInfo , typeof(AudioClip));
			ss.PlayMusic(clip, sgd.mTrackTime);
		}
		else
			ss.Next();

		HintReader.UpdateHints();
	}

	private bool LevelNeedsStoreCheck(int monday)
	{
		return monday > 2;
	}

	private IEnumerator ProcessLevelToStore( SaveGameData sgd )
	{
		Application.LoadLevel("generalShop");
		while(Application.isLoadingLevel)
			yield return null;

		Soomla.Store.Example.GeneralEpisodeStoreGUI gesg = FindObjectOfType<Soomla.Store.Example.GeneralEpisodeStoreGUI>();

		// The save data is kept in a field because the store calls back later with no arguments.
		mvSGD = sgd;
		gesg.Startup( sgd.mMonday, LevelBoughtCallback );
	}

	public void LevelBoughtCallback()
	{		
		StartCoroutine( "LoadGameTimedC", mvSGD );
	}

	public void ReadVariableString(string variablesString)
	{
		// Split on an empty string yields one empty element, which the check below turns into an
		// empty set. "a b" yields {a, b}. The set is replaced, not merged.
		string[] vars = variablesString.Split(' ');
		mvGameVariables = new HashSet<string>();
		if(vars.Length == 0 || (vars.Length == 1 && (vars[0].Length == 0 || vars[0] == " ")) )
			return;

		for(int i = 0; i < vars.Length; i++)
			mvGameVariables.Add(vars[i]);
	}

	public bool IsLoadGameLock()
	{
		return mvIsLoadingGame;
	}

	public static void Quit()
	{
		InputManager.ApplicationQuit();
		Application.Quit();
	}

	public void InitCarriedObjects()
	{
		// Each slot copies mBGFrameIndex from the inventory object at the same index. With no
		// Inventory in the scene the array is empty.
		Inventory inventory = GameObject.FindObjectOfType(typeof(Inventory)) as Inventory;

		if(inventory == null || inventory.mInventoryObjects == null)
		{
			mCarriedObjects = new int[0];
			return;
		}

		PrintDebug.Line("Set gamedata inventory");
		mCarriedObjects = new int[ inventory.mInventoryObjects.Length];
		for(int i = 0; i < mCarriedObjects.Length; i++)
			mCarriedObjects[i] = inventory.mInventoryObjects[i].mBGFrameIndex;
	}

	/// <summary>
	/// Unlike DropObject, CarryObject and ChangeObjectBG do not check bounds, so callers must pass
	/// an index within mCarriedObjects.
	/// </summary>
	public static void CarryObject(int index, int bgIndex)
	{
		PrintDebug.Line("GameData.CarryObject " + index + " " + bgIndex);
		sInstance.mCarriedObjects[index] = bgIndex;
	}

	public static void DropObject(int index)
	{
		PrintDebug.Line("GameData.DropObject " + index);
		if(index < sInstance.mCarriedObjects.Length && index >= 0)
			sInstance.mCarriedObjects[index] = -1;
	}

	public static void ChangeObjectBG(int index, int newBG)
	{
		PrintDebug.Line( "GameData.ChangeObjectBG " + index );
		sInstance.mCarriedObjects[index] = newBG;
	}

	public static int[] GetCarriedObjects()
	{
		return sInstance.mCarriedObjects;
	}

	/// <summary>
	/// Builds a space-separated list of the slots, e.g. {3, -1, 5} gives "3 -1 5". A carried slot
	/// the inventory does not report as owned is only logged.
	/// </summary>
	public string GetCarriedObjectsString()
	{
	
		string objectsString = string.Empty;

		PrintDebug.Line("Getting objects string for saving");

		if(mCarriedObjects != null && mCarriedObjects.Length > 0)
		{
			objectsString = mCarriedObjects[0].ToString();

			// Only logs a slot carried here that the inventory lacks; the value is saved as is.
			if(mCarriedObjects[0] != -1 && !Inventory.sInstance.GotObject( Inventory.sInstance.mInventoryObjects[0].mID ))
					PrintDebug.Line("Wrong inventory data " + 0);
						
			for(int i = 1; i < mCarriedObjects.Length; i++)
			{
				if(mCarriedObjects[i] != -1 && !Inventory.sInstance.GotObject( Inventory.sInstance.mInventoryObjects[i].mID ))
					PrintDebug.Line("Wrong inventory data " + i);

				objectsString = objectsString + " " + mCarriedObjects[i];
			}
		}
	
		return objectsString;
	}

	/*
	 * Register an action +  time so the rest of events are affected
	 * Useful for playing animations or fade outs/change levels
	 */
	public void RegisterDelayedActionEnd(IAction action, float seconds)
	{
		if(mIsAborting)
			mDuringAbortNewPendingActions++;

		// The action is listed before its coroutine starts, so AbortDelayedActions can reach it
		// even before the wait ends.
		mPendingActions.Add( action );
		StartCoroutine("DelayActions", new DelayParams( action, seconds ));
	}

	private IEnumerator DelayActions(DelayParams parameters)
	{
		yield return new WaitForSeconds( parameters.mSeconds );

		mPendingActions.Remove(parameters.mAction);
		parameters.mAction.OnFinish();
	}

	/// <summary>
	/// Example: two actions are pending and the first one's OnAbort registers a new one. The count
	/// becomes 3 and the counter 1, so the loop removes both old actions and stops with only the
	/// new one left. That new action's coroutine started after StopCoroutine and still runs.
	/// </summary>
	public void AbortDelayedActions( IAction.SkipMode mode )
	{
		StopCoroutine("DelayActions");
		mIsAborting = true;
		while(mPendingActions.Count > mDuringAbortNewPendingActions)
		{
			mPendingActions[0].OnAbort(mode);
			mPendingActions.RemoveAt(0);
		}
		mIsAborting = false;
		mDuringAbortNewPendingActions = 0;
	}

	public void RemoveDelayedActions()
	{
		StopCoroutine("DelayActions");
		mIsAborting = false;
		mDuringAbortNewPendingActions = 0;
		mPendingActions.Clear();
	}

	public static int GetMondayNumber()
	{
		// Returns -1 when no value is stored. IncreaseMondayNumber then stores 0.
		return SaveGameManager.GetInt("Monday", -1);
	}

	public static void SetMondayNumber( int number)
	{
		SaveGameManager.SetInt("Monday", number);
	}

	public static void IncreaseMondayNumber()
	{
		SaveGameManager.SetInt("Monday", SaveGameManager.GetInt("Monday", -1) + 1);
	}

	public static void ChangeLevel( string level, bool playDoorSound = false, IAction afterLoadAction = null, float timeForAction = 0)
	{
		ChangeLevel(level, playDoorSound, afterLoadAction, timeForAction, new Vector2(-1.0f, -1.0f));
	}

	/// <summary>
	/// Settings are written onto the instance before LoadLevel starts the coroutine, which reads
	/// the fade override on its first step. OnLevelWasLoaded later reads the action and its delay.
	/// </summary>
	public static void ChangeLevel( string level, bool playDoorSound, IAction afterLoadAction, float timeForAction, Vector2 fadeOverride)
	{
		ActionManager actionManager = ActionManager.GetActionManager();
		actionManager.CancelDestinationActions();
		sInstance.mpActionAfterLevelLoad = afterLoadAction;
		sInstance.mpTimeForActionAfterLevelLoad = timeForAction;
		sInstance.mpActionOverridedFade = fadeOverride;
		sInstance.LoadLevel(level, playDoorSound);
	}

	public static int AddDelayedCallback( DelayedCallback callback, float delayTime )
	{
		if(sInstance == null)
			return -1;

		DelayedCallbackParams dcp = new DelayedCallbackParams();
		dcp.mCallback = callback;
		dcp.mDelayTime = delayTime;
		return sInstance._AddDelayedCallback(dcp);
	}

	/// <summary>
	/// Example: on a fresh counter the first call returns id 0 and the next returns 1. The
	/// post-increment returns the id stored in dcp before advancing.
	/// </summary>
	protected int _AddDelayedCallback(DelayedCallbackParams dcp)
	{
		dcp.mCallbackID = mvCurrentFreeDelayedCallbackSlot;
		mvActiveDelayedCallbacks.Add(mvCurrentFreeDelayedCallbackSlot);
		StartCoroutine("DelayedCallbackExecution", dcp);

		return mvCurrentFreeDelayedCallbackSlot++;
	}

	public void AddNonSkippableDelayedCallback( DelayedCallback callback, float delayTime )
	{
		DelayedCallbackParams dcp = new DelayedCallbackParams();
		dcp.mCallback = callback;
		dcp.mDelayTime = delayTime;
		// These callbacks have no id, so they cannot be cancelled one by one. Only
		// StopNonSkippableCallbacks or a level change stops them.
		StartCoroutine("NonSkippableCallbackExecution", dcp);
	}

	private IEnumerator NonSkippableCallbackExecution( DelayedCallbackParams dcp )
	{
		yield return new WaitForSeconds(dcp.mDelayTime);
		dcp.mCallback.Invoke();
	}

	public static void RemoveDelayedCallback(int id)
	{
		if(sInstance == null)
			return;

		sInstance._RemoveDelayedCallback(id);
	}

	/// <summary>
	/// Only ids still active or already cancelled are marked. After the callback has run, or after
	/// RestartCallbacks, the call does nothing.
	/// </summary>
	public void _RemoveDelayedCallback(int id)
	{
		if( !mvActiveDelayedCallbacks.Contains( id ) && !mvCancelledDelayedCallbacks.Contains( id ) )
			return;
		mvCancelledDelayedCallbacks.Add(id);
	}

	private IEnumerator DelayedCallbackExecution( DelayedCallbackParams dcp )
	{
		yield return new WaitForSeconds( dcp.mDelayTime );

		// Every fired id leaves the active set. A cancelled one is also removed from the cancelled
		// set and its callback is skipped; e.g. id 0 cancelled before its delay ends is dropped
		// silently.
		if( mvActiveDelayedCallbacks.Contains( dcp.mCallbackID ) )
			mvActiveDelayedCallbacks.Remove(dcp.mCallbackID);

		if( mvCancelledDelayedCallbacks.Contains( dcp.mCallbackID ) )
		{
			mvCancelledDelayedCallbacks.Remove(dcp.mCallbackID);
			yield break;
		}

		mvActiveDelayedCallbacks.Remove(dcp.mCallbackID);
		dcp.mCallback.Invoke();
	}

	public static void StopCallbackCoroutines()
	{
		sInstance.StopCoroutine("DelayedCallbackExecution");
		sInstance.StopCoroutine("AddSkipPhraseCoroutine");
	}

	public static void StopNonSkippableCallbacks()
	{
		if(sInstance == null)
			return;
		sInstance.StopCoroutine("NonSkippableCallbackExecution");
	}

	/// <summary>
	/// The float phrase is truncated toward zero, so 2.7 becomes phrase 2.
	/// </summary>
	public static void AddSkipPhrase(float phrase, float time, AudioSource audioSource, int lockNr, DelayedCallback callback)
	{
		AddSkipPhrase((int)phrase, time, audioSource, lockNr, callback);
	}

	public static void AddSkipPhrase(int phrase, float time, AudioSource audioSource, int lockNr, DelayedCallback callback)
	{
		if(sInstance == null)
		{
			// With no instance there is nothing to wait on, so the callback runs at once.
			if(callback != null)
				callback();
			return;
		}

        SkipPhraseParameters p = new SkipPhraseParameters(phrase, time, audioSource, lockNr, callback);
		sInstance.StartCoroutine("AddSkipPhraseCoroutine", p );
    }

	private IEnumerator AddSkipPhraseCoroutine( SkipPhraseParameters p )
	{
		float startTime = Time.time;
		// Ends after p.mTime seconds or on a left click under p.mLockNr, whichever comes first.
		// Both exits stop the audio, hide the phrase and call the callback.
		while(Time.time - startTime < p.mTime)
		{
			if(InputManager.IsLeftButtonPressed( p.mLockNr ))
				break;
			yield return null;
		}

		if(p.mAudioSource != null)
			p.mAudioSource.Stop();

		TextUI.sInstance.SetStatusSingle( false, p.mPhrase, true, true );

		if(p.mCallback != null)
			p.mCallback();
	}
}
