using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A save slot. The slots show SaveGameManager's save list newest first, one page of slots at a
/// time (ordered by mSlot); slots past the end of the list are empty, and there is always at least
/// one empty slot on the last page for a new save. A click selects the slot and tells the
/// listeners (the save, load and erase buttons).
/// </summary>
public class SavedGameButton : MenuButton
{
	/// <summary>
	/// One entry of the save list kept in meta.dat.
	/// </summary>
	[Serializable]
	public class SaveGameButtonInfo
	{
		public int mMonday;
		public string mName;
		public DateTime mDate;

		public SaveGameButtonInfo(int monday, string name, DateTime date)
		{
			mMonday = monday;
			mName = name;
			mDate = date;
		}
	}

	public int mSlot = 0;
	public tk2dTextMesh mText;
	public Renderer mThumbnail;
	public Renderer mSelectionMark;

	/// <summary>
	/// Name of the save in this slot; empty for an empty slot.
	/// </summary>
	public string mSavedGameName = string.Empty;

	protected SaveGameButtonInfo mvInfo = null;

	protected static List<SavedGameButton> sButtons = new List<SavedGameButton>();
	protected static List<Action<SavedGameButton>> sSelectionCallbacks = new List<Action<SavedGameButton>>();
	protected static SavedGameButton sSelected = null;
	protected static int sPage = 0;
	protected static int sPageCount = 1;

	void Awake()
	{
		if (!sButtons.Contains(this))
		{
			sButtons.Add(this);
		}
	}

	public override void Startup()
	{
		SetMark(false);
		UpdateLabel();
	}

	public override void Execute()
	{
		SetSelected(this);
	}

	public override void UpdateLabel()
	{
		if (mText == null)
		{
			return;
		}

		if (IsEmpty())
		{
			mText.text = mTextID > -1 ? MenuInternationalization.GetPhrase(mTextID) : string.Empty;
		}
		else
		{
			mText.text = mvInfo.mDate.ToString(SaveGameWriter.kDateFormat);
		}
		mText.Commit();
	}

	public bool IsEmpty()
	{
		return mSavedGameName.Length == 0;
	}

	/// <summary>
	/// Loads this slot's save through GameData, creating the game data when no game is running.
	/// From the main menu scene the level is loaded at once; in a game the current level fades out
	/// first and the menu is closed. A save that can't be read leaves the menu as it is.
	/// </summary>
	public void Load()
	{
		if (IsEmpty())
		{
			return;
		}

		SaveGameManager.GetInstance();
		if (SaveGameManager.LoadGame(mSavedGameName) == null)
		{
			return;
		}
		GameData lGameData = GameData.GetInstance();
		if (lGameData == null)
		{
			GameObject lGameDataObject = new GameObject("Game data");
			lGameData = lGameDataObject.AddComponent<GameData>();
			lGameData.Startup();
		}

		bool lFromMenu = Application.loadedLevelName == "MenuTest";
		MenuController.DisableMenu();
		if (!lFromMenu)
		{
			MenuDaemon.MenuExit();
		}
		lGameData.LoadGame(mSavedGameName, lFromMenu);
	}

	public static void AddSelectionChangeCallback(Action<SavedGameButton> callback)
	{
		if (!sSelectionCallbacks.Contains(callback))
		{
			sSelectionCallbacks.Add(callback);
		}
	}

	public static SavedGameButton GetSelected()
	{
		return sSelected;
	}

	public static void ClearSelection()
	{
		SetSelected(null);
	}

	public static void EraseGame(string name)
	{
		SaveGameManager.GetInstance();
		SaveGameManager.EraseGame(name);
	}

	public static int GetPageCount()
	{
		return sPageCount;
	}

	public static void UpdateButtons(int page)
	{
		sPage = page;
		UpdateButtons();
	}

	/// <summary>
	/// Refills the slots of the current page from the save list on disk.
	/// </summary>
	public static void UpdateButtons()
	{
		sButtons.RemoveAll(IsDestroyed);
		if (sButtons.Count == 0)
		{
			return;
		}
		sButtons.Sort(CompareSlots);

		MenuController.UpdateSavedGames();
		SaveGameButtonInfo[] lSaves = SaveGameManager.GetSavegameList();
		Array.Sort(lSaves, CompareDates);

		int lSlots = sButtons.Count;
		sPageCount = lSaves.Length / lSlots + 1;
		if (sPage >= sPageCount)
		{
			sPage = sPageCount - 1;
		}
		if (sPage < 0)
		{
			sPage = 0;
		}

		for (int i = 0; i < lSlots; i++)
		{
			int lIndex = sPage * lSlots + i;
			sButtons[i].SetInfo(lIndex < lSaves.Length ? lSaves[lIndex] : null);
		}
	}

	protected void SetInfo(SaveGameButtonInfo info)
	{
		mvInfo = info;
		mSavedGameName = info != null ? info.mName : string.Empty;
		UpdateLabel();

		if (mThumbnail != null)
		{
			Texture2D lThumbnail = null;
			if (info != null && MenuController.GetInstance() != null)
			{
				lThumbnail = MenuController.GetInstance().GetScreenshot(info.mName);
			}
			mThumbnail.material.mainTexture = lThumbnail;
			mThumbnail.enabled = lThumbnail != null;
		}
	}

	protected void SetMark(bool status)
	{
		if (mSelectionMark != null)
		{
			mSelectionMark.enabled = status;
		}
	}

	protected static void SetSelected(SavedGameButton button)
	{
		if (sSelected != null)
		{
			sSelected.SetMark(false);
		}
		sSelected = button;
		if (sSelected != null)
		{
			sSelected.SetMark(true);
		}

		// A copy, so a listener may register another while being told.
		Action<SavedGameButton>[] lCallbacks = sSelectionCallbacks.ToArray();
		for (int i = 0; i < lCallbacks.Length; i++)
		{
			lCallbacks[i](button);
		}
	}

	private static bool IsDestroyed(SavedGameButton button)
	{
		return button == null;
	}

	private static int CompareSlots(SavedGameButton a, SavedGameButton b)
	{
		return a.mSlot.CompareTo(b.mSlot);
	}

	/// <summary>
	/// Newest first.
	/// </summary>
	private static int CompareDates(SaveGameButtonInfo a, SaveGameButtonInfo b)
	{
		return b.mDate.CompareTo(a.mDate);
	}
}
