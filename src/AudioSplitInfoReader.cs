/*
 * Builds an AudioSplitInfo from a tab-separated index text, loaded from Resources for the current
 * audio language. A line with no tab opens the next merged-audio group, and each line with tabs
 * adds one named segment to the current group.
 */
using UnityEngine;
using System.Globalization;

public class AudioSplitInfoReader {

	/// <summary>
	/// Starts at -1 so the first group line raises it to 0.
	/// </summary>
	private int currentMergedAudioIndex = -1;

	public AudioSplitInfo ReadFromText() {
		AudioSplitInfo info = new AudioSplitInfo();

		string[] lines = GetTextLines();
		for (int i = 0, end = lines.Length; i < end; ++i) {
			ProcessLine(info, lines[i]);
		}

		return info;
	}

	private void ProcessLine(AudioSplitInfo info, string line) {
		string[] parts = line.Split(new char[] {'\t'});

		// First line of a new group. Ignore and get the next.
		if (parts.Length == 1) {
			currentMergedAudioIndex++;
			return;
		}

		// Keeps the name up to the first dot, so "intro.wav\t1.5\t4.0" adds "intro" with begin 1.5
		// and length 4.0 - 1.5 = 2.5.
		string filename = parts[0].Substring(0, parts[0].IndexOf('.'));
		info.AddEntry(currentMergedAudioIndex, filename, 
                      float.Parse(parts[1], CultureInfo.InvariantCulture), (float.Parse(parts[2], CultureInfo.InvariantCulture) - 
                                              float.Parse(parts[1], CultureInfo.InvariantCulture)));
	}

	private string[] GetTextLines() {
		TextAsset asset = Resources.Load<TextAsset>("Audio/" + 
            LanguageManager.SGetAudioLanguageString() + "/index");
		return asset.text.Split(new char[] {'\n'});
	}
}
