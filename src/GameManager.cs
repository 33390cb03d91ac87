using UnityEngine;

/// <summary>
/// Game loop of a level. Start fades the level in; Startup brings the level up (its events, the
/// player, the camera, the cinematics theater, the zones and the inventory) and runs again after
/// a saved game's state is restored; every frame the input, cursor, actions, zones, inventory,
/// player and active camera are updated in that order, so a click taken by a zone or the
/// inventory doesn't also move the player. Paused while the level changes.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager sInstance = null;

	/// <summary>
	/// Depth added per unit of height on screen, so characters higher up are drawn behind.
	/// </summary>
	public float mZYRelation = 0.01f;
	public int mLevelNumber = 0;
	public bool mGoToCharacterPositionOnStartup = false;

	private bool mvPaused = false;
	private BaseCamera mvCamera;
	private CharacterController2D mvCharacter;
	private Inventory mvInventory;

	void Awake()
	{
		sInstance = this;
	}

	void Start()
	{
		Startup();

		// The level fades in once, also when a saved game is being restored into it.
		if (GameData.GetInstance() != null && SecondaryCamera.sInstance != null)
		{
			GameData.GetInstance().NewLevelFade();
		}

		// A saved game being loaded restores its own state instead of running the level-load
		// events.
		if (GameData.GetInstance() != null && GameData.GetInstance().IsLoadGameLock())
		{
			return;
		}

		LoadEventsHolder loadEvents = (LoadEventsHolder)Object.FindObjectOfType(typeof(LoadEventsHolder));
		if (loadEvents != null)
		{
			loadEvents.OnLevelLoad();
		}
	}

	public void Startup()
	{
		sInstance = this;
		mvPaused = false;

		SaveGameManager.GetInstance();

		mvCharacter = (CharacterController2D)Object.FindObjectOfType(typeof(CharacterController2D));

		// The player first: a camera's startup reads the character that Setup sets.
		if (mvCharacter != null)
		{
			mvCharacter.Setup();
		}

		Camera2D camera = (Camera2D)Object.FindObjectOfType(typeof(Camera2D));
		if (camera != null)
		{
			mvCamera = camera;
			camera.Startup(mvCharacter, mGoToCharacterPositionOnStartup);
		}

		CinematicsTheater theater = (CinematicsTheater)Object.FindObjectOfType(typeof(CinematicsTheater));
		if (theater != null)
		{
			theater.Startup(Camera.main);
		}

		Persistence persistence = Persistence.GetInstance(Application.loadedLevelName, false);
		persistence.ReadAll();
		persistence.ReadInventoryEvents();

		HoverTextReader.Startup(mLevelNumber);

		if (SecondaryCamera.sInstance != null && SecondaryCamera.sInstance.GetComponent<TextUI>() != null)
		{
			SecondaryCamera.sInstance.GetComponent<TextUI>().Startup();
		}

		new IZonesManager();

		mvInventory = Inventory.GetInstance();
		if (mvInventory != null)
		{
			mvInventory.Startup();
		}

		Cursor.StartCursors();
	}

	void Update()
	{
		if (mvPaused)
		{
			return;
		}

		InputManager.UpdateInput();

		Cursor cursor = Cursor.GetCursor();
		if (cursor != null)
		{
			cursor.CustomUpdate();
		}

		ActionManager.GetActionManager().Update();

		IZonesManager.GetIZonesManager().Update();

		if (mvInventory != null)
		{
			mvInventory.CustomUpdate();
		}

		if (mvCharacter != null)
		{
			mvCharacter.CustomUpdate();
		}

		if (mvCamera != null)
		{
			mvCamera.UpdateCamera();
		}
	}

	/// <summary>
	/// The camera that follows the game from now on: the level camera or the cinematic one.
	/// </summary>
	public static void SetCamera(BaseCamera camera)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvCamera = camera;
	}

	/// <summary>
	/// True pauses the level's game loop (and the in-game menu with it), as while a level change
	/// runs.
	/// </summary>
	public static void SetGMStatus(bool paused)
	{
		if (sInstance == null)
		{
			return;
		}

		sInstance.mvPaused = paused;
	}

	public bool IsPaused()
	{
		return mvPaused;
	}
}
