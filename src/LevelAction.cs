/// <summary>
/// Leaves the level: the inventory is kept for the next one and GameData changes level.
/// </summary>
public class LevelAction : IAction
{
	public string mLevelName;
	public bool mPlayDoorSound;

	public LevelAction( string levelName, bool playDoorSound )
	{
		mLevelName = levelName;
		mPlayDoorSound = playDoorSound;
	}

	protected override void Run()
	{
		SaveInventory();
		GameData.ChangeLevel( mLevelName, mPlayDoorSound );
		OnFinish();
	}

	/// <summary>
	/// Copies what the inventory holds into GameData, which the next level's inventory restores.
	/// </summary>
	public static void SaveInventory()
	{
		GameData.sInstance.mCarriedObjects = Inventory.GetInstance().GetInventoryObjectsPickedStatus();
	}
}
