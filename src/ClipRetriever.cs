using UnityEngine;

/// <summary>
/// Finds the voice clip of a phrase code in Resources/Audio/&lt;audio language&gt;/: a section of a
/// merged file listed in that folder's index (merged file n is the clip "n"), else a clip named
/// after the code, else null.
/// </summary>
public static class ClipRetriever
{
	public const string kAudioPath = "Audio/";
	public const string kIndexName = "index";

	private static string sIndexLanguage = null;
	private static bool sHasIndex = false;

	public static AudioClipInterface GetAudioClip( string code )
	{
		if( string.IsNullOrEmpty( code ) )
		{
			return null;
		}

		string folder = kAudioPath + LanguageManager.SGetAudioLanguageString() + "/";

		if( HasIndex() )
		{
			AudioSplitInfo.AudioTimeInfo info = AudioSplitInfo.GetClipInfo( code );
			if( info.length > 0.0f )
			{
				AudioClip merged = Resources.Load( folder + info.mergedAudioIndex, typeof( AudioClip ) ) as AudioClip;
				if( merged != null )
				{
					return new SplitAudioClip( info, merged );
				}
			}
		}

		AudioClip clip = Resources.Load( folder + code, typeof( AudioClip ) ) as AudioClip;
		if( clip != null )
		{
			return new IndividualAudioClip( clip );
		}

		return null;
	}

	/// <summary>
	/// Whether the current audio language ships a merged-file index (AudioSplitInfo cannot read a
	/// missing one).
	/// </summary>
	private static bool HasIndex()
	{
		string language = LanguageManager.SGetAudioLanguageString();
		if( sIndexLanguage != language )
		{
			sIndexLanguage = language;
			sHasIndex = Resources.Load( kAudioPath + language + "/" + kIndexName, typeof( TextAsset ) ) != null;
		}

		return sHasIndex;
	}
}
