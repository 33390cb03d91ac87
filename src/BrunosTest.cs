/*
 * Runs scripted scenes around Bruno. Each public handler takes a message, stores its callback in
 * mvCallback and invokes it once the scene is over. The check handler reads three game variables
 * and, only when all three are set, takes control from the player, runs a persisted event and then
 * sets two progress variables before calling back. Both hand-over handlers hide the player and
 * play a shared sprite clip whose frame events start Bruno's own clip; when the shared clip ends,
 * RotateRandal brings the player back. Because mvCallback is one field, starting another handler
 * before the current scene ends replaces the earlier callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class BrunosTest : MonoBehaviour
{
	/// <summary>
	/// Plays Bruno's receiving clips while the interactive Bruno NPC is disabled and hidden; the
	/// sprite is active only for the length of that clip.
	/// </summary>
	public tk2dAnimatedSprite mBrunoAnimatedSprite = null;
	public string mBrunoReceivesMeasureTapeAnimationName = string.Empty;
	public string mBrunoReceivesLuckSoupAnimationName = string.Empty;
	
	/// <summary>
	/// Plays the giving clip in place of the player, whose renderer is off meanwhile; its frame
	/// events start Bruno's clip on the other sprite.
	/// </summary>
	public tk2dAnimatedSprite mBrunoRandalAnimatedSprite = null;
	public string mRandalGivesMeasureTapeAnimationName = string.Empty;
	public string mRandalGivesLuckPotionAnimationName = string.Empty;
	
	public InteractiveZone mBrunoNPC = null;
	/// <summary>
	/// Passed to Persistence.GetEvent; that event's actions run only when all three test variables
	/// are set.
	/// </summary>
	public int mBrunoTestsPassedOKEventID;
	/// <summary>
	/// Variable names checked with GameData.IsSetVariable; the tests pass only if every one of the
	/// three is set.
	/// </summary>
	public string mBruteForceTestVariableName = string.Empty;
	public string mWisdomTestVariableName = string.Empty;
	public string mLuckTestVariableName = string.Empty;
	
	/// <summary>
	/// Filled by RunCheckBrunoTests and read only within that same call.
	/// </summary>
	private bool mvBruteForceTestVariableValue = false;
	private bool mvWisdomTestVariableValue = false;
	private bool mvLuckTestVariableValue = false;
	
	private MultiplexedAnimation.Callback mvCallback = null;
	// The hand-overs end when both Bruno's clip and RotateRandal have ended; the last one calls back.
	private int mvPendingEnds = 0;

	/// <summary>
	/// Example: brute force and wisdom set but luck not set, so EndExecution calls back at once and
	/// no event runs.
	/// </summary>
	public void RunCheckBrunoTests(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mvBruteForceTestVariableValue = GameData.IsSetVariable( mBruteForceTestVariableName );
		mvWisdomTestVariableValue = GameData.IsSetVariable( mWisdomTestVariableName );
		mvLuckTestVariableValue = GameData.IsSetVariable( mLuckTestVariableName );
		
		if( mvBruteForceTestVariableValue && mvWisdomTestVariableValue && mvLuckTestVariableValue )
		{
			TestOKExecuteActions();
		}
		else
		{
			EndExecution();
		}
    }

    private void TestOKExecuteActions()
    {
		// Control is switched off while the event plays; TestOKEventEndCallback switches it back
		// on.
		CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL, null );
    	Persistence.GetEvent( mBrunoTestsPassedOKEventID ).ExecuteActions( IEvent.EventMode.NORMAL, TestOKEventEndCallback, null );
    }
    
    private void TestOKEventEndCallback( bool canceled )
    {
    	// canceled is not checked, so the progress variables are set even if the event was
    	// cancelled.
    	CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
    	GameData.SetVariable( "TestBrunoSuperado_6" );
    	GameData.SetVariable( "HINT_6_7" );
    	
    	EndExecution();
    }
    
    /// <summary>
    /// Common exit for both outcomes of the check; it relies on mvCallback having been set by
    /// RunCheckBrunoTests.
    /// </summary>
    private void EndExecution()
    {
    	mvCallback();
    }
    
    public void RunRandalGivesMeasureTapeToBruno( MessageInfo.MessageParameters parameters )
    {
    	mvCallback = parameters.mCallback;
    	// The counter is set fresh for every hand-over, so a count left over from an earlier scene
    	// cannot end this one early or late.
    	mvPendingEnds = 2;
    	
    	CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
	    CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mBrunoRandalAnimatedSprite.gameObject.SetActive( true );
		// Both delegates are set before Play, so events on the clip's earliest frames are caught.
		mBrunoRandalAnimatedSprite.animationEventDelegate = RandalGivesMeasureTapeToBrunoAnimationEventCallback;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = RandalGivesMeasureTapeToBrunoAnimationEndCallback;
		mBrunoRandalAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mBrunoRandalAnimatedSprite.Play( mRandalGivesMeasureTapeAnimationName );
    }
	
	public void RandalGivesMeasureTapeToBrunoAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		// The "brunoMetro" frame event starts Bruno's own receiving animation, so two sprites play
		// at once.
		if( frame.eventInfo.Equals( "brunoMetro" ) )
		{
			BrunoReceivesMeasureTape();
		}
		else if( frame.eventInfo.Equals( "coger" ) )
		{
			SoundReference.Play( "Coger" );
		}
	}
	
	public void RandalGivesMeasureTapeToBrunoAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
		// Clearing the delegates stops a later Play of this sprite from re-entering this scene's
		// handlers; the other hand-over sets its own.
		mBrunoRandalAnimatedSprite.animationEventDelegate = null;
        mBrunoRandalAnimatedSprite.animationCompleteDelegate = null;
        mBrunoRandalAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mBrunoRandalAnimatedSprite.gameObject.SetActive( false );
    	
    	// Restoring the player is handed to the coroutine, which counts as one of the two ends.
    	StartCoroutine( "RotateRandal" );
    }

	public void BrunoReceivesMeasureTape()
	{
		// The NPC is switched off and hidden so only the receiving sprite shows Bruno; the end
		// callback turns it back on.
		mBrunoNPC.SetStatus( false );
        mBrunoNPC.SetVisibility( false );

    	mBrunoAnimatedSprite.gameObject.SetActive( true );
		mBrunoAnimatedSprite.animationCompleteDelegate = BrunoReceivesMeasureTapeAnimationEndCallback;
		mBrunoAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mBrunoAnimatedSprite.Play( mBrunoReceivesMeasureTapeAnimationName );
	}

	public void BrunoReceivesMeasureTapeAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
    	mBrunoAnimatedSprite.animationCompleteDelegate = null;
        mBrunoAnimatedSprite.GetComponent<Renderer>().enabled = false;
    	mBrunoAnimatedSprite.gameObject.SetActive( false );
    
    	mBrunoNPC.SetStatus( true );
        mBrunoNPC.SetVisibility( true );
        
    	// Example: Bruno's clip ends first, so the count goes from 2 to 1 and nothing happens;
    	// RotateRandal later brings it to 0 and calls back.
    	if( --mvPendingEnds == 0 )
    		mvCallback();
    }
    
	public void RunRandalGivesLuckSoupToBruno( MessageInfo.MessageParameters parameters )
    {
    	mvCallback = parameters.mCallback;
    	mvPendingEnds = 2;
    	
    	CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mBrunoRandalAnimatedSprite.gameObject.SetActive( true );
		mBrunoRandalAnimatedSprite.animationEventDelegate = RandalGivesLuckSoupToBrunoAnimationEventCallback;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = RandalGivesLuckSoupToBrunoAnimationEndCallback;
		mBrunoRandalAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mBrunoRandalAnimatedSprite.Play( mRandalGivesLuckPotionAnimationName );
    }
    
    public void RandalGivesLuckSoupToBrunoAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		// This is the only event handled here; the sounds for this scene come from the events on
		// Bruno's own clip.
		if( frame.eventInfo.Equals( "brunoBrebaje" ) )
		{
			BrunoReceivesLuckSoup();
		}
	}
    
    public void RandalGivesLuckSoupToBrunoAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
		mBrunoRandalAnimatedSprite.animationEventDelegate = null;
        mBrunoRandalAnimatedSprite.animationCompleteDelegate = null;
        mBrunoRandalAnimatedSprite.GetComponent<Renderer>().enabled = false;
		mBrunoRandalAnimatedSprite.gameObject.SetActive( false );
    	
    	StartCoroutine( "RotateRandal" );
    }
    
    public void BrunoReceivesLuckSoup()
    {
		mBrunoNPC.SetStatus( false );
        mBrunoNPC.SetVisibility( false );

    	mBrunoAnimatedSprite.gameObject.SetActive( true );
		// Unlike the measure tape scene, Bruno's clip here has its own event handler, which plays
		// a sound at each tagged frame.
		mBrunoAnimatedSprite.animationEventDelegate = BrunoReceivesLuckSoupAnimationEventCallback;
		mBrunoAnimatedSprite.animationCompleteDelegate = BrunoReceivesLuckSoupAnimationEndCallback;
		mBrunoAnimatedSprite.GetComponent<Renderer>().enabled = true;
		mBrunoAnimatedSprite.Play( mBrunoReceivesLuckSoupAnimationName );
    }
    
    public void BrunoReceivesLuckSoupAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if( frame.eventInfo.Equals( "bebe" ) )
		{
			SoundReference.Play( "BeberSopa" );
		}
		else if( frame.eventInfo.Equals( "lanzaVaso" ) )
		{
			SoundReference.Play( "LanzarVaso" );
		}
		else if( frame.eventInfo.Equals( "golpeVaso" ) )
		{
			SoundReference.Play( "GolpeVaso" );
		}
		else if( frame.eventInfo.Equals( "coger" ) )
		{
			SoundReference.Play( "BrunoCogeVaso" );
		}
	}
	
	public void BrunoReceivesLuckSoupAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
    	mBrunoAnimatedSprite.animationCompleteDelegate = null;
        mBrunoAnimatedSprite.GetComponent<Renderer>().enabled = false;
    	mBrunoAnimatedSprite.gameObject.SetActive( false );
    
    	mBrunoNPC.SetStatus( true );
        mBrunoNPC.SetVisibility( true );
        
    	if( --mvPendingEnds == 0 )
    		mvCallback();
    }
    
	private IEnumerator RotateRandal()
	{
		CharacterController2D.GetCharacter().SetRendererStatus( true );
		CharacterController2D.GetCharacter().SetTalkDirection( Controller2D.TalkDirection.FRONT_LEFT, false );
		
		// For 0.1 seconds the player is visible and facing front-left but still has no control.
		yield return new WaitForSeconds( 0.1f );

		// Control comes back only after the delay, and the count is lowered only after that.
		CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
        
		if( --mvPendingEnds == 0 )
			mvCallback();
	}
    
    public void VideoRocky( MessageInfo.MessageParameters parameters )
    {
    	mvCallback = parameters.mCallback;
    	
    	// VideoFinished is passed as the completion handler, so the scene's callback waits until
    	// playback ends.
    	VideoPlayer.PlayVideo( "VideoRocky", VideoFinished, 0f, true );
    }
    
    /// <summary>
    /// Passes the end of the video on to the callback stored by VideoRocky.
    /// </summary>
    public void VideoFinished()
    {
    	mvCallback();
    }
}
