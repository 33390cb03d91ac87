using System.Collections.Generic;

/// <summary>
/// Hover labels of zones and inventory objects. They are description phrases of the text data
/// (XMLTextReader, monday 9 files); Startup prepares the level's descriptions, Reload drops the
/// labels read so far after a language change.
/// </summary>
public static class HoverTextReader
{
	private static Dictionary<int, string> sPhrases = new Dictionary<int, string>();

	public static void Startup( int level )
	{
		sPhrases.Clear();
		XMLTextReader.GetDescriptionsReader( level );
	}

	public static void Reload()
	{
		sPhrases.Clear();
	}

	public static string GetHoverPhrase( int id )
	{
		string text;
		if( !sPhrases.TryGetValue( id, out text ) )
		{
			text = XMLTextReader.GetPhrase( id ).mText;
			sPhrases[ id ] = text;
		}

		return text;
	}
}
