/*
 * Tests the start-up chain from level 0. The boot screen writes the resolution and fullscreen
 * setting to the configuration file and waits for the expansion file before moving to the intro.
 * The intro seeds the text and audio languages, then sends a first run to the controls screen and
 * a returning player to the menu. Each test registers the chain's levels under mDataPath, loads a
 * level and drives frames until a level name or the menu check holds.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The boot screen and the intro, built as the start builds them.
public class BootTests : EngineTest
{
	/// <summary>
	/// Reads the configuration file from disk, so the asserts check what was written and not only
	/// what is held in memory.
	/// </summary>
	string ConfigText() { return File.ReadAllText(Path.Combine(mDataPath, GameConfiguration.kFileName)); }

	[Fact]
	public void BootStoresTheResolutionAndGoesOnOnceTheExpansionFileIsThere()
	{
		BootChain.Register(mDataPath);
		EngineHost.LoadLevel(0);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == BootChain.kIntro, 200));
		Assert.Contains("Resolution=1280 720", ConfigText());
		Assert.Contains("Fullscreen=1", ConfigText());
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void BootWaitsWhileThereIsNoExpansionFile()
	{
		BootChain.Register(mDataPath);
		string obb = Path.Combine(mDataPath, "obb", "main.1.game.obb");
		// With the expansion file deleted before level 0 loads, five seconds of frames must leave
		// the boot screen in place.
		File.Delete(obb);
		EngineHost.LoadLevel(0);
		EngineHost.RunSeconds(5f);
		Assert.Equal(BootChain.kBoot, Application.loadedLevelName);
		// Waiting has to stay quiet: no log line may start with Exception while the file is
		// missing.
		Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Exception"));

		// An empty file is enough for boot to go on, so only the file's presence matters here.
		File.WriteAllBytes(obb, new byte[0]);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == BootChain.kIntro, 60));
	}

	[Fact]
	public void IntroSeedsTheLanguagesFromTheSystemLanguageAndShowsTheFirstRunScreens()
	{
		// Set before the intro loads, since the asserts right after LoadLevel show the languages
		// are seeded during the load.
		EngineHost.SystemLanguage = SystemLanguage.French;
		BootChain.Register(mDataPath);
		EngineHost.LoadLevel(BootChain.kIntro);
		Assert.Equal("fr", GameConfiguration.GetString("textLanguage"));
		Assert.Equal("en", GameConfiguration.GetString("audioLanguage"));
		Assert.Equal("fr", LanguageManager.SGetTextLanguageString());
		Assert.Contains("textLanguage=fr", ConfigText());
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName != BootChain.kIntro, 2000));
		Assert.Equal(BootChain.kControls, Application.loadedLevelName);
	}

	[Fact]
	public void IntroKeepsThePlayersLanguageAndGoesToTheMenuOnceTheCursorIsChosen()
	{
		// A stored language and cursor choice make this a returning player: the stored de wins
		// over the Spanish system language, while audio, absent from the file, is still seeded
		// from the system as es.
		File.WriteAllLines(Path.Combine(mDataPath, GameConfiguration.kFileName), new[] { "textLanguage=de", "CasualCursorActive=1" });
		EngineHost.SystemLanguage = SystemLanguage.Spanish;
		BootChain.Register(mDataPath);
		EngineHost.LoadLevel(BootChain.kIntro);
		Assert.Equal("de", GameConfiguration.GetString("textLanguage"));
		Assert.Equal("es", GameConfiguration.GetString("audioLanguage"));
		Assert.True(EngineHost.RunUntil(BootChain.MenuIsUp, 2000));
	}

	// The first-run screen stores the control mode, so the next start goes straight to the menu.
	[Fact]
	public void TheFirstRunStoresTheControlModeAndTheNextRunGoesStraightToTheMenu()
	{
		BootChain.Register(mDataPath);
		EngineHost.LoadLevel(0);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == BootChain.kControls, 2000));
		Assert.True(EngineHost.RunUntil(BootChain.MenuIsUp, 2000));

		MenuRig.Restart(mDataPath);
		EngineHost.LoadLevel(0);
		// Stopping at either screen lets the next assert tell whether the second run skipped the
		// controls screen.
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == BootChain.kControls || BootChain.MenuIsUp(), 2000));
		Assert.True(BootChain.MenuIsUp());
	}
}
