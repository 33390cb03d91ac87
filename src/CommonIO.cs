using System.IO;
using UnityEngine;

public static class CommonIO
{
	/// <summary>
	/// The "saves" folder of the data folder, ending in a separator so file names can be appended;
	/// it is created when missing.
	/// </summary>
	public static string GetSaveGamePath()
	{
		string path = Application.persistentDataPath + "/saves/";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
}
