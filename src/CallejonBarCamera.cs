/*
 * Raises the camera toward mTop, slows it near the end and calls back once it stops. Startup
 * disables movement, computes the speed and sets up both cloud movers with the same time ratio.
 * Run stores the callback, starts the camera and both clouds, and shows the rat seven seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class CallejonBarCamera : MonoBehaviour 
{
	public delegate void Callback();
	
	public BackgroundMovement mNubeDerecha;
	public BackgroundMovement mNubeIzquierda;
	
	public float mBaseTime = 10;
	public float mTime = 10;
	public float mTop = 100f;
	public float mSpeedReduce = 0.5f;
	public float mSpeedReduceDistance = 100f;
	
	float mvSpeed = 10f;
	
	Callback mvCallback = null;
	
	public tk2dAnimatedSprite mRata;
	
	public void Startup()
	{
		enabled = false;
		
		// mTop shifts down by 384 on every call, so Startup must run only once, before Run.
		mTop = mTop - 384f;
		
		mvSpeed = (mTop - transform.position.y)/mTime;		
		
		mNubeDerecha.Setup(mBaseTime, mTime);
		mNubeIzquierda.Setup(mBaseTime, mTime);
	}
	
	public void Run(Callback callback)
	{
		mvCallback = callback;
		
		enabled = true;
		mNubeDerecha.Run();
		mNubeIzquierda.Run();
		
		StartCoroutine("RatDelayedStart");
	}
	
	IEnumerator RatDelayedStart()
	{
		yield return new WaitForSeconds(7.0f);
		
		
		mRata.GetComponent<Renderer>().enabled = true;
		mRata.Play();
		
		SoundReference.Play("RataIntro");
	}
	
	void Update()
	{		
		Vector3 position = transform.position;
		
		position.y += Time.deltaTime * mvSpeed;
		
		if(position.y > mTop)
		{
			position.y = mTop;
		}
		
		// Within mSpeedReduceDistance of mTop, the speed drops by mSpeedReduce per second. Once
		// the speed goes negative, Update disables itself and fires the callback stored by Run.
		if((mTop - position.y) < mSpeedReduceDistance)
		{
			mvSpeed = mvSpeed - Time.deltaTime * mSpeedReduce;
			
			if(mvSpeed < 0)
			{
				enabled = false;
				Finish ();
			}
		}
		
		transform.position = position;
	}
	
	void Finish()
	{
		mvCallback();
	}
	
	// Debug
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(-3000, mTop, 0), new Vector3(3000, mTop, 0));
	}
	
}
