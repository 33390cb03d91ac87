/*
 * Tests of the hints book. StartGame builds and starts the game data, then sets the week. Each
 * test sets textLanguage and calls HintReader.GetHints again after every change, so the week and
 * language in force at that call decide the missions it returns. The last test also sends
 * CheckHint2_3 to a scene's CheckHints to raise a mission's hint level.
 */
using UnityEngine;
using Xunit;

// The hints book reads the missions of the current week (the save's "Monday") from pistas_<language>.
public class HintTests : EngineTest
{
	static void StartGame(int week)
	{
		new GameObject("Game data").AddComponent<GameData>().Startup();
		GameData.SetMondayNumber(week);
	}

	[Fact]
	public void TheWeeksHintsAreReadInTheConfiguredLanguageWithEnglishAsFallback()
	{
		// Worked case: week 2 in Spanish gives a single mission headed "Misión 3" with two hints.
		// German then gives the English header, and week 1 gives two missions.
		StartGame(2);
		GameConfiguration.SetString("textLanguage", "es");
		HintConfig[] hints = HintReader.GetHints();
		Assert.Single(hints);
		Assert.Equal("Misión 3", hints[0].mHeader);
		Assert.Equal(new[] { "Pista 1.", "Pista 2." }, hints[0].mHints);

		GameConfiguration.SetString("textLanguage", "de");
		Assert.Equal("Mission 3", HintReader.GetHints()[0].mHeader);

		GameData.SetMondayNumber(1);
		hints = HintReader.GetHints();
		Assert.Equal(2, hints.Length);
		Assert.Equal("Mission 2", hints[1].mHeader);
	}

	[Fact]
	public void TheBookKeepsItsPageWhileWeekAndLanguageStay()
	{
		StartGame(2);
		GameConfiguration.SetString("textLanguage", "es");
		HintReader.GetHints();
		GameData.SetMondayNumber(1);
		HintReader.GetHints();

		// HintsSystem saves the page it turns to, and reads the hints again on every page.
		SaveGameManager.SetInt(HintsSystem.kLastHint, 1);
		// With the saved page at 1, a fresh read still returns both missions, and the saved page
		// is left as it was.
		Assert.Equal("Misión 2", HintReader.GetHints()[1].mHeader);
		Assert.Equal(1, SaveGameManager.GetInt(HintsSystem.kLastHint, 0));
	}

	[Fact]
	public void AFinishedMissionShowsAllItsHints()
	{
		StartGame(2);
		GameConfiguration.SetString("textLanguage", "en");
		HintConfig mission = HintReader.GetHints()[0];
		// One raise of the level shows only the first hint; the finished check shows both, joined
		// by a blank line.
		mission.IncrementHintLevel();
		Assert.Equal("Hint 1.", mission.GetActiveHints());

		// The event engine asks the scene's CheckHints once both pieces are carried.
		Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
		inventory.mInventoryObjects = new InventoryObject[] { Carried(283, 0), Carried(284, 1) };
		GameObject scene = new GameObject("Hints");
		scene.AddComponent<CheckHints>();
		bool done = false;
		// The delegate in the parameters is the completion callback; done stays false unless
		// CheckHint2_3 calls it.
		scene.SendMessage("CheckHint2_3", new MessageInfo.MessageParameters(new string[0], delegate { done = true; }));

		Assert.True(done);
		Assert.Equal("Hint 1.\n\nHint 2.", mission.GetActiveHints());
	}

	static InventoryObject Carried(int id, int frame)
	{
		InventoryObject item = new InventoryObject();
		item.mID = id;
		item.mBGFrameIndex = frame;
		return item;
	}
}
