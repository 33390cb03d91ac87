/*
 * Base camera behaviour for subclasses to override, plus static helpers that answer visibility and
 * screen-position queries using the cinematic camera while the theater is enabled and the Camera2D
 * instance otherwise.
 */
using UnityEngine;

public class BaseCamera : MonoBehaviour {

	protected Transform mpTransform;
	protected Camera mpCamera;
	
	[System.NonSerialized]
	public float mDesignOrtographicSize = 384f;
	[System.NonSerialized]
	public float mBaseOrthoSize = 384;
	[System.NonSerialized]
	public float mBaseAspectRatio = 16.0f/9.0f;
	
	/// <summary>
	/// The base version only caches the Camera component and transform for subclasses to use;
	/// handling the target and the flag is left to overrides.
	/// </summary>
	public virtual void Startup(CharacterController2D target, bool goToCharacterPositionOnStartup)
	{
		mpCamera = GetComponent<Camera>();
		mpTransform = transform;
	}

	public virtual void UpdateCamera () {
	}

	public Vector2 mBounds = new Vector2(0,10);

	public static bool IsVisible(Vector3 point)
	{
		if(Camera2D.sInstance == null) return false;
		
		Camera cam = Camera2D.sInstance.GetComponent< Camera >();

		if(CinematicsTheater.IsEnabled())
		{
			cam = CinematicsTheater.GetInstance().GetComponent< Camera >();
		}
		
		Vector3 pointScreenPosition = cam.WorldToViewportPoint(point);
		
		// Viewport coordinates run from 0 to 1 across the view, so a point lying exactly on an
		// edge still counts as visible.
		if(pointScreenPosition.x > 1.0f || pointScreenPosition.x < 0.0f || pointScreenPosition.y < 0.0f || pointScreenPosition.y > 1.0f)
		{
			return false;
		}
		
		return true;
	}
	
	public static  Vector3 GetScreenPosition(Vector3 position)
	{
		if(CinematicsTheater.IsEnabled())
		{
			return CinematicsTheater.GetInstance().GetScreenPosition(position);
		}
		
		return Camera2D.sInstance.CalculateScreenPosition(position);
	}
}
