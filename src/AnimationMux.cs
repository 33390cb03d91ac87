using UnityEngine;

/// <summary>
/// A switch between a character's NPC puppet and an animated sprite, played by name through
/// StaticPlay. Playing hides the puppet (unless the switch ends on it), shows the sprite and plays
/// mClip on it; at the end the switch either gives the stage back to the puppet (mToNPC) or
/// leaves the sprite (hidden when mHideSpriteAtEnd), then calls back.
/// </summary>
public class AnimationMux : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// The name StaticPlay looks for; the object's name when empty.
	/// </summary>
	public string mName = string.Empty;
	public NPC mNPC;
	public tk2dAnimatedSprite mSprite;
	public string mClip = string.Empty;
	public bool mToNPC = false;
	public bool mHideSpriteAtEnd = false;

	public static void StaticPlay( string name, Callback callback = null )
	{
		AnimationMux[] muxes = FindObjectsOfType<AnimationMux>();
		for( int i = 0; i < muxes.Length; i++ )
		{
			if( muxes[ i ].GetMuxName() == name )
			{
				muxes[ i ].Play( callback );
				return;
			}
		}

		// Without the switch the scene goes on as if it had played.
		Debug.LogError( "AnimationMux " + name + " not found" );
		if( callback != null )
		{
			callback();
		}
	}

	public string GetMuxName()
	{
		return mName.Length > 0 ? mName : gameObject.name;
	}

	public void Play( Callback callback )
	{
		AnimationMuxCallback.Set( this, callback );

		if( !mToNPC && mNPC != null )
		{
			mNPC.SetVisibility( false );
			mNPC.SetStatus( false );
		}

		if( mSprite != null && mClip.Length > 0 )
		{
			mSprite.GetComponent<Renderer>().enabled = true;
			mSprite.animationCompleteDelegate = ClipComplete;
			mSprite.Play( mClip );
			return;
		}

		if( mSprite != null && !mToNPC )
		{
			mSprite.GetComponent<Renderer>().enabled = true;
		}

		Finish();
	}

	public void ClipComplete( tk2dAnimatedSprite sprite, int clipId )
	{
		mSprite.animationCompleteDelegate = null;
		Finish();
	}

	protected void Finish()
	{
		if( mToNPC )
		{
			if( mSprite != null )
			{
				mSprite.GetComponent<Renderer>().enabled = false;
			}

			if( mNPC != null )
			{
				mNPC.SetVisibility( true );
				mNPC.SetStatus( true );
			}
		}
		else if( mHideSpriteAtEnd && mSprite != null )
		{
			mSprite.GetComponent<Renderer>().enabled = false;
		}

		AnimationMuxCallback.Call( this );
	}
}
