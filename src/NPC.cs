/*
 * Makes a scene object act as a character that can be clicked, speak, run puppet poses and play
 * random idle poses. Startup must run first: it finds the renderer, collider, scale system,
 * BodyExpression and mouth, and it sets mvMinY, which UpdateZAndScale and SetPosition need.
 * Speaking, puppet animations and RandomIdle all use mvLockRandom, mvUnlockWhenBodyPoseFinished
 * and mpCallback. OwnCallback is the completion handler for every pose started here, and it
 * releases those flags. When an NPCIdleControl is assigned, visibility and talk readiness are
 * handed to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPC : InteractiveZone,CharacterInterface
{
	/// <summary>
	/// World y of the bottom edge of the camera view, set in Startup; UpdateZAndScale measures
	/// depth from it.
	/// </summary>
	protected float mvMinY ;
	protected ScaleSystem mScaleSystem;
	//will the NPC have an animation to show the eyes/face to the character?
	public bool mSetLookingDirection = false;
	/// <summary>
	/// Applied to the BodyExpression in Startup only when mSetLookingDirection is true.
	/// </summary>
	public CharacterAnimationManager.LookDirection mLookDirection = CharacterAnimationManager.LookDirection.FRONT_LEFT;

	public bool mDontScale = false;

	public Color mTextUIColor = Color.yellow;

	public Transform mEyeTransform;
	public float mCharacterHeight = 1.2f;
	public bool mPlayRandomIdle = false;
	/// <summary>
	/// RandomIdle draws an integer in [0, mMaxRandom) and starts a pose only if it is even and
	/// either above mHigherThanRandom or below mLowerThanRandom. With 50/30/100, 0..28 and 52..98
	/// qualify: 39 of 100 draws.
	/// </summary>
	public int mHigherThanRandom = 50;
	public int mLowerThanRandom = 30;
	public int mMaxRandom = 100;
	/// <summary>
	/// Seconds RandomIdle waits between draws.
	/// </summary>
	public float mUpdateRandomRate = 2f;
	/// <summary>
	/// Range, in seconds, of the pause between a random pose ending and its return pose starting.
	/// </summary>
	public float mRandomBackMin = 1f;
	public float mRandomBackMax = 6f;
	/// <summary>
	/// A random entry of mRandomAnimations is played first, then a random entry of
	/// mRandomAnimationsInv; if either array is null or empty, RandomIdle exits at once.
	/// </summary>
	public string[] mRandomAnimations;
	public string[] mRandomAnimationsInv;

	/// <summary>
	/// Head z angle set when a random pose starts; Speak switches to mRandomHeadRotationInv only
	/// when the head sits exactly at this angle.
	/// </summary>
	public float mRandomHeadRotation;
	public float mRandomHeadRotationInv;
	public Transform mHead;

	/// <summary>
	/// Last value passed to SetRenderers.
	/// </summary>
	protected bool mpRenderersStatus = true;

	public bool mDisableOnLoad = false;

	public NPCIdleControl mNPCIdleControl;
	/// <summary>
	/// Keeps DisabledGameObject active for the whole of Startup and reads its renderer and applies
	/// visibility at the end.
	/// </summary>
	public bool mWaitForStartupToDisable = false;
	public ArmsControl mPrefabDrivenArms;

	protected BodyExpression mvBodyExpression;
	/// <summary>
	/// Set while speaking, during a puppet animation or a random pose; RandomIdle does nothing
	/// while it is true.
	/// </summary>
	protected bool mvLockRandom;
	/// <summary>
	/// Set only through SetFullLock and cleared by StartRandom; blocks RandomIdle like
	/// mvLockRandom.
	/// </summary>
	protected bool mvFullLock;
	/// <summary>
	/// Tells OwnCallback to release the auto pose lock and mvLockRandom once the current pose ends.
	/// </summary>
	protected bool mvUnlockWhenBodyPoseFinished;
	/// <summary>
	/// Caller's callback from StartPupetAnimation, consumed once by OwnCallback; RandomIdle treats
	/// a non-null value as a takeover and abandons its return pose.
	/// </summary>
	protected BodyExpression.CustomPoseCallback mpCallback;

	/// <summary>
	/// Volume the AudioSource had at Startup, multiplied by the voice volume when Speak plays a
	/// clip directly.
	/// </summary>
	protected float mvStartVolume = 1f;

	public string mSoundToPlay = string.Empty;

	public override void Startup ()
	{
		// Captured first, before any code here can play sound through the source.
		if( GetComponent<AudioSource>() != null )
		{
			mvStartVolume = GetComponent<AudioSource>().volume;
		}

		if( DisabledGameObject != null)
		{
			// DisabledGameObject is switched on only while its Renderer is fetched, then off
			// again; the deferred case does this at the end instead.
			if( !mWaitForStartupToDisable )
			{
				DisabledGameObject.SetActive(true);
				mvRenderer = DisabledGameObject.GetComponent<Renderer>();
				DisabledGameObject.SetActive(false);
			}
		}
		else
		{
			// Renderer search order: this object, then its parent, then the first MeshRenderer
			// among its children.
			mvRenderer = GetComponent<Renderer>();
			if( mvRenderer == null && transform.parent != null )
			{
				mvRenderer = transform.parent.GetComponent<Renderer>();
			}
			if( mvRenderer == null )
			{
				//try to find it on its children
				mvRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
			}
		}
		mvCollider = GetComponent<Collider>();
		if( mvCollider == null )
		{
			// Falls back to the first Collider among the children.
			mvCollider = GetComponentInChildren<Collider>();
		}

		mScaleSystem = (ScaleSystem)Object.FindObjectOfType(typeof(ScaleSystem));
		mSprite = GetComponentInChildren<tk2dAnimatedSprite>();

		// Runs before SetVisibility below, which applies mVisibility.
		ReadPersistenceString();
		// In the deferred case DisabledGameObject is switched on here and stays on until the last
		// block of Startup.
		if( mWaitForStartupToDisable  )
		{
			//we need both off at this moment to initialize each one correctly (Alive/Dead status)
			DisabledGameObject.SetActive(true);
		}

		if( mNPCIdleControl != null)
		{
			mNPCIdleControl.Startup();
		}

		// Visibility is applied now only when not deferred; the deferred case applies it at the
		// end.
		if (mvRenderer != null && !mWaitForStartupToDisable )
		{
			SetVisibility (mVisibility);
		}

		//we need the orthographic size of the camera (must be set before init this zone)
		Camera Cam2D = Object.FindObjectOfType(typeof(Camera)) as Camera;


		// Bottom of the view: camera y minus half the view height, e.g. y 0 and size 384 give
		// -384. It has to be set before the UpdateZAndScale call below.
		mvMinY = Cam2D.transform.position.y - Camera.main.orthographicSize;


		UpdateZAndScale();

		if( mEyeTransform == null )
		{
			mEyeTransform = transform;
		}

		// Fetched before RandomIdle starts, since that coroutine uses mvBodyExpression without a
		// null check.
		mvBodyExpression = GetComponentInChildren<BodyExpression>();

		if( mvBodyExpression != null )
		{
			mvBodyExpression.Startup();
			if( mSetLookingDirection )
			{
				mvBodyExpression.SetDirection( mLookDirection);
			}
		}

		if( mPlayRandomIdle )
		{
			// Started by name so StopRandom can stop it by the same name.
			StartCoroutine("RandomIdle");
		}

		// DontRequireReceiver means no error when no component has that method.
		gameObject.SendMessage("CinematicAnimationClassStartup",SendMessageOptions.DontRequireReceiver);

		if( mDisableOnLoad )
		{
			// Deactivates the whole object one frame later, after the rest of this frame's work.
			StartCoroutine("DisableOnLoad");
		}

		// The looped sound starts only when the zone is enabled; SetStatus plays or stops it
		// later.
		if( GetStatus())
		{
			if( !string.IsNullOrEmpty( mSoundToPlay ) )
			{
				SoundReference.Play(mSoundToPlay);
			}
		}

		if( mShowAid == true )
		{
			LoadAid();
		}

		// RandomIdle checks this mouth's AudioSource to avoid posing during speech.
		mpMouthControl = GetComponentInChildren<MouthControl>();

		if( mWaitForStartupToDisable  )
		{
			// End of the deferred case: renderer taken from DisabledGameObject, which is then
			// turned off before visibility is applied.
			mvRenderer = DisabledGameObject.GetComponent<Renderer>();
			DisabledGameObject.SetActive(false);
			SetVisibility( mVisibility );
		}
	}

	public override void SetRenderers( bool visible )
	{
		// Without an idle control the base behaviour is used. With one, DisabledGameObject is
		// switched on before showing and off after hiding, and every child MeshRenderer is
		// toggled.
		if( mNPCIdleControl == null )
		{
			base.SetRenderers( visible );
			mpRenderersStatus = visible;
			return;
		}
		if( visible && DisabledGameObject != null )
		{
			DisabledGameObject.SetActive(true);
		}
		if( mPrefabDrivenArms != null && visible )
		{
			mPrefabDrivenArms.CreateArmsSprite();
		}

		if( mPrefabDrivenArms != null && visible )
		{
			mPrefabDrivenArms.CreateArmsSprite();
		}

		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		for( int index = 0; index < meshRenderers.Length; index++ )
		{
			meshRenderers[index].enabled = visible;
		}
		if( !visible && DisabledGameObject != null )
		{
			DisabledGameObject.SetActive(false);
		}
		mpRenderersStatus = visible;
	}

	IEnumerator DisableOnLoad()
	{
		// Waits one frame before deactivating.
		yield return null;
		gameObject.SetActive( false );
	}

	public override bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		// Tries mEventsID in order and stops at the first event whose ExecuteActions returns true;
		// ids with no event are skipped. For ids [5,7,9] with 5 missing and 7 returning false, 9
		// runs. With an empty array or no success it returns false and shows no feedback.
		int aNumEvents = mEventsID.Length;
		int aCount = 0;
		bool aEventFired = false;
		
		while( (aCount<aNumEvents) && !aEventFired )
		{
			IEvent aEvent = Persistence.GetEvent( mEventsID[aCount] );
			if( aEvent == null )
			{
				aCount++;
				continue;
			}
			
			aEventFired = aEvent.ExecuteActions( eventMode, this);
			aCount++;
		}
		
		//if an event fired, add the button to the feedback
		if( aEventFired )
		{
			MobileFeedback.ShowFeedback(eventMode,GetHoverPhrase());
		}

		return aEventFired;
	}

	public override void SetPosition( Vector3 position )
	{
		// Depth and scale follow the new y.
		base.SetPosition(position);
		UpdateZAndScale();
	}

	public void UpdateZAndScale()
	{
		if( mDontScale )
		{
			return ;
		}
		
		// Depth grows with height above the view bottom: mvMinY -384, y -84 and relation 0.01 give
		// z = 300 * 0.01 = 3.
		float aZ = ( Mathf.Abs( mvMinY - transform.position.y) * GameManager.sInstance.mZYRelation);
		
		transform.position = new Vector3( transform.position.x, transform.position.y, aZ );
		
		// Scale is read at the new position, so z must be set first; the z scale keeps its old
		// value.
		float aScale = mScaleSystem.GetScaleAt( transform.position );
		
		transform.localScale = new Vector3( aScale, aScale, transform.localScale.z );
	}

	public Vector3 GetTopPosition()
	{
		Vector3 aTopPosition = transform.position;
		
		// Offset = height * design orthographic size * y scale, e.g. 1.2 * 384 * 0.5 = 230.4 above
		// the pivot.
		aTopPosition.y += mCharacterHeight * Camera2D.sInstance.mDesignOrtographicSize * transform.localScale.y;

		return aTopPosition;

	}

	public override void SetStatus( bool enable )
	{
		base.SetStatus( enable );

		// With no sound configured only the base status change happens.
		if( string.IsNullOrEmpty( mSoundToPlay ) )
		{
			return;
		}

		if( enable )
		{
			SoundReference.Play(mSoundToPlay);
		}
		else
		{
			SoundReference.Stop(mSoundToPlay);
		}
	}

	public virtual BodyExpression Speak(AudioClipInterface clip,FacialExpression.Expressions expression)
	{
		// Without a BodyExpression the clip plays on this object's AudioSource and null is
		// returned.
		if( mvBodyExpression == null )
		{
			AudioSource aSpeaker = GetComponent<AudioSource>();
			clip.Play(aSpeaker,mvStartVolume*SoundReference.GetVolume(SoundReference.SourceType.VOICE));
			return null;
		}
		mvBodyExpression.Speak( clip , expression );
		mvLockRandom = true;

		// Random idle stays locked for the clip length plus 1.5 to 4.5 s; a 3 s clip unlocks after
		// 4.5 to 7.5 s.
		StartCoroutine("UnlockTimed",clip.GetLength()+Random.Range(1.5f,4.5f) );

		if( mHead != null )
		{
			Vector3 aRotation = mHead.localRotation.eulerAngles;
			
			// Exact float comparison: the head turns only when it still holds the random pose
			// angle.
			if( aRotation.z == mRandomHeadRotation )
			{
				aRotation.z = mRandomHeadRotationInv;
				mHead.localRotation = Quaternion.Euler(aRotation);
			}
		}

		return mvBodyExpression;
	}

	public virtual void CancelSpeak()
	{
		if( mvBodyExpression == null )
		{
			// Without a BodyExpression, stopping the own AudioSource is the only way to cut
			// speech.
			if( GetComponent<AudioSource>() != null )
			{
				GetComponent<AudioSource>().Stop();
			}
			return;
		}

		mvBodyExpression.Cancel();
	}

	IEnumerator UnlockTimed( float time)
	{
		yield return new WaitForSeconds( time );
		mvLockRandom = false;
	}

	public virtual void StartPupetAnimation( string animationCode , BodyExpression.CustomPoseCallback callback = null)
	{
		mpCallback = callback;

		mvLockRandom = true;
		mvUnlockWhenBodyPoseFinished = false;
		// A code such as "AnimationClass_Wave" looks up a component by the type name after the
		// first underscore and plays it; if none is found, the full code is played as a custom
		// pose. This overload leaves mvLockRandom set after the pose ends, because OwnCallback
		// only clears it when mvUnlockWhenBodyPoseFinished is true.
		if( animationCode.Contains("AnimationClass_" ) )
		{
			string[] aPieces = animationCode.Split(new char[]{'_'});
			Component aAnimationClass = GetComponent( aPieces[1] );
			if( aAnimationClass != null )
			{
				AnimationClass aAnimClass = (AnimationClass) aAnimationClass;
				
				aAnimClass.PlayAnimationClass( OwnCallback );
				return;
			}
		}
		mvBodyExpression.PlayCustomPose( animationCode, OwnCallback );

	}

	public virtual void StartPupetAnimation( string animationCode , bool lockAutoPose, bool unlockAutoPoseWhenFinish, Vector2 target , BodyExpression.CustomPoseCallback callback = null)
	{
		//first we check if the requested animation belongs to an animation class
		mpCallback = callback;

		mvLockRandom = true;
		mvUnlockWhenBodyPoseFinished = unlockAutoPoseWhenFinish;
		if( animationCode.Contains("AnimationClass_" ) )
		{
			string[] aPieces = animationCode.Split(new char[]{'_'});
			Component aAnimationClass = GetComponent( aPieces[1] );
			if( aAnimationClass != null )
			{
				AnimationClass aAnimClass = (AnimationClass) aAnimationClass;
				
				aAnimClass.PlayAnimationClass( OwnCallback );
				return;
			}
		}

		// Locks BodyExpression's automatic posing; unlockAutoPoseWhenFinish decides whether
		// OwnCallback lifts it again.
		if( lockAutoPose )
		{
			mvLockRandom = true;
			mvBodyExpression.LockAutoPose(lockAutoPose);
		}

		mvBodyExpression.PlayCustomPose( animationCode, OwnCallback );
		// A target of (float.MaxValue, float.MaxValue) means the pupils are not moved.
		if( target != new Vector2( float.MaxValue, float.MaxValue ) )
		{
			mvBodyExpression.GetPupils().MoveTo( target );
		}
	}
	protected void OwnCallback()
	{
		// The flag and callback are read and cleared before the callback runs, so a callback that
		// starts another animation can set new ones. mvLockRandom is released only after the
		// callback returns.
		bool aMustUnlock = mvUnlockWhenBodyPoseFinished;
		if( aMustUnlock )
		{
			mvUnlockWhenBodyPoseFinished = false;
			mvBodyExpression.LockAutoPose(false);
		}

		BodyExpression.CustomPoseCallback aCallback = mpCallback;
		mpCallback = null;
		if( aCallback != null )
		{
			aCallback();
		}

		if( aMustUnlock )
		{
			mvLockRandom = false;
		}
	}

	public virtual void PupilsFollow( string name)
	{
		PupilControl aPupils = GetComponentInChildren<PupilControl>();
		if( aPupils == null )
		{
			return ;
		}
		// A null name, or a name with no matching active object, stops the pupils following a
		// speaker.
		if( name == null )
		{
			aPupils.StopSpeak(this);
			return ;
		}
		GameObject aObject = GameObject.Find(name);

		if( aObject != null )
		{
			aPupils.NewSpeaker(aObject.transform);
		}
		else
		{
			aPupils.StopSpeak(this);
		}
	}

	public virtual void FixedTarget( string name , bool fixIt)
	{
		PupilControl aPupils = GetComponentInChildren<PupilControl>();
		if( aPupils == null )
		{
			return ;
		}

		// GameObject.Find only sees active objects; when nothing matches, the call is silently
		// ignored.
		GameObject aObject = GameObject.Find(name);

		if( aObject == null )
		{
			return;
		}
		aPupils.FixedTarget( fixIt , aObject.transform );
	}

	public virtual void FixedTarget( Transform target , bool fixIt)
	{
		PupilControl aPupils = GetComponentInChildren<PupilControl>();
		if( aPupils == null )
		{
			return ;
		}
		if( target == null )
		{
			return;
		}

		aPupils.FixedTarget( fixIt , target.transform );
	}

	IEnumerator RandomIdle()
	{
		// Both pose arrays are needed: one pose goes out and one comes back.
		if( mRandomAnimations == null || mRandomAnimations.Length == 0 || mRandomAnimationsInv == null || mRandomAnimationsInv.Length == 0)
		{
			yield break;
		}
		yield return new WaitForSeconds(2f);
		while( true )
		{
			// While DisabledGameObject is hidden, each pass waits 1 s plus mUpdateRandomRate.
			if( DisabledGameObject != null && !DisabledGameObject.activeSelf )
			{
				yield return new WaitForSeconds(1f);
			}
			else
			{

				if( !mvLockRandom && !mvFullLock)
				{

					int aNumber = Random.Range(0,mMaxRandom);
					

					if( aNumber % 2 == 0)
					{
						if( aNumber > mHigherThanRandom || aNumber < mLowerThanRandom)
						{
							bool aPlayedReturn = false;
							mvLockRandom = true;
							// An inactive body, or speech on the mouth or own AudioSource, counts
							// as a cinematic. The lock is released and the draw retried next
							// frame, skipping the mUpdateRandomRate wait.
							if( mvBodyExpression.gameObject.activeSelf == false 
							   ||(mpMouthControl != null && mpMouthControl.GetComponent<AudioSource>().isPlaying)
							   ||(GetComponent<AudioSource>() != null && GetComponent<AudioSource>().isPlaying) )
							{
								//we are in a cinematic, lets avoid this random idle
								mvLockRandom = false;
								yield return null;
								continue;
							}

							// OwnCallback clears mvLockRandom when this pose ends, which lets the
							// loop below move on to the return pose.
							mvUnlockWhenBodyPoseFinished = true;
							int aRandomNumber = Random.Range(0, mRandomAnimations.Length );
							mvBodyExpression.PlayCustomPose( mRandomAnimations[ aRandomNumber ] , OwnCallback );
							if( mHead != null )
							{
								Vector3 aRotation = mHead.localRotation.eulerAngles;
								
								aRotation.z = mRandomHeadRotation;

								mHead.localRotation = Quaternion.Euler(aRotation);
							}

							// Polls each frame until the return pose starts. It leaves the loop
							// when a puppet animation has set mpCallback or a lock returns during
							// the pause. A cinematic during the pause leads to a new random pause.
							while( aPlayedReturn == false )
							{
								if( mpCallback != null )
								{
									//aborted by an animation class
									break;
								}
								if( mvLockRandom == false && mvFullLock == false )
								{

									yield return new WaitForSeconds(Random.Range(mRandomBackMin,mRandomBackMax));

									if( mvLockRandom == true || mvFullLock == true )
									{
										//locked
										break;
									}
									if( mvBodyExpression.gameObject.activeSelf == false 
									   ||(mpMouthControl != null && mpMouthControl.GetComponent<AudioSource>().isPlaying)
									   ||(GetComponent<AudioSource>() != null && GetComponent<AudioSource>().isPlaying) )
									{
										//we are in a cinematic, lets avoid this random idle
										yield return null;
										continue;
									}
									mvUnlockWhenBodyPoseFinished = true;
									aPlayedReturn = true;
									aRandomNumber = Random.Range(0, mRandomAnimationsInv.Length );
									mvBodyExpression.PlayCustomPose( mRandomAnimationsInv[ aRandomNumber ] , OwnCallback );
								}
								yield return null;
							}
						}
					}
				}
			}
			// Pause between draws.
			yield return new WaitForSeconds( mUpdateRandomRate );
		}
	}

	public void SetFullLock( bool status )
	{
		mvFullLock = status;
	}

	public void StopRandom()
	{
		// Works only because RandomIdle is started by name.
		StopCoroutine("RandomIdle");
	}

	public void StartRandom( bool force)
	{
		// force starts the idle even when mPlayRandomIdle is off; both locks are cleared.
		if( !mPlayRandomIdle && !force)
		{
			return;
		}
		StartCoroutine("RandomIdle");
		mvLockRandom = mvFullLock = false;
	}

	public override void SetVisibility( bool visible )
	{
		// The flag is stored and the zone manager told before anything else, so the idle control
		// path also records it.
		mVisibility = visible;
		
		SetZoneVisibility( mID, visible );

		if( mNPCIdleControl != null )
		{
			mNPCIdleControl.SetVisibility(visible);
			return;
		}

		if( visible && DisabledGameObject != null )
		{
			DisabledGameObject.SetActive(true);
		}
		if( mPrefabDrivenArms != null && visible )
		{
			mPrefabDrivenArms.CreateArmsSprite();
		}

		// Same show/hide order as SetRenderers: activate before enabling, deactivate after
		// disabling.
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		for( int index = 0; index < meshRenderers.Length; index++ )
		{
			meshRenderers[index].enabled = visible;
		}
		if( !visible && DisabledGameObject != null )
		{
			DisabledGameObject.SetActive(false);
		}
	}

	public void SetLookDirection( CharacterAnimationManager.LookDirection lookDirection )
	{
		if( mvBodyExpression == null)
		{
			return;
		}
		mvBodyExpression.SetDirection( lookDirection );
	}

	protected MouthControl mpMouthControl;
	
	public Color GetTextColor()
	{
		return mTextUIColor;
	}

	public Transform GetEyeTransform()
	{
		if( mEyeTransform == null )
		{
			return transform;
		}
		
		return mEyeTransform; 
	}
	
	public AudioSource GetAudioSource()
	{
		// Prefers the mouth's AudioSource and falls back to this object's own.
		if( mvBodyExpression == null)
		{
			return GetComponent<AudioSource>();
		}
		MouthControl mouth = mvBodyExpression.GetMouth();
		if( mouth == null || mouth.GetComponent<AudioSource>() == null)
		{
			return GetComponent<AudioSource>();
		}

		return mouth.GetComponent<AudioSource>();
	}

	//gizmos for debug purpose only, draw character aid
	void OnDrawGizmosSelected()
	{
		//draw character aid
		Vector3 aAidPosition = mTalkPosition; 
		// Each aid point is drawn at the object's depth, and its stored z is used as the sphere
		// radius.
		aAidPosition.z = transform.position.z;

		Gizmos.DrawWireSphere( aAidPosition, mTalkPosition.z );
		//draw local center
		Gizmos.color = Color.red;
		aAidPosition = transform.position;
		if( Camera.main != null)
		{
			// The red sphere marks the character top, using the main camera size, unlike
			// GetTopPosition.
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

	public string GetName()
	{
		// Text of mID before the first underscore, e.g. "Guard_2" gives "Guard"; an id with no
		// underscore is returned whole.
		string[] aTemp = mID.Split(new char[]{'_'});
		return aTemp[0];
	}

	//flow control methods for the cinematics (to avoid being talking and walking)
	public bool ReadyToTalk()
	{
		// With no idle control the character can always talk.
		if( mNPCIdleControl == null)
		{
			return true;
		}
		return mNPCIdleControl.IsReady(); 
	}
	public void GetReadyToTalk()
	{
		if( mNPCIdleControl == null)
		{
			return;
		}
		// Switches idle behaviour off so talking does not overlap it; TalkEventFinished switches
		// it back on.
		mNPCIdleControl.SwitchOff();
	}
	
	public void TalkEventFinished()
	{
		if( mNPCIdleControl == null)
		{
			return;
		}
		mNPCIdleControl.SwitchOn();
	}
}
