using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-level soundtrack. The text resource "AudioSetup" lists, one level a line, the level name
/// and the names of its music clips, tab separated ("level\tclip\tclip"); the clips load from
/// kTrackFolder, where GameData also loads a saved game's track. A level that is not listed keeps
/// the music that plays.
/// </summary>
public static class AudioSetup
{
	public const string kFileName = "AudioSetup";
	public const string kTrackFolder = "OST/MASTER DEFINITIVO/";

	private static Dictionary<string, string[]> sLevelTracks = null;
	private static string[] sCurrentTrack = new string[0];
	private static int sNextClip = 0;

	/// <summary>
	/// Makes the level's list the current one; true when it differs from the list that was current.
	/// </summary>
	public static bool ChangeTrack(string levelName)
	{
		string[] lTrack;
		if (!GetLevelTracks().TryGetValue(levelName, out lTrack))
		{
			return false;
		}
		if (string.Join("\t", lTrack) == string.Join("\t", sCurrentTrack))
		{
			return false;
		}
		sCurrentTrack = lTrack;
		sNextClip = 0;
		return true;
	}

	/// <summary>
	/// The next clip of the current list, going round; null when there is no list.
	/// </summary>
	public static AudioClip GetNextTrack()
	{
		if (sCurrentTrack.Length == 0)
		{
			return null;
		}
		string lClipName = sCurrentTrack[sNextClip];
		sNextClip = (sNextClip + 1) % sCurrentTrack.Length;
		return Resources.Load(kTrackFolder + lClipName, typeof(AudioClip)) as AudioClip;
	}

	private static Dictionary<string, string[]> GetLevelTracks()
	{
		if (sLevelTracks != null)
		{
			return sLevelTracks;
		}

		sLevelTracks = new Dictionary<string, string[]>();
		TextAsset lTextAsset = Resources.Load(kFileName, typeof(TextAsset)) as TextAsset;
		if (lTextAsset == null)
		{
			return sLevelTracks;
		}

		string[] lLines = lTextAsset.text.Replace("\r", string.Empty).Split('\n');
		for (int i = 0; i < lLines.Length; i++)
		{
			string[] lColumns = lLines[i].Split('\t');
			if (lColumns.Length < 2 || lColumns[0].Length == 0)
			{
				continue;
			}
			string[] lClips = new string[lColumns.Length - 1];
			System.Array.Copy(lColumns, 1, lClips, 0, lClips.Length);
			sLevelTracks[lColumns[0]] = lClips;
		}
		return sLevelTracks;
	}
}
