using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// A dialogue tree, read from Resources/dialogs/&lt;id&gt; (a TextAsset, .xml):
///   &lt;dialog&gt;
///     &lt;option phrase="71259001" event="7011259"/&gt;
///     &lt;option phrase="71259002" active="false"/&gt;
///   &lt;/dialog&gt;
/// Options are numbered from 0 in file order (their absolute index). phrase is the text of the
/// option (XMLTextReader id), active (default true) whether it is offered, event (optional) the
/// level event run when it is chosen. Which options are active and which were chosen is kept in
/// the saved game.
/// </summary>
public class Dialog
{
	public const string kDialogsPath = "dialogs/";

	public class Option
	{
		public long mPhraseID;
		public bool mActive = true;
		public int mEventID = -1;
	}

	public int mID;
	public Option[] mOptions = new Option[0];

	protected int[] mvShown = new int[0];

	public Dialog( int id )
	{
		mID = id;
	}

	/// <summary>
	/// Null when the tree has no file.
	/// </summary>
	public static Dialog Load( int id )
	{
		TextAsset asset = Resources.Load( kDialogsPath + id ) as TextAsset;
		if( asset == null )
		{
			return null;
		}

		XmlDocument document = new XmlDocument();
		document.LoadXml( asset.text );

		List<Option> options = new List<Option>();
		foreach( XmlNode node in document.DocumentElement.ChildNodes )
		{
			if( node.NodeType != XmlNodeType.Element || node.Name != "option" )
			{
				continue;
			}

			XmlElement element = (XmlElement)node;
			Option option = new Option();
			option.mPhraseID = long.Parse( element.GetAttribute( "phrase" ), CultureInfo.InvariantCulture );
			if( element.HasAttribute( "active" ) )
			{
				option.mActive = element.GetAttribute( "active" ).ToLower() == "true";
			}
			if( element.HasAttribute( "event" ) )
			{
				option.mEventID = int.Parse( element.GetAttribute( "event" ), CultureInfo.InvariantCulture );
			}
			options.Add( option );
		}

		Dialog dialog = new Dialog( id );
		dialog.mOptions = options.ToArray();
		return dialog;
	}

	public static string GetActiveKey( int dialogID, int option )
	{
		return "DLG_" + dialogID + "_" + option;
	}

	public static string GetChosenKey( int dialogID, int option )
	{
		return "DLGC_" + dialogID + "_" + option;
	}

	public bool IsActive( int option )
	{
		string key = GetActiveKey( mID, option );
		if( SaveGameManager.ContainsKey( key ) )
		{
			return SaveGameManager.GetBool( key );
		}

		return mOptions[ option ].mActive;
	}

	public bool IsChosen( int option )
	{
		return SaveGameManager.GetBool( GetChosenKey( mID, option ) );
	}

	public void SetChosen( int option )
	{
		SaveGameManager.SetBool( GetChosenKey( mID, option ), true );
	}

	/// <summary>
	/// True when every listed option (absolute indexes) has been chosen at least once.
	/// </summary>
	public bool AllChosen( int[] options )
	{
		for( int i = 0; i < options.Length; i++ )
		{
			if( !IsChosen( options[ i ] ) )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The absolute indexes of the options offered now; they become the ones last shown.
	/// </summary>
	public int[] GetActiveOptions()
	{
		List<int> shown = new List<int>();
		for( int i = 0; i < mOptions.Length; i++ )
		{
			if( IsActive( i ) )
			{
				shown.Add( i );
			}
		}

		mvShown = shown.ToArray();
		return mvShown;
	}

	/// <summary>
	/// The phrase of entry selected of the options last shown.
	/// </summary>
	public XMLTextReader.Phrase GetSelectedPhrase( int selected )
	{
		return XMLTextReader.GetPhrase( mOptions[ mvShown[ selected ] ].mPhraseID );
	}
}
