/*
 * Reads hint definitions from a localized text resource and caches every entry in sHints. It also
 * keeps, in sCurrentHints, the entries whose day equals the current Monday number, and returns
 * that cached set until the week or the text language changes. Both arrays hold the same
 * HintConfig objects, so when UpdateHints reloads unlock levels in sHints, the current set sees
 * them too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintReader
{
	public static HintConfig[] GetHints()
	{
		if (GameData.GetInstance() == null)
		{
			return new HintConfig[0];
		}
		string lastLanguage = SaveGameManager.GetString("LastHintsLang");
		// If the stored language differs from the configured one, both caches are dropped so the
		// resource is read again in the new language.
		if (lastLanguage.Length > 0 && lastLanguage != GameConfiguration.GetString("textLanguage"))
		{
			HintReader.sCurrentHints = null;
			HintReader.sHints = null;
		}
		// An empty current list never counts as cached, so in a week with no hints every call
		// filters sHints again and resets kLastHint.
		if (HintReader.sCurrentHints != null && HintReader.sCurrentHints.Length > 0 && HintReader.sLastHintsMonday == GameData.GetMondayNumber())
		{
			return HintReader.sCurrentHints;
		}
		SaveGameManager.SetInt(HintsSystem.kLastHint, 0);
		int lineIndex = 0;
		List<HintConfig> currentHints = new List<HintConfig>();
		if (HintReader.sHints != null && HintReader.sHints.Length > 0)
		{
			lineIndex = 0;
			while (lineIndex < HintReader.sHints.Length)
			{
				if (HintReader.sHints[lineIndex].mDay == GameData.GetMondayNumber())
				{
					currentHints.Add(HintReader.sHints[lineIndex]);
				}
				lineIndex++;
			}
			HintReader.sCurrentHints = currentHints.ToArray();
			HintReader.sLastHintsMonday = GameData.GetMondayNumber();
			return HintReader.sCurrentHints;
		}
		TextAsset textAsset = Resources.Load("pistas_" + GameConfiguration.GetString("textLanguage")) as TextAsset;
		SaveGameManager.SetString("LastHintsLang", GameConfiguration.GetString("textLanguage"));
		if (textAsset == null)
		{
			textAsset = (Resources.Load("pistas_EN") as TextAsset);
			if (textAsset == null)
			{
				return new HintConfig[0];
			}
		}
		string[] lines = textAsset.text.Split(new char[]
		{
			'\n'
		});
		string[] fields = null;
		List<HintConfig> allHints = new List<HintConfig>();
		List<string> hintTexts = new List<string>();
		HintConfig item = null;
		// An entry is a tab-separated line of day, mission and header, then one short-description
		// line, then hint lines whose first field does not start with a digit. For example,
		// "3<tab>1<tab>Title", "Find the key", "Look under the mat" is one entry, and a line
		// starting with "3<tab>2" begins the next. An empty line ends parsing.
		while (lineIndex < lines.Length && !string.IsNullOrEmpty(lines[lineIndex]))
		{
			item = new HintConfig();
			fields = lines[lineIndex].Split(new char[]
			{
				'\t'
			});
			item.mDay = int.Parse(fields[0]);
			item.mMission = int.Parse(fields[1]);
			item.mUnlockedLevel = HintConfig.GetUnlockLevel(item.mDay, item.mMission);
			item.mHeader = fields[2];
			lineIndex++;
			item.mShortDescription = lines[lineIndex];
			lineIndex++;
			for (fields = (lineIndex < lines.Length) ? lines[lineIndex].Split(new char[]
			{
				'\t'
			}) : null; lineIndex < lines.Length && !string.IsNullOrEmpty(fields[0]) && !char.IsNumber(fields[0][0]); fields = (lineIndex < lines.Length) ? lines[lineIndex].Split(new char[]
			{
				'\t'
			}) : null)
			{
				// Only the text before the first tab of a hint line is kept.
				hintTexts.Add(fields[0]);
				lineIndex++;
			}
			item.mHints = hintTexts.ToArray();
			hintTexts.Clear();
			allHints.Add(item);
			if (item.mDay == GameData.GetMondayNumber())
			{
				currentHints.Add(item);
			}
		}
		HintReader.sHints = allHints.ToArray();
		HintReader.sCurrentHints = currentHints.ToArray();
		HintReader.sLastHintsMonday = GameData.GetMondayNumber();
		return HintReader.sCurrentHints;
	}

	public static void UpdateHints()
	{
		if (HintReader.sHints == null || HintReader.sCurrentHints == null)
		{
			HintReader.GetHints();
		}
		for (int i = 0; i < HintReader.sHints.Length; i++)
		{
			HintReader.sHints[i].mUnlockedLevel = HintConfig.GetUnlockLevel(HintReader.sHints[i].mDay, HintReader.sHints[i].mMission);
		}
	}

	public static HintConfig[] sHints;

	public static HintConfig[] sCurrentHints;

	public static int sLastHintsMonday = -1;
}
