using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine stand-in for each test: no objects, time at zero, an empty data folder of its own, the prefabs that
// the game loads by name.
public abstract class EngineTest : IDisposable
{
	protected readonly string mDataPath;

	protected EngineTest()
	{
		mDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineHost.Reset(mDataPath);
		Prefabs.Register();
		ResetGame();
	}

	// The game's singletons that aren't engine objects outlive a level, as in a running game: a test starts them anew.
	static void ResetGame()
	{
		GameConfiguration.sInstance = null;
		Persistence.ClearInstance();
		ActionManager.Reset();
		InputManager.CleanInputLocks();
		SaveGameManager.RemoveInstance();
		LanguageManager.sInstance = null;
		XMLTextReader.ClearInstances();
		HintReader.sHints = null;
		HintReader.sCurrentHints = null;
		HintReader.sLastHintsMonday = -1;
		AudioSplitInfo.instance = null;
		InputManager.SetInstance(null);
		TemporaryInput.sInstance = null;
		telsanex.save = false;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset(null);
		try { Directory.Delete(mDataPath, true); } catch (IOException) { }
	}
}
