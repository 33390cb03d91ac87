using UnityEngine;
using Xunit;

// The debug level loader jumps to a level with its story flags set, and the demo start
// screen loads the bundled demo save.
public class DebugScreenTests : EngineTest
{
	[Fact]
	public void LevelLoaderButtonJumpsToItsLevelWithItsStoryFlags()
	{
		Screen.SetResolution(1280, 720, false);
		new GameObject("Game data").AddComponent<GameData>().Startup();
		EngineHost.RegisterLevel("loader", BuildLoader);
		EngineHost.LoadLevel("loader");
		EngineHost.Frame();

		// Four buttons of 320 pixels along the top tenth of the screen: the second one.
		EngineHost.Click(new Vector3(480, 720 - 36, 0), 0);

		Assert.Equal("CarcelPatioB_6", Application.loadedLevelName);
		Assert.True(GameData.IsSetVariable("UltimoDiaCarcel_6") && GameData.IsSetVariable("845_AlanTumbado_6")
			&& GameData.IsSetVariable("SopaSuerteEntregada_6"));
		Assert.False(GameData.IsSetVariable("659_notaMattActivada_5"));
	}

	static void BuildLoader()
	{
		GameObject loader = new GameObject("LevelLoader");
		loader.SetActive(false);
		loader.AddComponent<LevelLoader>().mLevels = new string[] { "Azotea_5", "CarcelPatioB_6", "AseoBar_7", "bar_4" };
		loader.SetActive(true);

		// The level's inventory, started as the level's game loop starts it.
		GameObject hud = new GameObject("HUD Camera");
		hud.AddComponent<Camera>().orthographicSize = 384f;
		GameObject book = new GameObject("Inventory");
		book.transform.parent = hud.transform;
		book.AddComponent<tk2dSprite>();
		Inventory inventory = book.AddComponent<Inventory>();
		inventory.mFrameSizes = new Vector2[] { new Vector2(1100, 650) };
		inventory.mFramePositions = new Vector3[] { Vector3.zero };
		inventory.mInventoryObjects = new InventoryObject[0];
		inventory.mInventoryContents = new GameObject("Contents").transform;
		inventory.mMinCornerReference = new GameObject("BookMin").transform;
		inventory.mMaxCornerReference = new GameObject("BookMax").transform;
		inventory.Startup();
	}

	[Fact]
	public void DemoStartLoadsTheBundledDemoSaveOnAPress()
	{
		GameObject demo = new GameObject("Demo");
		demo.tag = "MainCamera";
		demo.AddComponent<Camera>();
		demo.AddComponent<Camera2D>();
		DemoStart start = demo.AddComponent<DemoStart>();
		start.mDE = new GameObject("DE");
		start.mES = new GameObject("ES");
		start.mEN = new GameObject("EN");
		EngineHost.Frame();

		EngineHost.RegisterLevel("despertador", MenuRig.BuildGameLevel);
		EngineHost.Click(new Vector3(640, 360, 0), 0);

		Assert.True(EngineHost.RunUntil(delegate { return Application.loadedLevelName == "despertador"; }, 30));
		// The save carries its episode as the game's own saves do.
		Assert.True(EngineHost.RunUntil(delegate { return !GameData.GetInstance().IsLoadGameLock(); }, 30));
		Assert.Equal(0, GameData.GetMondayNumber());
	}
}
