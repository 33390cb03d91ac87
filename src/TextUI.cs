using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Subtitles and floating texts, drawn over the scene at the speaker's position. It lives on the
/// SecondaryCamera; GetInstance makes one when the scene has none. Each shown text gets an id that
/// later hides it. With the configuration key kSubtitlesConfigDeactivate set, phrases are not shown
/// (their time is still returned).
/// </summary>
public class TextUI : MonoBehaviour
{
	public const string kSubtitlesConfigDeactivate = "SubtitlesDeactivate";

	/// <summary>
	/// Reading time of a text: kSecondsPerCharacter for each character, at least kMinShowTime.
	/// </summary>
	public const float kMinShowTime = 1.5f;
	public const float kSecondsPerCharacter = 0.07f;

	public const float kTextWidth = 500.0f;
	public const float kTextHeight = 80.0f;

	public static TextUI sInstance = null;

	public class Text
	{
		public int mID;
		public string mText;
		public Vector3 mPosition;
		public Color mColor;
		public bool mVisible;
	}

	protected List<Text> mpTexts = new List<Text>();
	protected int mpNextID = 0;
	protected int mpHoverTextID = -1;

	void Awake()
	{
		sInstance = this;
	}

	public static TextUI GetInstance()
	{
		if( sInstance == null )
		{
			TextUI textUI = (TextUI)FindObjectOfType( typeof( TextUI ) );
			if( textUI == null )
			{
				GameObject host = SecondaryCamera.sInstance != null ? SecondaryCamera.sInstance.gameObject : new GameObject( "TextUI" );
				textUI = host.AddComponent<TextUI>();
			}

			textUI.Startup();
		}

		return sInstance;
	}

	public void Startup()
	{
		sInstance = this;
		mpTexts.Clear();
		mpHoverTextID = -1;
	}

	public static float GetReadingTime( string text )
	{
		return Mathf.Max( kMinShowTime, text.Length * kSecondsPerCharacter );
	}

	/// <summary>
	/// Shows text at a world position and returns its reading time. id receives the text's id; an
	/// id of a text still held is reused, its text replaced.
	/// </summary>
	public float ShowPhrase( string text, Vector3 position, ref int id, Color color )
	{
		float seconds = GetReadingTime( text );
		if( GameConfiguration.GetBool( kSubtitlesConfigDeactivate ) )
		{
			id = -1;
			return seconds;
		}

		Text entry = Find( id );
		if( entry == null )
		{
			entry = new Text();
			entry.mID = mpNextID++;
			mpTexts.Add( entry );
		}

		entry.mText = text;
		entry.mPosition = position;
		entry.mColor = color;
		entry.mVisible = true;
		id = entry.mID;
		return seconds;
	}

	/// <summary>
	/// Shows or hides one text; with remove a hidden text is dropped and its id is no longer valid.
	/// Texts appear and go at once, so immediate changes nothing.
	/// </summary>
	public void SetStatusSingle( bool status, int id, bool immediate, bool remove = false )
	{
		Text entry = Find( id );
		if( entry == null )
		{
			return;
		}

		if( !status && remove )
		{
			mpTexts.Remove( entry );
			return;
		}

		entry.mVisible = status;
	}

	/// <summary>
	/// Hiding drops every text; showing shows again the ones held.
	/// </summary>
	public void SetStatus( bool status, bool immediate )
	{
		if( !status )
		{
			mpTexts.Clear();
			return;
		}

		for( int i = 0; i < mpTexts.Count; i++ )
		{
			mpTexts[ i ].mVisible = true;
		}
	}

	public void HideHoverText()
	{
		SetStatusSingle( false, mpHoverTextID, true, true );
		mpHoverTextID = -1;
	}

	/// <summary>
	/// True while a text is on screen.
	/// </summary>
	public static bool GetStatus()
	{
		if( sInstance == null )
		{
			return false;
		}

		for( int i = 0; i < sInstance.mpTexts.Count; i++ )
		{
			if( sInstance.mpTexts[ i ].mVisible )
			{
				return true;
			}
		}

		return false;
	}

	public static void Reset()
	{
		if( sInstance == null )
		{
			return;
		}

		sInstance.mpTexts.Clear();
		sInstance.mpHoverTextID = -1;
	}

	protected Text Find( int id )
	{
		if( id < 0 )
		{
			return null;
		}

		for( int i = 0; i < mpTexts.Count; i++ )
		{
			if( mpTexts[ i ].mID == id )
			{
				return mpTexts[ i ];
			}
		}

		return null;
	}

	void OnGUI()
	{
		Camera camera = Camera.main;
		if( camera == null )
		{
			return;
		}

		for( int i = 0; i < mpTexts.Count; i++ )
		{
			if( !mpTexts[ i ].mVisible )
			{
				continue;
			}

			// GUI rows grow downwards, screen points upwards.
			Vector3 screen = camera.WorldToScreenPoint( mpTexts[ i ].mPosition );
			Rect rect = new Rect( screen.x - kTextWidth * 0.5f, Screen.height - screen.y - kTextHeight, kTextWidth, kTextHeight );
			GUI.color = mpTexts[ i ].mColor;
			GUI.Label( rect, mpTexts[ i ].mText );
		}

		GUI.color = Color.white;
	}
}
