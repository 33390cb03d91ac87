using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

// Games saved from a slot of the menu over a game are listed, load back, are erased;
// a save of episode 3 or later loads only through the episode store. The menu is the prefab's.
public class SaveGameTests : EngineTest
{
	SavedGameButton mSlot, mSecondSlot;
	SaveGameOptionButton mSave, mLoad, mErase;
	RegularButton mConfirm;

	public override void Dispose()
	{
		StoreInventory.SetItemBalance(Soomla.Store.Example.RandalShopAssets.EPISODE3_ITEM_ID, 0);
		base.Dispose();
	}

	// The menu's saves page: its first two slots, the save, load and erase buttons and their confirmation window.
	void FindSavesPage()
	{
		mSlot = MenuRig.Widget<SavedGameButton>("Games/Slot0");
		mSecondSlot = MenuRig.Widget<SavedGameButton>("Games/Slot1");
		mSave = MenuRig.Widget<SaveGameOptionButton>("Games/Save");
		mLoad = MenuRig.Widget<SaveGameOptionButton>("Games/Load");
		mErase = MenuRig.Widget<SaveGameOptionButton>("Games/Erase");
		mConfirm = mErase.mConfirmationDialog.buttons[0].GetComponent<RegularButton>();
	}

	// A new game from the menu, on to a level where the game can be saved.
	void StartGameInLevel()
	{
		MenuRig.Register(mDataPath);
		MenuRig.OpenMenu();
		FindSavesPage();
		MenuRig.StartNewGame();
		GameData.ChangeLevel(MenuRig.kGameLevel);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kGameLevel, 300));
		MenuRig.OpenLevel();
	}

	// The in-game menu at its saves page, with the screen grabbed when it opened; the slot is chosen
	// and saved.
	string SaveFromMenu(SavedGameButton slot)
	{
		int before = SaveGameManager.GetSavegameList().Length;
		MenuController.ShowMenuAt(MenuRig.kGamesPage);
		MenuController.SetScreenshoot(new Texture2D(64, 32));
		EngineHost.Frame();
		MenuRig.Click(slot);
		MenuRig.Click(mSave);
		EngineHost.RunFrames(3);
		SavedGameButton.SaveGameButtonInfo[] saves = SaveGameManager.GetSavegameList();
		Assert.Equal(before + 1, saves.Length);
		return saves[saves.Length - 1].mName;
	}

	// The next start's main menu: the saves page and the chosen save loaded.
	void LoadFromMainMenu(string name)
	{
		MenuRig.Restart(mDataPath);
		MenuRig.OpenMenu();
		EngineHost.Frame();
		FindSavesPage();
		MenuRig.Click(MenuRig.Widget<Transform>("base/Continue"));
		Assert.Equal(name, mSlot.mSavedGameName);
		MenuRig.Click(mSlot);
		MenuRig.Click(mLoad);
	}

	string SavePath(string file) { return Path.Combine(mDataPath, "saves", file); }

	[Fact]
	public void AGameSavedFromASlotIsListedAndLoadsBackAtTheNextStart()
	{
		StartGameInLevel();
		GameData.SetMondayNumber(1);
		GameData.SetVariable("doorOpen");
		SaveGameManager.SetInt("bottles", 3);
		Inventory.GetInstance().mInventoryObjects[0].mBGFrameIndex = 2;
		Inventory.GetInstance().mInventoryObjects[2].mBGFrameIndex = 0;
		GameData.GetInstance().InitCarriedObjects();

		string name = SaveFromMenu(mSlot);
		Assert.Single(SaveGameManager.GetSavegameList());
		Assert.Equal(1, SaveGameManager.GetSavegameList()[0].mMonday);
		Assert.True(File.Exists(SavePath(name + ".xml")));
		Assert.True(File.Exists(SavePath(name + ".png")));
		Assert.True(File.Exists(SavePath("meta.dat")));
		Assert.Equal(name, mSlot.mSavedGameName);

		LoadFromMainMenu(name);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kGameLevel
			&& GameData.GetInstance() != null && !GameData.GetInstance().IsLoadGameLock(), 300));
		EngineHost.RunFrames(3);
		Assert.True(GameData.IsSetVariable("doorOpen"));
		Assert.Equal(3, SaveGameManager.GetInt("bottles"));
		Assert.Equal(1, GameData.GetMondayNumber());
		Assert.Equal(new int[] { 2, -1, 0 }, GameData.GetCarriedObjects());
		Assert.Equal(2, Inventory.GetInstance().mInventoryObjects[0].mBGFrameIndex);
		Assert.False(MenuController.IsActive());
	}

	[Fact]
	public void TheAutosaveOfAStoreLevelIsListedWithoutAMenu()
	{
		StartGameInLevel();
		// The in-game menu, once closed, is gone until it opens again.
		MenuController.DestroyInstance();
		telsanex autosave = new GameObject("telsanex").AddComponent<telsanex>();
		autosave.level = "1";
		EngineHost.RunSeconds(3f);
		SavedGameButton.SaveGameButtonInfo[] saves = SaveGameManager.GetSavegameList();
		Assert.Single(saves);
		Assert.EndsWith("1", saves[0].mName);
		Assert.True(File.Exists(SavePath(saves[0].mName + ".xml")));
	}

	[Fact]
	public void AnErasedSaveLeavesTheListAndADamagedSaveDoesNotLoad()
	{
		StartGameInLevel();
		string first = SaveFromMenu(mSlot);
		Assert.True(mSecondSlot.IsEmpty());
		string second = SaveFromMenu(mSecondSlot);
		Assert.NotEqual(first, second);
		Assert.Equal(2, SaveGameManager.GetSavegameList().Length);

		MenuRig.Click(mSlot);
		MenuRig.Click(mErase);
		MenuRig.Click(mConfirm);
		Assert.False(File.Exists(SavePath(second + ".xml")));
		Assert.Single(SaveGameManager.GetSavegameList());
		Assert.Equal(first, mSlot.mSavedGameName);

		File.WriteAllBytes(SavePath(first + ".xml"), new byte[] { 1, 2, 3, 4, 5 });
		LoadFromMainMenu(first);
		EngineHost.RunSeconds(2f);
		Assert.Equal(MenuController.kMenuLevel, Application.loadedLevelName);
		Assert.True(MenuController.IsActive());
	}

	[Fact]
	public void ASaveOfTheThirdEpisodeLoadsOnlyOnceTheStoreHasTheEpisode()
	{
		StartGameInLevel();
		GameData.SetMondayNumber(3);
		string name = SaveFromMenu(mSlot);

		LoadFromMainMenu(name);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kShopLevel, 300));
		EngineHost.RunSeconds(2f);
		Assert.Equal(MenuRig.kShopLevel, Application.loadedLevelName);
		Assert.True(Object.FindObjectOfType<Canvas>().enabled);

		// The store's way back leaves the menu scene's own menu only, which answers the clicks.
		Object.FindObjectOfType<Soomla.Store.Example.GeneralEpisodeStoreGUI>().BackToMenu();
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuController.kMenuLevel, 10));
		EngineHost.Frame();
		Assert.Single(Object.FindObjectsOfType<MenuController>());
		MenuRig.Click(MenuRig.Widget<Transform>("base/Continue"));
		Assert.Equal("Games", MenuController.GetPosition());

		StoreInventory.SetItemBalance(Soomla.Store.Example.RandalShopAssets.EPISODE3_ITEM_ID, 1);
		LoadFromMainMenu(name);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MenuRig.kGameLevel
			&& !GameData.GetInstance().IsLoadGameLock(), 300));
		Assert.Equal(3, GameData.GetMondayNumber());
	}
}
