// The start: does the host's part that the engine would do, and no more. It registers a builder for each
// screen of the boot chain (the engine would load these from scene files, which don't exist here), puts the
// main expansion file where the expansion stand-in looks, loads level 0 and runs frames until the menu is up.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "game-data");
		EngineHost.EchoLog = true;
		BootChain.Register(dataPath);
		Console.WriteLine("Configuration file: " + (File.Exists(GameConfigurationFile(dataPath)) ? "found, read back" : "none yet, first run"));
		EngineHost.LoadLevel(0);
		bool menuUp = EngineHost.RunUntil(BootChain.MenuIsUp, 20000);
		EngineHost.RunFrames(30);
		Console.WriteLine(menuUp
			? "The menu is up (level '" + Application.loadedLevelName + "', " + Time.time.ToString("0.0") + " s of game time)."
			: "The menu did not come up; last level: '" + Application.loadedLevelName + "'.");
		if (menuUp)
			Console.WriteLine("Its page '" + MenuController.GetPosition() + "' holds: " + string.Join(", ",
				Array.ConvertAll(MenuController.GetInstance().transform.Find(MenuController.GetPosition()).GetComponentsInChildren<MenuButton>(), b => b.name)) + ".");
		return menuUp ? 0 : 1;
	}

	static string GameConfigurationFile(string dataPath)
	{
		return Path.Combine(dataPath, GameConfiguration.kFileName);
	}
}
