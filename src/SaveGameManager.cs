/*
 * Keeps the game's key/value state table, stored as strings, behind a lazily created singleton. It
 * routes save, load and erase requests to SaveGameWriter and SaveGameReader, using the save folder
 * from CommonIO. Typed setters encode values as strings (bools as "1"/"0", vectors as
 * space-separated floats), and the getters decode them or return a default when the key is absent.
 * The writer serializes this table into a save's States element, and ProcessLoadedDictionary
 * refills it from a loaded save. A binary meta.dat list of save entries sits beside the .xml saves
 * and .png thumbnails; it is rebuilt from the saves when it does not match them. The static
 * SaveGame, EraseGame and LoadGame wrappers do nothing until an instance exists, whereas the
 * preference accessors create one on demand.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Security.Cryptography;

public class SaveGameManager
{
    /// <summary>
    /// Save name used by AutoSave, so its files are autosave.xml and autosave.png in the data
    /// folder.
    /// </summary>
    public const string kAutoSaveName = "autosave";

    //---
    public bool mIsBlocked = false;

    /// <summary>
    /// Save folder from CommonIO. Save and thumbnail paths append the name straight onto it,
    /// whereas meta.dat is joined with an explicit "/".
    /// </summary>
    public string mDataPath = String.Empty;
    public string mAutoSavePath = string.Empty;

    /// <summary>
    /// The most recently constructed manager. The constructor overwrites it, so a new manager
    /// replaces the previous one, and its dictionary, for every static call.
    /// </summary>
    static public SaveGameManager sInstance = null;
    /// <summary>
    /// Game state table whose values have already been encoded as strings by the Set methods.
    /// </summary>
    protected Dictionary<string, string> mDictionary;

    /// <summary>
    /// Limits BinaryFormatter reads of meta.dat to the save entry list, its element type and array,
    /// strings, DateTime and primitives. Any other type throws SerializationException, which
    /// GetSavegameListBase catches, leaving its list empty.
    /// </summary>
    private sealed class SaveGameListBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the type from the name recorded in the stream. An unresolvable name gives
            // null, which falls through to the exception.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && (type == typeof(List<SavedGameButton.SaveGameButtonInfo>)
                || type == typeof(SavedGameButton.SaveGameButtonInfo)
                || type == typeof(SavedGameButton.SaveGameButtonInfo[])
                || type == typeof(string)
                || type == typeof(DateTime)
                || type.IsPrimitive))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in savegame list: " + typeName);
        }
    }

    /// <summary>
    /// Registers itself as the shared instance and reads the save folder once; the dictionary
    /// starts empty.
    /// </summary>
    public SaveGameManager()
    {
        sInstance = this;

        mDataPath = CommonIO.GetSaveGamePath();

        mDictionary = new Dictionary<string, string>();
    }

    /// <summary>
    /// Seconds since 1970 as a decimal string with five decimals, e.g. 90 seconds past the epoch gives
    /// "90.00000"; now 16 characters, so SaveGameWriter tells a store save (this plus a level digit)
    /// by its 17. The reader parses this back with Double.Parse.
    /// </summary>
    static public string GetCurrentTimeStamp()
    {
        return DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString("F5");
    }

    static public string GetTimeStamp(DateTime date)
    {
        // Unlike GetCurrentTimeStamp, this uses the default number format and takes the given date
        // as it is, with no conversion to UTC.
        return date.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString();
    }

    static public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        // Unix timestamp is seconds past epoch
        
        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Interprets the seconds as UTC and converts them to the machine's local time. For
        // example, 90 is 00:01:30 UTC on 1 January 1970, shown in the local zone.
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        
        return dtDateTime;
    }

    public static SaveGameManager GetInstance()
    {
        // The Set and Get accessors go through here, so they always find an instance.
        if (sInstance == null)
        {
            sInstance = new SaveGameManager();
        }
        return sInstance;
    }

    public static void RemoveInstance()
    {
        // The next GetInstance builds a fresh manager with an empty dictionary. Until then,
        // SaveGame, EraseGame, LoadGame and Clear do nothing.
        sInstance = null;
    }

    public static void Clear()
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.mDictionary.Clear();
    }

    //////////////////// SAVEGAME IO  /////////////////
    public static bool SaveGame(string name)
    {
        // Returns false when no manager exists yet. Otherwise it returns SaveCurrentGame's result,
        // which is also false for an empty name.
        if (sInstance == null)
        {
            return false;
        }
        bool success = sInstance.SaveCurrentGame(name);
        return success;
    }

    public static void EraseGame(string name)
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance._EraseGame(name);
    }

    public static SaveGameData LoadGame(string name)
    {
        // Returns null when no manager exists; otherwise reads <name>.xml from the data folder.
        if (sInstance == null)
        {
            return null;
        }
        return sInstance.LoadGameState(name);
    }

    public static SaveGameData LoadGameFromString(string data)
    {
        if (sInstance == null)
        {
            return null;
        }
        return sInstance.LoadGameStateFromString(data);
    }

	public static string[] GetSaveGameList(){
		return null;
	}

    //////////////////////// SHARED PREFERENCES /////////////////////////

    public static void Unset(string key)
	{
        // Removing a missing key does nothing.
        GetInstance().mDictionary.Remove(key);
	}

    public static void SetBool(string key, bool value)
	{
        // GetBool treats any stored value other than "1" as false.
        GetInstance().mDictionary[key] = value ? "1" : "0";
	}

    public static void SetInt(string key, int value)
	{
        // Written in the current culture's number format, which the matching Parse call reads back
        // under the same culture.
        GetInstance().mDictionary[key] = value.ToString();
	}

    public static void SetFloat(string key, float value)
    {
        GetInstance().mDictionary[key] = value.ToString();
    }

    public static void SetString(string key, string value)
    {
        GetInstance().mDictionary[key] = value;
    }

    public static void SetVector3(string key, Vector3 value)
    {
        // Three space-separated floats, for example (1, 2.5, 0) becomes "1 2.5 0" where '.' is the
        // decimal mark; GetVector3 splits on the spaces.
        GetInstance().mDictionary[key] = value.x + " " + value.y + " " + value.z;
    }

    public static void SetVector2(string key, Vector2 value)
    {
        GetInstance().mDictionary[key] = value.x + " " + value.y;
    }

    public static bool GetBool(string key)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            // A missing key reads as false.
            return false;
        }
        return sInstance.mDictionary[key] == "1";
    }

    public static int GetInt(string key, int defaultValue = -1)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            // A missing key gives defaultValue, which is -1 unless the caller passes one. A stored
            // value that is not an integer makes Int32.Parse throw.
            return defaultValue;
        }
        return Int32.Parse(sInstance.mDictionary[key]);
    }

    public static float GetFloat(string key)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            // A missing key gives -1, so a stored -1 and an absent key look the same to the
            // caller.
            return -1.0f;
        }
        return Single.Parse(sInstance.mDictionary[key]);
    }

    public static string GetString(string key)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            return String.Empty;
        }
		return sInstance.mDictionary[key];
    }

    public static Vector3 GetVector3(string key)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            return Vector3.zero;
        }
        // Splits on single spaces. Fewer than three parts throws IndexOutOfRangeException, and
        // extra parts are ignored.
        string[] values = sInstance.mDictionary[key].Split(new char[] {' '});
        return new Vector3(Single.Parse(values[0]), Single.Parse(values[1]), Single.Parse(values[2]));
    }

    public static Vector2 GetVector2(string key)
    {
        if (!GetInstance().mDictionary.ContainsKey(key))
        {
            return Vector2.zero;
        }
        string[] values = sInstance.mDictionary[key].Split(new char[] {' '});
        return new Vector2(Single.Parse(values[0]), Single.Parse(values[1]));
    }

    public static bool ContainsKey(string key)
    {
        if (sInstance == null)
        {
            // GetInstance assigns sInstance itself, so its return value is not needed here.
            GetInstance();
        }
        return sInstance.mDictionary.ContainsKey(key);
    }

    /// <summary>
    /// Has the same effect as Unset.
    /// </summary>
    public static void RemoveKey(string key)
    {
        if (sInstance == null)
        {
            GetInstance();
        }
        if (!sInstance.mDictionary.ContainsKey(key))
        {
            return;
        }
        sInstance.mDictionary.Remove(key);
    }

    public static Dictionary<string, string> GetDictonary()
    {
        // Returns the live dictionary itself, not a copy; SaveGameWriter.WriteStates enumerates it
        // while writing a save.
        return GetInstance().mDictionary;
    }

    public static void CleanStates()
    {
        // Does the same as Clear, but creates the manager first if there is none.
        GetInstance().mDictionary.Clear();
    }

    public void AutoSave()
    {
        SaveCurrentGame(kAutoSaveName);
    }

    public bool SaveCurrentGame(string name)
    {
        // An empty name is rejected here; a null name throws on Length.
        if (name.Length == 0)
        {
            return false;
        }

        bool success = SaveGameWriter.WriteSaveGame(mDataPath, name);

        return success;
    }

    public bool AutoSaveCurrentGame()
    {
        string date = DateTime.UtcNow.ToString("dd_MM_yy_H.mm.ss");

        return false;
    }

    public void _EraseGame(string name)
    {
        if (name.Length == 0)
        {
            return;
        }

        // Removes the thumbnail and the encrypted save if they exist. The meta.dat update then
        // re-lists the saves, which may rebuild the list first.
        if (File.Exists(mDataPath + name + ".png"))
            File.Delete(mDataPath + name + ".png");

        if (File.Exists(mDataPath + name + ".xml"))
            File.Delete(mDataPath + name + ".xml");

        WriteSavegameListDelete(name);
    }

    public SaveGameData LoadGameState(string name)
    {
        return SaveGameReader.ReadSaveGame(mDataPath + name + ".xml");
    }

    public SaveGameData LoadGameStateFromString(string data)
    {
        return SaveGameReader.ReadSaveGameFromString(data);
    }

    /// <summary>
    /// Replaces the whole table with the loaded pairs, walking them from last to first. A key that
    /// repeats in the list makes Add throw ArgumentException.
    /// </summary>
    public void ProcessLoadedDictionary(List<KeyValuePair<string, string>> stateValues)
    {
        mDictionary.Clear();
        for (int i = stateValues.Count - 1; i >= 0; i--)
        {
            KeyValuePair<string, string> kv = stateValues[i];
            mDictionary.Add(kv.Key, kv.Value);
        }
    }

    /// <summary>
    /// Builds the save list shown to the player. It loads meta.dat, rebuilds the list from the .xml
    /// saves when they do not match, then drops entries whose name appears in no .png file name.
    /// Any read error leaves the loaded list empty, which forces a rebuild.
    /// </summary>
    static public List<SavedGameButton.SaveGameButtonInfo> GetSavegameListBase()
    {
        List<SavedGameButton.SaveGameButtonInfo> localMeta = new List<SavedGameButton.SaveGameButtonInfo>();
        if (sInstance == null)
            new SaveGameManager();

        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream((sInstance.mDataPath + "/meta.dat"), FileMode.Open, FileAccess.Read);
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Binder = new SaveGameListBinder();
            localMeta = (List<SavedGameButton.SaveGameButtonInfo>)bFormatter.Deserialize(fileStream);
        }
        catch (Exception)
        {
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }

        DirectoryInfo dir = new DirectoryInfo(sInstance.mDataPath);
        FileInfo[] info = dir.GetFiles("*.xml");

        bool correctMeta = false; //Maybe meta.dat arent correct, and we erased a game manually
        bool found = false;
        // Marks the metadata for rebuilding when any entry's name is contained in no .xml file
        // name. Matching is by substring, so an entry "save" also matches "save2.xml".
        for (int a = 0; a < localMeta.Count; a++)
        {
            for (int b = 0; b < info.Length; b++)
            {
                if (info[b].Name.Contains(localMeta[a].mName))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                correctMeta = true;
                break;
            }
            found = false;
        }

        // A count mismatch, for example 3 entries against 4 .xml files, forces the rebuild, as
        // does an empty list.
        if (localMeta == null || localMeta.Count == 0 || info.Length != localMeta.Count || correctMeta == true)
        {
            List<SavedGameButton.SaveGameButtonInfo> oldMeta = localMeta;

            localMeta = new List<SavedGameButton.SaveGameButtonInfo>();

            foreach (FileInfo file in info)
            {
                // Every save is decrypted and parsed again. Unreadable files are skipped, so the
                // rebuilt list can be shorter than the file count, and it is then rebuilt again on
                // the next call.
                SaveGameData data = SaveGameReader.ReadSaveGame(file.FullName);
                if (data == null)
                    continue;
                // The entry name is the file name before ".xml", so "slot1.xml" gives "slot1"; the
                // date comes from the save's Date seconds.
                localMeta.Add(new SavedGameButton.SaveGameButtonInfo(data.mMonday, file.Name.Substring(0, file.Name.LastIndexOf(".xml")), UnixTimeStampToDateTime(data.mDate)));
            }
            WriteSavegameList(localMeta);
        }

        FileInfo[] screenShotInfo = GetSaveGameScreenShotsFileInfos();
        found = false;
        // a advances only when an entry is kept, because RemoveAt shifts the next entry into the
        // same index.
        for(int a = 0; a < localMeta.Count; )
        {
            for (int b = 0; b < screenShotInfo.Length; b++)
            {
                if (screenShotInfo[b].Name.Contains(localMeta[a].mName))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                localMeta.RemoveAt(a);
            else
                a++;
            found = false;

        }

        return localMeta;
    }

    static public SavedGameButton.SaveGameButtonInfo[] GetSavegameList()
    {
        List<SavedGameButton.SaveGameButtonInfo> localMeta = GetSavegameListBase();
        return localMeta.ToArray();
    }

    static public void WriteSavegameListAdd(SavedGameButton.SaveGameButtonInfo sgb)
    {
        // The list comes from GetSavegameListBase, so entries without a thumbnail are already gone
        // when it is written back. A matching name is replaced in place; a new name is appended.
        List<SavedGameButton.SaveGameButtonInfo> localMeta = GetSavegameListBase();

        int index = -1;
        for (int a = 0; a < localMeta.Count; a++)
        {
            if (localMeta[a].mName == sgb.mName)
            {
                index = a;
                break;
            }
        }
        if (index == -1)
            localMeta.Add(sgb);
        else
            localMeta[index] = sgb;

        WriteSavegameList(localMeta);
    }

    static public void WriteSavegameListDelete(string name)
    {
        List<SavedGameButton.SaveGameButtonInfo> localMeta = GetSavegameListBase();

        // Removes only the first entry with that name.
        for (int a = 0; a < localMeta.Count; a++)
        {
            if (localMeta[a].mName == name)
            {
                localMeta.RemoveAt(a);
                break;
            }
        }

        WriteSavegameList(localMeta);
    }

    static public void WriteSavegameList(List<SavedGameButton.SaveGameButtonInfo> fileList)
    {
        FileStream fileStream = null;

        try
        {
            // With no manager instance, this path lookup throws inside the try and nothing is
            // written. Other write errors are swallowed too.
            fileStream = new FileStream((sInstance.mDataPath + "/meta.dat"), FileMode.Create);
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Serialize(fileStream, fileList);
        }
        catch (Exception)
        {
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }
    }

    /// <summary>
    /// Loads every .png in the save folder as a texture, in the order GetFiles returns them, which
    /// need not match the order of GetSavegameList.
    /// </summary>
    static public Texture2D[] GetSaveGameScreenShots()
    {
        List<Texture2D> textureList = new List<Texture2D>();

        if (sInstance == null)
            new SaveGameManager();

        FileInfo[] info = GetSaveGameScreenShotsFileInfos();

        for (int a = 0; a < info.Length; a++)
        {
            byte[] fileData = File.ReadAllBytes(info[a].FullName);
            // LoadImage resizes the texture to the decoded image, so the initial 1x1 size does not
            // limit it.
            Texture2D fileTexture = new Texture2D(1, 1, TextureFormat.ETC_RGB4, false);
            // HideAndDontSave keeps the texture out of the hierarchy and out of unused-asset
            // unloading, so whoever receives the array must destroy the textures.
            fileTexture.hideFlags = HideFlags.HideAndDontSave;
            fileTexture.LoadImage(fileData);
            // Images wider or taller than a thumbnail are scaled down to the thumbnail's square;
            // Resize alone does not scale the pixels.
            if (fileTexture.width > SaveGameWriter.kScreenshotHeight || fileTexture.height > SaveGameWriter.kScreenshotHeight)
            {
                TextureScale.Bilinear(fileTexture, SaveGameWriter.kScreenshotHeight, SaveGameWriter.kScreenshotHeight);
            }
            textureList.Add(fileTexture);
        }

        return textureList.ToArray();
    }

    /// <summary>
    /// The .png files in the save folder, used both as thumbnails and to filter the save list.
    /// </summary>
    static public FileInfo[] GetSaveGameScreenShotsFileInfos()
    {
        if (sInstance == null)
            new SaveGameManager();

        DirectoryInfo dir = new DirectoryInfo(sInstance.mDataPath);
        return dir.GetFiles("*.png");
    }

}
