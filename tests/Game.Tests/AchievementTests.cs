using Steamworks;
using UnityEngine;
using Xunit;

// Achievements reach the Steam client through the SteamManager that the first screen holds.
public class AchievementTests : EngineTest
{
	[Fact]
	public void AnAchievementUnlockedInTheGameIsStoredWithTheClient()
	{
		BootChain.Register(mDataPath);
		EngineHost.LoadLevel(BootChain.kBoot);
		EngineHost.Frame();
		SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_08_HINT_BOOK_UNLOCKED);
		Assert.Contains("ACH_08_HINT_BOOK_UNLOCKED", SteamUserStats.StoredAchievements);
		Assert.False(EngineHost.QuitRequested);
	}
}
