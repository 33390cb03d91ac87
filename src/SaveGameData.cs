using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One save as SaveGameReader decodes it. Elements missing from the file keep these defaults, so
/// the strings start empty rather than null.
/// </summary>
public class SaveGameData
{
	public double mDate = 0.0;
	public int mMonday = 0;
	public string mLevel = string.Empty;
	public string mInventory = string.Empty;
	public string mVariables = string.Empty;
	public string mTrackInfo = string.Empty;
	public float mTrackTime = 0.0f;
	public Vector3 mCharacterPosition = Vector3.zero;
	public Vector2 mCamPosition = Vector2.zero;
	public List<KeyValuePair<string, string>> mStateValues = new List<KeyValuePair<string, string>>();
}
