/*
 * Slides the object along x at a constant speed toward mEnd and holds it there. Setup scales the
 * travel time by currentTime/baseTime and derives the speed from the current position. Run then
 * enables the per-frame Update, either at once or after mStartDelay seconds. Awake disables Update
 * so nothing moves before Run.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Control de movimiento de los objetos del fondo para CallejonBar
/// </summary>
public class BackgroundMovement : MonoBehaviour
{	
	
	// Autostart
	public float mTime       = 10;
	public float mEnd        = 100f;
	public float mStartDelay = 15f;
	
	float mvSpeed = 10f;
	
	bool mvLowerEnd    = false;
	
	void Awake()
	{
		enabled = false;
	}
	
	public void Setup( float baseTime, float currentTime )
	{		
		// With mTime 10, baseTime 10 and currentTime 20, mTime becomes 20, and the speed (mEnd -
		// x)/mTime makes the object arrive as that time elapses. Each further Setup call rescales
		// mTime again.
		mTime = mTime*(currentTime/baseTime);
		mvSpeed = (mEnd - transform.position.x)/mTime;	
		
		// Records which side mEnd lies on, so Update clamps in the direction of travel.
		mvLowerEnd = mEnd < transform.position.x;
	}
	
	public void Run()
	{
		if(mStartDelay == 0)
		{
			enabled = true;
			return;
		}
		StartCoroutine("StartDelay");
	}
	
	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(mStartDelay);
		
		enabled = true;
	}
	
	void Update()
	{		
		Vector3 position = transform.position;
		
		position.x += Time.deltaTime * mvSpeed;
		
		if(mvLowerEnd)
		{
			if(position.x < mEnd)
				position.x = mEnd;
		}
		else
		{
			if(position.x > mEnd)
				position.x = mEnd;
		}
		
		transform.position = position;
	}
	
	// Debug
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(mEnd, -1000, 0), new Vector3(mEnd, 3000, 0));
	}
}
