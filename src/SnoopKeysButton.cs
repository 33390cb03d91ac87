/*
 * Single HUD button whose instance Awake registers; until then SetStatus does nothing and
 * CheckInput returns false. Awake moves the button to the top-right of the screen and converts
 * mButtonRect from HUD-camera world units into screen pixels, so that CheckInput can test touch
 * positions against it.
 */
using UnityEngine;

public class SnoopKeysButton : MonoBehaviour
{
	static protected SnoopKeysButton sInstance = null;

	public Rect mButtonRect;
	public Camera mHUDCamera = null;
	
	public static void SetStatus( bool visible, bool enable )
	{
		if( sInstance == null )
		{
			return;
		}
		
		sInstance._SetStatus( visible, enable );
	}
	
	public static bool CheckInput( Touch touch )
	{
		if( sInstance == null )
		{
			return false;
		}
		
		return sInstance._CheckInput( touch );
	}
	
	// Use this for initialization
	void Awake () 
	{
		sInstance = this;
		
		PlaceButton();	
		
		_SetStatus( true, true );
	}
	
	protected void _SetStatus( bool visible, bool enable )
	{
		GetComponent<Renderer>().enabled = visible;
	}
	
	protected bool _CheckInput( Touch touch )
	{
		// Touch positions are in pixels, matching the rect after PlaceButton.
		return mButtonRect.Contains( touch.position );
	}
	
	protected void PlaceButton()
	{
		float offset = 0;
		float width = Screen.width;
		float height = Screen.height;
		Vector3 point = new Vector3( mButtonRect.xMax, mButtonRect.yMax, 0 );
		Vector3 point1 = mHUDCamera.WorldToScreenPoint( new Vector3( mButtonRect.xMin, mButtonRect.yMin, 0 ) );
		Vector3 point2 = mHUDCamera.WorldToScreenPoint( point );
		Vector2 vector = new Vector2( point2.x-point1.x, point2.y-point1.y );
		
		// On screens that are not 16:9, the usable height is cut by half the letterbox bar:
		// 1024x768 gives a 576-pixel 16:9 height, an offset of 96 and a height of 672.
		if( Mathf.Abs( (float)width / (float)height - 16.0f/9.0f ) > 0.001f )
		{
			float newHeight = width * 9.0f/16.0f;
			offset = (height - newHeight)*0.5f;
			height -= offset;
		}
		
		// Shift that brings the rect's max corner to (width, height) in screen pixels.
		Vector3 newPos = new Vector3( width-point2.x, height-point2.y, 0 );
		
		Vector3 translation = mHUDCamera.ScreenToWorldPoint( point2+newPos ) - point;
		translation.z = 0;
		
		transform.position = transform.position + translation;
		// From here on the rect holds screen coordinates anchored to that corner.
		mButtonRect = new Rect( width-vector.x, height-vector.y, vector.x, vector.y );
	}
	
	/// <summary>
	/// Outlines mButtonRect as if its values were world units.
	/// </summary>
	void OnDrawGizmosSelected() 
    {
	    Gizmos.DrawLine( new Vector3(mButtonRect.xMin,mButtonRect.yMin, 0),  new Vector3(mButtonRect.xMax,mButtonRect.yMin, 0));
		Gizmos.DrawLine( new Vector3(mButtonRect.xMin,mButtonRect.yMin, 0),  new Vector3(mButtonRect.xMin,mButtonRect.yMax, 0));
	    Gizmos.DrawLine( new Vector3(mButtonRect.xMax,mButtonRect.yMin, 0),  new Vector3(mButtonRect.xMax,mButtonRect.yMax, 0));
	    Gizmos.DrawLine( new Vector3(mButtonRect.xMin,mButtonRect.yMax, 0),  new Vector3(mButtonRect.xMax,mButtonRect.yMax, 0));
	}
}
