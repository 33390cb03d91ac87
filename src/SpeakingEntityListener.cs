using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of scene scripts that follow who is talking. Enabled listeners are told when a speaker
/// starts (NewSpeaker) and stops (StopSpeak); the player character's pupils turn to the speaker.
/// RemoveListeners forgets every listener on level change.
/// </summary>
public class SpeakingEntityListener : MonoBehaviour
{
	protected static List<SpeakingEntityListener> sListeners = new List<SpeakingEntityListener>();

	void OnEnable()
	{
		if( !sListeners.Contains( this ) )
		{
			sListeners.Add( this );
		}
	}

	void OnDisable()
	{
		sListeners.Remove( this );
	}

	public static void RemoveListeners()
	{
		sListeners.Clear();
	}

	public static void SNewSpeaker( CharacterInterface speaker )
	{
		SpeakingEntityListener[] listeners = sListeners.ToArray();
		for( int i = 0; i < listeners.Length; i++ )
		{
			listeners[ i ].NewSpeaker( speaker );
		}

		if( speaker != null && !( speaker is CharacterController2D ) )
		{
			PlayerLooksAt( speaker.GetEyeTransform() );
		}
	}

	/// <summary>
	/// Something that is not a character speaks (a zone looked at): the player looks at it.
	/// </summary>
	public static void SNewSpeaker( Transform speaker )
	{
		PlayerLooksAt( speaker );
	}

	public static void SStopSpeak( CharacterInterface speaker )
	{
		SpeakingEntityListener[] listeners = sListeners.ToArray();
		for( int i = 0; i < listeners.Length; i++ )
		{
			listeners[ i ].StopSpeak( speaker );
		}
	}

	public virtual void NewSpeaker( CharacterInterface speaker )
	{
	}

	public virtual void StopSpeak( CharacterInterface speaker )
	{
	}

	protected static void PlayerLooksAt( Transform target )
	{
		CharacterController2D player = CharacterController2D.sInstance;
		if( target == null || player == null || player.mPupilControl == null )
		{
			return;
		}

		player.PupilsFollow( target );
	}
}
