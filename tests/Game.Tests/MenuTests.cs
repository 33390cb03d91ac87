using System.IO;
using UnityEngine;
using Xunit;

// The menu scene and the game levels as the scenes would hold them, for the menu and save tests: the
// start's menu (BootChain.BuildMenu) with its pages, the menu daemon and a started HUD camera beside
// it, and game levels with the objects that the level change, the save and the load look up.
static class MenuRig
{
	public const string kGameLevel = "calle";
	public const string kShopLevel = "generalShop";
	public static readonly string[] kPages = new string[] { "base", "options", "Games" };
	public const int kGamesPage = 2;

	public static void Register(string dataPath)
	{
		BootChain.Register(dataPath);
		EngineHost.RegisterLevel(MenuController.kMenuLevel, BuildMenu);
		EngineHost.RegisterLevel(MenuController.kFirstLevel, BuildGameLevel);
		EngineHost.RegisterLevel(kGameLevel, BuildGameLevel);
		EngineHost.RegisterLevel(kShopLevel, BuildShop);
		// The intro starts the sound system, which lasts the whole session.
		SoundSystem.GetInstance().Startup();
	}

	// A new process on the same device: nothing in memory, the data folder as it was.
	public static void Restart(string dataPath)
	{
		EngineHost.Reset(dataPath);
		GameConfiguration.sInstance = null;
		SaveGameManager.RemoveInstance();
		Persistence.ClearInstance();
		InputManager.CleanInputLocks();
		Register(dataPath);
	}

	static void BuildMenu()
	{
		BootChain.BuildMenu();
		MenuController controller = MenuController.GetInstance();
		controller.GetCamera().orthographicSize = Screen.height * 0.5f;
		Transform[] pages = new Transform[kPages.Length];
		for (int i = 0; i < kPages.Length; i++)
		{
			pages[i] = new GameObject(kPages[i]).transform;
			pages[i].parent = controller.transform;
			pages[i].position = new Vector3(2000f * i, 0f, 0f);
		}
		controller.mPositions = pages;

		new GameObject("MenuDaemon").AddComponent<MenuDaemon>();
		// Nothing in the menu's scripts starts it: the scene is given one already started.
		SecondaryCamera secondary = BootChain.NewFadeCamera();
		secondary.Startup(1f, 1f, controller.GetCamera());
	}

	// A game level: its camera, HUD camera, player, inventory (three objects) and game loop.
	static void BuildGameLevel()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		Camera2D camera2D = cameraObject.AddComponent<Camera2D>();
		camera.orthographicSize = camera2D.mBaseOrthoSize;
		camera2D.mBounds = Vector2.zero;
		BootChain.NewFadeCamera();

		GameObject player = new GameObject("Player");
		player.transform.position = new Vector3(100f, -50f, 0f);
		CharacterController2D character = player.AddComponent<CharacterController2D>();
		character.mAnimatedSprite = player.AddComponent<tk2dAnimatedSprite>();
		GameObject cinematic = new GameObject("PlayerCinematic");
		cinematic.transform.parent = player.transform;
		cinematic.AddComponent<MeshRenderer>();
		cinematic.AddComponent<tk2dAnimatedSprite>();
		character.mCinematicControl = cinematic.AddComponent<CharacterCinematicControl>();

		Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
		inventory.mInventoryObjects = new InventoryObject[3];
		for (int i = 0; i < inventory.mInventoryObjects.Length; i++)
		{
			inventory.mInventoryObjects[i] = new InventoryObject();
			inventory.mInventoryObjects[i].mID = 10 + i;
		}

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	// The shop scene: its camera and canvas stay off until the store screen shows itself.
	static void BuildShop()
	{
		Camera camera = new GameObject("ShopCamera").AddComponent<Camera>();
		camera.enabled = false;
		GameObject shop = new GameObject("Shop");
		shop.SetActive(false);
		Soomla.Store.Example.GeneralEpisodeStoreGUI store = shop.AddComponent<Soomla.Store.Example.GeneralEpisodeStoreGUI>();
		store.mCanvas = shop.AddComponent<Canvas>();
		store.mCanvas.enabled = false;
		store.mEpisodeText = NewText("Episode", shop.transform);
		store.mWholeText = NewText("Whole", shop.transform);
		store.mBackToMenuText = NewText("Back", shop.transform);
		store.mFullGameNoticeText = NewText("Notice", shop.transform);
		shop.SetActive(true);
	}

	static UnityEngine.UI.Text NewText(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<UnityEngine.UI.Text>();
	}

	public static void OpenMenu()
	{
		EngineHost.LoadLevel(MenuController.kMenuLevel);
	}

	// A widget of the menu prefab: on the "MenuButton" layer, with a collider, on the page it answers on.
	public static T AddButton<T>(string page, float x, float y) where T : MenuButton
	{
		MenuController controller = MenuController.GetInstance();
		Transform pageTransform = controller.transform.Find(page);
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.parent = controller.transform;
		go.transform.position = pageTransform.position + new Vector3(x, y, 10f);
		go.layer = LayerMask.NameToLayer("MenuButton");
		go.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		go.AddComponent<MeshRenderer>();
		T button = go.AddComponent<T>();
		button.mAffectedPosition = page;
		return button;
	}

	// The menu's confirmation window, shown over the page with its confirm button.
	public static ConfirmationWindow AddConfirmationWindow(string page)
	{
		GameObject windowObject = new GameObject("ConfirmationWindow");
		windowObject.SetActive(false);
		windowObject.transform.parent = MenuController.GetInstance().transform;
		ConfirmationWindow window = windowObject.AddComponent<ConfirmationWindow>();
		window.mPositionName = "confirmation";
		RegularButton confirm = AddButton<RegularButton>(page, 0f, 200f);
		confirm.mAffectedPosition = window.mPositionName;
		confirm.mTargetTransform = window.transform;
		confirm.mMessageString = "Select";
		confirm.mMessageData = "Confirm";
		window.buttons = new Transform[] { confirm.transform };
		Activate(confirm);
		windowObject.SetActive(true);
		return window;
	}

	public static void Activate(params MenuButton[] buttons)
	{
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].gameObject.SetActive(true);
	}

	public static void Click(Component button)
	{
		Click(button.transform.position);
	}

	public static void Click(Vector3 world)
	{
		EngineHost.Click(MenuController.GetInstance().GetCamera().WorldToScreenPoint(world), 0);
	}

	// A new game from the menu that is up, as the menu's new game starts it, run until its first level
	// is up.
	public static void StartNewGame()
	{
		EngineHost.Frame();
		MenuController.DisableMenu();
		MenuController.StartGame();
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuController.kFirstLevel, 300));
		OpenLevel();
	}

	// The level's start fades it in; input is free once the fade is over.
	public static void OpenLevel()
	{
		EngineHost.RunSeconds(3f);
	}
}

// Job 3 (issue 7): the menu's options reach the configuration file and come back at the next start;
// the in-game menu opens on its key over a game. Job 4: the menu's new game.
public class MenuTests : EngineTest
{
	string ConfigText() { return File.ReadAllText(Path.Combine(mDataPath, GameConfiguration.kFileName)); }

	[Fact]
	public void OptionsSetInTheMenuAreWrittenAndReadBackAtTheNextStart()
	{
		File.WriteAllText(Path.Combine(mDataPath, GameConfiguration.kFileName), "CasualCursorActive=1\n");
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MoveButton toOptions = MenuRig.AddButton<MoveButton>("base", 0f, 0f);
		toOptions.mPosition = "options";
		CheckboxButton scroll = MenuRig.AddButton<CheckboxButton>("options", -200f, 100f);
		scroll.mMode = CheckBoxActionFactory.ObjectTypes.ScrollMenu;
		SliderButton music = MenuRig.AddButton<SliderButton>("options", 0f, 0f);
		music.GetComponent<BoxCollider>().size = new Vector3(200f, 20f, 1f);
		music.mHandle = new GameObject("Handle").transform;
		music.mHandle.parent = music.transform;
		ControlsRadioButton marker = MenuRig.AddButton<ControlsRadioButton>("options", 0f, -200f);
		Object.Destroy(marker.GetComponent<BoxCollider>());
		ControlsRadioButton classic = MenuRig.AddButton<ControlsRadioButton>("options", -100f, -100f);
		ControlsRadioButton modern = MenuRig.AddButton<ControlsRadioButton>("options", 100f, -100f);
		classic.mButtonMode = ControlsRadioButton.ButtonMode.Classic;
		modern.mButtonMode = ControlsRadioButton.ButtonMode.Modern;
		classic.mController = modern.mController = marker;
		MoveButton back = MenuRig.AddButton<MoveButton>("options", 200f, 200f);
		back.mPosition = "base";
		back.mSaveGameConfiguration = true;
		MenuRig.Activate(toOptions, scroll, music, marker, classic, modern, back);

		MenuRig.Click(scroll);
		Assert.False(GameConfiguration.GetBool("ScrollInventory"));
		MenuRig.Click(toOptions);
		MenuRig.Click(scroll);
		MenuRig.Click(music.transform.position + new Vector3(50f, 0f, 0f));
		Assert.Equal(modern.transform.position, marker.transform.position);
		MenuRig.Click(classic);
		Assert.Equal(classic.transform.position, marker.transform.position);
		Assert.DoesNotContain("ScrollInventory", ConfigText());
		MenuRig.Click(back);
		Assert.Equal("base", MenuController.GetPosition());
		Assert.Contains("ScrollInventory=1", ConfigText());
		Assert.Contains("ControlMode=1", ConfigText());

		MenuRig.Restart(mDataPath);
		MenuRig.OpenMenu();
		scroll = MenuRig.AddButton<CheckboxButton>("options", -200f, 100f);
		scroll.mMode = CheckBoxActionFactory.ObjectTypes.ScrollMenu;
		music = MenuRig.AddButton<SliderButton>("options", 0f, 0f);
		music.mHandle = new GameObject("Handle").transform;
		music.mHandle.parent = music.transform;
		MenuRig.Activate(scroll, music);
		EngineHost.Frame();
		Assert.True(scroll.GetComponent<Renderer>().enabled);
		Assert.Equal(0.75f, GameConfiguration.GetFloat("MusicVolume", 1f), 2);
		Assert.Equal(50f, music.mHandle.localPosition.x, 0);
	}

	[Fact]
	public void NewGameGoesToTheFirstLevelAndOverARunningGameOnlyOnceConfirmed()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		NewGameButton newGame = MenuRig.AddButton<NewGameButton>("base", 0f, 0f);
		newGame.mWindow = MenuRig.AddConfirmationWindow("base");
		MenuRig.Activate(newGame);

		MenuRig.Click(newGame);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuController.kFirstLevel, 300));
		Assert.NotNull(GameData.GetInstance());
		Assert.Equal(0, GameData.GetMondayNumber());
		Assert.False(MenuController.IsActive());
		MenuRig.OpenLevel();

		SaveGameManager.SetInt("bottles", 3);
		MenuController.ShowMenuAt(0);
		EngineHost.Frame();
		MenuRig.Click(newGame);
		EngineHost.RunSeconds(1f);
		Assert.Equal(3, SaveGameManager.GetInt("bottles"));
		Assert.True(MenuController.IsActive());
		MenuRig.Click(newGame.mWindow.buttons[0].position);
		Assert.Equal(-1, SaveGameManager.GetInt("bottles"));
		Assert.False(MenuController.IsActive());
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "emptyLevel", 100));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuController.kFirstLevel, 300));
	}

	[Fact]
	public void TheKeptMenuOpensOnTheMenuKeyOverAGameAndTheSameKeyClosesIt()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MenuRig.StartNewGame();
		Assert.False(MenuController.IsActive());

		EngineHost.KeyPress(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(MenuController.IsActive, 10));
		Assert.Equal("base", MenuController.GetPosition());
		Assert.True(MenuController.GetInstance().GetCamera().enabled);
		Assert.True(InputManager.IsLocked(int.MaxValue));

		EngineHost.KeyPress(KeyCode.Escape);
		EngineHost.RunSeconds(1f);
		Assert.Null(MenuController.GetInstance());
		Assert.False(InputManager.IsLocked(int.MaxValue));
		Assert.Equal(MenuController.kFirstLevel, Application.loadedLevelName);
	}
}
