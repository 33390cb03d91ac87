using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The event database of the current level, read from Resources/events/&lt;level&gt; (a TextAsset,
/// .xml), and the inventory events, read from Resources/events/inventory. A missing file means no
/// events: GetEvent then returns null.
///
/// File format:
///   &lt;events&gt;
///     &lt;event id="701401" modes="NORMAL LOOK TALK USE DROP" drop="3"&gt;
///       &lt;if set="VariableName"/&gt;         the game variable must be set (GameData.IsSetVariable)
///       &lt;if unset="VariableName"/&gt;       the game variable must not be set
///       ...actions...
///     &lt;/event&gt;
///   &lt;/events&gt;
/// modes lists the verbs the event answers (default NORMAL). drop (default -1, any) is the
/// inventory index of the object a DROP event takes. Each action directly inside an event starts a
/// simultaneous branch; the actions inside an action follow it (several of them run side by side).
/// Actions:
///   &lt;anim object="SceneObject" method="Handler" params="a|b"/&gt;   MultiplexedAnimation: sends
///        Handler(MessageParameters) to the scene object and goes on when the handler calls back
///   &lt;phrase id="3354399" code="" skip="true" wait="true" foreground="false"
///           toCharacter="true" newSpeaker="true"/&gt;                DialogAction: a line said
///   &lt;character mode="SWITCH_TO_TALK" wait="0.1"/&gt;                 toggles the talking puppet
///   &lt;character mode="INVENTORY" object="140" carry="true"/&gt;       carries (or drops) an object
///   &lt;character animation="gancho"/&gt;                                plays a character clip
///   &lt;input lock="true"/&gt;                                           blocks (false: frees) input
///   &lt;variable set="Name"/&gt;  &lt;variable unset="Name"/&gt;                 game variables
///   &lt;level name="episode4shop" door="false"/&gt;                     LevelAction: changes level
///   &lt;dialog id="125900"/&gt;                                           opens a dialogue tree
///   &lt;drop id="manguera"/&gt;                                          DropAction: starts the drop
///        mode of the DropModeController with that id and goes on when it ends
/// </summary>
public class Persistence
{
	public const string kEventsPath = "events/";
	public const string kInventoryEventsFile = "inventory";

	protected static Persistence sInstance = null;

	public string mLevel;

	protected string mvScene;
	protected Dictionary<int, IEvent> mvEvents = new Dictionary<int, IEvent>();
	protected Dictionary<int, IEvent> mvInventoryEvents = null;

	public Persistence( string level )
	{
		mLevel = level;
		mvScene = Application.loadedLevelName;
	}

	/// <summary>
	/// A new level gets a new database; with readAll its events and the inventory events are read
	/// at once.
	/// </summary>
	public static Persistence GetInstance( string level, bool readAll )
	{
		if( sInstance == null || sInstance.mLevel != level )
		{
			sInstance = new Persistence( level );
			if( readAll )
			{
				sInstance.ReadAll();
				sInstance.ReadInventoryEvents();
			}
		}

		return sInstance;
	}

	public static void ClearInstance()
	{
		sInstance = null;
	}

	/// <summary>
	/// The database of the scene now loaded, read when the scene changed since it was made.
	/// </summary>
	protected static Persistence GetCurrent()
	{
		if( sInstance == null || sInstance.mvScene != Application.loadedLevelName )
		{
			sInstance = null;
			GetInstance( Application.loadedLevelName, true );
		}

		return sInstance;
	}

	public static IEvent GetEvent( int id )
	{
		IEvent evt = null;
		GetCurrent().mvEvents.TryGetValue( id, out evt );
		return evt;
	}

	public static IEvent GetInventoryEvent( int id )
	{
		Persistence persistence = GetCurrent();
		if( persistence.mvInventoryEvents == null )
		{
			persistence.ReadInventoryEvents();
		}

		IEvent evt = null;
		persistence.mvInventoryEvents.TryGetValue( id, out evt );
		return evt;
	}

	public void ReadAll()
	{
		mvEvents = ReadFile( kEventsPath + mLevel );
	}

	public void ReadInventoryEvents()
	{
		mvInventoryEvents = ReadFile( kEventsPath + kInventoryEventsFile );
	}

	//--------------------------------------------------------------------------

	protected static Dictionary<int, IEvent> ReadFile( string path )
	{
		Dictionary<int, IEvent> events = new Dictionary<int, IEvent>();
		TextAsset asset = Resources.Load( path ) as TextAsset;
		if( asset == null )
		{
			return events;
		}

		XmlDocument document = new XmlDocument();
		document.LoadXml( asset.text );
		foreach( XmlNode node in document.DocumentElement.ChildNodes )
		{
			if( node.NodeType == XmlNodeType.Element && node.Name == "event" )
			{
				IEvent evt = ReadEvent( (XmlElement)node );
				events[ evt.mID ] = evt;
			}
		}

		return events;
	}

	protected static IEvent ReadEvent( XmlElement element )
	{
		IEvent evt = new IEvent( int.Parse( element.GetAttribute( "id" ), CultureInfo.InvariantCulture ) );

		if( element.HasAttribute( "modes" ) )
		{
			evt.mModes = 0;
			string[] modes = element.GetAttribute( "modes" ).Split( new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < modes.Length; i++ )
			{
				evt.mModes |= (int)System.Enum.Parse( typeof( IEvent.EventMode ), modes[ i ].Trim().ToUpper() );
			}
		}

		evt.mDropObject = GetInt( element, "drop", -1 );

		List<string> set = new List<string>();
		List<string> unset = new List<string>();
		List<IAction> actions = new List<IAction>();
		foreach( XmlNode node in element.ChildNodes )
		{
			if( node.NodeType != XmlNodeType.Element )
			{
				continue;
			}

			XmlElement child = (XmlElement)node;
			if( child.Name == "if" )
			{
				if( child.HasAttribute( "set" ) )
				{
					set.Add( child.GetAttribute( "set" ) );
				}

				if( child.HasAttribute( "unset" ) )
				{
					unset.Add( child.GetAttribute( "unset" ) );
				}
			}
			else
			{
				actions.Add( ReadAction( child, evt ) );
			}
		}

		evt.mSetVariables = set.ToArray();
		evt.mUnsetVariables = unset.ToArray();
		evt.mSimultaneousActions = actions.ToArray();
		return evt;
	}

	protected static IAction ReadAction( XmlElement element, IEvent evt )
	{
		IAction action = null;
		switch( element.Name )
		{
		case "anim":
			string[] parameters = element.HasAttribute( "params" ) ? element.GetAttribute( "params" ).Split( '|' ) : new string[0];
			action = new MultiplexedAnimation( element.GetAttribute( "object" ), element.GetAttribute( "method" ), parameters );
			break;

		case "phrase":
			DialogAction dialog = new DialogAction( long.Parse( element.GetAttribute( "id" ), CultureInfo.InvariantCulture ),
			                                        element.GetAttribute( "code" ),
			                                        GetBool( element, "skip", true ),
			                                        GetBool( element, "wait", true ) );
			dialog.mMode = GetBool( element, "foreground", false ) ? DialogAction.Mode.FOREGROUND_PHRASE : DialogAction.Mode.NORMAL;
			dialog.mSendAudioToCharacter = GetBool( element, "toCharacter", true );
			dialog.mRaiseAsNewSpeaker = GetBool( element, "newSpeaker", true );
			action = dialog;
			break;

		case "character":
			CharacterAction character = null;
			if( element.HasAttribute( "animation" ) )
			{
				character = new CharacterAction( element.GetAttribute( "animation" ) );
			}
			else
			{
				character = new CharacterAction( (CharacterAction.Mode)System.Enum.Parse( typeof( CharacterAction.Mode ), element.GetAttribute( "mode" ).ToUpper() ) );
			}
			character.mBoolean = GetBool( element, "carry", false );
			character.mObjectID = GetInt( element, "object", -1 );
			character.mEndWaitSeconds = GetFloat( element, "wait", 0.0f );
			action = character;
			break;

		case "input":
			action = new InputAction( GetBool( element, "lock", true ) );
			break;

		case "variable":
			if( element.HasAttribute( "set" ) )
			{
				action = new VariableAction( element.GetAttribute( "set" ), true );
			}
			else
			{
				action = new VariableAction( element.GetAttribute( "unset" ), false );
			}
			break;

		case "level":
			action = new LevelAction( element.GetAttribute( "name" ), GetBool( element, "door", false ) );
			break;

		case "dialog":
			action = new DialogTreeAction( GetInt( element, "id", -1 ) );
			break;

		case "drop":
			action = new DropAction( element.GetAttribute( "id" ) );
			break;

		default:
			throw new System.FormatException( "Unknown event action <" + element.Name + ">" );
		}

		action.mEvent = evt;

		// Followers stay null when there are none; callers test mNextActions for null.
		List<IAction> next = new List<IAction>();
		foreach( XmlNode node in element.ChildNodes )
		{
			if( node.NodeType == XmlNodeType.Element )
			{
				next.Add( ReadAction( (XmlElement)node, evt ) );
			}
		}

		if( next.Count > 0 )
		{
			action.mNextActions = next.ToArray();
		}

		return action;
	}

	protected static bool GetBool( XmlElement element, string name, bool defaultValue )
	{
		if( !element.HasAttribute( name ) )
		{
			return defaultValue;
		}

		return element.GetAttribute( name ).ToLower() == "true";
	}

	protected static int GetInt( XmlElement element, string name, int defaultValue )
	{
		if( !element.HasAttribute( name ) )
		{
			return defaultValue;
		}

		return int.Parse( element.GetAttribute( name ), CultureInfo.InvariantCulture );
	}

	protected static float GetFloat( XmlElement element, string name, float defaultValue )
	{
		if( !element.HasAttribute( name ) )
		{
			return defaultValue;
		}

		return float.Parse( element.GetAttribute( name ), CultureInfo.InvariantCulture );
	}
}
