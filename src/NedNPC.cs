/*
 * An NPC that turns its head toward the player before speaking. When the player's x is on the
 * other side of mLeftLimit from the way it faces, Speak stores the clip and expression and plays
 * the head animation, or its "Inv" variant. AnimationCompleteCallback then flips mIsLookingLeft
 * and passes the stored speech to NPC.Speak. Renderers in mEnabledOnLeft are shown only while it
 * faces left, and SpinLock can turn the head turning off.
 */
using UnityEngine;

public class NedNPC : NPC 
{
	/// <summary>
	/// World x against which the player's position is compared: at or below it Ned turns left,
	/// above it he turns back.
	/// </summary>
	public float mLeftLimit;
	public tk2dAnimatedSprite mHeadSprite;
	public string mHeadAjustmentAnimation = string.Empty;
	public bool mIsLookingLeft = false;
	public Renderer[] mEnabledOnLeft;
	/// <summary>
	/// Used for speech while the body expression object is inactive.
	/// </summary>
	public AudioSource mStandingAudioSource;

	/// <summary>
	/// Speech held while the head turns, replayed from AnimationCompleteCallback.
	/// </summary>
	AudioClipInterface mvClip;
	FacialExpression.Expressions mvExpression;
	bool mvSpinLock = false;

	public override void Startup ()
	{
		base.Startup ();
		// Brings the left-only renderers in line with the starting facing.
		SetupRenderers( mIsLookingLeft );
	}

	public override void SetRenderers( bool visible )
	{
		if( mNPCIdleControl == null )
		{
			base.SetRenderers( visible );
			mpRenderersStatus = visible;
			return;
		}
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		for( int index = 0; index < meshRenderers.Length; index++ )
		{
			meshRenderers[index].enabled = visible;
		}
		if( visible )
		{
			// After showing everything, the left-only renderers are set to match the current
			// facing.
			SetupRenderers( mIsLookingLeft );
		}
		mpRenderersStatus = visible;
	}

	//when Ned speaks, he must rotate
	public override BodyExpression Speak( AudioClipInterface clip, FacialExpression.Expressions expression)
	{
		// With the body inactive, the clip plays on the standing source, if any, and no turn
		// happens.
		if( mvBodyExpression.gameObject.activeSelf == false )
		{
			if( mStandingAudioSource != null )
			{
				clip.Play (mStandingAudioSource, mStandingAudioSource.volume);
			}
			return mvBodyExpression;
		}
		if( mvSpinLock == false && mHeadSprite != null )
		{
			if( mIsLookingLeft == false )
			{
				// Turning left: the left-only renderers appear at the first animation event, and
				// speech begins when the clip completes. With mLeftLimit 200, a player at x 200 or
				// 150 triggers it.
				if( CharacterController2D.sInstance.transform.position.x <= mLeftLimit )
				{
					mvClip = clip;
					mvExpression  = expression;
					mHeadSprite.animationEventDelegate = AnimationEventCallback;
					mHeadSprite.animationCompleteDelegate = AnimationCompleteCallback;
					mHeadSprite.Play( mHeadAjustmentAnimation);

					return mvBodyExpression;
				}
			}
			else
			{
				if( CharacterController2D.sInstance.transform.position.x > mLeftLimit )
				{
					// Turning right: left-only renderers are hidden at once and the reversed clip
					// plays.
					SetupRenderers( false );
					mvClip = clip;
					mvExpression  = expression;
					mHeadSprite.animationCompleteDelegate = AnimationCompleteCallback;
					mHeadSprite.Play( mHeadAjustmentAnimation+"Inv");

					return mvBodyExpression;
				}
			}
		}
		// No turn needed, or turning is locked or there is no head sprite.
		return base.Speak( clip, expression );
	}

	public override void CancelSpeak ()
	{
		if( mStandingAudioSource != null )
		{
			mStandingAudioSource.Stop();
		}
		// A pending turn is detected by its complete delegate; clearing it drops the stored
		// speech, and facing is flipped since the animation already started.
		if( mHeadSprite != null && mHeadSprite.animationCompleteDelegate == AnimationCompleteCallback )
		{
			mHeadSprite.animationCompleteDelegate = null;
			mIsLookingLeft = !mIsLookingLeft;
		}
		base.CancelSpeak ();
	}

	public void AnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		// Cleared on the first event so later events in the clip do nothing.
		mHeadSprite.animationEventDelegate = null;
		SetupRenderers( true );
	}

	public void AnimationCompleteCallback( tk2dAnimatedSprite sprite, int id )
	{
		// Calls NPC.Speak directly, so no further turn check happens.
		mIsLookingLeft = !mIsLookingLeft;
		mHeadSprite.animationCompleteDelegate = null;
		base.Speak( mvClip, mvExpression );
	}

	void SetupRenderers( bool status )
	{
		if( mEnabledOnLeft == null || mEnabledOnLeft.Length == 0)
		{
			return ;
		}
		for( int index = 0; index < mEnabledOnLeft.Length; index++ )
		{
			mEnabledOnLeft[index].enabled = status;
		}
	}

	/// <summary>
	/// Forces the right-facing state; the caller's callback, if any, replaces the complete delegate
	/// after Play starts the clip.
	/// </summary>
	public void RestoreHead( tk2dAnimatedSprite.AnimationCompleteDelegate callback = null)
	{
		SetupRenderers( false );
		if( mHeadSprite != null )
		{
			mHeadSprite.Play( mHeadAjustmentAnimation+"Inv");
			mHeadSprite.animationCompleteDelegate = callback;
		}
		mIsLookingLeft = false;
	}

	public void SpinLock( bool status )
	{
		mvSpinLock = status;
	}

	void OnDrawGizmosSelected()
	{
		// Vertical line marking mLeftLimit.
		Vector3 aLine1 = new Vector3(mLeftLimit,1000,0);
		Vector3 aLine2 = new Vector3(mLeftLimit,-1000,0);
		Gizmos.DrawLine( aLine1, aLine2 );
		//draw character aid
		Vector3 aAidPosition = mTalkPosition; 
		aAidPosition.z = transform.position.z;
		
		Gizmos.DrawWireSphere( aAidPosition, mTalkPosition.z );
		//draw local center
		Gizmos.color = Color.red;
		aAidPosition = transform.position;
		if( Camera.main != null)
		{
			aAidPosition.y += mCharacterHeight * Camera.main.orthographicSize * transform.localScale.y;
		}
		else
		{
			aAidPosition.y += mCharacterHeight * transform.localScale.y;
		}
		
		Gizmos.DrawWireSphere( aAidPosition, 40f );
		
		aAidPosition = mGoToLookPosition; 
		aAidPosition.z = transform.position.z;
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere( aAidPosition, mGoToLookPosition.z );
		
		
		aAidPosition = mGoToPickPosition; 
		aAidPosition.z = transform.position.z;
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere( aAidPosition, mGoToPickPosition.z );
		
		Gizmos.color = Color.blue;
		aAidPosition = mObjectCenter; 
		aAidPosition.z = transform.position.z;
		
		Gizmos.DrawWireCube( aAidPosition, new Vector3(30f,30f,30f) );
	}
}
