// Stand-in for Steamworks.NET SteamUserStats: achievements set are recorded, and StoreStats keeps them.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static List<string> mAchieved = new List<string>();
		private static List<string> mStored = new List<string>();

		public static bool SetAchievement(string pchName)
		{
			if (!mAchieved.Contains(pchName))
			{
				mAchieved.Add(pchName);
			}
			return true;
		}

		/// <summary>
		/// Keeps every achievement set so far.
		/// </summary>
		public static bool StoreStats()
		{
			for (int i = 0; i < mAchieved.Count; i++)
			{
				if (!mStored.Contains(mAchieved[i]))
				{
					mStored.Add(mAchieved[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Names of the achievements kept by StoreStats. Nothing in the game reads it; only tests do.
		/// </summary>
		public static ReadOnlyCollection<string> StoredAchievements
		{
			get { return mStored.AsReadOnly(); }
		}
	}
}
