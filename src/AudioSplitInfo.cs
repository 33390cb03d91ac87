using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps a clip name to its merged file index and the section's start and length in seconds.
/// </summary>
public class AudioSplitInfo {
	private Dictionary<string, AudioTimeInfo> data = 
        new Dictionary<string, AudioTimeInfo>();

	public struct AudioTimeInfo {
		public int mergedAudioIndex;
		public float begin;
		public float length;

		public AudioTimeInfo(int mergedAudioIndex, float begin, float length) {
			this.mergedAudioIndex = mergedAudioIndex;
			this.begin = begin;
			this.length = length;
		}
	}

	public void AddEntry(int mergedAudioIndex, string name, 
                         float begin, float length) {
		// Dictionary.Add throws on a duplicate name, so each name may appear once in the index.
		data.Add(name, new AudioTimeInfo(mergedAudioIndex, begin, length));
	}

	/// <summary>
	/// Unknown names yield index 0 with zero begin and length rather than an error.
	/// </summary>
	public AudioTimeInfo GetInfo(string name) {
		AudioTimeInfo info;
		if (!data.TryGetValue(name, out info)) {
			return new AudioTimeInfo(0, 0, 0);
		}

		return info;
	}

	public static AudioSplitInfo instance = null;
	private static string sLanguage = null;

	/// <summary>
	/// Gets the clip info by name.
	/// </summary>
	/// <returns>The clip info.</returns>
	/// <param name="name">Name. (Without extension)</param>
	public static AudioTimeInfo GetClipInfo(string name) {
		// Built lazily for the audio language in use, and again when that language changes.
		if (instance == null || sLanguage != LanguageManager.SGetAudioLanguageString()) {
			InitializeInstance();
		}

		return instance.GetInfo(name);
	}

	protected static void InitializeInstance() {
		sLanguage = LanguageManager.SGetAudioLanguageString();
		AudioSplitInfoReader reader = new AudioSplitInfoReader();
		instance = reader.ReadFromText();
	}
}
