/*
 * Draws black stripes that hide the extra height when the main camera's orthographic size was
 * changed, and fades a full-screen material in and out. ScrollZoomCamera calls Startup, which also
 * registers the static instance used by ScreenToWorld and SetLock. Timed fades run in TimedFade,
 * and each new fade stops the one before it. A timed fade to opaque takes the "CameraFade" input
 * super lock, and a fade back to clear releases it. While mvLock is set, both fade methods ignore
 * calls.
 */
using UnityEngine;
using System.Collections;

public class SecondaryCamera : MonoBehaviour {
	
	public const string kLayer = "HUD";
	public const string kTexture = "black";
	
	[System.NonSerialized] public tk2dSprite mUpperStripe;
	[System.NonSerialized] public tk2dSprite mLowerStripe;
	
	public delegate void EndActionCallback();
	
	public tk2dSpriteCollection collection;
	
	public struct FadeParameters
	{
		public float mTime;
		public float mValue;
		public EndActionCallback mCallback;
	};
	
	public GameObject mFadeScreen;
	
	public float mTextureSize_2 = 30;
	
	public static SecondaryCamera sInstance = null;
	
	public float mPerLevelFadeInTime = 2.6f;
	public float mPerLevelFadeOutTime = 2.6f;
	/// <summary>
	/// Its alpha is the fade amount: 0 leaves the screen clear, 1 covers it.
	/// </summary>
	public Material mvFadeMaterial = null;
	protected Camera mpCamera = null;
	
	/// <summary>
	/// Set through SetLock; while true, FadeIn and FadeOut return at once.
	/// </summary>
	private bool mvLock = false;
	
	public void Startup( float originalSize, float currentSize, Camera firstCamera )
	{
		sInstance = this;
		mpCamera = GetComponent<Camera>();
		
		// Stripes are made only when the main camera was resized. Example: original 384 and
		// current 512 give delta 128 and conversion 0.75, so the y scale is 96 / 60 = 1.6 with
		// mTextureSize_2 at 30.
		if( originalSize != currentSize )
		{
			float deltaSize = Mathf.Abs(originalSize-currentSize);
			float conversionSize = originalSize/currentSize;
			
			 GameObject myGameObject = new GameObject("UStripe");
			 myGameObject.transform.parent = transform;
			 myGameObject.layer = LayerMask.NameToLayer( kLayer );
			 myGameObject.transform.localScale = new Vector3( firstCamera.orthographicSize * firstCamera.aspect / mTextureSize_2,
			 												deltaSize*conversionSize/(mTextureSize_2*2),
															1 );
			// Sits just in front of the near plane at the top edge; the lower stripe mirrors it at
			// the bottom.
			myGameObject.transform.position = transform.position + new Vector3(0, mpCamera.orthographicSize - mTextureSize_2 * myGameObject.transform.localScale.y  + 0.1f , mpCamera.near+0.01f );
			
			mUpperStripe = myGameObject.AddComponent<tk2dSprite>();
			mUpperStripe.SetSprite( collection.spriteCollection, kTexture );
			
			myGameObject = new GameObject("LStripe");
			myGameObject.transform.parent = transform;
			myGameObject.layer = LayerMask.NameToLayer( kLayer );
			myGameObject.transform.localScale = new Vector3( firstCamera.orthographicSize * firstCamera.aspect / mTextureSize_2,
			 												deltaSize*conversionSize/(mTextureSize_2*2),
															1 );
			myGameObject.transform.position = transform.position + new Vector3(0, -mpCamera.orthographicSize + mTextureSize_2 * myGameObject.transform.localScale.y , mpCamera.near+0.01f );
			
			mLowerStripe = myGameObject.AddComponent<tk2dSprite>();
			mLowerStripe.SetSprite( collection.spriteCollection, kTexture );				
		}
		
		// With no fade-in time the screen starts clear; otherwise the material is made opaque with
		// its renderer turned off.
		if( mPerLevelFadeInTime == 0 )
		{
			Color fadeColor = mvFadeMaterial.color;
			fadeColor.a = 0;
			mvFadeMaterial.color = fadeColor;
			mFadeScreen.GetComponent<Renderer>().enabled = true;
		}
		else if( mvFadeMaterial.color.a < 1 ) 
		{
			Color fadeColor = mvFadeMaterial.color;
			fadeColor.a = 1;
			mvFadeMaterial.color = fadeColor;
			mFadeScreen.GetComponent<Renderer>().enabled = false;
		}		
	}
	
	/// <summary>
	/// Returns the duration so callers can wait for the fade.
	/// </summary>
	public float FadeIn( EndActionCallback callback = null )
	{
		FadeIn(mPerLevelFadeInTime,callback);
		
		return mPerLevelFadeInTime;
	}
	
	public void FadeIn( float time, EndActionCallback callback = null  )
	{
		if( mvLock == true )
			return;
		
		Color newFadeColorValue = mvFadeMaterial.color;
		
		// Zero or negative time applies the end state at once, runs the callback and releases the
		// input lock.
		if( time <= 0 )
		{
			StopCoroutine("TimedFade");
			newFadeColorValue.a = 0;
			mvFadeMaterial.color = newFadeColorValue;
			if( callback != null )
				callback();
			InputManager.FreeSuperLock("CameraFade");
			
			return;
		}
		
		FadeParameters parameters;
		
		parameters = new FadeParameters();
		parameters.mTime = time;
		parameters.mValue = 0;
		parameters.mCallback = callback;
		
		StopCoroutine("TimedFade");
		StartCoroutine("TimedFade", parameters);
	}
	
	public float FadeOut( EndActionCallback callback = null )
	{
		FadeOut(mPerLevelFadeOutTime,callback);
		
		return mPerLevelFadeOutTime;
	}
	
	public void FadeOut( float time, EndActionCallback callback = null  )
	{
		if( mvLock == true )
			return;
		
		Color newFadeColorValue = mvFadeMaterial.color;
		
		// The instant path sets alpha 1 without taking the input lock that the timed path takes.
		if( time <= 0 )
		{
			newFadeColorValue.a = 1;
			mvFadeMaterial.color = newFadeColorValue;
			if( callback != null )
				callback();
			
			return;
		}
		
		FadeParameters parameters;
		
		parameters = new FadeParameters();
		parameters.mTime = time;
		parameters.mValue = 1;
		parameters.mCallback = callback;
		
		StopCoroutine("TimedFade");
		StartCoroutine("TimedFade", parameters);
	}

	/// <summary>
	/// Ramps alpha linearly from its current value to mValue over mTime; from 1 to 0 over 2.6 s the
	/// speed is about -0.385 per second. A gap of 0.1 or less skips the ramp and snaps. The
	/// callback runs before the lock is freed, and the renderer is hidden once the screen is clear.
	/// </summary>
	private IEnumerator TimedFade(FadeParameters parameters)
	{
		mFadeScreen.GetComponent<Renderer>().enabled = true;
		
		if( parameters.mValue == 1 )
		{
			InputManager.SuperLock("CameraFade");
		}
		
		float startAlpha = mvFadeMaterial.color.a;
		
		Color tmpColor = mvFadeMaterial.color;
		float startTime = Time.time;
		if( Mathf.Abs(parameters.mValue - startAlpha) > 0.1f )
		{
			float speed = (parameters.mValue-startAlpha)/parameters.mTime;

			
			while( Time.time-startTime < parameters.mTime )
			{
				tmpColor.a = startAlpha + speed*(Time.time-startTime);
				
				mvFadeMaterial.color = tmpColor;
				

				yield return null;
			}
		}
		tmpColor.a = parameters.mValue;
		mvFadeMaterial.color  = tmpColor;
		
		if( parameters.mCallback != null )
			parameters.mCallback();
		if( parameters.mValue == 0 )
		{
			InputManager.FreeSuperLock("CameraFade");
		}
		
		
		if( tmpColor.a < 0.01f )
		{
			mFadeScreen.GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Sets alpha directly; a TimedFade still running will keep overwriting it.
	/// </summary>
	public void SetFadeValue(float fadeValue)
	{
		Color fadeColor = mvFadeMaterial.color;
		fadeColor.a = fadeValue;
		mvFadeMaterial.color =fadeColor;
		
		if( fadeValue < 0.01 )
		{
			mFadeScreen.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			mFadeScreen.GetComponent<Renderer>().enabled = true;
		}
	}

	public Vector2 GetCameraSize()
	{
		// Height is twice the orthographic size and width is height times aspect, so size 5 at
		// 16:9 gives 10 by 17.8.
		Vector2 size = new Vector2(0,mpCamera.orthographicSize*2);
		size.x = size.y * mpCamera.aspect;
		return size;
	}
	
	public static Vector3 ScreenToWorld(Vector3 screenPoint) 
	{
		// Needs Startup to have set sInstance.
		return Camera2D.GetRayCastPlaneIntersection( sInstance.mpCamera.ScreenPointToRay( screenPoint ) );
	} 
	
	public static void SetLock(bool status)
	{
		// Ignored until an instance exists.
		if( !sInstance ) 
			return;
		
		sInstance.mvLock = status;
	}
	
};
