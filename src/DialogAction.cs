using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A line a character says: the subtitle through TextUI over the speaker, the voice through
/// ClipRetriever (on the speaker's puppet or audio source), and the speaker announced to the
/// SpeakingEntityListeners. The line lasts as long as its voice clip, or its reading time when
/// there is no clip, plus a short pause.
///
/// ShowPhrase arguments, after the phrase id:
///   showText               the subtitle is shown (false: the line is only heard)
///   sendAudioToCharacter   the voice goes to the speaker's puppet (mouth and face) rather than
///                          straight to its audio source
///   ref audioSource        receives the audio source the voice plays on (the one passed in is
///                          used when the speaker has none)
///   callback               called when the line ends
///   canSkip                a click ends the line early
///   lockInput              input is blocked (IAction.State.INPUT_BLOCKED) while the line lasts
///   raiseAsNewSpeaker      listeners are told this speaker starts (and later stops) talking
///   background             a background line: the voice plays on the audio source only
///   endWait                seconds added after the line before it ends
///   useEmotion             the speaker's face takes the phrase's emotion
/// It returns (x = TextUI text id or -1, y = seconds until the line ends).
/// </summary>
public class DialogAction : IAction
{
	public enum Mode
	{
		NORMAL,
		FOREGROUND_PHRASE
	}

	public delegate void PhraseDelegate();

	public const float kDefaultEndWait = 0.1f;

	/// <summary>
	/// Longest text shown in one piece by CutPhrases.
	/// </summary>
	public const int kMaxPhraseLength = 90;

	public long mPhraseID;
	public string mCode;
	public bool mCanSkip;
	public bool mWaitForEnd;
	public Mode mMode = Mode.NORMAL;
	public bool mRaiseAsNewSpeaker = true;
	public bool mSendAudioToCharacter = true;

	protected Line mvLine = null;
	protected float mvEndTime = 0.0f;

	/// <summary>
	/// With waitForEnd the action finishes when the line ends; without it the action finishes at
	/// once and the line goes on by itself.
	/// </summary>
	public DialogAction( long phraseID, string code, bool canSkip, bool waitForEnd )
	{
		mPhraseID = phraseID;
		mCode = code;
		mCanSkip = canSkip;
		mWaitForEnd = waitForEnd;
	}

	protected override void Run()
	{
		bool foreground = mMode == Mode.FOREGROUND_PHRASE;
		Line line = Line.Say( mPhraseID, mCode, true, mSendAudioToCharacter && !foreground, mRaiseAsNewSpeaker && !foreground, true, null );
		float seconds = line.mSeconds + kDefaultEndWait;

		if( !mWaitForEnd )
		{
			line.ScheduleEnd( seconds, mCanSkip );
			base.OnFinish();
			return;
		}

		mvLine = line;
		mvEndTime = Time.time + seconds;
		if( mCanSkip )
		{
			ActionManager.GetActionManager().RegisterSkippableAction( this );
		}

		if( GameData.sInstance == null )
		{
			OnFinish();
			return;
		}

		GameData.sInstance.RegisterDelayedActionEnd( this, seconds );
	}

	public override void OnFinish()
	{
		EndLine( false );
		base.OnFinish();
	}

	/// <summary>
	/// A skippable line ends at once; any other keeps waiting for the rest of its time.
	/// </summary>
	public override void OnAbort( SkipMode mode )
	{
		if( mvLine == null )
		{
			return;
		}

		if( mCanSkip )
		{
			EndLine( true );
			base.OnFinish();
			return;
		}

		GameData.sInstance.RegisterDelayedActionEnd( this, Mathf.Max( 0.0f, mvEndTime - Time.time ) );
	}

	protected void EndLine( bool stopVoice )
	{
		if( mvLine == null )
		{
			return;
		}

		Line line = mvLine;
		mvLine = null;
		ActionManager.GetActionManager().UnregisterSkippableAction( this );
		line.End( stopVoice );
	}

	//--------------------------------------------------------------------------

	public static Vector2 ShowPhrase( long phraseID, bool showText, bool sendAudioToCharacter, ref AudioSource audioSource,
	                                  PhraseDelegate callback = null, bool canSkip = false, bool lockInput = false,
	                                  bool raiseAsNewSpeaker = true, bool background = false, float endWait = kDefaultEndWait,
	                                  bool useEmotion = false )
	{
		Line line = Line.Say( phraseID, string.Empty, showText, sendAudioToCharacter && !background, raiseAsNewSpeaker, useEmotion, audioSource );
		audioSource = line.mAudioSource;
		line.mCallback = callback;

		if( lockInput )
		{
			InputManager.Push( IAction.State.INPUT_BLOCKED );
			line.mInputLocked = true;
		}

		float seconds = line.mSeconds + endWait;
		line.ScheduleEnd( seconds, canSkip );

		return new Vector2( line.mTextID, seconds );
	}

	/// <summary>
	/// A line said over everything else (the inventory's descriptions): skippable, voice on the
	/// speaker's audio source, no speaker announcement.
	/// </summary>
	public static void ShowForegroundPhrase( long phraseID, PhraseDelegate callback, bool lockInput = true )
	{
		AudioSource audioSource = null;
		ShowPhrase( phraseID, true, false, ref audioSource, callback, true, lockInput, false, false, kDefaultEndWait, true );
	}

	//--------------------------------------------------------------------------

	/// <summary>
	/// The speaker named in a phrase: a scripted-scene character of that name, the player character
	/// (by its GetName), or an NPC zone whose id contains the name. Null when none is found.
	/// </summary>
	public static CharacterInterface GetEntity( string name )
	{
		if( string.IsNullOrEmpty( name ) )
		{
			return null;
		}

		CharacterCinematicInterface cinematic = CharacterCinematicInterfaceManager.GetCharacter( name );
		if( cinematic != null && cinematic.gameObject.activeInHierarchy )
		{
			return cinematic;
		}

		if( CharacterController2D.sInstance != null && name.ToLower() == CharacterController2D.sInstance.GetName().ToLower() )
		{
			return CharacterController2D.sInstance;
		}

		if( IZonesManager.sInstance != null )
		{
			NPC npc = IZonesManager.sInstance.GetZone( name ) as NPC;
			if( npc != null )
			{
				return npc;
			}
		}

		return null;
	}

	public static Vector3 GetEntityPosition( string name )
	{
		CharacterInterface entity = GetEntity( name );
		if( entity == null )
		{
			return Vector3.zero;
		}

		return entity.GetTopPosition();
	}

	public static Color GetEntityColor( string name )
	{
		CharacterInterface entity = GetEntity( name );
		if( entity == null )
		{
			return Color.white;
		}

		return entity.GetTextColor();
	}

	public static AudioSource GetEntityAudioSource( string name )
	{
		CharacterInterface entity = GetEntity( name );
		if( entity == null )
		{
			return null;
		}

		return entity.GetAudioSource();
	}

	/// <summary>
	/// Zones whose id only contains a speaker's name count as that speaker only when they are
	/// NPCs.
	/// </summary>
	public static bool IsCorrectNPC( InteractiveZone zone )
	{
		return zone is NPC;
	}

	public static bool MustBeCut( string phrase )
	{
		return phrase.Length > kMaxPhraseLength;
	}

	/// <summary>
	/// Splits a long text at word breaks into pieces of at most kMaxPhraseLength characters and
	/// shares the duration among them by length: times[i] is how long piece i stays up.
	/// </summary>
	public static void CutPhrases( string phrase, float duration, ref string[] chunks, ref float[] times )
	{
		List<string> pieces = new List<string>();
		string[] words = phrase.Split( ' ' );
		string current = string.Empty;
		for( int i = 0; i < words.Length; i++ )
		{
			if( words[ i ].Length == 0 )
			{
				continue;
			}

			if( current.Length > 0 && current.Length + 1 + words[ i ].Length > kMaxPhraseLength )
			{
				pieces.Add( current );
				current = string.Empty;
			}

			current = current.Length == 0 ? words[ i ] : current + " " + words[ i ];
		}

		if( current.Length > 0 )
		{
			pieces.Add( current );
		}

		int total = 0;
		for( int i = 0; i < pieces.Count; i++ )
		{
			total += pieces[ i ].Length;
		}

		chunks = pieces.ToArray();
		times = new float[ chunks.Length ];
		for( int i = 0; i < chunks.Length; i++ )
		{
			times[ i ] = total > 0 ? duration * chunks[ i ].Length / total : 0.0f;
		}
	}

	//--------------------------------------------------------------------------

	/// <summary>
	/// One line being said: shown and voiced by Say, ended (text hidden, speaker stopped, input
	/// given back, callback) by End.
	/// </summary>
	protected class Line
	{
		public int mTextID = -1;
		public float mSeconds = 0.0f;
		public AudioSource mAudioSource = null;
		public CharacterInterface mSpeaker = null;
		public bool mSpeakerTalks = false;
		public bool mRaised = false;
		public bool mInputLocked = false;
		public PhraseDelegate mCallback = null;
		protected bool mvEnded = false;

		public static Line Say( long phraseID, string code, bool showText, bool sendAudioToCharacter, bool raiseAsNewSpeaker, bool useEmotion, AudioSource audioSource )
		{
			XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase( phraseID );
			if( string.IsNullOrEmpty( code ) )
			{
				code = phrase.mCode;
			}

			Line line = new Line();
			line.mSpeaker = GetEntity( phrase.mCharacter );
			if( line.mSpeaker != null )
			{
				line.mAudioSource = line.mSpeaker.GetAudioSource();
			}
			if( line.mAudioSource == null )
			{
				line.mAudioSource = audioSource;
			}

			if( showText )
			{
				Vector3 position = line.mSpeaker != null ? line.mSpeaker.GetTopPosition() : Vector3.zero;
				Color color = line.mSpeaker != null ? line.mSpeaker.GetTextColor() : Color.white;
				line.mSeconds = TextUI.GetInstance().ShowPhrase( phrase.mText, position, ref line.mTextID, color );
			}
			else
			{
				line.mSeconds = TextUI.GetReadingTime( phrase.mText );
			}

			AudioClipInterface clip = ClipRetriever.GetAudioClip( code );
			if( clip != null )
			{
				line.mSeconds = clip.GetLength();
				FacialExpression.Expressions expression = useEmotion ? phrase.mEmotion : FacialExpression.Expressions.NEUTRO;
				if( sendAudioToCharacter && Speak( line.mSpeaker, clip, expression ) )
				{
					line.mSpeakerTalks = true;
				}
				else if( line.mAudioSource != null )
				{
					clip.Play( line.mAudioSource, SoundReference.GetVolume( SoundReference.SourceType.VOICE ) );
				}
			}

			if( raiseAsNewSpeaker && line.mSpeaker != null )
			{
				line.mRaised = true;
				SpeakingEntityListener.SNewSpeaker( line.mSpeaker );
			}

			return line;
		}

		/// <summary>
		/// True when the speaker's own puppet took the voice.
		/// </summary>
		protected static bool Speak( CharacterInterface speaker, AudioClipInterface clip, FacialExpression.Expressions expression )
		{
			if( speaker is CharacterController2D )
			{
				return ( (CharacterController2D)speaker ).Speak( clip, expression ) != null;
			}

			if( speaker is NPC )
			{
				( (NPC)speaker ).Speak( clip, expression );
				return true;
			}

			if( speaker is CharacterCinematicInterface )
			{
				if( ( (CharacterCinematicInterface)speaker ).mBodyParts.mMouthControl == null )
				{
					return false;
				}

				speaker.Speak( clip, expression );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Skippable lines end on a click through GameData.AddSkipPhrase; the others after their
		/// time. With no GameData to time it, the line ends at once.
		/// </summary>
		public void ScheduleEnd( float seconds, bool canSkip )
		{
			if( GameData.sInstance == null )
			{
				End( false );
				return;
			}

			if( canSkip )
			{
				// A click of this frame (the one that led to the line, or that skipped the line
				// before it) must not skip the new line too.
				InputManager.RemoveMouseButtonEvents( ActionManager.kSkipLockNumber );
				GameData.AddSkipPhrase( mTextID, seconds, mAudioSource, ActionManager.kSkipLockNumber, End );
			}
			else
			{
				GameData.AddDelayedCallback( End, seconds );
			}
		}

		public void End()
		{
			End( false );
		}

		public void End( bool stopVoice )
		{
			if( mvEnded )
			{
				return;
			}

			mvEnded = true;
			if( mTextID != -1 && TextUI.sInstance != null )
			{
				TextUI.sInstance.SetStatusSingle( false, mTextID, true, true );
			}

			if( stopVoice )
			{
				if( mSpeakerTalks )
				{
					mSpeaker.CancelSpeak();
				}
				else if( mAudioSource != null )
				{
					mAudioSource.Stop();
				}
			}

			if( mRaised )
			{
				SpeakingEntityListener.SStopSpeak( mSpeaker );
			}

			if( mInputLocked )
			{
				mInputLocked = false;
				InputManager.Pop();
			}

			if( mCallback != null )
			{
				mCallback();
			}
		}
	}
}
