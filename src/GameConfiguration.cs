using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The options file: config.txt in the data folder, one "key=value" line per option. It is read
/// once, when the instance is created; changes stay in memory until WriteConfig saves them all.
/// Booleans are stored as "1"/"0", so SetInt(key, 1) also reads back as GetBool(key) == true.
/// Numbers are written and parsed in the invariant culture.
/// </summary>
public class GameConfiguration
{
	public const string kFileName = "config.txt";

	public static GameConfiguration sInstance = null;

	protected Dictionary<string, string> mValues;

	public GameConfiguration()
	{
		mValues = new Dictionary<string, string>();
		ReadConfig();
	}

	public static GameConfiguration GetInstance()
	{
		if (sInstance == null)
		{
			sInstance = new GameConfiguration();
		}
		return sInstance;
	}

	protected static string GetConfigPath()
	{
		return Application.persistentDataPath + "/" + kFileName;
	}

	/// <summary>
	/// A missing file leaves the options empty. Lines without '=' are skipped; the key ends at the
	/// first '=', so values may contain it.
	/// </summary>
	protected void ReadConfig()
	{
		string path = GetConfigPath();
		if (!File.Exists(path))
		{
			return;
		}

		string[] lines = File.ReadAllLines(path);
		for (int i = 0; i < lines.Length; i++)
		{
			int separator = lines[i].IndexOf('=');
			if (separator <= 0)
			{
				continue;
			}
			mValues[lines[i].Substring(0, separator)] = lines[i].Substring(separator + 1);
		}
	}

	public static void WriteConfig()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> kv in GetInstance().mValues)
		{
			lines.Add(kv.Key + "=" + kv.Value);
		}
		File.WriteAllLines(GetConfigPath(), lines.ToArray());
	}

	public static bool Contains(string key)
	{
		return GetInstance().mValues.ContainsKey(key);
	}

	/// <summary>
	/// A missing key is false.
	/// </summary>
	public static bool GetBool(string key)
	{
		string value;
		if (!GetInstance().mValues.TryGetValue(key, out value))
		{
			return false;
		}
		return value == "1";
	}

	public static float GetFloat(string key, float defaultValue)
	{
		string value;
		if (!GetInstance().mValues.TryGetValue(key, out value))
		{
			return defaultValue;
		}
		return float.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A missing key is an empty string.
	/// </summary>
	public static string GetString(string key)
	{
		string value;
		if (!GetInstance().mValues.TryGetValue(key, out value))
		{
			return string.Empty;
		}
		return value;
	}

	public static void SetBool(string key, bool value)
	{
		GetInstance().mValues[key] = value ? "1" : "0";
	}

	public static void SetInt(string key, int value)
	{
		GetInstance().mValues[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void SetFloat(string key, float value)
	{
		GetInstance().mValues[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}

	public static void SetString(string key, string value)
	{
		GetInstance().mValues[key] = value;
	}
}
