// Stand-in for the GooglePlayDownloader expansion-file (OBB) plug-in: the expansion files are plain files in a folder the host sets; nothing is downloaded.
using System;
using System.IO;

public static class GooglePlayDownloader
{
	/// <summary>
	/// The expansion folder, set by the host; null means no external storage.
	/// </summary>
	public static string ExpansionFilePath = null;

	public static string GetExpansionFilePath()
	{
		return ExpansionFilePath;
	}

	/// <summary>
	/// Path of the main expansion file "main.*.obb" in expPath, or null when there is none.
	/// </summary>
	public static string GetMainOBBPath(string expPath)
	{
		return FindObb(expPath, "main.");
	}

	/// <summary>
	/// Path of the patch expansion file "patch.*.obb" in expPath, or null when there is none.
	/// </summary>
	public static string GetPatchOBBPath(string expPath)
	{
		return FindObb(expPath, "patch.");
	}

	/// <summary>
	/// Whether the main expansion file is in the expansion folder expPath.
	/// </summary>
	public static bool ExistsObb(string expPath)
	{
		return GetMainOBBPath(expPath) != null;
	}

	/// <summary>
	/// There is no store to download from here, so nothing happens.
	/// </summary>
	public static void FetchOBB()
	{
	}

	private static string FindObb(string expPath, string prefix)
	{
		if (expPath == null || !Directory.Exists(expPath))
		{
			return null;
		}

		string[] files = Directory.GetFiles(expPath, prefix + "*.obb");
		if (files.Length == 0)
		{
			return null;
		}

		Array.Sort(files, StringComparer.Ordinal);
		return files[0];
	}
}
