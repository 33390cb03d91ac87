using System.IO;
using UnityEngine;
using Xunit;

// The menu scene and the game levels as the scenes would hold them, for the menu and save tests: the
// start's menu (BootChain.BuildMenu, an instance of the menu prefab with the menu daemon beside it), and
// game levels with the objects that the level change, the save and the load look up.
static class MenuRig
{
	public const string kGameLevel = "calle";
	public const string kShopLevel = "generalShop";
	public const int kGamesPage = 2;

	public static void Register(string dataPath)
	{
		BootChain.Register(dataPath);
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

	// A game level: its camera, HUD camera, player, inventory (three objects) and game loop.
	public static void BuildGameLevel()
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

	// A widget of the menu that is up, by its path under the menu: page and name.
	public static T Widget<T>(string path)
	{
		return MenuController.GetInstance().transform.Find(path).GetComponent<T>();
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

// The menu's options reach the configuration file and come back at the next start;
// the in-game menu opens on its key over a game; the credits; the menu's new game. The
// widgets are the menu prefab's.
public class MenuTests : EngineTest
{
	string ConfigText() { return File.ReadAllText(Path.Combine(mDataPath, GameConfiguration.kFileName)); }

	[Fact]
	public void OptionsSetInTheMenuAreWrittenAndReadBackAtTheNextStart()
	{
		File.WriteAllText(Path.Combine(mDataPath, GameConfiguration.kFileName), "CasualCursorActive=1\n");
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		EngineHost.Frame();
		CheckboxButton scroll = MenuRig.Widget<CheckboxButton>("options/ScrollInventory");
		SliderButton music = MenuRig.Widget<SliderButton>("options/Music");
		Transform marker = MenuRig.Widget<Transform>("options/ControlMode");
		Transform classic = MenuRig.Widget<Transform>("options/Classic");
		Assert.Equal(MenuRig.Widget<Transform>("options/Modern").position, marker.position);

		MenuRig.Click(scroll);
		Assert.False(GameConfiguration.GetBool("ScrollInventory"));
		MenuRig.Click(MenuRig.Widget<Transform>("base/Options"));
		MenuRig.Click(scroll);
		MenuRig.Click(music.transform.position + new Vector3(50f, 0f, 0f));
		Assert.DoesNotContain("ScrollInventory", ConfigText());
		MenuRig.Click(classic);
		Assert.Equal(classic.position, marker.position);
		MenuRig.Click(MenuRig.Widget<Transform>("options/Back"));
		Assert.Equal("base", MenuController.GetPosition());
		Assert.Contains("ScrollInventory=1", ConfigText());
		// The control mode is kept under the key that the cursor and the menu read.
		Assert.Contains("CasualCursorActive=0", ConfigText());

		MenuRig.Restart(mDataPath);
		MenuRig.OpenMenu();
		EngineHost.Frame();
		Assert.True(MenuRig.Widget<Renderer>("options/ScrollInventory").enabled);
		Assert.Equal(0.75f, GameConfiguration.GetFloat("MusicVolume", 1f), 2);
		Assert.Equal(50f, MenuRig.Widget<SliderButton>("options/Music").mHandle.localPosition.x, 0);
		Assert.Equal(MenuRig.Widget<Transform>("options/Classic").position, MenuRig.Widget<Transform>("options/ControlMode").position);
	}

	// A new game over a running game carries nothing of it.
	[Fact]
	public void NewGameGoesToTheFirstLevelAndOverARunningGameOnlyOnceConfirmed()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		EngineHost.Frame();
		NewGameButton newGame = MenuRig.Widget<NewGameButton>("base/NewGame");

		MenuRig.Click(newGame);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuController.kFirstLevel, 300));
		Assert.NotNull(GameData.GetInstance());
		Assert.Equal(0, GameData.GetMondayNumber());
		Assert.False(MenuController.IsActive());
		MenuRig.OpenLevel();

		SaveGameManager.SetInt("bottles", 3);
		Inventory.GetInstance().mInventoryObjects[1].mBGFrameIndex = 0;
		GameData.GetInstance().InitCarriedObjects();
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
		EngineHost.Frame();
		Assert.Equal(-1, Inventory.GetInstance().mInventoryObjects[1].mBGFrameIndex);
		Assert.DoesNotContain(0, GameData.GetCarriedObjects());
	}

	// A level change that fades out and cuts straight in gives the input back in the new level.
	[Fact]
	public void ALevelChangeWithAnInstantFadeInGivesTheInputBack()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MenuRig.StartNewGame();
		GameData.ChangeLevel(MenuRig.kGameLevel, false, null, 0f, new Vector2(0.5f, 0f));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kGameLevel, 300));
		EngineHost.RunSeconds(1f);
		Assert.False(InputManager.IsLocked(int.MaxValue));
	}

	// Delayed callbacks belong to their level: one still pending at a change never runs, and one
	// added in the new level can be cancelled.
	[Fact]
	public void ALevelChangeStopsThePendingDelayedCallbacks()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MenuRig.StartNewGame();
		bool old = false, fresh = false;
		GameData.AddDelayedCallback(delegate { old = true; }, 3f);
		GameData.ChangeLevel(MenuRig.kGameLevel, false, null, 0f, new Vector2(0.5f, 0f));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kGameLevel, 300));
		int id = GameData.AddDelayedCallback(delegate { fresh = true; }, 10f);
		EngineHost.RunSeconds(5f);
		GameData.RemoveDelayedCallback(id);
		EngineHost.RunSeconds(10f);
		Assert.False(old);
		Assert.False(fresh);
	}

	// Once closed, the menu is gone; the key loads it again from its prefab.
	[Fact]
	public void TheInGameMenuOpensOnTheMenuKeyOverAGameAndTheSameKeyClosesIt()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MenuRig.StartNewGame();
		Assert.False(MenuController.IsActive());

		for (int i = 0; i < 2; i++)
		{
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

	// Each time the in-game menu opens, the saves page and its page buttons start from the first page.
	[Fact]
	public void NextShowsTheSecondPageOfSavesEachTimeTheInGameMenuOpens()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		MenuRig.StartNewGame();
		for (int i = 0; i < Prefabs.kSlots; i++)
			SaveGameManager.SaveGame("save" + i);

		for (int i = 0; i < 2; i++)
		{
			EngineHost.KeyPress(KeyCode.Escape);
			Assert.True(EngineHost.RunUntil(MenuController.IsActive, 10));
			SavedGameButton slot = MenuRig.Widget<SavedGameButton>("Games/Slot0");
			MenuRig.Click(MenuRig.Widget<Transform>("base/Continue"));
			Assert.False(slot.IsEmpty());
			MenuRig.Click(MenuRig.Widget<Transform>("Games/NextPage"));
			Assert.True(slot.IsEmpty());

			EngineHost.KeyPress(KeyCode.Escape);
			EngineHost.RunSeconds(1f);
		}
	}

	// The credits roll over the menu, which takes no clicks until a click brings it back.
	[Fact]
	public void TheCreditsRollOverTheMenuUntilAClick()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		EngineHost.Frame();

		MenuRig.Click(MenuRig.Widget<Transform>("base/Credits"));
		CreditsCameraNoRiders credits = Object.FindObjectOfType<CreditsCameraNoRiders>();
		Assert.True(credits.mCreditsCamera.enabled);
		Assert.False(MenuController.GetInstance().enabled);

		MenuRig.Click(MenuRig.Widget<Transform>("base/Options"));
		EngineHost.Frame();
		Assert.Null(Object.FindObjectOfType<CreditsCameraNoRiders>());
		Assert.True(MenuController.GetInstance().enabled);
		Assert.Equal("base", MenuController.GetPosition());
	}
}
