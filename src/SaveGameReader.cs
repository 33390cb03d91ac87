/*
 * Turns a save back into a SaveGameData. ReadSaveGame decrypts an .xml file with a Rijndael key
 * and IV derived from the built-in password and salt, while ReadSaveGameFromString starts from
 * plain XML. Both walk the XML element by element, copy the text of known elements into the
 * result, and hand the States element to ReadStates, which collects name/value pairs until the end
 * tag. Any exception, whether from decryption, malformed XML or a failed number parse, is
 * swallowed. Only a missing file or a failure before parsing yields null; a later failure returns
 * the fields read so far.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using System.Security.Cryptography;

public class SaveGameReader
{
    public const string kDateFormat = "yyyy-MM-dd HH:mm";

    /// <summary>
    /// These bytes must equal SaveGameWriter's copies byte for byte; otherwise the derived key
    /// differs and decryption fails.
    /// </summary>
    private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private static readonly byte[] kPassword = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


    public static SaveGameData ReadSaveGame(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        SaveGameData result = null;

        try
        {
            //Read
            byte[] textData = File.ReadAllBytes(path);

            //Decrypt
            string plaintext = null;

            using (RijndaelManaged rij = new RijndaelManaged())
            {
                // Each byte becomes one char with the same code point, which gives the password
                // string used for key derivation.
                char[] password = new char[kPassword.Length];
                for (int i = 0; i < password.Length; i++)
                    password[i] = (char)kPassword[i];

                string stringPassword = new string(password);

                // PBKDF2 with the library's default 1000 iterations. The first 32 bytes become the
                // key and the next 16 the IV, the same sequence the writer uses.
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(stringPassword, SALT);
                rij.Key = key.GetBytes(32);
                rij.IV = key.GetBytes(16);
                ICryptoTransform decryptor = rij.CreateDecryptor(rij.Key, rij.IV);

                using (MemoryStream msDecrypt = new MemoryStream(textData))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // StreamReader decodes the text as UTF-8 unless a byte-order mark says
                            // otherwise, matching StringEncryption's StreamWriter.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            //Parse
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(plaintext)))
            {
                result = new SaveGameData();

                // Only start tags are acted on. After a value is read, the loop continues from its
                // text node, so text and end tags are passed over by the NodeType check.
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType != XmlNodeType.Element)
                        continue;

                    if (xmlReader.LocalName == "Date")
                    {
                        // Read moves onto the text node inside the element, and MoveToContent
                        // skips any whitespace. CamPos, Variables and States check IsEmptyElement
                        // first because an empty element has no text node to step into.
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        // A Date that does not parse as a number leaves mDate at 0, since TryParse
                        // writes 0 on failure.
                        if (Double.TryParse(xmlReader.Value, out result.mDate))
                        {
                            result.mDate = Double.Parse(xmlReader.Value);
                        }
                    }
                    else if (xmlReader.LocalName == "CharacterPosition")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        // Expects three space-separated floats, as written by GetVector3String.
                        result.mCharacterPosition = ParseVector3(xmlReader.Value);
                    }
                    else if (xmlReader.LocalName == "Monday") //-- Monday
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        // A non-integer here throws, which ends parsing with only the fields read
                        // so far.
                        result.mMonday = Int32.Parse(xmlReader.Value);
                    }
                    else if (xmlReader.LocalName == "Level")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mLevel = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName == "Inventory")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mInventory = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName == "Track")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        // Track holds "clipName;seconds", so "theme;12.5" gives mTrackInfo "theme"
                        // and mTrackTime 12.5. A value without ';' throws on vals[1].
                        string[] vals = xmlReader.Value.Split(';');
                        result.mTrackInfo = vals[0];
                        result.mTrackTime = float.Parse(vals[1]);
                    }
                    else if (xmlReader.LocalName == "CamPos")
                    {
                        if (!xmlReader.IsEmptyElement) //-- It can be empty
                        {
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            // The writer stores three coordinates here; ParseVector2 uses only the
                            // first two.
                            result.mCamPosition = ParseVector2(xmlReader.Value);
                        }
                    }
                    else if (xmlReader.LocalName == "Variables")
                    {
                        if (!xmlReader.IsEmptyElement) //-- It can be empty
                        {
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            result.mVariables = xmlReader.Value;
                        }
                    }
                    else if (xmlReader.LocalName == "States" && !xmlReader.IsEmptyElement) //-- It can be empty
                    {
                        // ReadStates consumes everything up to </States>, so the outer loop
                        // resumes after it.
                        ReadStates(xmlReader, result.mStateValues);
                    }
                }
                xmlReader.Close();
            }
            
		}
		catch (Exception)
		{
		}
		return result;
    }

    /// <summary>
    /// Parses plain XML text the same way, with no decryption step. A null string makes
    /// StringReader throw, which is caught and yields null.
    /// </summary>
    public static SaveGameData ReadSaveGameFromString(string data)
    {
        SaveGameData result = null;
        
        try
        {
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(data)))
            {
                result = new SaveGameData();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType != XmlNodeType.Element)
                        continue;

                    if (xmlReader.LocalName == "Date")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        if (Double.TryParse(xmlReader.Value, out result.mDate))
                        {
                            result.mDate = Double.Parse(xmlReader.Value);
                        }
                    }
                    else if (xmlReader.LocalName == "CharacterPosition")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mCharacterPosition = ParseVector3(xmlReader.Value);
                    }
                    else if (xmlReader.LocalName == "Monday") //-- Monday
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mMonday = Int32.Parse(xmlReader.Value);
                    }
                    else if (xmlReader.LocalName == "Level")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mLevel = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName == "Inventory")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        result.mInventory = xmlReader.Value;
                    }
                    else if (xmlReader.LocalName == "Track")
                    {
                        xmlReader.Read();
                        xmlReader.MoveToContent();
                        string[] vals = xmlReader.Value.Split(';');
                        result.mTrackInfo = vals[0];
                        result.mTrackTime = float.Parse(vals[1]);
                    }
                    else if (xmlReader.LocalName == "CamPos")
                    {
                        if (!xmlReader.IsEmptyElement) //-- It can be empty
                        {
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            result.mCamPosition = ParseVector2(xmlReader.Value);
                        }
                    }
                    else if (xmlReader.LocalName == "Variables")
                    {
                        if (!xmlReader.IsEmptyElement) //-- It can be empty
                        {
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            result.mVariables = xmlReader.Value;
                        }
                    }
                    else if (xmlReader.LocalName == "States" && !xmlReader.IsEmptyElement) //-- It can be empty
                    {
                        ReadStates(xmlReader, result.mStateValues);
                    }
                }
                xmlReader.Close();
            }
        }
        catch (Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// Collects each element under States that has attributes, in document order, as a pair of
    /// first attribute and text. Elements without attributes are skipped, an empty element gives an
    /// empty value, and the loop ends at &lt;/States&gt;.
    /// </summary>
    protected static void ReadStates(XmlReader xmlReader, List<KeyValuePair<string, string>> stateValues)
    {
        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (!xmlReader.HasAttributes)
                    continue;

                // The first attribute is used as the key; WriteStates writes "name" as the only
                // attribute.
                string name = xmlReader.GetAttribute(0);

                if (xmlReader.IsEmptyElement)
                {
                    stateValues.Add(new KeyValuePair<string, string>(name, string.Empty));
                }
                else
                {
                    xmlReader.Read();
                    xmlReader.MoveToContent();
                    stateValues.Add(new KeyValuePair<string, string>(name, xmlReader.Value));
                }
            }
            else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == "States")
            {
                return;
            }
        }
    }

    protected static Vector3 ParseVector3(string vector3)
    {
        // Splits on single spaces. A missing part throws, extra parts are ignored, and float.Parse
        // uses the current culture.
        string[] values = vector3.Split (' ');
        return new Vector3 (float.Parse (values [0]), float.Parse (values [1]), float.Parse (values [2]));
    }

    protected static Vector2 ParseVector2(string vector2)
    {
        string[] values = vector2.Split (' ');
        return new Vector2 (float.Parse (values [0]), float.Parse (values [1]));
    }
}
