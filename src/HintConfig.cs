/// <summary>
/// Holds one mission's hint texts for a day and how many of them are unlocked. Static helpers store
/// the unlock count through SaveGameManager and the done flag through GameData, each under a key of
/// the form prefix_day_mission.
/// </summary>
public class HintConfig
{
	public string GetActiveHints()
	{
		string text = string.Empty;
		int hintCount = 0;
		// A finished mission, or an unlock count at or above the hint count, shows every hint.
		// Otherwise the first mUnlockedLevel hints are joined with blank lines, so level 2 of 3
		// shows two hints and level 0 gives an empty string.
		if (HintConfig.GetStatus(this.mDay, this.mMission) || this.mUnlockedLevel >= this.mHints.Length)
		{
			hintCount = this.mHints.Length;
		}
		else
		{
			hintCount = this.mUnlockedLevel;
		}
		int i = 0;
		if (i < hintCount)
		{
			text = this.mHints[0];
			i++;
			while (i < hintCount)
			{
				text = text + "\n\n" + this.mHints[i];
				i++;
			}
		}
		return text;
	}

	public void IncrementHintLevel()
	{
		// The count stops at the number of hints, so further calls neither raise it nor write the
		// save again.
		if (this.mUnlockedLevel >= this.mHints.Length)
		{
			return;
		}
		this.mUnlockedLevel++;
		HintConfig.SetUnlockLevel(this.mDay, this.mMission, this.mUnlockedLevel);
	}

	public bool AllHintsActive()
	{
		return this.mUnlockedLevel >= this.mHints.Length;
	}

	public static int GetUnlockLevel(int day, int mission)
	{
		return SaveGameManager.GetInt(HintsSystem.kUnlockLevelPrefix + "_" + day + "_" + mission, 0);
	}

	public static void SetUnlockLevel(int day, int mission, int level)
	{
		SaveGameManager.SetInt(HintsSystem.kUnlockLevelPrefix + "_" + day + "_" + mission, level);
	}

	public static bool GetStatus(int day, int mission)
	{
		return GameData.IsSetVariable(HintsSystem.kDonePrefix + "_" + day + "_" + mission);
	}

	public static void SetStatus(int day, int mission)
	{
		GameData.SetVariable(HintsSystem.kDonePrefix + "_" + day + "_" + mission);
	}

	public int mDay;

	public int mMission;

	public int mUnlockedLevel;

	public string mHeader;

	public string mShortDescription;

	public string[] mHints;
}
