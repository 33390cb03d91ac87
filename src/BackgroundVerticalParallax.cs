/*
 * Each frame, sets the object's y to its start height minus the camera's y times mParalax. When no
 * camera is assigned, Update stays disabled until a coroutine finds Camera2D.sInstance.
 */
using UnityEngine;
using System.Collections;

public class BackgroundVerticalParallax : MonoBehaviour 
{
	float mvStartYPosition = 0;
	
	public float mParalax;
	
	public Transform mCamera;
	
	void Awake()
	{
		mvStartYPosition = transform.position.y;
		
		if(mCamera == null)
		{
			enabled = false;
			StartCoroutine("GetCamera");
		}
	}	
	
	IEnumerator GetCamera()
	{
		while(Camera2D.sInstance == null)
			yield return null;
		
		mCamera = Camera2D.sInstance.transform;
		
		enabled = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 position = transform.position;
		
		// With a start y of 50, a camera y of 100 and mParalax 0.2, the result is y = 30.
		position.y = mvStartYPosition - mCamera.position.y * mParalax;
		
		transform.position = position;
	}
}
