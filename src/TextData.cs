/*
 * Loads the text resource "text/" plus the given language code and returns its lines split on
 * '\n'; a missing resource logs the path and returns an empty array.
 */
using UnityEngine;
using System.IO;

public class TextData
{
	public string mPath = "text/";

	public TextData( string language)
	{
		mPath += language;
	}
	
	public string[] ReadAll()
	{
		TextAsset subText = Resources.Load( mPath ) as TextAsset;
		
		if( subText != null )
		{
	        return subText.text.Split('\n');
		}

        Debug.Log("File " + mPath + " doesn't exist");
		return new string[0];
	}
}
