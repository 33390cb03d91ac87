/*
 * Writes the current game as an encrypted .xml save plus a .png thumbnail. WriteSaveGame first
 * records the save in the meta.dat list through SaveGameManager. It then builds the XML in memory
 * from the character, level, music, camera, inventory, variables and the manager's state table,
 * and takes or reuses a screenshot. Finally it encrypts the XML text with StringEncryption, using
 * a key and IV derived from the built-in password and salt exactly as SaveGameReader derives them.
 * Any exception is logged and makes it return false.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using System.Security.Cryptography;

public class SaveGameWriter
{
	/// <summary>
	/// Thumbnail size in pixels, passed to ScreenShot; SaveGameManager also uses it as the square
	/// size that larger loaded thumbnails are scaled to.
	/// </summary>
	public const int kScreenshotHeight = 128;
	public const string kDateFormat = "yyyy-MM-dd HH:mm";

    /// <summary>
    /// These bytes must equal SaveGameReader's salt and password so both sides derive the same key
    /// and IV.
    /// </summary>
    private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private static readonly byte[] kPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

	public static bool WriteSaveGame(string path, string name)
	{
		// path is joined directly to the name, so it must already end with a separator.
		string xmlfilename = path + name+".xml";
		string thumbnailfilename = path + name+".png";

		UnityEngine.Texture2D lastScreen = null;
		
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.NewLineOnAttributes = true;
		settings.Encoding = Encoding.ASCII;

        // The list entry is written before the save file and uses local time, while the file's
        // Date element holds UTC seconds.
        SaveGameManager.WriteSavegameListAdd(new SavedGameButton.SaveGameButtonInfo(GameData.GetMondayNumber(), name, DateTime.Now));

        StringBuilder sb = new StringBuilder();

		try
		{	
			using(XmlWriter xmlWriter = XmlWriter.Create(sb, settings))
			{
                xmlWriter.WriteStartDocument();

                xmlWriter.WriteStartElement("SaveGame");
                xmlWriter.WriteElementString("Date", SaveGameManager.GetCurrentTimeStamp());
                xmlWriter.WriteElementString("CharacterPosition", GetVector3String(CharacterController2D.GetCharacter().transform.position));
                xmlWriter.WriteElementString("Monday", GameData.GetMondayNumber().ToString());
                xmlWriter.WriteElementString("Level", UnityEngine.Application.loadedLevelName);

                // Track is written only while a clip is assigned; without it, the reader leaves
                // the track fields unset.
                if (SoundSystem.GetInstance().GetComponent<UnityEngine.AudioSource>().clip != null)
                {
                    xmlWriter.WriteElementString("Track", SoundSystem.GetInstance().GetComponent<UnityEngine.AudioSource>().clip.name + ";" + SoundSystem.GetInstance().GetComponent<UnityEngine.AudioSource>().time);
                }
                xmlWriter.WriteElementString("CamPos", GetVector3String(Camera2D.sInstance.transform.position));

				xmlWriter.WriteElementString("Inventory", GameData.GetInstance().GetCarriedObjectsString());
                xmlWriter.WriteElementString("Variables", GameData.GetVariablesString());

                xmlWriter.WriteStartElement("States");
                // Each state becomes <State name="key">value</State>, in the dictionary's
                // enumeration order.
                WriteStates(xmlWriter);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndDocument();
			
				xmlWriter.Close();

                UnityEngine.Debug.Log("Longitud de save: " + name.Length);
                if (name.Length == 17) //-- 17 Characters mean we are saving a store state
                {
                    UnityEngine.Debug.Log("AUTOGUARDADO TIENDA");
                    ScreenShot.TakeScreenShot(thumbnailfilename, kScreenshotHeight);
                }
                else
                {
                    //grab last screen for thumbnail. DONT USE ANYTHING ELSE!
                    lastScreen = MenuController.GetInstance().GetLastScreen();

                    if (lastScreen == null) //take new screen
                    {
                        ScreenShot.TakeScreenShot(thumbnailfilename, kScreenshotHeight);
                    }
                    else //use old screen
                    {
                        // The copy, not the menu's own last-screen texture, is what gets handed to
                        // SaveScreenShot.
                        UnityEngine.Texture2D copy = new UnityEngine.Texture2D(lastScreen.width, lastScreen.height);
                        copy.SetPixels(lastScreen.GetPixels());
                        copy.Apply();
                        ScreenShot.SaveScreenShot(thumbnailfilename, copy, kScreenshotHeight);
                    }
                }
			}

            using (RijndaelManaged rij = new RijndaelManaged())
            {
                char[] password = new char[kPassword.Length];
                for (int i = 0; i < password.Length; i++)
                    password[i] = (char)kPassword[i];

                string stringPassword = new string(password);

                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(stringPassword, SALT);
                // The same derivation as the reader: the first 32 derived bytes are the key and
                // the following 16 the IV.
                rij.Key = key.GetBytes(32);
                rij.IV = key.GetBytes(16);

                //Do synchronously, streaming is overkill for our usage.                //Final ciphertext in byte[] to write
                File.WriteAllBytes(xmlfilename, StringEncryption.EncryptStringToBytes(sb.ToString(), rij.Key, rij.IV));
            }
		}
		catch(Exception e)
		{
			// Files written before the exception, such as the thumbnail, are left in place.
			UnityEngine.Debug.Log(e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Emits one State element per dictionary entry. WriteString escapes markup characters in
	/// values, and ReadStates reads the key back as the element's first attribute.
	/// </summary>
	protected static void WriteStates(XmlWriter xmlWriter)
	{
		Dictionary<string, string> states = SaveGameManager.GetDictonary();
		foreach (KeyValuePair<string, string> kv in states)
		{
			xmlWriter.WriteStartElement("State");
			xmlWriter.WriteAttributeString("name", kv.Key);
			xmlWriter.WriteString(kv.Value);
			xmlWriter.WriteEndElement();
		}
	}

	public static string GetVector3String(UnityEngine.Vector3 vector)
	{
		// Space-separated components in the current culture's number format, read back by
		// SaveGameReader.ParseVector3.
		return vector.x + " " + vector.y + " " + vector.z;
	}

	public static string GetVector2String(UnityEngine.Vector2 vector)
	{
		return vector.x + " " + vector.y;
	}

}
